/*
 * Mission begin, complete and fail reporting calls; every body is empty, so nothing is recorded.
 */
using UnityEngine;

	public class TDGAMission
	{
		public static void OnBegin (string missionId)
		{

		}

		public static void OnCompleted (string missionId)
		{
		
		}

		public static void OnFailed (string missionId,string failedCause)
		{
	
		}
	}
