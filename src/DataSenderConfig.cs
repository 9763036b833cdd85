/// <summary>
/// String constants used as prefixes for a level death and a level win.
/// </summary>
public class DataSenderConfig
{
    public const string level_die_ = "level_die_";
    public const string level_win = "level_win_";
}
