// Stand-in for the Google Play Games plugin: Activate makes it Social's active platform; it signs
// in a local player, keeps the scores reported to each leaderboard and prints the leaderboard.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public sealed class PlayGamesPlatform : ISocialPlatform
	{
		sealed class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }
			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				Debug.Log("[Play Games] signed in: local player");
				callback(true);
			}
		}

		readonly LocalUser _user = new LocalUser();
		readonly Dictionary<string, long> _best = new Dictionary<string, long>();

		public static PlayGamesPlatform Instance { get; private set; }

		public static PlayGamesPlatform Activate()
		{
			if (Instance == null) Instance = new PlayGamesPlatform();
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return _user; } }

		/// <summary>Keeps the best score per leaderboard; fails while nobody is signed in.</summary>
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!_user.authenticated) { callback(false); return; }
			long old;
			if (!_best.TryGetValue(board, out old) || score > old) _best[board] = score;
			Debug.Log("[Play Games] score " + score + " reported to " + board);
			callback(true);
		}

		public long BestScore(string board) { long s; return _best.TryGetValue(board, out s) ? s : 0; }

		public void ShowLeaderboardUI()
		{
			Debug.Log("[Play Games] leaderboard" + (_best.Count == 0 ? ": no scores yet" : ""));
			foreach (KeyValuePair<string, long> pair in _best.OrderBy(p => p.Key))
				Debug.Log("[Play Games]   " + pair.Key + ": 1. local player " + pair.Value);
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	/// <summary>Declared for AppStateClient's signature; nothing calls it.</summary>
	public interface OnStateLoadedListener { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	/// <summary>Declared for InvitationReceivedDelegate's signature.</summary>
	public class Invitation { }

	/// <summary>Declared for MatchDelegate's signature.</summary>
	public class TurnBasedMatch { }
}
