/// <summary>
/// Points the servers' addresses at the host of the server setting (Resources/server.txt).
/// </summary>
public class IPUtils
{
    public static string Host
    {
        get { return AssetManager.Instance.LoadText("server").Trim(); }
    }

    /// <summary>
    /// "host:port" becomes the setting's host with the same port.
    /// </summary>
    public static string FinalAddr(string hostPort)
    {
        return Host + hostPort.Substring(hostPort.LastIndexOf(':'));
    }
}
