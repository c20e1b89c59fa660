// Stand-in for Unity's Social API and Game Center: the local user is never signed in, so every request fails.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope
	{
		Today,
		Week,
		AllTime
	}

	public enum UserScope
	{
		Global,
		FriendsOnly
	}

	public struct Range
	{
		public int from;
		public int count;

		public Range(int fromValue, int valueCount)
		{
			from = fromValue;
			count = valueCount;
		}
	}

	public interface IUserProfile
	{
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
		void LoadFriends(Action<bool> callback);
	}

	public interface IScore
	{
		string userID { get; }
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		void ReportProgress(Action<bool> callback);
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		TimeScope timeScope { get; set; }
		UserScope userScope { get; set; }
		Range range { get; set; }
		IScore[] scores { get; }
		void LoadScores(Action<bool> callback);
	}

	internal sealed class LocalUser : ILocalUser
	{
		/// <summary>
		/// Always false here, so every caller sees a player who is not signed in; in Unity it turns
		/// true once Authenticate succeeds.
		/// </summary>
		public bool authenticated
		{
			get { return false; }
		}

		public void Authenticate(Action<bool> callback)
		{
			callback(false);
		}

		public void LoadFriends(Action<bool> callback)
		{
			callback(false);
		}
	}

	internal sealed class Achievement : IAchievement
	{
		public string id { get; set; }
		public double percentCompleted { get; set; }

		public bool completed
		{
			get { return percentCompleted >= 100.0; }
		}

		public void ReportProgress(Action<bool> callback)
		{
			Social.ReportProgress(id, percentCompleted, callback);
		}
	}

	internal sealed class Leaderboard : ILeaderboard
	{
		public string id { get; set; }
		public TimeScope timeScope { get; set; }
		public UserScope userScope { get; set; }
		public Range range { get; set; }
		public IScore[] scores { get; } = new IScore[0];

		/// <summary>
		/// Fails at once and leaves scores empty; in Unity a successful load fills scores from the
		/// platform.
		/// </summary>
		public void LoadScores(Action<bool> callback)
		{
			callback(false);
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	// Apple's Game Center; the game names its namespace but calls it only through Social.
	public class GameCenterPlatform
	{
	}
}

namespace UnityEngine
{
	public static class Social
	{
		private static readonly ILocalUser _localUser = new LocalUser();

		public static ILocalUser localUser
		{
			get { return _localUser; }
		}

		public static ILeaderboard CreateLeaderboard()
		{
			return new Leaderboard();
		}

		public static IAchievement CreateAchievement()
		{
			return new Achievement();
		}

		public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			callback(new IUserProfile[0]);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			callback(false);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			callback(false);
		}

		// No one is signed in, so there is no UI to show.
		public static void ShowAchievementsUI()
		{
		}

		public static void ShowLeaderboardUI()
		{
		}
	}
}
