/// <summary>
/// Settings fixed when the Android package is built: the distribution channel it ships on.
/// </summary>
public class AndroidBuildingConfig
{
	public static KConfig.ChannelName channelID = KConfig.ChannelName.channel_91;
}
