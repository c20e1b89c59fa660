// Stand-in for the phone behind AndroidJavaClass/AndroidJavaObject and its services, offline: nothing is paid, no ad, sign-in refused, no other app, no network, no online parameters; analytics kept in memory.
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class AndroidDevice
	{
		// Billing never pays; only a test may set this to make it pay.
		public static bool billingPays;

		// The analytics events sent, each "event:label".
		public static readonly List<string> events = new List<string>();

		// The seconds until the scheduled local notification shows; 0 when none is scheduled.
		public static int notification;

		// The GameObject that gets the answers, as UnitySendMessage does.
		private static string receiver;

		internal static object GetStatic(string className, string fieldName)
		{
			return fieldName == "currentActivity" ? new AndroidJavaObject(className + ".currentActivity") : null;
		}

		internal static object Call(string method, object[] args)
		{
			switch (method)
			{
				case "setReceiver":
					receiver = (string)args[0];
					return null;
				case "makePay":
					Answer(billingPays ? "OnPurchaseSucceeded" : "OnPurchaseFailed", (string)args[0]);
					return null;
				case "checkVideoAvailable":
					Answer("OnVideoAvailable", "false");
					return null;
				case "loginSocial":
				case "loginSocialHidden":
				case "inviteFriends":
				case "uploadScore":
				case "getRankingsList":
					Answer("OnLoginFailed", string.Empty);
					return null;
				case "getNetAvailable":
					Answer("OnNetAvailable", "false");
					return null;
				case "checkAppInstall":
					return false;
				case "isMusicEnabled":
					return true;
				case "getAppVersion":
					var app = Assembly.GetEntryAssembly();
					return app == null ? string.Empty : app.GetName().Version.ToString();
				case "getConfigParams":
					return null;
				case "getBackupPath":
					return Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "backup")).FullName;
				case "startLocalNotification":
					notification = (int)args[0];
					return null;
				case "cancelLocalNotification":
					notification = 0;
					return null;
				case "onEvent":
					events.Add(string.Join(":", args));
					return null;
				default:
					// The store, web pages, sharing, ads, notices and online requests open nothing here.
					return null;
			}
		}

		// Android answers on the main thread's next frame, with a message to the named object.
		private static void Answer(string method, string arg)
		{
			var to = receiver;
			Host.Delay(0f, () =>
			{
				var go = to == null ? null : GameObject.Find(to);
				if (go)
				{
					go.SendMessage(method, arg);
				}
			});
		}
	}
}
