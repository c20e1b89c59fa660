/*
 * Maps internal keys for characters, quest items and bonus items to display names, and maps
 * character keys to two-letter short names. Both tables are filled once in the static constructor
 * and only read afterwards. Dictionary.Add throws on a repeated key, so each new entry needs a
 * unique key. Both lookups return null for an unknown key.
 */
using UnityEngine;
using System.Collections.Generic;

public static class KNickName
{
	/// <summary>
	/// Holds display names for all three groups of keys.
	/// </summary>
	private static Dictionary<string, string> nickNameTable;
	/// <summary>
	/// Covers only the character keys, so item keys have no short name.
	/// </summary>
	private static Dictionary<string, string> shortNameTable;

	static KNickName()
	{
		nickNameTable = new Dictionary<string, string>();
		// Characters
		nickNameTable.Add("anna", "小安");
		nickNameTable.Add("bodo", "小波");
		nickNameTable.Add("celia", "小西");
		nickNameTable.Add("dario", "小达");
		nickNameTable.Add("elko", "小艾");
		nickNameTable.Add("fenna", "小芬");
		nickNameTable.Add("gaspar", "小佳");
		nickNameTable.Add("hilde", "小希");
		nickNameTable.Add("ivo", "小伊");
		nickNameTable.Add("jorun", "小约");

		// Game Play Items
		nickNameTable.Add("questItem1", "玉米");
		nickNameTable.Add("questItem2", "南瓜");
		nickNameTable.Add("questItem3", "西红柿");
		nickNameTable.Add("questItem4", "茄子");
		nickNameTable.Add("questItem5", "鱼");
		nickNameTable.Add("questItem6", "面粉");
		nickNameTable.Add("questItem7", "白菜");
		nickNameTable.Add("questItem8", "苹果");
		nickNameTable.Add("questItem9", "香蕉");
		nickNameTable.Add("questItem10", "哈密瓜");
		nickNameTable.Add("questItem11", "鸟蛋");
		nickNameTable.Add("questItem12", "椰子");
		nickNameTable.Add("questItem13", "羽毛");
		nickNameTable.Add("questItem14", "莲藕");

		// Bonus Items
		nickNameTable.Add("bonusItem1", "零食");
		nickNameTable.Add("bonusItem2", "杂志");
		nickNameTable.Add("bonusItem3", "玩具熊");
		nickNameTable.Add("bonusItem4", "游戏手柄");
		nickNameTable.Add("bonusItem5", "手机");
		nickNameTable.Add("bonusItem6", "平板电脑");
		nickNameTable.Add("bonusItem7", "冰激凌");
		nickNameTable.Add("bonusItem8", "鱼化石");
		nickNameTable.Add("bonusItem9", "蛋糕");
		nickNameTable.Add("bonusItem10", "饮料");

		shortNameTable = new Dictionary<string, string>();
		// Characters
		shortNameTable.Add("anna", "an");
		shortNameTable.Add("bodo", "bo");
		shortNameTable.Add("celia", "ce");
		shortNameTable.Add("dario", "da");
		shortNameTable.Add("elko", "el");
		shortNameTable.Add("fenna", "fe");
		shortNameTable.Add("gaspar", "ga");
		shortNameTable.Add("hilde", "hi");
		shortNameTable.Add("ivo", "iv");
		shortNameTable.Add("jorun", "jo");
	}

	public static string GetNickName(string name)
	{
		string nickName;
		// A missing key leaves nickName as null, which is returned as is. A null name makes
		// TryGetValue throw ArgumentNullException.
		nickNameTable.TryGetValue(name, out nickName);
		return nickName;
	}

	public static string GetShortName(string name)
	{
		string shortName;
		// Works the same way as GetNickName, so an item key such as "questItem1" yields null here.
		shortNameTable.TryGetValue(name, out shortName);
		return shortName;
	}
}
