/// <summary>
/// One rank reward row: the rank and its reward.
/// </summary>
public class VerRank
{
    public int rank;
    public int num;
}
