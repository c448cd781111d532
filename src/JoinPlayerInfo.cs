/// <summary>
/// One player of a duel room.
/// </summary>
public class JoinPlayerInfo
{
    public int playerID;
    public string playerName;
    public int playerScore;
    public string playerAvatar;
}
