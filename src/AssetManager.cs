using UnityEngine;

/// <summary>
/// Loads the game's text assets, sprites and prefabs through Resources.
/// </summary>
public class AssetManager
{
    private static AssetManager instance;

    public static AssetManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AssetManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Returns string.Empty when the asset is missing.
    /// </summary>
    public string LoadText(string name)
    {
        TextAsset asset = Resources.Load<TextAsset>(name);
        return asset == null ? string.Empty : asset.text;
    }

    public Sprite LoadSprite(string name)
    {
        return LoadSprite(name, string.Empty);
    }

    public Sprite LoadSprite(string name, string path)
    {
        return Resources.Load<Sprite>("Texture/" + path + name);
    }

    public GameObject LoadGameObject(string name, string path)
    {
        return Resources.Load<GameObject>(path + name);
    }
}
