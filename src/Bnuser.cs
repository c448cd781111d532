/// <summary>
/// One player of the older room server's prepare message.
/// </summary>
public class Bnuser
{
    public int UID;
    public string name;
    public int score;
}
