// Stand-in for Ultimate Mobile's game services: sign-in, leaderboards and achievements kept in memory and printed.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UltimateMobileSettings holds two leaderboards fixed in code, Wins and Kills, which
/// ShowLeaderBoardsUI walks through. GooglePlayConnection.CheckState reads the singleton's signedIn
/// flag. Connect and Disconnect flip that flag at once, with no platform sign-in, and fire the
/// static events that EngineHost.OnReset clears.
/// </summary>
public class UM_Leaderboard
{
	public string Id { get; private set; }

	internal UM_Leaderboard(string id) { Id = id; }
}

public class UltimateMobileSettings
{
	public static readonly UltimateMobileSettings Instance = new UltimateMobileSettings();

	internal readonly UM_Leaderboard[] leaderboards = { new UM_Leaderboard("Wins"), new UM_Leaderboard("Kills") };

	public UM_Leaderboard GetLeaderboardById(string id)
	{
		foreach (UM_Leaderboard l in leaderboards)
			if (l.Id == id) return l;
		return null;
	}
}

public static class GooglePlayConnection
{
	public static bool CheckState() { return UM_GameServiceManager.instance.signedIn; }
}

public class UM_GameServiceManager : SA_Singleton<UM_GameServiceManager>
{
	public static event System.Action OnPlayerConnected;
	public static event System.Action OnPlayerDisconnected;

	static UM_GameServiceManager()
	{
		EngineHost.OnReset += () => { OnPlayerConnected = null; OnPlayerDisconnected = null; };
	}

	public static UM_GameServiceManager instance { get { return Instance; } }

	internal bool signedIn;
	public readonly Dictionary<string, long> SubmittedScores = new Dictionary<string, long>();
	public readonly List<string> UnlockedAchievements = new List<string>();

	public void Connect()
	{
		if (signedIn) return;
		signedIn = true;
		Debug.Log("Game services: signed in");
		if (OnPlayerConnected != null) OnPlayerConnected();
	}

	public void Disconnect()
	{
		if (!signedIn) return;
		signedIn = false;
		Debug.Log("Game services: signed out");
		if (OnPlayerDisconnected != null) OnPlayerDisconnected();
	}

	public void SubmitScore(UM_Leaderboard leaderboard, long score)
	{
		SubmittedScores[leaderboard.Id] = score;
		Debug.Log("Game services: score " + score + " sent to " + leaderboard.Id);
	}

	public void UnlockAchievement(string id)
	{
		if (!UnlockedAchievements.Contains(id)) UnlockedAchievements.Add(id);
		Debug.Log("Game services: achievement " + id + " unlocked");
	}

	public void ShowLeaderBoardsUI()
	{
		foreach (UM_Leaderboard l in UltimateMobileSettings.Instance.leaderboards) ShowLeaderBoardUI(l);
	}

	public void ShowLeaderBoardUI(UM_Leaderboard leaderboard)
	{
		long s;
		Debug.Log("Game services: leaderboard " + leaderboard.Id + ": " + (SubmittedScores.TryGetValue(leaderboard.Id, out s) ? s.ToString() : "no score"));
	}

	public void ShowAchievementsUI()
	{
		Debug.Log("Game services: achievements: " + (UnlockedAchievements.Count == 0 ? "none" : string.Join(", ", UnlockedAchievements)));
	}
}
