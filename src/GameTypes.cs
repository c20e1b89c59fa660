using System;

[Flags]
public enum KSpawnFlags
{
	None			= 0,
	IgnoreDistance	= 1,
	IgnoreLimit		= 2,
	IgnoreSlope		= 4,
	IgnoreKey		= 8,
	/// <summary>
	/// All bits set, so it contains every current and future flag.
	/// </summary>
	IgnoreAll		= -1
}

public enum KTerrainLayer
{
	kGame = 0,				//游戏内使用
	kBackground1,		//场景模型编辑器内使用
	kBackground2,
	kBackground3,
	kBackground4
}

public enum KPlayerLayer
{
	/// <summary>
	/// All bits set, matching every layer; Player and Horse are single bits to combine.
	/// </summary>
	All = -1,
	Player = 1 << 0,
	Horse = 1 << 1
}

public enum KTerrainType
{
	kTerrain,
	kSurface,
	kCave,
}

public enum KSurfaceType
{
	kEarth = 0,
	kWood,
	kCloud,
	None,
}

/// <summary>
/// Slots of the "cProps" item group; 0, 1 and 2 are the basket, clock and magnet.
/// </summary>
public enum ItemID
{
	Fly = 3
}
