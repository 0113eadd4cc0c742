using System;
using System.IO;
using System.Xml.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the key bindings by name, read from and saved to Key_Bindings.xml, and answers which bound
/// keys are down. F13 and F14 stand for the mouse wheel up and down.
/// </summary>
public class InputManager : MonoBehaviour
{
    private static InputManager instance;
    public static InputManager Instance
    {
        get
        {
            return instance;
        }
    }

    public KeybindInfoList runtimeKeyBindInfoList;

    string keyWaitingFor;
    bool waitingForAlternateKey;
    Button waitingButton;
    TextMeshProUGUI waitingText;

    string BindingsFilePath
    {
        get { return Application.persistentDataPath + "/Key_Bindings.xml"; }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;

        if (File.Exists(BindingsFilePath))
        {
            using (FileStream stream = File.OpenRead(BindingsFilePath))
            {
                runtimeKeyBindInfoList = (KeybindInfoList)new XmlSerializer(typeof(KeybindInfoList)).Deserialize(stream);
            }
        }
        else
        {
            runtimeKeyBindInfoList = DefaultKeybindings();
        }
    }

    KeybindInfoList DefaultKeybindings()
    {
        KeybindInfoList list = new KeybindInfoList();
        AddDefault(list, "Move Forward", KeyCode.W, KeyCode.UpArrow);
        AddDefault(list, "Move Backward", KeyCode.S, KeyCode.DownArrow);
        AddDefault(list, "Move Left", KeyCode.A, KeyCode.LeftArrow);
        AddDefault(list, "Move Right", KeyCode.D, KeyCode.RightArrow);
        AddDefault(list, "Jump", KeyCode.Space, KeyCode.None);
        AddDefault(list, "Sprint", KeyCode.LeftShift, KeyCode.None);
        AddDefault(list, "Use Item", KeyCode.Mouse0, KeyCode.None);
        AddDefault(list, "Pickup Plant", KeyCode.F, KeyCode.None);
        AddDefault(list, "Pause Menu", KeyCode.Escape, KeyCode.None);
        AddDefault(list, "Inventory Next", KeyCode.F13, KeyCode.None);
        AddDefault(list, "Inventory Previous", KeyCode.F14, KeyCode.None);
        AddDefault(list, "Time Forward", KeyCode.E, KeyCode.None);
        AddDefault(list, "Time Backward", KeyCode.Q, KeyCode.None);
        return list;
    }

    void AddDefault(KeybindInfoList list, string name, KeyCode main, KeyCode alt)
    {
        KeybindInfo info = new KeybindInfo();
        info.XMLName = name;
        info.keyMainCurrent = main;
        info.keyMainDefault = main;
        info.keyAltCurrent = alt;
        info.keyAltDefault = alt;
        list.keybindings.Add(info);
    }

    void OnApplicationQuit()
    {
        using (FileStream stream = File.Create(BindingsFilePath))
        {
            new XmlSerializer(typeof(KeybindInfoList)).Serialize(stream, runtimeKeyBindInfoList);
        }
    }

    KeybindInfo GetKeybindInfo(string name)
    {
        foreach (KeybindInfo info in runtimeKeyBindInfoList.keybindings)
        {
            if (info.XMLName == name)
                return info;
        }
        return null;
    }

    bool KeyDown(KeyCode key)
    {
        if (key == KeyCode.F13)
            return Input.GetAxis("Mouse ScrollWheel") > 0;
        if (key == KeyCode.F14)
            return Input.GetAxis("Mouse ScrollWheel") < 0;
        return key != KeyCode.None && Input.GetKeyDown(key);
    }

    bool KeyPressed(KeyCode key)
    {
        if (key == KeyCode.F13 || key == KeyCode.F14)
            return KeyDown(key);
        return key != KeyCode.None && Input.GetKey(key);
    }

    public bool CheckKeyDown(string name)
    {
        KeybindInfo info = GetKeybindInfo(name);
        return info != null && (KeyDown(info.keyMainCurrent) || KeyDown(info.keyAltCurrent));
    }

    public bool CheckKeyPressed(string name)
    {
        KeybindInfo info = GetKeybindInfo(name);
        return info != null && (KeyPressed(info.keyMainCurrent) || KeyPressed(info.keyAltCurrent));
    }

    public KeyCode GetKeyBind(string name)
    {
        KeybindInfo info = GetKeybindInfo(name);
        if (info == null)
            return KeyCode.None;
        return info.keyMainCurrent;
    }

    /// <summary>
    /// The next key pressed becomes the binding's main or alternate key; the button stays off until
    /// then.
    /// </summary>
    public void InitiateWaitForKeyPress(string name, Button button, TextMeshProUGUI text, bool alt)
    {
        keyWaitingFor = name;
        waitingButton = button;
        waitingText = text;
        waitingForAlternateKey = alt;
        button.interactable = false;
    }

    public void ResetKeyToDefault(string name, KeyCode key, TextMeshProUGUI text, bool alt)
    {
        SetKey(name, key, alt);
        text.text = Util.KeycodeToString(key);
    }

    void SetKey(string name, KeyCode key, bool alt)
    {
        KeybindInfo info = GetKeybindInfo(name);
        if (info == null)
            return;
        if (alt)
            info.keyAltCurrent = key;
        else
            info.keyMainCurrent = key;
    }

    void Update()
    {
        if (keyWaitingFor == null)
            return;

        foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
        {
            if (key != KeyCode.None && KeyDown(key))
            {
                SetKey(keyWaitingFor, key, waitingForAlternateKey);
                waitingText.text = Util.KeycodeToString(key);
                waitingButton.interactable = true;
                keyWaitingFor = null;
                return;
            }
        }
    }
}
