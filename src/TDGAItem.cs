/*
 * Static entry points for reporting item purchases and uses; both method bodies are empty.
 */
using UnityEngine;
using System;

	public class TDGAItem{
		private static string JAVA_CLASS = "com.tendcloud.tenddata.TDGAItem";
		/// <summary>
		/// A static field initializer, so the Java class named by JAVA_CLASS is loaded when this
		/// type is first used.
		/// </summary>
		private static AndroidJavaClass agent = new AndroidJavaClass(JAVA_CLASS);

		public static void OnPurchase (String item, int itemNumber, double priceInVirtualCurrency)
		{
			
		}

		public static void OnUse (String item, int itemNumber)
		{
			
		}
		
	}
