// Stand-in for the PELDEFEN native share sheet plugin: prints the shared text and reports success.
using System;
using UnityEngine;

public class PELDEFENNativeShare
{
    static PELDEFENNativeShare instance;

    public static PELDEFENNativeShare Instance { get { return instance ??= new PELDEFENNativeShare(); } }

    public Action<string> onShareSuccess;
    public Action<string> onShareCancel;

    public void NativeShare(string text, Texture2D image)
    {
        Debug.Log("[phone] share: " + text);
        if (onShareSuccess != null) onShareSuccess("");
    }
}
