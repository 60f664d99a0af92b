/*
 * Removes its object whenever it is enabled after the tutorial is done.
 */
using UnityEngine;

public class DestroyIfDoneTutorial : MonoBehaviour
{
	void OnEnable() {
		if(TutorialManager.hasDoneTutorial) {
			Destroy(gameObject);
		}
	}
}
