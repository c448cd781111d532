/// <summary>
/// One feedback comment.
/// </summary>
public class UserComment2
{
    public string name;
    public string time;
    public string commentext;
}
