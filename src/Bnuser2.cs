using System.Collections.Generic;

/// <summary>
/// The older room server's prepare message: the map's seed and level and the players.
/// </summary>
public class Bnuser2
{
    public int numid;
    public int level;
    public List<Bnuser> list = new List<Bnuser>();
}
