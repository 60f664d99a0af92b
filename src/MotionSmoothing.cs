/*
 * Exposes a UI slider's value through the static field value. Awake seeds it and OnValueChange
 * keeps it updated.
 */
using UnityEngine;
using UnityEngine.UI;

public class MotionSmoothing : MonoBehaviour {
    public static float value;

    private void Awake()
    {
        value = GetComponent<Slider>().value;
    }

    public void OnValueChange(float val)
    {
        value = val;
    }
}
