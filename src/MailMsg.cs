/// <summary>
/// One mail: its id, heading, text, days left and the gold it carries.
/// </summary>
public class MailMsg
{
    public int id;
    public string mailHead;
    public string mailText;
    public int exisTime;
    public int isIncludeGlod;
}
