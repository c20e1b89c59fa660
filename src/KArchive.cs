/*
 * Holds one player's save data: coin and stone counters, int, float and timestamped string values
 * keyed by name, and a list of linked archive ids. Every mutating call raises a modify counter
 * that a successful Save clears, so modified reports unsaved changes. Save serializes the sections
 * in a fixed order with a BinaryWriter, XORs the bytes with the udid and hands them to
 * KFileManager. Load reverses this, checks that the leading bytes spell the udid, and then lets
 * ReadFromStream fill the sections. Merge folds another archive in, keeping larger numbers and
 * newer strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class KArchive
{
	/// <summary>
	/// Holds coin multiplied by 1.61803398875; SafeCoin reads it back and IsCoinValid compares the
	/// result with _coin.
	/// </summary>
	private double _coinCheck;

	/// <summary>
	/// Scaled copy of _stone, used the same way as _coinCheck.
	/// </summary>
	private double _stoneCheck;

	private string _udid;

	private bool _saveToServer;

	private DateTime _serverSaveDate;

	private int _archiveCode;

	/// <summary>
	/// Counts changes since construction or the last successful Save; callers only see whether it
	/// is above zero, through modified.
	/// </summary>
	private int _modifyCount;

	private int _coin;

	private int _stone;

	/// <summary>
	/// Udids of other archives linked to this one; Merge never adds this archive's own udid here.
	/// </summary>
	private List<string> _linkedArchives = new List<string>();

	private Dictionary<string, int> _intValues = new Dictionary<string, int>();

	private Dictionary<string, float> _floatValues = new Dictionary<string, float>();

	private Dictionary<string, StringEntry> _stringValues = new Dictionary<string, StringEntry>();

	/// <summary>
	/// date is the UtcNow tick count of the last change to text; Merge uses it to pick the newer of
	/// two entries.
	/// </summary>
	private struct StringEntry
	{
		public long date;

		public string text;
	}

	public bool modified
	{
		get
		{
			return this._modifyCount > 0;
		}
	}

	public bool saveToServer
	{
		get
		{
			return this._saveToServer;
		}
		set
		{
			this._saveToServer = value;
		}
	}

	public string archiveUdid
	{
		get
		{
			return this._udid;
		}
		set
		{
			this._udid = value;
		}
	}

	public DateTime serverSaveDate
	{
		get
		{
			return this._serverSaveDate;
		}
		set
		{
			this._serverSaveDate = value;
		}
	}

	public int coin
	{
		get
		{
			return this._coin;
		}
		set
		{
			// A write goes through only while _coin still agrees with the value recovered from
			// _coinCheck. If they differ, the requested value is dropped, _coin is rebuilt from
			// the check field and no change is counted.
			if (this.IsCoinValid)
			{
				this.SafeCoin = value;
				this._modifyCount++;
			}
			else
			{
				this.SafeCoin = this.SafeCoin;
			}
		}
	}

	public int stone
	{
		get
		{
			return this._stone;
		}
		set
		{
			// Same cross-check as coin, applied to stone.
			if (this.IsStoneValid)
			{
				this.SafeStone = value;
				this._modifyCount++;
			}
			else
			{
				this.SafeStone = this.SafeStone;
			}
		}
	}

	/// <summary>
	/// Setting stores the value and its scaled copy together. Getting multiplies the copy by
	/// 0.61803398875, which undoes the scaling: 100 is stored as about 161.8 and reads back as 100
	/// after the int cast.
	/// </summary>
	private int SafeCoin
	{
		get
		{
			return (int)(this._coinCheck * 0.61803398875);
		}
		set
		{
			this._coin = value;
			this._coinCheck = (double)value * 1.61803398875;
		}
	}

	private int SafeStone
	{
		get
		{
			return (int)(this._stoneCheck * 0.61803398875);
		}
		set
		{
			this._stone = value;
			this._stoneCheck = (double)value * 1.61803398875;
		}
	}

	/// <summary>
	/// Both sides are ints, so a difference below 1 means they are exactly equal.
	/// </summary>
	private bool IsCoinValid
	{
		get
		{
			return Math.Abs(this.SafeCoin - this.coin) < 1;
		}
	}

	private bool IsStoneValid
	{
		get
		{
			return Math.Abs(this.SafeStone - this.stone) < 1;
		}
	}

	/// <summary>
	/// A fresh archive starts with zero coin and stone, no changes counted, and the current archive
	/// code.
	/// </summary>
	public KArchive(string udid)
	{
		this._udid = udid;
		this._archiveCode = KFileUtils.archiveCode;
		this._modifyCount = 0;
		this.SafeCoin = 0;
		this.SafeStone = 0;
	}

	/// <summary>
	/// Copies the values into new containers, so later edits to either archive leave the other
	/// alone. The modify count starts at zero, and the server flag and save date are not copied.
	/// </summary>
	public KArchive(KArchive other)
	{
		this._modifyCount = 0;
		this.SafeCoin = other.SafeCoin;
		this.SafeStone = other.SafeStone;
		this._archiveCode = other._archiveCode;
		this._udid = other._udid;
		this._linkedArchives = new List<string>(other._linkedArchives);
		this._intValues = new Dictionary<string, int>(other._intValues);
		this._floatValues = new Dictionary<string, float>(other._floatValues);
		this._stringValues = new Dictionary<string, StringEntry>(other._stringValues);
	}

	public bool IsLinkedToOtherArchive(string udid)
	{
		return this._linkedArchives.Contains(udid);
	}

	/// <summary>
	/// A udid that is already linked is ignored and does not count as a change.
	/// </summary>
	public void LinkToOtherArchive(string udid)
	{
		if (!this._linkedArchives.Contains(udid))
		{
			this._linkedArchives.Add(udid);
			this._modifyCount++;
		}
	}

	public bool HasKey(string key)
	{
		return this._intValues.ContainsKey(key) || this._floatValues.ContainsKey(key) || this._stringValues.ContainsKey(key);
	}

	/// <summary>
	/// A key can exist in more than one typed dictionary. It is removed from each one, and every
	/// removal counts as a change.
	/// </summary>
	public void DeleteKey(string key)
	{
		if (this._intValues.ContainsKey(key))
		{
			this._intValues.Remove(key);
			this._modifyCount++;
		}
		if (this._floatValues.ContainsKey(key))
		{
			this._floatValues.Remove(key);
			this._modifyCount++;
		}
		if (this._stringValues.ContainsKey(key))
		{
			this._stringValues.Remove(key);
			this._modifyCount++;
		}
	}

	/// <summary>
	/// Resets coin, stone and all keyed values but keeps the linked archive list. It counts as one
	/// change even when nothing was stored.
	/// </summary>
	public void DeleteAll()
	{
		this.SafeCoin = 0;
		this.SafeStone = 0;
		this._intValues.Clear();
		this._floatValues.Clear();
		this._stringValues.Clear();
		this._modifyCount++;
	}

	/// <summary>
	/// A missing key reads as 0. GetFloat returns 0 and GetString returns an empty string in the
	/// same case.
	/// </summary>
	public int GetInt(string key)
	{
		int result;
		if (this._intValues.TryGetValue(key, out result))
		{
			return result;
		}
		return 0;
	}

	public int GetInt(string key, int defaultValue)
	{
		int result;
		if (this._intValues.TryGetValue(key, out result))
		{
			return result;
		}
		return defaultValue;
	}

	/// <summary>
	/// Only a new key or a different value counts as a change, so writing the same value again
	/// leaves modified as it was.
	/// </summary>
	public void SetInt(string key, int value)
	{
		int num;
		if (this._intValues.TryGetValue(key, out num))
		{
			if (value != num)
			{
				this._intValues[key] = value;
				this._modifyCount++;
			}
		}
		else
		{
			this._intValues.Add(key, value);
			this._modifyCount++;
		}
	}

	public float GetFloat(string key)
	{
		float result;
		if (this._floatValues.TryGetValue(key, out result))
		{
			return result;
		}
		return 0f;
	}

	public float GetFloat(string key, float defalutValue)
	{
		float result;
		if (this._floatValues.TryGetValue(key, out result))
		{
			return result;
		}
		return defalutValue;
	}

	public void SetFloat(string key, float value)
	{
		float num;
		if (this._floatValues.TryGetValue(key, out num))
		{
			if (value != num)
			{
				this._floatValues[key] = value;
				this._modifyCount++;
			}
		}
		else
		{
			this._floatValues.Add(key, value);
			this._modifyCount++;
		}
	}

	public string GetString(string key)
	{
		StringEntry entry;
		if (this._stringValues.TryGetValue(key, out entry))
		{
			return entry.text;
		}
		return string.Empty;
	}

	/// <summary>
	/// The timestamp is refreshed only when the text actually changes, so Merge does not treat an
	/// identical rewrite as newer.
	/// </summary>
	public void SetString(string key, string value)
	{
		StringEntry entry;
		if (this._stringValues.TryGetValue(key, out entry))
		{
			if (value != entry.text)
			{
				entry.date = DateTime.UtcNow.Ticks;
				entry.text = value;
				// StringEntry is a struct, so TryGetValue handed out a copy; it has to be stored
				// back for the change to take effect.
				this._stringValues[key] = entry;
				this._modifyCount++;
			}
		}
		else
		{
			this._stringValues.Add(key, new StringEntry
			{
				date = DateTime.UtcNow.Ticks,
				text = value
			});
			this._modifyCount++;
		}
	}

	/// <summary>
	/// Reads the archive file through KFileManager, which also reports whether the file came from
	/// the server and when it was saved. A missing or empty file, or any exception, yields null.
	/// </summary>
	public static KArchive Load(string udid, bool fromServer)
	{
		try
		{
			bool savedToServer;
			DateTime saveDate;
			byte[] array = KFileManager.ReadAllBytes(KFileUtils.archiveFile, fromServer, out savedToServer, out saveDate);
			if (array != null && array.Length > 0)
			{
				return KArchive.Load(udid, array, savedToServer, saveDate);
			}
		}
		catch (Exception)
		{
		}
		return null;
	}

	/// <summary>
	/// Decrypts data in place, so the caller's array holds plain bytes afterwards. The first
	/// udid.Length bytes must spell the udid; otherwise the mismatch is logged and null is
	/// returned.
	/// </summary>
	public static KArchive Load(string udid, byte[] data, bool savedToServer, DateTime saveDate)
	{
		KArchive kArchive = null;
		KArchive.Decrypt(udid, data);
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			using (BinaryReader binaryReader = new BinaryReader(memoryStream))
			{
				// The udid is written with no length prefix, so the number of bytes to read comes
				// from the expected udid.
				string @string = Encoding.UTF8.GetString(binaryReader.ReadBytes(udid.Length), 0, udid.Length);
				if (udid == @string)
				{
					KArchive kArchive2 = new KArchive(udid);
					KArchive.ReadFromStream(kArchive2, binaryReader, memoryStream);
					kArchive2.saveToServer = savedToServer;
					kArchive2.serverSaveDate = saveDate;
					kArchive = kArchive2;
				}
				else
				{
					Debug.LogError("UDID not match: " + udid + ", " + @string);
				}
			}
		}
		return kArchive;
	}

	/// <summary>
	/// Reads the sections in the order WriteToStream writes them: archive code, coin and stone,
	/// ints, floats, strings, linked ids. Each section first checks that enough bytes remain and
	/// returns if not, so an archive that ends early keeps defaults for the rest. An exception
	/// inside a section is swallowed, and reading continues with the next section.
	/// </summary>
	private static void ReadFromStream(KArchive archive, BinaryReader reader, MemoryStream stream)
	{
		try
		{
			if (stream.Length - stream.Position < 4L)
			{
				return;
			}
			int num = reader.ReadInt32();
			// A code above the current KFileUtils.archiveCode stops reading at once, leaving zero
			// coin, zero stone and no keyed values.
			if (num > KFileUtils.archiveCode)
			{
				return;
			}
			archive._archiveCode = num;
		}
		catch (Exception)
		{
		}
		try
		{
			if (stream.Length - stream.Position < 8L)
			{
				return;
			}
			archive.SafeCoin = reader.ReadInt32();
			archive.SafeStone = reader.ReadInt32();
		}
		catch (Exception)
		{
		}
		try
		{
			if (stream.Length - stream.Position < 4L)
			{
				return;
			}
			int num2 = reader.ReadInt32();
			for (int i = 0; i < num2; i++)
			{
				// Keys and texts are length-prefixed strings, matching what
				// BinaryWriter.Write(string) produces.
				string key = reader.ReadString();
				int value = reader.ReadInt32();
				// Assigning through the indexer means a repeated key keeps its last value instead
				// of throwing.
				archive._intValues[key] = value;
			}
		}
		catch (Exception)
		{
		}
		try
		{
			if (stream.Length - stream.Position < 4L)
			{
				return;
			}
			int num3 = reader.ReadInt32();
			for (int j = 0; j < num3; j++)
			{
				string key2 = reader.ReadString();
				float value2 = reader.ReadSingle();
				archive._floatValues[key2] = value2;
			}
		}
		catch (Exception)
		{
		}
		try
		{
			if (stream.Length - stream.Position < 4L)
			{
				return;
			}
			int num4 = reader.ReadInt32();
			for (int k = 0; k < num4; k++)
			{
				string key3 = reader.ReadString();
				// The tick count comes before the text, mirroring the write order.
				long date = reader.ReadInt64();
				string text = reader.ReadString();
				archive._stringValues[key3] = new StringEntry
				{
					date = date,
					text = text
				};
			}
		}
		catch (Exception)
		{
		}
		try
		{
			if (stream.Length - stream.Position < 4L)
			{
				return;
			}
			int num5 = reader.ReadInt32();
			for (int l = 0; l < num5; l++)
			{
				string item = reader.ReadString();
				archive._linkedArchives.Add(item);
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Serializes the archive, then XORs the stream's internal buffer with the udid so that Save
	/// can pass the same buffer to KFileManager.
	/// </summary>
	public void WriteToStreamAndEncrypt(MemoryStream stream)
	{
		long length = this.WriteToStream(stream);
		KArchive.Encrypt(this._udid, stream.GetBuffer());
	}

	/// <summary>
	/// Writes the udid as raw UTF-8 bytes, then the archive code, coin and stone, then each keyed
	/// section as an int count followed by its entries. If a section throws, writing stops and the
	/// length so far is returned; sections already written stay intact.
	/// </summary>
	private long WriteToStream(MemoryStream stream)
	{
		long result;
		using (BinaryWriter binaryWriter = new BinaryWriter(stream))
		{
			try
			{
				byte[] array = Encoding.UTF8.GetBytes(this._udid.ToCharArray());
				binaryWriter.Write(array, 0, array.Length);
			}
			catch (Exception)
			{
				result = stream.Length;
				return result;
			}
			try
			{
				binaryWriter.Write(this._archiveCode);
			}
			catch (Exception)
			{
				result = stream.Length;
				return result;
			}
			try
			{
				binaryWriter.Write(this.SafeCoin);
				binaryWriter.Write(this.SafeStone);
			}
			catch (Exception)
			{
				result = stream.Length;
				return result;
			}
			try
			{
				binaryWriter.Write(this._intValues.Count);
				foreach (KeyValuePair<string, int> current in this._intValues)
				{
					binaryWriter.Write(current.Key);
					binaryWriter.Write(current.Value);
				}
			}
			catch (Exception)
			{
				result = stream.Length;
				return result;
			}
			try
			{
				binaryWriter.Write(this._floatValues.Count);
				foreach (KeyValuePair<string, float> current2 in this._floatValues)
				{
					binaryWriter.Write(current2.Key);
					binaryWriter.Write(current2.Value);
				}
			}
			catch (Exception)
			{
				result = stream.Length;
				return result;
			}
			try
			{
				binaryWriter.Write(this._stringValues.Count);
				foreach (KeyValuePair<string, StringEntry> current3 in this._stringValues)
				{
					binaryWriter.Write(current3.Key);
					binaryWriter.Write(current3.Value.date);
					binaryWriter.Write(current3.Value.text);
				}
			}
			catch (Exception)
			{
				result = stream.Length;
				return result;
			}
			try
			{
				binaryWriter.Write(this._linkedArchives.Count);
				foreach (string current4 in this._linkedArchives)
				{
					binaryWriter.Write(current4);
				}
			}
			catch (Exception)
			{
				result = stream.Length;
				return result;
			}
			result = stream.Length;
		}
		return result;
	}

	/// <summary>
	/// XORs every byte of data with the low byte of a key character, cycling through the key: with
	/// key "ab", bytes 0, 1 and 2 use 'a', 'b' and 'a'. Running it twice restores the input, which
	/// is why Encrypt and Decrypt make the same call.
	/// </summary>
	private static void XorCrypt(string key, byte[] data, int offset, int count)
	{
		int num = data.Length;
		int num2 = key.Length;
		int num3 = 0;
		int num4 = 0;
		while (num3 < num)
		{
			// Wraps the key index back to 0 once it passes the end of the key.
			num4 = ((num4 >= num2) ? 0 : num4);
			data[num3] ^= (byte)key[num4];
			num3++;
			num4++;
		}
	}

	private static void Encrypt(string key, byte[] data)
	{
		KArchive.XorCrypt(key, data, 0, data.Length);
	}

	private static void Decrypt(string key, byte[] data)
	{
		KArchive.XorCrypt(key, data, 0, data.Length);
	}

	/// <summary>
	/// Folds other into this archive. A missing key is copied; an existing int or float is replaced
	/// only by a larger value; an existing string is replaced only by one with a later timestamp,
	/// so equal dates keep the local text. Coin and stone are left untouched, and every replacement
	/// or addition counts as a change.
	/// </summary>
	public void Merge(KArchive other)
	{
		foreach (KeyValuePair<string, int> current in other._intValues)
		{
			int num;
			if (this._intValues.TryGetValue(current.Key, out num))
			{
				if (current.Value > num)
				{
					this._intValues[current.Key] = current.Value;
					this._modifyCount++;
				}
			}
			else
			{
				this._intValues[current.Key] = current.Value;
				this._modifyCount++;
			}
		}
		foreach (KeyValuePair<string, float> current2 in other._floatValues)
		{
			float num2;
			if (this._floatValues.TryGetValue(current2.Key, out num2))
			{
				if (current2.Value > num2)
				{
					this._floatValues[current2.Key] = current2.Value;
					this._modifyCount++;
				}
			}
			else
			{
				this._floatValues[current2.Key] = current2.Value;
				this._modifyCount++;
			}
		}
		foreach (KeyValuePair<string, StringEntry> current3 in other._stringValues)
		{
			StringEntry entry;
			if (this._stringValues.TryGetValue(current3.Key, out entry))
			{
				if (current3.Value.date > entry.date)
				{
					this._stringValues[current3.Key] = current3.Value;
					this._modifyCount++;
				}
			}
			else
			{
				this._stringValues[current3.Key] = current3.Value;
				this._modifyCount++;
			}
		}
		foreach (string current4 in other._linkedArchives)
		{
			// Skips this archive's own udid so that it never lists itself as linked.
			if (current4 != this._udid && !this._linkedArchives.Contains(current4))
			{
				this._linkedArchives.Add(current4);
				this._modifyCount++;
			}
		}
	}

	/// <summary>
	/// Moves a PlayerPrefs int into the archive and deletes the PlayerPrefs key, so a second import
	/// of the same key does nothing. The float and string imports follow the same pattern.
	/// </summary>
	private void ImportIntFromPrefs(string key)
	{
		if (PlayerPrefs.HasKey(key))
		{
			this.SetInt(key, PlayerPrefs.GetInt(key));
			PlayerPrefs.DeleteKey(key);
		}
	}

	/// <summary>
	/// Writes to PlayerPrefs only when the key exists here and leaves the archive's value in place.
	/// </summary>
	private void ExportIntToPrefs(string key)
	{
		int value;
		if (this._intValues.TryGetValue(key, out value))
		{
			PlayerPrefs.SetInt(key, value);
		}
	}

	private void ImportFloatFromPrefs(string key)
	{
		if (PlayerPrefs.HasKey(key))
		{
			this.SetFloat(key, PlayerPrefs.GetFloat(key));
			PlayerPrefs.DeleteKey(key);
		}
	}

	private void ExportFloatToPrefs(string key)
	{
		float value;
		if (this._floatValues.TryGetValue(key, out value))
		{
			PlayerPrefs.SetFloat(key, value);
		}
	}

	private void ImportStringFromPrefs(string key)
	{
		if (PlayerPrefs.HasKey(key))
		{
			this.SetString(key, PlayerPrefs.GetString(key));
			PlayerPrefs.DeleteKey(key);
		}
	}

	/// <summary>
	/// Only the text goes to PlayerPrefs; the timestamp is not exported.
	/// </summary>
	private void ExportStringToPrefs(string key)
	{
		StringEntry entry;
		if (this._stringValues.TryGetValue(key, out entry))
		{
			PlayerPrefs.SetString(key, entry.text);
		}
	}

	public void Save()
	{
		this.Save(false);
	}

	/// <summary>
	/// toServer and the save date are passed by reference, so KFileManager can change them, and the
	/// archive keeps whatever comes back. The modify count is cleared only after the write returns;
	/// if anything throws, the exception is swallowed and modified stays true.
	/// </summary>
	public void Save(bool toServer)
	{
		try
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				this.WriteToStreamAndEncrypt(memoryStream);
				KFileManager.WriteAllBytes(KFileUtils.archiveFile, memoryStream.GetBuffer(), ref toServer, ref this._serverSaveDate);
				this._modifyCount = 0;
				this._saveToServer = toServer;
			}
		}
		catch (Exception)
		{
		}
	}
}
