using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main scene's online duel window.
/// </summary>
public static partial class Scenes
{
    static void BuildOnline(UIController ui)
    {
        Fill(Add<UIOnlineServiceWindow>(null, "Canvas_Online"));
    }
}
