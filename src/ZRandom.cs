/*
 * Keeps one shared System.Random that is rebuilt whenever HashCode is set, so the same seed
 * replays the same sequence. Create_HashCode seeds it from a new Guid's hash code and returns that
 * seed.
 */
using System;
/// <summary>
///hashcode 随机数种子
/// </summary>
public class ZRandom
{
    protected static Random m_Random;

    protected static int m_HashCode;

    /// <summary>
    /// 随机取码
    /// </summary>
    public static Random Random { get { return m_Random; } set { m_Random = value; } }

    public static int HashCode
    {
        get
        {
            return m_HashCode;
        }
        set
        {
            m_HashCode = value;
            Random = new Random(m_HashCode);
        }
    }

    public static int Create_HashCode()
    {
        int _HashCode = Guid.NewGuid().GetHashCode();
        HashCode = _HashCode;
        return _HashCode;
    }

    public static void Set_HashCode(int _Code)
    {
        HashCode = _Code;
    }
    /// <summary>
    /// 获取随机数
    /// </summary>
    /// <returns></returns>
    public static int GetRandom(int _Min, int _Max)
    {
        // Throws until a seed has been set, because Random starts null; _Max is exclusive.
        return Random.Next(_Min, _Max);
    }

}
