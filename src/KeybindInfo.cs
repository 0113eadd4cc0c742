using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class KeybindInfo
{
    public string XMLName;
    public KeyCode keyMainCurrent;
    public KeyCode keyMainDefault;
    public KeyCode keyAltCurrent;
    public KeyCode keyAltDefault;
}

[System.Serializable]
public class KeybindInfoList
{
    public List<KeybindInfo> keybindings = new List<KeybindInfo>();

    public override string ToString()
    {
        // Lists every binding's name and current keys, so a rebind changes the string.
        string text = "";
        foreach (KeybindInfo info in keybindings)
        {
            text += info.XMLName + ":" + info.keyMainCurrent.ToString() + ":" + info.keyAltCurrent.ToString() + ";";
        }
        return text;
    }
}
