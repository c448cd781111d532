/// <summary>
/// One row of the duel ranking.
/// </summary>
public class Versus2
{
    public int rankNum;
    public int uid;
    public string name;
    public string avatar;
    public int score;
    public int num;
}
