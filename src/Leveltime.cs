/// <summary>
/// One row of the hourly time ranking.
/// </summary>
public class Leveltime
{
    public int index;
    public int uid;
    public string name;
    public string pic;
    public int score;
}
