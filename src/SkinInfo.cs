/// <summary>
/// Plain data holder that pairs an integer id with a skin name string and an icon name string.
/// </summary>
public class SkinInfo
{
    public int Id;//索引
    public string SkinName;
    public string IconName;
}
