using UnityEngine;
using UnityEngine.EventSystems;

public class DragThreshholdSetter : MonoBehaviour {
	// Use this for initialization
	void Start () {
	    EventSystem em = GetComponent<EventSystem>();
        // The threshold scales with screen density, with a floor of 5 pixels. For example, at 320
        // dpi it is floor(5.03), which is 5.
        em.pixelDragThreshold = Mathf.FloorToInt(0.015723271f * Screen.dpi); //Documented magic number that i wrote down... somewhere... stuff...
        if(em.pixelDragThreshold < 5) {
            em.pixelDragThreshold = 5;
        }
	}
	
}
