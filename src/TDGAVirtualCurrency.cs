/*
 * Reporting calls for virtual-currency charge requests, charge successes and rewards. All three
 * bodies are empty, so calls return without effect.
 */
using UnityEngine;
using System;

	public class TDGAVirtualCurrency
	{
		public static void OnChargeRequest (String orderId, String iapId, double currencyAmount, String currencyType,
						double virtualCurrencyAmount, String paymentType)
		{
			
		}
		
		public static void OnChargeSuccess (String orderId)
		{

		}

		public static void OnReward (double virtualCurrencyAmount, String reason)
		{

		}
	}
