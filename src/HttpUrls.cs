/// <summary>
/// The game's HTTP API addresses; the host comes from the server setting.
/// </summary>
public class HttpUrls
{
    public static string GetURL(string name)
    {
        return "http://" + IPUtils.Host + ":8080/" + name;
    }
}
