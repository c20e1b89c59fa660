/*
 * Holds leaderboard entries parsed from bundled text assets, reached through a singleton set in
 * Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class KLeaderBoard : MonoBehaviour
{
	public class UserData
	{
		public string userName;
		public string userIcon;
		public int highScore;
	}

	public static KLeaderBoard Instance;
	private int _myScore = -1;

	public TextAsset topList1;
	public TextAsset topList2;
	public TextAsset topList3;
	public TextAsset topList4;
	public TextAsset topList5;
	public TextAsset topList6;
	
	[HideInInspector]
	public List<UserData> allUserDataList = new List<UserData> (10) ;

	/// <summary>
	/// Replaces the list rather than appending; each line is icon, name, score separated by commas,
	/// extra fields are ignored, and lines with fewer than three fields, such as a trailing empty
	/// line, are skipped.
	/// </summary>
	public void LoadLocal(TextAsset userDataText)
	{
		allUserDataList.Clear ();
		string userDate = userDataText.text;
		string [] userDatas = userDate.Split('\n');
		foreach (string userData in userDatas) 
		{
			string[] data = userData.Split(',');
			if (data.Length < 3)
				continue;
			UserData data1 = new UserData();
			data1.userName = data[1];
			data1.userIcon = data[0];
			data1.highScore = KUtils.ToInt(data[2]);
			allUserDataList.Add(data1);
		}
	}

	void Awake()
	{
		Instance = this;
	}
}
