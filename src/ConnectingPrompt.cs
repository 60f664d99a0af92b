/*
 * Static Show and Hide toggle the most recently awakened instance's object, and do nothing before
 * any Awake.
 */
using UnityEngine;


public class ConnectingPrompt : MonoBehaviour
{
	private static ConnectingPrompt cp;
	
	// Use this for initialization
	void Awake ()
	{
		cp = this;
	}
	
	public static void Show()
	{
		if(cp != null)
			cp.gameObject.SetActive(true);
	}
	
	public static void Hide()
	{
		if(cp != null)
			cp.gameObject.SetActive(false);
	}
}
