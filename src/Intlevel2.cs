using System.Collections.Generic;

/// <summary>
/// An hourly challenge row: the level, the caller's result ("0" when not done, else the time) and
/// the best players of it.
/// </summary>
public class Intlevel2
{
    public Intlevel intlevel = new Intlevel();
    public string state;
    public List<IntlevelRank> list = new List<IntlevelRank>();
}
