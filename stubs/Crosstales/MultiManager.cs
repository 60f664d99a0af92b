// Stand-in for the Crosstales bad-word filter: masks whole listed words of the named sources with '*'.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Crosstales.BadWord
{
	public enum ManagerMask { BadWord, All }

	public static class MultiManager
	{
		static readonly Dictionary<string, string[]> lists = new Dictionary<string, string[]>
		{
			{ "english", new[] { "damn", "hell", "crap", "piss", "arse", "ass", "bastard", "bitch", "bloody", "bugger", "shit", "wanker" } },
			{ "_global", new[] { "idiot", "stupid", "moron", "loser", "noob", "jerk", "dork", "twit", "dummy", "sucker", "scum", "suck" } },
		};

		// Only the bad-word part is stood in; an unknown source is skipped.
		public static string ReplaceAll(string text, ManagerMask mask, string[] sources)
		{
			if (string.IsNullOrEmpty(text) || sources == null || (mask != ManagerMask.BadWord && mask != ManagerMask.All)) return text;
			foreach (string source in sources)
			{
				string[] words;
				if (source == null || !lists.TryGetValue(source, out words)) continue;
				string pattern = @"\b(?:" + string.Join("|", System.Array.ConvertAll(words, Regex.Escape)) + @")\b";
				text = Regex.Replace(text, pattern, m => new string('*', m.Length), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
			}
			return text;
		}
	}
}
