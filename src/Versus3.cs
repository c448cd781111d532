using System.Collections.Generic;

/// <summary>
/// A page of the duel ranking; page 0 means a further page follows.
/// </summary>
public class Versus3
{
    public List<Versus2> list = new List<Versus2>();
    public int page;
}
