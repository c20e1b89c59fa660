/*
 * Keeps the game's saved key/value state in two archives: a persistent one that is written to
 * disk, and a temporary one that all reads come from. Both fields start as the same object after
 * Load, and they only split when ProcessArchive merges a profile with a different id, so merged
 * values can be read without going into the persistent archive. Every setter writes the persistent
 * archive and, when the two differ, the temporary one too. OnEnable loads or creates the archive
 * and fires OnLoad, Save writes only when the persistent archive reports changes, and OnDisable
 * saves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class KGameState : MonoBehaviour
{
	/// <summary>
	/// Profiles with a different id that were merged into the temporary archive, keyed by id; their
	/// serverSaveDate lets ProcessArchive skip a file that has not been written since.
	/// </summary>
	static Dictionary<string, KArchive> g_otherArchives = new Dictionary<string, KArchive>();
	/// <summary>
	/// Profiles rejected by IsOtherProfileValid; an entry is removed once a later read of the same
	/// id is accepted.
	/// </summary>
	static Dictionary<string, KArchive> g_invalidArchives = new Dictionary<string, KArchive>();
	/// <summary>
	/// Holds the same object as g_temporaryArchive until another profile is merged, which is why
	/// every writer compares the two before writing twice.
	/// </summary>
	static KArchive g_persistentArchive;
	static KArchive g_temporaryArchive;

	public static System.Action OnLoad;
	public static System.Action OnSynchronise;

	public static int Coin
	{
		// Reads the temporary archive, so Coin += 5 with 10 persistent and 15 temporary coin
		// stores 20 in both.
		get { return g_temporaryArchive.coin; }
		set
		{
			g_persistentArchive.coin = value;
			if (g_temporaryArchive != g_persistentArchive)
			{
				g_temporaryArchive.coin = value;
			}
		}
	}
	public static int Stone
	{
		get { return g_temporaryArchive.stone; }
		set
		{
			g_persistentArchive.stone = value;
			if (g_temporaryArchive != g_persistentArchive)
			{
				g_temporaryArchive.stone = value;
			}
		}
	}
	public static int Feather
	{
		// Stored as plain int keys with default 0; because GetInt checks for null, reading these
		// before Load returns 0.
		get { return GetInt("Feather", 0); }
		set { SetInt("Feather", value); }
	}
	public static int newYearBag
	{
		get { return GetInt("newYearBag", 0); }
		set { SetInt("newYearBag", value); }
	}
	public static int firecracker
	{
		get { return GetInt("firecracker", 0); }
		set { SetInt("firecracker", value); }
	}

	public static bool HasKey(string key)
	{
		// Checks the temporary archive, so keys that came only from a merged profile count as
		// present.
		return g_temporaryArchive.HasKey(key);
	}
	public static void DeleteKey(string key)
	{
		g_persistentArchive.DeleteKey(key);
		if (g_temporaryArchive != g_persistentArchive)
		{
			g_temporaryArchive.DeleteKey(key);
		}
	}
	public static void DeleteAll()
	{
		g_persistentArchive.DeleteAll();
		if (g_temporaryArchive != g_persistentArchive)
		{
			g_temporaryArchive.DeleteAll();
		}

		g_otherArchives.Clear();
		g_invalidArchives.Clear();

		// Deletes each file at the top level of both directories; subdirectories are kept, and one
		// failure logs and stops the rest of that directory.
		DeleteFiles(Application.persistentDataPath);
		DeleteFiles(Application.temporaryCachePath);
	}

	static void DeleteFiles(string path)
	{
		try
		{
			string[] names = Directory.GetFiles(path);
			foreach (string name in names)
			{
				File.Delete(Path.Combine(path, name));
			}
		}
		catch (Exception exception)
		{
			Debug.LogError("Failed to delete all files: " + exception.Message);
		}
	}

	public static int GetInt(string key)
	{
		// Before Load has run this returns 0 instead of throwing, unlike GetFloat and GetString.
		if (g_temporaryArchive != null)
			return g_temporaryArchive.GetInt(key);
		else
			return 0;
	}
	public static int GetInt(string key, int defaultValue)
	{
		if (g_temporaryArchive != null)
			return g_temporaryArchive.GetInt(key, defaultValue);
		else
			return defaultValue;
	}

	public static void SetInt(string key, int value)
	{
		g_persistentArchive.SetInt(key, value);
		if (g_temporaryArchive != g_persistentArchive)
		{
			g_temporaryArchive.SetInt(key, value);
		}
	}
	public static float GetFloat(string key)
	{
		return g_temporaryArchive.GetFloat(key);
	}
	public static float GetFloat(string key, float defalutValue)
	{
		return g_temporaryArchive.GetFloat(key, defalutValue);
	}
	public static void SetFloat(string key, float value)
	{
		g_persistentArchive.SetFloat(key, value);
		if (g_temporaryArchive != g_persistentArchive)
		{
			g_temporaryArchive.SetFloat(key, value);
		}
	}
	public static string GetString(string key)
	{
		return g_temporaryArchive.GetString(key);
	}
	public static void SetString(string key, string value)
	{
		g_persistentArchive.SetString(key, value);
		if (g_temporaryArchive != g_persistentArchive)
		{
			g_temporaryArchive.SetString(key, value);
		}
	}

	public static void Synchronise()
	{
		// Writes pending changes first; after a first Load and the OnSynchronise handlers, the
		// second Save writes whatever they modified.
		Save();

		if (g_persistentArchive == null)
		{
			Load();
			if (OnSynchronise != null)
				OnSynchronise();
		}

		Save();
	}

	static void Load()
	{
		// Only the first call does any work; if no archive loads, an empty one is created under
		// the same uid and used for both fields.
		if (g_persistentArchive == null)
		{
			KArchive archive = KArchive.Load(KFileUtils.archiveUid, true);
			if (archive == null)
			{
				archive = new KArchive(KFileUtils.archiveUid);
			}
			g_temporaryArchive = g_persistentArchive = archive;
			if (OnLoad != null)
				OnLoad();
		}
	}
	public static void Save()
	{
		// The null check lets Save be called before Load, and nothing is written unless the
		// archive is marked modified.
		if (g_persistentArchive != null && g_persistentArchive.modified)
		{
			g_persistentArchive.Save();
		}
	}

	static bool IsOtherProfileValid(KArchive otherProfile)
	{
		return true;
	}

	/// <summary>
	/// Merges the gift into both archives. Its coin is then added to the coin total of each, not
	/// taken as a maximum.
	/// </summary>
	static bool MergeGiftArchive(byte[] bytes)
	{
		// The gift is read under the persistent archive's id and stamped with the current time;
		// when it fails to load, false is returned and both archives stay untouched.
		KArchive giftArchive = KArchive.Load(g_persistentArchive.archiveUdid, bytes, true, System.DateTime.Now);
		if (giftArchive != null)
		{
			g_persistentArchive.Merge(giftArchive);
			if (g_persistentArchive != g_temporaryArchive)
			{
				g_temporaryArchive.Merge(giftArchive);
			}
			g_persistentArchive.coin	+= giftArchive.coin;
			if (g_persistentArchive != g_temporaryArchive)
			{
				g_temporaryArchive.coin	+= giftArchive.coin;
			}
			return true;
		}
		return false;
	}

	static void ProcessArchive(string filePath)
	{
		// The file name without extension is the profile id.
		string archiveUdid = Path.GetFileNameWithoutExtension(filePath);

		if (archiveUdid == g_persistentArchive.archiveUdid)
		{
			// Mix the other profile in current archive if it is valid
			try
			{
				System.DateTime fileTimestamp = File.GetLastWriteTime(filePath);
				// A file under our own id is merged only if it was written after the last server
				// save date.
				if (fileTimestamp > g_persistentArchive.serverSaveDate)
				{
					// Load it
					KArchive otherSameProfile = KArchive.Load(archiveUdid, false);
					if (otherSameProfile != null)
					{
						g_persistentArchive.Merge(otherSameProfile);
						if (g_persistentArchive != g_temporaryArchive)
						{
							g_temporaryArchive.Merge(otherSameProfile);
						}
						// Coin takes the larger of the two instead of the merged value, e.g. 50
						// and 80 give 80; only the persistent archive's coin is set here.
						g_persistentArchive.coin                = Mathf.Max(g_persistentArchive.coin, otherSameProfile.coin);

						// Stamping 10 ms after the file time makes the next pass see the same file
						// as not newer and skip it.
						g_persistentArchive.serverSaveDate = fileTimestamp.AddMilliseconds(10.0);
					}
				}
			}
			catch (Exception exception)
			{
				Debug.LogError("Failed to read timestamp for: " + filePath + ", " + exception.Message);
			}
		}
		else
		{
			KArchive otherProfile = null;
			if (g_otherArchives.TryGetValue(archiveUdid, out otherProfile))
			{
				System.DateTime fileTimestamp = File.GetLastWriteTime(filePath);
				// A known profile whose file has not changed since its last merge is skipped
				// without loading.
				if (fileTimestamp <= otherProfile.serverSaveDate)
				{
					return;
				}
			}

			otherProfile = KArchive.Load(archiveUdid, false);

			// Merge it with our current archive, and keep track of other profiles
			if (otherProfile != null)
			{
				// If it needs to be saved to the server, make a save
				if (otherProfile.saveToServer)
				{
					otherProfile.Save(false);
				}

				if (!IsOtherProfileValid(otherProfile))
				{
					g_invalidArchives[archiveUdid] = otherProfile;
				}
				else
				{
					if (g_temporaryArchive == g_persistentArchive)
					{
						// From here on, other profiles merge only into this separate temporary
						// archive, while the persistent one is merged only from its own id.
						g_temporaryArchive = new KArchive(g_persistentArchive);
					}

					g_temporaryArchive.Merge(otherProfile);
					
					if (g_invalidArchives.ContainsKey(archiveUdid))
					{
						g_invalidArchives.Remove(archiveUdid);
					}
					g_otherArchives[archiveUdid] = otherProfile;

					// Both archives record the link to the other profile's id.
					g_persistentArchive.LinkToOtherArchive(otherProfile.archiveUdid);
					if (g_temporaryArchive != g_persistentArchive)
					{
						g_temporaryArchive.LinkToOtherArchive(otherProfile.archiveUdid);
					}
				}
			}
		}
	}

	void RequestLoad(bool sendEvent)
	{
		if (sendEvent && OnLoad != null)
		{
			OnLoad();
		}
	}

	static void LocalLog(string log)
	{
	}

	void OnEnable()
	{
		// Loading on enable makes the static state ready before other components read it.
		Load();
	}

	void OnDisable()
	{
		Save();
	}
}
