using System.Collections.Generic;

/// <summary>
/// One row of the whole-level ranking.
/// </summary>
public class WholeRank
{
    public int index;
    public int uid;
    public string nickname;
    public string avatar;
    public int score;
    public List<WholeRankItem> gu = new List<WholeRankItem>();
}
