/// <summary>
/// 定义一个竞技场事件
/// </summary>
public class PlayerEventArgs
{
    private static readonly PlayerEventArgs s_empty = new PlayerEventArgs();
    public static PlayerEventArgs Empty
    {
        get { return s_empty; }
    }
    /// <summary>
    /// 用事件管理器的同一实例初始化事件时同时可以创建相应的参数，比如通过param翻译为string，等等
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public PlayerEventArgs CreatePlayerEventArgs(object data)
    {
        // Writes into the shared Empty instance rather than a new object, so every caller holding
        // Empty sees the latest data.
        s_empty.data = data;
        return s_empty;
    }
    public object data { get; set; }
    public string message
    {
        get
        {
            // A null data value formats as the text Empty after the prefix.
            return string.Format("data:{0}", data != null ? data.ToString() : "Empty");
        }
    }
}
