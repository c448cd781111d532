/// <summary>
/// One count of a whole-level ranking row.
/// </summary>
public class WholeRankItem
{
    public int num;
}
