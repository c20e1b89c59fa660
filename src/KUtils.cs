/*
 * Provides bit and 16-bit half helpers on integers, string parsing extensions that fall back to
 * default values, and a depth-first search for a child by name.
 */
using UnityEngine;

public static class KUtils {
	
	public static bool GetBit( int source, int index )
	{
		// C# masks the shift count (5 bits for int, 6 for long), so index 32 reads bit 0. Example:
		// GetBit(5, 2) is true.
		return (source & (1<<index)) != 0;
	}
	
	public static bool GetBit( long source, int index )
	{
		return (source & (1L<<index)) != 0L;
	}
	
	public static void SetBit( int source, int index, bool value, out int result)
	{
		// The source is not modified; the result is written to result. Example: SetBit(5, 1, true)
		// gives 7.
		result = value ? source | 1<<index : source & ~(1<<index);
	}
	
	public static void SetBit( long source, int index, bool value, out long result)
	{
		result = value ? source | 1L<<index : source & ~(1L<<index);
	}

	public static byte GetHighByte(short intval)
	{
		return (byte)(intval>>8);
	}

	public static byte GetLowByte(short intval)
	{
		return (byte)(intval);
	}
	
	public static int GetHighWord(int intval)
	{
		// The cast to short sign-extends the result. Example: GetLowWord(0x0001FFFF) returns -1,
		// not 65535.
		return (short)(intval>>16);
	}

	public static int GetLowWord(int intval)
	{
		return (short)(intval);
	}
	
	public static int SetHighShort(short high, int intval)
	{
		// Combines high with the low 16 bits of intval taken as unsigned, so no borrow occurs.
		return ((high<<16)|(intval & 0xFFFF));
	}

	public static int SetLowShort(short low, int intval)
	{
		// Keeps intval's high half and replaces the low 16 bits with low, so no borrow occurs.
		return (((intval>>16)<<16)|(low & 0xFFFF));
	}

    // 封装 1
    public static int ToInt(this string value) {
        int intValue;
        // TryParse leaves 0 on failure, so "abc" and "0" both give 0.
        int.TryParse(value, out intValue);
        return intValue;
    }

    // 封装 1
    public static float ToFloat(this string value) {
        float floatValue;
        float.TryParse(value, out floatValue);

        return floatValue;
    }

    // 封装 1
    public static bool ToBoolean(this string value) {
        bool bValue;
        // Any text other than true or false, in any letter case, gives false.
        bool.TryParse(value, out bValue);

        return bValue;
    }

    // 封装 2
    public static bool IsNullOrEmpty(this string value) {
        return string.IsNullOrEmpty(value);
    }

    // 封装 2
    public static bool IsNullOrWhiteSpace(this string value) {
        // Null, empty, or made only of characters that Trim removes.
        return string.IsNullOrEmpty(value) || value.Trim().Length == 0;
    }

    /*
     * 根据子对象的名称查找子对象
     */
    public static Transform GetChildByName(Transform parent, string searchName, bool like = false)
    {
        //transform 为空
        if (parent == null)
            return null;
        //查找其下的每一个子对象
        foreach (Transform child in parent)
        {
            //如果名称相同，返回该子对象
            if (child.name == searchName || (like && child.name.IndexOf(searchName) != -1))
            {
                // Each child is checked before its own descendants, and parent itself is never
                // compared. With like set, a substring match is enough.
                return child;
            }
            //如果不相同，查询其子对象
            Transform target = GetChildByName(child, searchName, like);
            if (target != null)
            {
                return target;
            }
        }
        return null;
    }
}
