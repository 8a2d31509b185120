// Stand-in for Google Play Games services: sign-in and leaderboards kept on this device. The
// local user signs in while the device is online; scores are kept per leaderboard.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = Application.internetReachability != NetworkReachability.NotReachable;
			if (callback != null) callback(authenticated);
		}
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		public static bool DebugLogEnabled;
		static PlayGamesPlatform mInstance;
		/// <summary>
		/// Instance stays null in this stub until Activate runs, unlike the Play Games plugin,
		/// whose Instance getter creates the platform on first use.
		/// </summary>
		public static PlayGamesPlatform Instance { get { return mInstance; } }

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
		public readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();
		public int leaderboardShown;

		public static PlayGamesPlatform Activate()
		{
			if (mInstance == null) mInstance = new PlayGamesPlatform();
			Social.Active = mInstance;
			return mInstance;
		}

		public ILocalUser localUser { get { return user; } }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (user.authenticated)
			{
				if (!scores.ContainsKey(board)) scores[board] = new List<long>();
				scores[board].Add(score);
			}
			if (DebugLogEnabled) Debug.Log("PlayGames: score " + score + " to " + board + ": " + user.authenticated);
			if (callback != null) callback(user.authenticated);
		}

		public void ShowLeaderboardUI()
		{
			if (user.authenticated) leaderboardShown++;
		}
	}
}
