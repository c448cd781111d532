/// <summary>
/// One hourly challenge level: its number, update time, how many finished it, their average time
/// and the code its map is made from.
/// </summary>
public class Intlevel
{
    public int nid;
    public string ttime;
    public int usernum;
    public string ptime;
    public int levelCode;
}
