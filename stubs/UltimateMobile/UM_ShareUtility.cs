// Stand-in for Ultimate Mobile's sharing: prints the service, the message and the picture's size.
using UnityEngine;

public static class UM_ShareUtility
{
	public static void ShareMedia(string caption, string message, Texture2D texture) { Share("share sheet (" + caption + ")", message, texture); }
	public static void FacebookShare(string message, Texture2D texture) { Share("Facebook", message, texture); }
	public static void TwitterShare(string message, Texture2D texture) { Share("Twitter", message, texture); }

	static void Share(string service, string message, Texture2D texture)
	{
		string picture = texture == null ? "no picture" : "picture " + texture.width + "x" + texture.height;
		Debug.Log("Share to " + service + ": " + message + " [" + picture + "]");
	}
}
