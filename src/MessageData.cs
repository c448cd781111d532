using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

/// <summary>
/// 消息数据: the game's binary packet, used for requests, replies and the save file.
/// Values are read back in the order they were written. Numbers are big-endian; a string is an
/// int byte length (-1 for null) then UTF-8; an object is its public instance fields in
/// declaration order (base class first); a List is an int count then its elements.
/// </summary>
public class MessageData
{
    /// <summary>
    /// The packet bytes, written at the end and read from readPos.
    /// </summary>
    private readonly List<byte> bytes = new List<byte>();
    private int readPos;

    public MessageData()
    {
    }

    /// <summary>
    /// Wraps received bytes for reading from the start.
    /// </summary>
    public static MessageData CreateMessage(byte[] bytes)
    {
        MessageData msg = new MessageData();
        msg.bytes.AddRange(bytes);
        return msg;
    }

    public byte[] ToDataBytes()
    {
        return bytes.ToArray();
    }

    public void AddInt(int value)
    {
        for (int i = 3; i >= 0; i--)
        {
            bytes.Add((byte)(value >> (i * 8)));
        }
    }

    public void AddString(string value)
    {
        if (value == null)
        {
            AddInt(-1);
            return;
        }
        byte[] utf8 = Encoding.UTF8.GetBytes(value);
        AddInt(utf8.Length);
        bytes.AddRange(utf8);
    }

    /// <summary>
    /// Writes a value of any supported type: a class by its public fields, a List as count then
    /// elements, or a single int or string.
    /// </summary>
    public void AddObject(object value)
    {
        Write(value.GetType(), value);
    }

    public int GetInt()
    {
        int value = 0;
        for (int i = 0; i < 4; i++)
        {
            value = (value << 8) | bytes[readPos++];
        }
        return value;
    }

    public float GetFloat()
    {
        return BitConverter.Int32BitsToSingle(GetInt());
    }

    public string GetString()
    {
        int length = GetInt();
        if (length < 0)
        {
            return null;
        }
        string value = Encoding.UTF8.GetString(bytes.GetRange(readPos, length).ToArray());
        readPos += length;
        return value;
    }

    /// <summary>
    /// Fills target in place: a List is cleared and refilled, an object gets each public field
    /// replaced, reusing nested objects and lists that are already there.
    /// </summary>
    public void Pakcet2Object(object target)
    {
        Read(target.GetType(), target);
    }

    /// <summary>
    /// Public instance fields in declaration order, base class fields first.
    /// </summary>
    private static IEnumerable<FieldInfo> Fields(Type type)
    {
        IEnumerable<FieldInfo> own = type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .OrderBy(f => f.MetadataToken);
        return type.BaseType == null ? own : Fields(type.BaseType).Concat(own);
    }

    /// <summary>
    /// The element type of a List&lt;T&gt;, or null for other types.
    /// </summary>
    private static Type ElementType(Type type)
    {
        return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
    }

    private void Write(Type type, object value)
    {
        Type element = ElementType(type);
        if (type == typeof(int)) AddInt((int)value);
        else if (type == typeof(string)) AddString((string)value);
        else if (element != null)
        {
            IList list = (IList)value;
            AddInt(list == null ? 0 : list.Count);
            for (int i = 0; list != null && i < list.Count; i++)
            {
                Write(element, list[i]);
            }
        }
        else
        {
            object obj = value ?? Activator.CreateInstance(type);
            foreach (FieldInfo field in Fields(type))
            {
                Write(field.FieldType, field.GetValue(obj));
            }
        }
    }

    /// <summary>
    /// Reads a value of the given type; existing (may be null) is filled in place when it is a
    /// List or a class instance.
    /// </summary>
    private object Read(Type type, object existing)
    {
        Type element = ElementType(type);
        if (type == typeof(int)) return GetInt();
        if (type == typeof(string)) return GetString();
        if (element != null)
        {
            IList list = (IList)(existing ?? Activator.CreateInstance(type));
            list.Clear();
            int count = GetInt();
            for (int i = 0; i < count; i++)
            {
                list.Add(Read(element, null));
            }
            return list;
        }
        object obj = existing ?? Activator.CreateInstance(type);
        foreach (FieldInfo field in Fields(type))
        {
            field.SetValue(obj, Read(field.FieldType, field.GetValue(obj)));
        }
        return obj;
    }
}
