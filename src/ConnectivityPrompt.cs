/*
 * Static Show and Hide toggle the most recently awakened instance's object, and showing it also
 * hides ConnectingPrompt.
 */
using UnityEngine;

public class ConnectivityPrompt : MonoBehaviour
{
	private static ConnectivityPrompt cp;
	
	// Use this for initialization
	void Awake ()
	{
		cp = this;
	}
	
	public static void Show()
	{
		if(cp != null)
			cp.gameObject.SetActive(true);
		
		// This runs even when no instance of this prompt exists.
		ConnectingPrompt.Hide();
	}
	
	public static void Hide()
	{
		if(cp != null)
			cp.gameObject.SetActive(false);
	}
}
