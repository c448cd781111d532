using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main scene's menu panels that talk to the game's server.
/// </summary>
public static partial class Scenes
{
    static void BuildMenuPanels(UIController ui, UIMainWindow window)
    {
    }

    static void BuildServerPanels(UIController ui)
    {
    }
}
