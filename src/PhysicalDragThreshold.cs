/*
 * Converts a drag threshold given in centimetres into pixels for the current screen density. It
 * applies the result once at start to an event system, taking the one on this object if none is
 * assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PhysicalDragThreshold : MonoBehaviour
{
    private const float inchToCm = 2.54f;

    [SerializeField]
    private EventSystem eventSystem;
    [SerializeField]
    private float dragThresholdCM = 0.5f;

    void Start()
    {
        if (eventSystem == null)
        {
            eventSystem = GetComponent<EventSystem>();
        }
        SetDragThreshold();
    }

    private void SetDragThreshold()
    {
        if (eventSystem != null)
        {
            // Centimetres divided by 2.54 give inches, and inches times dots per inch give pixels,
            // truncated to an int. For example, 0.5 cm at 326 dpi gives 64.17, so the threshold is
            // 64 pixels.
            eventSystem.pixelDragThreshold = (int)(dragThresholdCM * Screen.dpi / inchToCm);
        }
    }
}
