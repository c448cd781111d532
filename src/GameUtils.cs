/*
 * Static helpers for the game. They seed and draw random numbers through ZRandom's shared
 * generator, do small set and interleave operations on int lists, format second counts as clock
 * strings, substitute "%s", and check input against the "ppword" text asset. Each method works
 * only on its arguments, except the random helpers, which share ZRandom's state, and StrCheck,
 * which reloads the asset on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
public class GameUtils
{
    /// <summary>
    /// 设置随机种子
    /// </summary>
    /// <param name="seed"></param>
    public static void SetSeed(int seed)
    {
        ZRandom.Set_HashCode(seed);
    }
    /// <summary>
    /// 创建随机数种子
    /// </summary>
    /// <returns></returns>
    public static int CreateRandomSeed()
    {
        return ZRandom.Create_HashCode();
    }
    /// <summary>
    /// 生成随机数
    /// </summary>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <returns></returns>
    public static int Random(int min, int max)
    {
        // Needs SetSeed or CreateRandomSeed first, because ZRandom.Random is null until a seed is
        // set. max is exclusive, so Random(1, 10) gives 1 to 9.
        return ZRandom.Random.Next(min, max);
    }
    /// <summary>
    /// 去除集合元素
    /// </summary>
    /// <param name="source"></param>
    /// <param name="child"></param>
    /// <returns></returns>
    public static List<int> SetSubtract(List<int> source, List<int> child)
    {
        // Edits source in place and returns that same list. List.Remove drops only the first
        // match, so [1,2,2,3] minus [2] gives [1,2,3].
        for (int i = 0; i < child.Count; i++)
        {
            source.Remove(child[i]);
        }
        return source;
    }
    /// <summary>
    /// 集合比较 
    /// </summary>
    /// <param name="l1"></param>
    /// <param name="l2"></param>
    /// <returns></returns>
    public static bool DontContainsList(List<int> l1, List<int> l2)
    {
        // True as soon as one element of l2 is absent from l1; an empty l2 gives false.
        bool missing = false;
        for (int i = 0; i < l2.Count; i++)
        {
            if (!l1.Contains(l2[i]))
            {
                missing = true;
                break;
            }
        }
        return missing;
    }
    public static List<T> CopyArrays<T>(T[] array)
    {
        List<T> ret = new List<T>();
        for (int i = 0; i < array.Length; i++)
        {
            ret.Add(array[i]);
        }
        return ret;
    }
    /// <summary>
    /// 列表行分类方法
    /// </summary>
    /// <param name="list"></param>
    /// <param name="row"></param>
    /// <param name="column"></param>
    /// <returns></returns>
    public static List<int> GetListRangeColumn(List<int> list, int row, int column)
    {
        List<int> tmpList = new List<int>();
        for (int i = 0; i < list.Count; i++)
        {
            // Keeps every row-th element starting at index column: nine items with row 3 and
            // column 1 keep indices 1, 4 and 7. A row of 0 throws DivideByZeroException.
            if (i % row == column)
            {
                tmpList.Add(list[i]);
            }
        }
        return tmpList;
    }
    /// <summary>
    /// 列表相加
    /// </summary>
    /// <param name="list1"></param>
    /// <param name="list2"></param>
    /// <returns></returns>
    public static List<int> ListPlus(List<int> list1, List<int> list2)
    {
        List<int> tmpList = new List<int>();
        for (int i = 0; i < list1.Count; i++)
        {
            tmpList.Add(list1[i]);
        }
        for (int i = 0; i < list2.Count; i++)
        {
            tmpList.Add(list2[i]);
        }
        return tmpList;
    }
    /// <summary>
    /// 列表相加然后交错
    /// </summary>
    /// <param name="list1"></param>
    /// <param name="list2"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    public static List<int> ListPlus2(List<int> list1, List<int> list2, int length)
    {
        List<int> tmpList = new List<int>();
        // Takes length-sized blocks from each list in turn: [1,2,3,4] and [5,6,7,8] with length 2
        // give [1,2,5,6,3,4,7,8]. The block count comes from list1 alone, so list2 needs at least
        // as many items. A partial final block of list1 is left out.
        for (int i = 0; i < list1.Count / length; i++)
        {
            for (int j = i * length; j < length + i * length; j++)
            {
                tmpList.Add(list1[j]);
            }
            for (int j = i * length; j < length + i * length; j++)
            {
                tmpList.Add(list2[j]);
            }
        }
        return tmpList.ToList();
    }

    /// <summary>
    /// 集合是否包含相同元素
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public static bool ContainSameData(List<int> list)
    {
        bool hasDuplicate = false;
        for (int i = 0; i < list.Count; i++)
        {
            // An element whose last index is not its own index occurs again later; in [4,7,4],
            // index 0's last index is 2.
            int index = list.LastIndexOf(list[i]);
            if (index != i)
            {
                hasDuplicate = true; break;
            }
        }
        return hasDuplicate;
    }
    /// <summary>
    /// 时间数转时分秒
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static string IntToTiemrStrLang(int time)
    {
        // 3725 gives s = 5, m = 62, mr = 2 and h = 1, so "01:02:05"; each part is padded to two
        // digits.
        int s = time % 60;
        int m = time / 60;
        int mr = m % 60;
        int h = m / 60;
        return (h < 10 ? "0" + h : h + string.Empty) + ":" + (mr < 10 ? "0" + mr : mr + string.Empty) + ":" + (s < 10 ? "0" + s : s + string.Empty);
    }
    /// <summary>
    /// 检查数组取正确的值
    /// </summary>
    /// <param name="strs"></param>
    /// <returns></returns>
    public static bool StringArrayHasValue(string[] strs)
    {
        bool hasValue = false;
        for (int i = 0; i < strs.Length; i++)
        {
            // A null element also counts as a value, since it differs from the empty string. An
            // empty array gives false.
            if (strs[i] != string.Empty)
            {
                hasValue = true;
                break;
            }
        }
        return hasValue;
    }
    /// <summary>
    /// 时间数转时分秒
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static string IntToTiemrStr(int time)
    {
        // Minutes are not wrapped into hours: 125 gives "02:05" and 3725 gives "62:05".
        int s = time % 60;
        int m = time / 60;
        return (m < 10 ? "0" + m : m + string.Empty) + ":" + (s < 10 ? "0" + s : s + string.Empty);
    }

    public static void StrReplace(ref string msg, string value)
    {
        // Replaces only the first "%s". When none is present, IndexOf returns -1 and Remove throws
        // ArgumentOutOfRangeException.
        int index = msg.IndexOf("%s");
        msg = msg.Remove(index, 2);
        msg = msg.Insert(index, value);
    }

    public static string StrReplace(string msg, string value)
    {
        // Replaces every "%s" with the same value and returns the input unchanged when there is
        // none.
        return msg.Replace("%s", value);
    }
    /// <summary>
    /// 检查非脏字符
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static bool StrCheck(string str)
    {
        bool result = true;
        // Splitting on '\n' leaves any '\r' on each line; ConvertStr removes it before matching.
        string[] words = AssetManager.Instance.LoadText("ppword").Split('\n');
        foreach (var item in words)
        {
            string word = ConvertStr(item);
            // A blank line in the word list leaves an empty string, which every input contains, so
            // it is skipped.
            if (word != string.Empty && (str.Contains(word) || str == word))
            {
                // Any listed word found as a substring rejects the input; "ab" rejects "xaby".
                result = false;
                break;
            }
        }
        return result;
    }
    /// <summary>
    /// 检测去\n \r
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string ConvertStr(string str)
    {
        string result = string.Empty;
        var chars = str.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            // Keeps every character except '\r' and code 65279, building the result one character
            // at a time.
            if (chars[i] != 65279 && chars[i] != '\r')
            {
                result += chars[i];
            }
        }
        return result;
    }
}
