// Stand-in for the engine's Social API: it forwards to the active platform (set by a plugin such
// as Play Games); with none active every request calls back false.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowLeaderboardUI();
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		sealed class NoUser : ILocalUser
		{
			public bool authenticated { get { return false; } }
			public void Authenticate(Action<bool> callback) { callback(false); }
		}
		static readonly ILocalUser _noUser = new NoUser();

		public static ISocialPlatform Active { get; set; }
		public static ILocalUser localUser { get { return Active != null ? Active.localUser : _noUser; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (Active != null) Active.ReportScore(score, board, callback);
			else callback(false);
		}

		public static void ShowLeaderboardUI()
		{
			if (Active != null) Active.ShowLeaderboardUI();
		}
	}
}
