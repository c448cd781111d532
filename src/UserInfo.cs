/// <summary>
/// The logged-in player, filled from the login reply.
/// </summary>
public class UserInfo
{
    public int uid;
    public string nikename;
    public string phoneip;
    public string avatar;
    public int glod;
}
