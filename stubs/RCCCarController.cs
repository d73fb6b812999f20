// Stand-in for the outside car-controller asset: the truck's steering and gear flags and the
// on-screen pedal and steer buttons, with no vehicle physics behind them.
using UnityEngine;
using UnityEngine.EventSystems;

public class RCCCarControllerV2 : MonoBehaviour
{
    public bool steeringWheelControl;
    public bool useAccelerometerForSteer;
    public bool reverseGear;
    public bool changingGear;
    public bool automaticGear = true;
}

public class RCCUIController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public float input;
    public bool pressing;

    public void OnPointerDown(PointerEventData eventData)
    {
        input = 1;
        pressing = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        input = 0;
        pressing = false;
    }
}
