/*
 * Shifts the UI element by pressedOffset while a pointer is held down and shifts it back by the
 * same amount on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonMovement : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Vector2 pressedOffset = new Vector2(0, -3);

    public void OnPointerDown(PointerEventData eventData)
    {
        transform.position += (Vector3)pressedOffset;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.position -= (Vector3)pressedOffset;
    }
}
