using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Starts the game for a test as its start does: a fresh world (the engine stand-in's reset, and
/// the game's statics as they were at first), its own PlayerPrefs file, the output kept.
/// </summary>
public static class GameWorld
{
	static Dictionary<FieldInfo, object> statics;
	public static StringWriter Output;
	public static string PrefsPath;

	public static void Fresh(string prefsPath = null)
	{
		RestoreStatics();
		PrefsPath = prefsPath ?? Path.GetTempFileName();
		Output = new StringWriter();
		EngineHost.Out = Output;
		EngineHost.Reset(PrefsPath);
	}

	/// <summary>A launch; pass the path of an earlier test's prefs for a second launch.</summary>
	public static void Launch(string prefsPath = null)
	{
		Fresh(prefsPath);
		GameStart.Launch();
	}

	public static void Do(params string[] commands)
	{
		foreach(string command in commands)
			EngineHost.Command(command);
	}

	/// <summary>The `screen` command's answer.</summary>
	public static string Screen()
	{
		int mark = Output.GetStringBuilder().Length;
		EngineHost.Command("screen");
		return Output.ToString().Substring(mark);
	}

	public static string Log()
	{
		return Output.ToString();
	}

	static void RestoreStatics()
	{
		if(statics == null)
		{
			statics = new Dictionary<FieldInfo, object>();
			foreach(System.Type type in typeof(GameController).Assembly.GetTypes())
				if(!type.ContainsGenericParameters)
					foreach(FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if(!f.IsLiteral && !f.IsInitOnly)
							statics[f] = f.GetValue(null);
			return;
		}
		foreach(KeyValuePair<FieldInfo, object> kv in statics)
			kv.Key.SetValue(null, kv.Value);
	}
}
