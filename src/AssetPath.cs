using UnityEngine;

/// <summary>
/// Where the game keeps its files.
/// </summary>
public class AssetPath
{
    public static string filepath
    {
        get { return Application.persistentDataPath; }
    }
}
