/*
 * Thin static wrappers over System.IO, plus fixed archive constants, so that file access goes
 * through one place. Each method passes its arguments straight to the matching File, Path or
 * Directory call and lets any exception propagate to the caller.
 */
using System.IO;
using System;

public static class KFileUtils
{
	public static int archiveCode { get { return 10011; } }
	public static string archiveFile { get { return "Appliction.dat"; } }
	public static string archiveFileEx { get { return ".dat"; } }
	/// <summary>
	/// Passed as the code argument to KArchive.Load during archive migration.
	/// </summary>
	public static string archiveUid { get { return "supercalifragilisticexpiadocious"; } }

	/// <summary>
	/// Path.Combine returns path2 alone when it is rooted, so a rooted argument bypasses the
	/// KFileManager base folders.
	/// </summary>
	public static string Combine(string path1, string path2)
	{
		return Path.Combine(path1, path2);
	}

	public static void Delete(string path)
	{
		File.Delete(path);
	}

	public static bool Exists(string path)
	{
		return File.Exists(path);
	}

	/// <summary>
	/// Directory.GetFiles throws when the folder does not exist.
	/// </summary>
	public static string[] GetFiles(string path, string searchPattern)
	{
		return Directory.GetFiles(path, searchPattern);
	}

	public static string GetFileName(string path)
	{
		return Path.GetFileName(path);
	}

	public static string GetFileNameWithoutExtension(string path)
	{
		return Path.GetFileNameWithoutExtension(path);
	}

	/// <summary>
	/// Returns UTC, so every write-time comparison in KFileManager is made in UTC.
	/// </summary>
	public static DateTime GetLastWriteTime(string path)
	{
		return File.GetLastWriteTimeUtc(path);
	}

	public static void Move(string sourceFileName, string destFileName)
	{
		File.Move(sourceFileName, destFileName);
	}

	public static byte[] ReadAllBytes(string path)
	{
		return File.ReadAllBytes(path);
	}

	public static void WriteAllBytes(string path, byte[] bytes)
	{
		File.WriteAllBytes(path, bytes);
	}
}
