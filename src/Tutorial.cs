using Assets.Source.Masters;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows tutorial messages one at a time. After the last one the game moves to nextState.
/// </summary>
public class Tutorial : MonoBehaviour
{
    public Text messageText;
    public GameMaster.GameState nextState;
    public string[] tutText;
    public int currentMessage;

    public void UpdateTutorText(string[] messages)
    {
        tutText = messages;
        currentMessage = 0;
        messageText.text = tutText[0];
    }

    public void NextMessage()
    {
        currentMessage++;
        messageText.text = tutText[currentMessage];
    }
}
