/*
 * Reads, writes, checks and deletes files across up to three base folders: a local folder, a
 * platform backup folder and a server folder, each skipped when its path is empty. The static
 * constructor sets the paths on first use of the class and, when a backup folder exists, copies
 * archives from it into the local folder where they are missing or older. Reads use either
 * local-then-backup or the server alone. Writes go to local and backup every time, and to the
 * server only when the caller asks and the server copy is missing or older.
 */
using System;
using System.IO;

using UEDebug = UnityEngine.Debug;

public class KFileManager
{
	/// <summary>
	/// Bit flags combined with |; each is tested on its own with &amp;, so MigrateArchives accepts
	/// any mix of them.
	/// </summary>
	private enum MigrateFlags
	{
		Merge		= (1 << 0),
		Priority	= (1 << 1),
		Replace		= (1 << 2),
	}

	private static string _localPath;		// 本地目录
	private static string _backupPath;		// 备份目录
	/// <summary>
	/// Set to empty in the static constructor; while it stays empty, every server branch below is
	/// skipped.
	/// </summary>
	private static string _serverPath;		// 服务器目录

	/// <summary>
	/// Copies each archive matching the archive extension from sourcePath into destPath under the
	/// same file name. Each copy is loaded with KArchive.Load, where a null result counts as
	/// unreadable, and is written again through WriteToStreamAndEncrypt rather than copied byte for
	/// byte.
	/// </summary>
	private static void MigrateArchives(string sourcePath, string destPath, MigrateFlags flags)
	{
		try
		{
			string[] list = KFileUtils.GetFiles(sourcePath, "*" + KFileUtils.archiveFileEx);
			for (int i = 0; i < list.Length; i++)
			{
				string code = KFileUtils.archiveUid;
				string file = KFileUtils.GetFileName(list[i]);
				string path = KFileUtils.Combine(destPath, file);

				// A file is copied when the destination lacks it or, with Priority, when the
				// destination's UTC write time is older. Example: a source written at 10:00
				// replaces a destination written at 09:00, but a destination written at 11:00 is
				// kept.
				if (!KFileUtils.Exists(path) || ((flags & MigrateFlags.Priority) != 0 && KFileUtils.GetLastWriteTime(path) < KFileUtils.GetLastWriteTime(list[i])))
				{
					byte[] bytes = KFileUtils.ReadAllBytes(list[i]);
					KArchive archive = KArchive.Load(code, bytes, false, DateTime.MinValue);
					if (archive != null)
					{
						// With Merge, the existing destination archive is loaded and handed to
						// Merge on the source archive before writing. If the destination cannot be
						// loaded, the file is skipped and left untouched.
						if ((flags & MigrateFlags.Merge) != 0 && KFileUtils.Exists(path))
						{
							byte[] bytesTemp = KFileUtils.ReadAllBytes(path);
							KArchive archiveTemp = KArchive.Load(code, bytesTemp, false, DateTime.MinValue);
							if (archiveTemp != null)
								archive.Merge(archiveTemp);
							else
							{
								UEDebug.LogError("Unable to load dest archive: " + path);
								continue;
							}
						}

						using (MemoryStream destination = new MemoryStream())
						{
							archive.WriteToStreamAndEncrypt(destination);
							KFileUtils.WriteAllBytes(path, destination.ToArray());

							// With Replace, the source is renamed with a _backup suffix only after
							// the destination has been written.
							if ((flags & MigrateFlags.Replace) != 0)
								KFileUtils.Move(list[i], list[i] + "_backup");
						}
					}
					else
						UEDebug.LogError("Unable to load source archive: " + list[i]);
				}
			}
		}
		catch (Exception e)
		{
			// One try covers the whole loop, so an exception on any file, or a missing sourcePath
			// folder, ends migration for all remaining files and is only logged.
			UEDebug.Log("Error migrating archive: " + e.Message);
		}
	}

	/// <summary>
	/// Runs once, before the first use of any KFileManager member, so the paths are fixed and
	/// migration is done before any read or write. Only Priority is passed: backup archives fill in
	/// missing or older local ones, without merging and without renaming the backup copies.
	/// </summary>
	static KFileManager()
	{
		_localPath = UnityEngine.Application.persistentDataPath;
		_backupPath = KPlatform.backupPath;
		_serverPath = string.Empty;

		if (!string.IsNullOrEmpty(_backupPath))
			MigrateArchives(_backupPath, _localPath, MigrateFlags.Priority);
	}

	/// <summary>
	/// Checks local, then backup, then server, and stops at the first hit; returns true if any
	/// configured folder holds the relative path.
	/// </summary>
	public static bool Exists(string path)
	{
		return
			(!string.IsNullOrEmpty(_localPath) && KFileUtils.Exists(KFileUtils.Combine(_localPath, path))) ||
			(!string.IsNullOrEmpty(_backupPath) && KFileUtils.Exists(KFileUtils.Combine(_backupPath, path))) ||
			(!string.IsNullOrEmpty(_serverPath) && KFileUtils.Exists(KFileUtils.Combine(_serverPath, path)));
	}

	/// <summary>
	/// Deletes from each configured folder independently. A failure in one is logged and does not
	/// stop the others, and a missing file is not an error.
	/// </summary>
	public static void Delete(string path)
	{
		if (!string.IsNullOrEmpty(_localPath))
		{
			string fullPath = KFileUtils.Combine(_localPath, path);
			try
			{
				if (KFileUtils.Exists(fullPath))
					KFileUtils.Delete(fullPath);
			}
			catch (Exception e)
			{
				UEDebug.LogError("Failed to delete local file: " + fullPath + ", " + e.Message);
			}
		}

		if (!string.IsNullOrEmpty(_backupPath))
		{
			string fullPath = KFileUtils.Combine(_backupPath, path);
			try
			{
				if (KFileUtils.Exists(fullPath))
					KFileUtils.Delete(fullPath);
			}
			catch (Exception e)
			{
				UEDebug.LogError("Failed to delete backup file: " + fullPath + ", " + e.Message);
			}
		}

		if (!string.IsNullOrEmpty(_serverPath))
		{
			string fullPath = KFileUtils.Combine(_serverPath, path);
			try
			{
				if (KFileUtils.Exists(fullPath))
					KFileUtils.Delete(fullPath);
			}
			catch (Exception e)
			{
				UEDebug.LogError("Failed to delete file from server: " + fullPath + ", " + e.Message);
			}
		}
	}

	/// <summary>
	/// With local true, returns the local bytes or else the backup bytes, and leaves fromServer
	/// false. With local false, only the server folder is read, with no local fallback; fromServer
	/// and serverTime (UTC write time) are set only when the server file exists. Returns null when
	/// nothing is found or the read fails.
	/// </summary>
	public static byte[] ReadAllBytes(string path, bool local, out bool fromServer, out DateTime serverTime)
	{
		fromServer = false;
		serverTime = DateTime.MinValue;

		if (local)
			return ReadLocalBytes(path);

		if (!string.IsNullOrEmpty(_serverPath))
		{
			string fullPath = KFileUtils.Combine(_serverPath, path);
			try
			{
				if (KFileUtils.Exists(fullPath))
				{
					fromServer = true;
					serverTime = KFileUtils.GetLastWriteTime(fullPath);
					return KFileUtils.ReadAllBytes(fullPath);
				}
			}
			catch (Exception e)
			{
				UEDebug.LogError("Failed to load server file: " + fullPath + ", " + e.Message);
			}
		}

		return null;
	}

	/// <summary>
	/// Local and backup copies are written unconditionally. On a successful server write,
	/// serverTime becomes the new write time and toServer stays true; a skipped write sets toServer
	/// false. An exception in the server step leaves both ref values as they came in.
	/// </summary>
	public static void WriteAllBytes(string path, byte[] bytes, ref bool toServer, ref DateTime serverTime)
	{
		if (!string.IsNullOrEmpty(_localPath))
		{
			string fullPath = KFileUtils.Combine(_localPath, path);
			try
			{
				KFileUtils.WriteAllBytes(fullPath, bytes);
			}
			catch (Exception e)
			{
				UEDebug.LogError("Failed to save local file: " + fullPath + ", " + e.Message);
			}
		}

		if (!string.IsNullOrEmpty(_backupPath))
		{
			string fullPath = KFileUtils.Combine(_backupPath, path);
			try
			{
				KFileUtils.WriteAllBytes(fullPath, bytes);
			}
			catch (Exception e)
			{
				UEDebug.LogError("Failed to save backup file: " + fullPath + ", " + e.Message);
			}
		}

		if (toServer && !string.IsNullOrEmpty(_serverPath))
		{
			string fullPath = KFileUtils.Combine(_serverPath, path);
			try
			{
				// Example: with serverTime 10:00, a server file last written at 09:00 is
				// overwritten; one written at 10:00 or later is kept and toServer becomes false.
				if (!KFileUtils.Exists(fullPath) || KFileUtils.GetLastWriteTime(fullPath) < serverTime)
				{
					KFileUtils.WriteAllBytes(fullPath, bytes);
					serverTime = KFileUtils.GetLastWriteTime(fullPath);
					toServer = true;
				}
				else
					toServer = false;
			}
			catch (Exception e)
			{
				UEDebug.LogError("Failed to save server file: " + fullPath + ", " + e.Message);
			}
		}
	}

	/// <summary>
	/// The local copy wins. The backup is tried when the local file is missing or its read throws,
	/// and null is returned when neither yields bytes.
	/// </summary>
	private static byte[] ReadLocalBytes(string path)
	{
		if (!string.IsNullOrEmpty(_localPath))
		{
			string fullPath = KFileUtils.Combine(_localPath, path);
			try
			{
				if (KFileUtils.Exists(fullPath))
					return KFileUtils.ReadAllBytes(fullPath);
			}
			catch (Exception e)
			{
				UEDebug.LogError("Failed to load local file: " + fullPath + ", " + e.Message);
			}
		}

		if (!string.IsNullOrEmpty(_backupPath))
		{
			string fullPath = KFileUtils.Combine(_backupPath, path);
			try
			{
				if (KFileUtils.Exists(fullPath))
					return KFileUtils.ReadAllBytes(fullPath);
			}
			catch (Exception e)
			{
				UEDebug.LogError("Failed to load backup file: " + fullPath + ", " + e.Message);
			}
		}

		return null;
	}
}
