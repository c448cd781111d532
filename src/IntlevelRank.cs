/// <summary>
/// One player's place on an hourly challenge level.
/// </summary>
public class IntlevelRank
{
    public int index;
    public int uid;
    public string nikename;
    public string avatar;
    public string time;
}
