using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One line of the feed saying who joined or left; the message ("{0}" is the name) tells which.
/// </summary>
public class LeaveJoinReport : MonoBehaviour
{
	[SerializeField]
	private Text text;
	[SerializeField]
	private string message = "{0} joined";

	public void SetContents(string name)
	{
		text.text = string.Format(message, name);
		gameObject.SetActive(true);
	}
}
