/*
 * Runs the game from text commands. The constructor resets EngineHost, registers every scene and
 * prefab through Scenes.Register, and loads the first scene. Execute splits a line into words and
 * Run dispatches on the first word. Commands either simulate input (keys held for whole frames,
 * axis values, a pointer position), act on UI components found by a path, call public methods by
 * reflection, or print an object's components. Game time only moves through Wait, which steps
 * EngineHost.Frame in fixed 1/60 s frames, so every timed command is rounded to whole frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part for the game: starts it at InitialLoad (or opens one scene as the editor's
/// play button would), runs frames, and turns typed commands into input and button presses.
/// </summary>
public class GameHost
{
    /// <summary>
    /// The length of every simulated frame. All waits and key holds are whole multiples of it, so
    /// one second is 60 frames.
    /// </summary>
    public const float FrameTime = 1f / 60f;

    /// <summary>
    /// Scenes and prefabs must be registered after the reset and before the first LoadScene, so the
    /// loaded scene's builder is already known. A non-null editorScene passes true to Reset and is
    /// loaded instead of "InitialLoad".
    /// </summary>
    public GameHost(string dataPath, string editorScene = null)
    {
        EngineHost.Reset(dataPath, editorScene != null);
        Scenes.Register();
        EngineHost.LoadScene(editorScene ?? "InitialLoad");
    }

    /// <summary>
    /// Printed by Program at start-up, and by Run for any command word it does not know.
    /// </summary>
    public static string Help
    {
        get
        {
            return "Commands: wait SECONDS | key KEY | hold KEY SECONDS | mouse DX DY | scroll N | point X Y |\n"
                + "  call PATH METHOD [ARG] | click PATH | set PATH VALUE | show PATH | quit";
        }
    }

    public void Wait(float seconds)
    {
        // Rounds to the nearest whole number of frames. For example, 0.5 s gives 30 frames. Zero,
        // a negative value or less than half a frame gives no frames at all.
        for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
            EngineHost.Frame(FrameTime);
    }

    /// <summary>
    /// Runs one command line; false once the game has quit.
    /// </summary>
    public bool Execute(string line)
    {
        // A blank line, or one made only of spaces, gives no words and does nothing.
        string[] words = Split(line);
        if (words.Length == 0)
            return true;
        // Only the command word is lower-cased. Names stay as typed because Find compares them
        // with ==. A missing argument (IndexOutOfRangeException), a bad number (FormatException),
        // an unknown name (ArgumentException) or a button that cannot be pressed
        // (InvalidOperationException) is printed with "! " and the session goes on. Any other
        // exception reaches the caller.
        try
        {
            Run(words[0].ToLowerInvariant(), words);
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is InvalidOperationException)
        {
            EngineHost.Output("! " + e.Message);
        }
        // QuitRequested is read after the command runs, including a failed one. The loop in
        // Program stops on the first false.
        return !EngineHost.QuitRequested;
    }

    void Run(string command, string[] words)
    {
        switch (command)
        {
            case "wait":
                // Seconds may be fractional and are rounded to frames by Wait.
                Wait(Number(words[1]));
                break;
            case "key":
                // A single key press lasts exactly one frame.
                Press(Keys(words[1]), FrameTime);
                break;
            case "hold":
                // A hold shorter than one frame is raised to one frame by Press.
                Press(Keys(words[1]), Number(words[2]));
                break;
            case "mouse":
                // The motor turns in the physics step after the frame that read the mouse, so the
                // move is given in a frame that one with a physics step follows.
                if (EngineHost.FixedStepsDue(2 * FrameTime) == EngineHost.FixedStepsDue(FrameTime))
                    Wait(FrameTime);
                // Both axes are set before any frame runs, so the same frame reads X and Y
                // together.
                EngineHost.SetAxis("Mouse X", Number(words[1]));
                EngineHost.SetAxis("Mouse Y", Number(words[2]));
                Wait(2 * FrameTime);
                break;
            case "scroll":
                // The scroll value is given and then one frame runs to read it.
                EngineHost.SetAxis("Mouse ScrollWheel", Number(words[1]));
                Wait(FrameTime);
                break;
            case "point":
                // No frame runs here, so the new position is first seen by the next command that
                // waits.
                EngineHost.SetMousePosition(new Vector3(Number(words[1]), Number(words[2]), 0));
                break;
            case "call":
                // An optional fourth word is the one argument, and it goes to the method's first
                // parameter.
                Call(Find(words[1]), words[2], words.Length > 3 ? words[3] : null);
                break;
            case "click":
                // Only a Button that is interactable and active in the hierarchy counts. Its
                // onClick runs at once, without a frame.
                Button button = Find(words[1]).GetComponent<Button>();
                if (button == null || !button.interactable || !button.gameObject.activeInHierarchy)
                    throw new InvalidOperationException(words[1] + " is not a button that can be pressed");
                button.onClick.Invoke();
                break;
            case "set":
                Set(Find(words[1]), words[2]);
                break;
            case "show":
                Show(Find(words[1]));
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                EngineHost.Output(Help);
                break;
        }
    }

    /// <summary>
    /// Pieces at odd positions lay between a pair of quotes and are kept whole. For example, show
    /// "Level Select" splits into "show ", "Level Select" and "", which gives the two words show
    /// and Level Select. After an unclosed quote, the rest of the line becomes one word.
    /// </summary>
    static string[] Split(string line)
    {
        // Words are split on spaces; "double quotes" keep a name with spaces together.
        List<string> words = new List<string>();
        string[] parts = line.Trim().Split('"');
        for (int i = 0; i < parts.Length; i++)
        {
            if (i % 2 == 1)
                words.Add(parts[i]);
            else
                words.AddRange(parts[i].Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
        return words.ToArray();
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    // KEY, or KEY+KEY for keys held together.
    static KeyCode[] Keys(string names)
    {
        // Key names are case-insensitive, and "LeftShift+W" gives both keys. An unknown name makes
        // Enum.Parse throw ArgumentException, which Execute reports.
        return names.Split('+').Select(name => (KeyCode)Enum.Parse(typeof(KeyCode), name, true)).ToArray();
    }

    /// <summary>
    /// All keys go down together, are held for the same frames, and are released together.
    /// </summary>
    void Press(KeyCode[] keys, float seconds)
    {
        foreach (KeyCode key in keys)
            EngineHost.SetKey(key, true);
        // Keys are always released after at least one frame, so the press is seen: "hold W 0"
        // still lasts 1/60 s.
        Wait(Math.Max(seconds, FrameTime));
        foreach (KeyCode key in keys)
            EngineHost.SetKey(key, false);
    }

    /// <summary>
    /// NAME, NAME#N (the N-th object of that name) and NAME/CHILD/... going down by child names.
    /// </summary>
    public static GameObject Find(string path)
    {
        // The first name is looked up among all objects, and each later name only among the direct
        // children of the object just found. For example, "MenuCanvas/OptionsPanel/VideoPanel"
        // walks down three levels. The #N index counts from 1, so "Panel#2" skips one match.
        IEnumerable<GameObject> candidates = EngineHost.Objects;
        GameObject found = null;
        foreach (string part in path.Split('/'))
        {
            string[] nameAndIndex = part.Split('#');
            int index = nameAndIndex.Length > 1 ? int.Parse(nameAndIndex[1]) : 1;
            found = candidates.Where(o => o.name == nameAndIndex[0]).Skip(index - 1).FirstOrDefault();
            if (found == null)
                throw new ArgumentException("No object " + path);
            // Only direct children, not deeper descendants, are candidates for the next name.
            candidates = found.transform.Cast<Transform>().Select(t => t.gameObject);
        }
        return found;
    }

    static void Call(GameObject go, string methodName, string argument)
    {
        // Components are tried in GetComponents order, and only the first one with a public
        // instance method of that name is called.
        foreach (Component component in go.GetComponents<Component>())
        {
            MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance);
            if (method == null)
                continue;
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                // The argument is converted to the first parameter's type in invariant culture.
                // Later parameters must have defaults. An argument given to a method with no
                // parameters is ignored.
                if (i == 0 && argument != null)
                    values[i] = Convert.ChangeType(argument, parameters[i].ParameterType, CultureInfo.InvariantCulture);
                else if (parameters[i].HasDefaultValue)
                    values[i] = parameters[i].DefaultValue;
                else
                    throw new ArgumentException(methodName + " needs a value");
            }
            try
            {
                method.Invoke(component, values);
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown inside the called method is printed rather than rethrown, so
                // the command still counts as done.
                EngineHost.Output("[Exception] " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
            return;
        }
        throw new ArgumentException("No component of " + go.name + " has a public method " + methodName);
    }

    static void Set(GameObject go, string value)
    {
        // Checked in this order (slider, then toggle, then dropdown), and the first one present is
        // set. A toggle takes true or false in any case, and a dropdown takes the option index.
        if (go.GetComponent<Slider>() != null)
            go.GetComponent<Slider>().value = Number(value);
        else if (go.GetComponent<Toggle>() != null)
            go.GetComponent<Toggle>().isOn = bool.Parse(value);
        else if (go.GetComponent<TMP_Dropdown>() != null)
            go.GetComponent<TMP_Dropdown>().value = int.Parse(value);
        else
            throw new ArgumentException(go.name + " has no slider, toggle or dropdown");
    }

    static void Show(GameObject go)
    {
        // Prints the object's world position and Euler rotation, then one line per component other
        // than Transform.
        EngineHost.Output(go.name + " active=" + go.activeInHierarchy + " position=" + go.transform.position + " rotation=" + go.transform.rotation.eulerAngles);
        foreach (Component component in go.GetComponents<Component>())
        {
            if (component is Transform)
                continue;
            List<string> values = new List<string>();
            // Walks from the component's own type up through its base types. It stops at types
            // from the core library assembly and at MonoBehaviour, Behaviour or Component, so only
            // members declared on the script classes are listed.
            for (Type t = component.GetType(); t.Assembly != typeof(object).Assembly && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    values.Add(f.Name + "=" + Format(f.GetValue(component), 0));
                foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    // Indexers, the property named material, delegate-typed properties and types
                    // whose name contains "Event" are left out.
                    if (p.GetIndexParameters().Length == 0 && p.Name != "material" && !typeof(Delegate).IsAssignableFrom(p.PropertyType) && !p.PropertyType.Name.Contains("Event"))
                        values.Add(p.Name + "=" + Format(p.GetValue(component), 0));
                }
            }
            EngineHost.Output("  " + component.GetType().Name + ": " + string.Join(" ", values));
        }
    }

    static string Format(object value, int depth)
    {
        // Unity objects come first so they print by name, or "null" when the overloaded == says
        // so, instead of being expanded. Strings and dictionaries are checked before IEnumerable
        // so they do not print as plain lists.
        if (value is UnityEngine.Object o)
            return o == null ? "null" : o.name;
        if (value == null)
            return "null";
        if (value is string s)
            return "\"" + s + "\"";
        if (value is float f)
            return f.ToString("0.###", CultureInfo.InvariantCulture);
        if (value is IDictionary dictionary)
            return "{" + string.Join(", ", dictionary.Keys.Cast<object>().Select(k => k + "=" + Format(dictionary[k], depth + 1))) + "}";
        if (value is IEnumerable items)
            return "[" + string.Join(", ", items.Cast<object>().Select(i => Format(i, depth + 1))) + "]";
        Type type = value.GetType();
        // Serializable types from outside the core library are expanded into their fields and
        // properties, but only below depth 3. Depth also grows through collections, so deeper
        // values fall back to ToString.
        if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsPrimitive && !type.IsEnum && depth < 3 && type.Assembly != typeof(object).Assembly)
            return "{" + string.Join(" ", type.GetFields().Select(fi => fi.Name + "=" + Format(fi.GetValue(value), depth + 1))
                .Concat(type.GetProperties().Select(p => p.Name + "=" + Format(p.GetValue(value), depth + 1)))) + "}";
        return value.ToString();
    }
}
