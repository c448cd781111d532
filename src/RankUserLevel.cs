/// <summary>
/// One row of the levels-passed ranking, with the levels passed in each mode.
/// </summary>
public class RankUserLevel
{
    public int index;
    public int uid;
    public string nikename;
    public string avatar;
    public int score;
    public int sigong;
    public int liugong;
    public int putong;
    public int zhuanjia;
    public int dashi;
    public int daoshi;
    public int yinshi;
    public int guoshou;
}
