namespace ObriDor
{
    /// <summary>
    /// A connection of the older ObriDor client; only named in listener signatures.
    /// </summary>
    public class BerryClient
    {
    }
}
