/*
 * Static session, event and device-id calls for the analytics API. Their bodies are empty, so they
 * only satisfy callers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
		
	public class TalkingDataGA
	{
		public static void AttachCurrentThread ()
		{

		}

		public static void DetachCurrentThread ()
		{
			
		}

		public static String GetDeviceId ()
		{
			// Nothing assigns di, so GetDeviceId always returns null and callers must handle that.
			String di = null;
			return di;
		}

		public static void OnStart (String appID, String channelId)
		{

		}

		public static void OnEnd ()
		{
			
		}
		
		public static void OnKill ()
		{
			
		}
		
		public static void OnEvent (String actionId, Dictionary<String,object> parameters)
		{
			
		}

		public static void SetVerboseLogDisabled ()
		{

		}
		
	}
