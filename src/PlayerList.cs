using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scoreboard: a row per player, made from the row prototype, whose Texts (in child order)
/// show the name, the kills and the deaths.
/// </summary>
public class PlayerList : MonoBehaviour
{
	[SerializeField]
	private GameObject rowProto;

	private readonly List<GameObject> rows = new List<GameObject>();
	private readonly Dictionary<PhotonPlayer, Text[]> rowTexts = new Dictionary<PhotonPlayer, Text[]>();

	void OnEnable()
	{
		// A list that was hidden missed the updates
		if(MatchManager.Instance() != null)
			Populate(MatchManager.Instance().ScoresList());
	}

	public void Populate(List<ScoreboardEntry> scores)
	{
		foreach(GameObject row in rows)
		{
			row.SetActive(false);
			Destroy(row);
		}
		rows.Clear();
		rowTexts.Clear();

		foreach(ScoreboardEntry score in scores)
			Refresh(score);
	}

	public void Refresh(ScoreboardEntry score)
	{
		if(score == null || score.player == null)
			return;

		Text[] texts;
		if(!rowTexts.TryGetValue(score.player, out texts))
		{
			GameObject row = Instantiate(rowProto) as GameObject;
			row.transform.SetParent(rowProto.transform.parent, false);
			row.SetActive(true);
			rows.Add(row);
			texts = row.GetComponentsInChildren<Text>();
			rowTexts[score.player] = texts;
		}
		texts[0].text = score.player.name;
		texts[1].text = score.Kills().ToString();
		texts[2].text = score.deaths.ToString();
	}
}
