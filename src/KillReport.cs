using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One line of the kill feed.
/// </summary>
public class KillReport : MonoBehaviour
{
	[SerializeField]
	private Text text;

	public void SetContents(string killer, string killee, KillType killType)
	{
		if(killType == KillType.AI)
			text.text = killer + " destroyed an AI";
		else
			text.text = killer + " killed " + killee;
		// Made from a prototype that may be hidden
		gameObject.SetActive(true);
	}
}
