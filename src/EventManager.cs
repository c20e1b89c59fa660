/// <summary>
/// Analytics event numbers the game counts through KPlatform.
/// </summary>
public class EventManager
{
	/// <summary>
	/// Counted by KPlatform.countJinLingGuan after its sections (1 to 5).
	/// </summary>
	public enum EventJinLingGuan
	{
		read = 6,			// the property shop opens
		fiveCollect = 7,	// its first pack is bought
	}
}
