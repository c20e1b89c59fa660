/*
 * Wraps Unity's Social API for one leaderboard and a configured set of achievements, as a lazily
 * created singleton. Awake builds the achievement objects, loads their saved progress from
 * PlayerPrefs, builds four leaderboard queries and then signs in. A successful sign-in loads
 * friends and all four boards. Each board load is asynchronous: scores first, then the profiles
 * for those scores' user IDs, which land in the matching users field. Progress is kept in
 * PlayerPrefs under each achievement ID and sent to the service only when the local user is signed
 * in.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using Range = UnityEngine.SocialPlatforms.Range;
using System.Collections;

public class GameCenterController : MonoBehaviour {

    public string leaderboardID = "Leaderboard";
	private ILeaderboard totalLeaderboard;
	private IUserProfile[] totalUsers;

	private ILeaderboard weekLeaderboard;
	private IUserProfile[] weekUsers;

	private ILeaderboard todayLeaderboard;
	private IUserProfile[] todayUsers;

	private ILeaderboard friendLeaderboard;
	private IUserProfile[] friendUsers;

	/// <summary>
	/// Each query asks for ranks starting at 1 with this many entries, i.e. the top 10.
	/// </summary>
	private int leaderboardCount = 10;

	private IAchievement[] achievements;
	/// <summary>
	/// Parallel to achievements: index i of both arrays refers to the same achievement.
	/// </summary>
	public string[] achievementsID;
	
	private static GameCenterController GCC;

	public static GameCenterController Instance
	{
		get
		{
			// Creates a host object when none exists; AddComponent runs Awake, which assigns GCC
			// itself.
			if(GCC == null)
			{
				GCC = new GameObject("GameCenterController").AddComponent<GameCenterController>();
			}
			return GCC;
		}
	}
	
    private void Awake()
    {
		// Order matters: LoadAchievements indexes the array CreateAchievementInstances builds, and
		// the sign-in callback uses the leaderboards, so both must exist before Authenticate.
		GCC = this;
		CreateAchievementInstances();
		CreateLeaderboardInstances();
		LoadAchievements();
        Authenticate();
    }

	private void CreateLeaderboardInstances(){
		// All four queries share leaderboardID and differ only in time scope (all time, week,
		// today) and user scope (global or friends).
		totalLeaderboard = Social.CreateLeaderboard();
		totalLeaderboard.id = leaderboardID;
		totalLeaderboard.timeScope = TimeScope.AllTime;
		totalLeaderboard.userScope = UserScope.Global;
		totalLeaderboard.range = new Range(1, leaderboardCount);

		weekLeaderboard = Social.CreateLeaderboard();
		weekLeaderboard.id = leaderboardID;
		weekLeaderboard.timeScope = TimeScope.Week;
		weekLeaderboard.userScope = UserScope.Global;
		weekLeaderboard.range = new Range(1, leaderboardCount);

		todayLeaderboard = Social.CreateLeaderboard();
		todayLeaderboard.id = leaderboardID;
		todayLeaderboard.timeScope = TimeScope.Today;
		todayLeaderboard.userScope = UserScope.Global;
		todayLeaderboard.range = new Range(1, leaderboardCount);

		friendLeaderboard = Social.CreateLeaderboard();
		friendLeaderboard.id = leaderboardID;
		friendLeaderboard.timeScope = TimeScope.AllTime;
		friendLeaderboard.userScope = UserScope.FriendsOnly;
		friendLeaderboard.range = new Range(1, leaderboardCount);
	}
	private void CreateAchievementInstances(){
		int count = achievementsID.Length;
		achievements = new IAchievement[count];
		for(int i = 0;i < count;i++)
		{
			IAchievement achievement = Social.CreateAchievement();
			achievement.id = achievementsID[i];
			achievements[i] = achievement;
		}
	}

	private void LoadAchievements(){
		int count = achievements.Length;
		for(int i = 0;i < count;i++){
			// Defaults to 0 when nothing was saved under that ID.
			achievements[i].percentCompleted = PlayerPrefs.GetFloat(achievementsID[i],0);
		}
	}

	public void SaveAchievements(){
		int count = achievements.Length;
		for(int i = 0;i < count;i++){
			// percentCompleted is a double, narrowed to float for PlayerPrefs.
			PlayerPrefs.SetFloat(achievementsID[i],(float)achievements[i].percentCompleted);
		}
	}

    public void Authenticate()
    {
        // When already signed in nothing loads here; boards are refreshed by ReportScore instead.
        // A failed sign-in only logs.
        if (!IsUserAuthenticated())
        {
            Social.localUser.Authenticate((bool authenticateResult) =>
            {
                Debug.Log("Authenticated:" + authenticateResult);
                if (authenticateResult == true)
                {
                    LoadFriends();
                    LoadLeaderboard();
                }
            });
        }

    }

	public bool IsUserAuthenticated(){
		if(Social.localUser.authenticated){
			return true;
		}
		return false;
	}

	private void LoadLeaderboard(){
		// The four loads are independent; each users field stays null until its own scores and
		// profiles have both arrived.
		totalLeaderboard.LoadScores((bool totalResult)=>{
			Debug.Log("totalResult:" + totalResult);
			if(totalResult){
				QueryUsers(totalLeaderboard.scores, (r) => { totalUsers = r; });
			}
		});

		
		weekLeaderboard.LoadScores((bool weekResult)=>{
			Debug.Log("weekResult:" + weekResult);
			if(weekResult){
				QueryUsers(weekLeaderboard.scores, (r) => { weekUsers = r; });
			}
		});

		todayLeaderboard.LoadScores((bool todayResult)=>{
			Debug.Log("todayResult:" + todayResult);
			if(todayResult){
				QueryUsers(todayLeaderboard.scores, (r) => { todayUsers = r; });
			}
		});

		friendLeaderboard.LoadScores((bool friendResult)=>{
			Debug.Log("friendResult:" + friendResult);
			if(friendResult){
				QueryUsers(friendLeaderboard.scores, (r) => { friendUsers = r; });
			}
		});
	}

	private void QueryUsers(IScore[] scores, Action<IUserProfile[]> onUsersLoaded){
		// User IDs are gathered in score order and resolved in one LoadUsers call.
		string[] uids = new string[scores.Length];
		for(int i = 0;i<scores.Length;i++){
			uids[i] = scores[i].userID;
		}
		Social.LoadUsers(uids, (r) => {
			onUsersLoaded(r);
		});

	}

    private void LoadFriends()
    {
        Social.localUser.LoadFriends((bool loadFriendsResult) => {
            Debug.Log("LoadFriends:"+loadFriendsResult);
        });
    }

	public Hashtable GetTotalLeaderboard(){
		// One-entry table: the key is the leaderboard query holding the scores, the value is the
		// profile array, which may still be null.
		Hashtable ht = new Hashtable();
		ht.Add(totalLeaderboard,totalUsers);
		return ht;
	}

	public Hashtable GetWeekLeaderboard(){
		Hashtable ht = new Hashtable();
		ht.Add(weekLeaderboard,weekUsers);
		return ht;
	}

	public Hashtable GetTodayLeaderboard(){
		Hashtable ht = new Hashtable();
		ht.Add(todayLeaderboard,todayUsers);
		return ht;
	}

	public Hashtable GetFriendLeaderboard(){
		Hashtable ht = new Hashtable();
		ht.Add(friendLeaderboard,friendUsers);
		return ht;
	}
	
	public void ReportAchievements(){
		SaveAchievements();
		if(Social.localUser.authenticated){
			foreach(IAchievement achievement in achievements){
				// The copy gives each callback its own variable for the logged id.
				IAchievement ia = achievement;
				ia.ReportProgress((bool ReportAchievementResult) => {
					Debug.Log("ReportAchievement"+ia.id+"Result:"+ReportAchievementResult);
				});
			}
		}
	}

	public void AddAchievementsProgress(string id,float percentageToAdd){
		IAchievement ach = GetAchievement(id);
		if(ach != null){
			// Adds without clamping: 40 + 25 gives 65, saved and reported as the absolute 65; 90 +
			// 25 gives 115.
			ach.percentCompleted += percentageToAdd;
			SaveAchievements();
			ReportAchievementProgress(id,(float)ach.percentCompleted);
		}else{
			// For an ID not in achievementsID, the increment itself is sent as the total progress
			// and nothing is saved.
			ReportAchievementProgress(id,percentageToAdd);
		}
	}
	
	public void ReportAchievementProgress(string id,float progressCompleted){
		if(IsUserAuthenticated()){
            // Skipped when signed out; the caller's local save still happens.
            Social.ReportProgress(id,(double)progressCompleted, (bool result) => {
                Debug.Log("ReportAchievement" + id + "Result:" + result);
            });
		}
	}

	private bool IsAchievementComplete(string achievementID){
		if(achievements != null){
			foreach(IAchievement achievement in achievements){
				// True only when an achievement with this ID exists and the API marks it
				// completed.
				if(achievement.id == achievementID && achievement.completed){
					return true;
				}
			}
		}
		return false;
    }
	
	public void ReportScore(long score){
		if(Social.localUser.authenticated)
        {
            // A successful submit reloads all four boards so the cached tables include the new
            // score.
            Social.ReportScore(score, leaderboardID, (bool reportScoreResult) => {
                Debug.Log("reportScoreResult:" + reportScoreResult);
                if (reportScoreResult)
                {
                    LoadLeaderboard();
                }
            });
		}
	}
    
	/// <returns>The achievement.</returns>
	/// <param name="achievementID">Achievement ID.</param>
	private IAchievement GetAchievement(string achievementID){
		// Exact, case-sensitive match; null when the array is missing or no ID matches.
		if(achievements != null){
			foreach(IAchievement achievement in achievements){
				if(achievement.id.Equals(achievementID)){
                    return achievement;
				}
			}
		}
		return null;
	}
    
	public void ShowAchievements(){
		// Does nothing when signed out rather than prompting sign-in.
		if(Social.localUser.authenticated){
			Social.ShowAchievementsUI();
		}
	}
	
	public void ShowLeaderboard(){
		if(Social.localUser.authenticated){
			Social.ShowLeaderboardUI();
		}
	}
}
