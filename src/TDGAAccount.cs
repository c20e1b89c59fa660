/*
 * Account-profile calls for an analytics API. Every method body is empty, so setters have no
 * effect and SetAccount ignores its id and returns a new instance.
 */
using UnityEngine;
using System;


	public class TDGAAccount
	{
		public static TDGAAccount SetAccount (String accountId)
		{
			TDGAAccount account = new TDGAAccount ();
			
			return account;
		}

		public void SetAccountName (String accountName)
		{
			
		}

		public void SetAccountType (AccountType type)
		{
			
		}

		public void SetLevel (int level)
		{
			
		}
 
		public void SetAge (int age)
		{
			
		}

		public void SetGender (Gender type)
		{
			
		}

		public void SetGameServer (String gameServer)
		{
			
		}
	}
