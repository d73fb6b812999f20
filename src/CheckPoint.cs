/*
 * Passes itself to GameMaster.NextCheckPoint when a Player-tagged collider enters its trigger.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    public int ind;
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Assets.Source.Masters.GameMaster.instance.NextCheckPoint(this);
        }
    }
}
