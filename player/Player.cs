// The Unity player's part: sets up the engine stand-in, makes the objects of the first scene (which is
// not written), runs frames and reads the typed commands of README.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Player
{
    /// <summary>
    /// One thirtieth of a second, so Wait(1) steps 30 frames.
    /// </summary>
    public const float FrameTime = 1f / 30;
    /// <summary>
    /// Objects made at startup. Roots adds them to the active scene's roots, so Quit reaches them
    /// as well.
    /// </summary>
    readonly List<GameObject> _bootObjects = new List<GameObject>();
    /// <summary>
    /// When false, Wait steps frames as fast as it can without sleeping.
    /// </summary>
    readonly bool _realTime;
    readonly TextWriter _out;

    public Player(string resourcesRoot, string dataFolder, bool debug, bool realTime, TextWriter output)
    {
        _realTime = realTime;
        _out = output;
        // The platform and the paths are set before any Boot call, so the objects Boot creates
        // find them already assigned.
        Application.platform = RuntimePlatform.Android;
        Resources.Root = resourcesRoot;
        // Makes the data folder if it is missing; an existing folder is left as it is.
        Directory.CreateDirectory(dataFolder);
        Application.persistentDataPath = dataFolder;
        Application.streamingAssetsPath = resourcesRoot;
        // The first scene's objects, in its order: GameGlobal's Awake already sends through SendOrder2Android.
        Boot("SendOrder2Android", "{\"SendOrder2Android\": {}}");
        Boot("Android2Unity", "{\"Android2Unity\": {}}");
        Boot("GameGlobal", "{\"GameGlobal\": {\"debug\": " + (debug ? "true" : "false")
            + ", \"downloadUserData\": true, \"clean_data\": false}, \"buffet.InputManager\": {}}");
        if (debug)
        {
            Boot("UITestMenu", "{\"UITestMenu\": {}}");
        }
    }

    void Boot(string name, string view)
    {
        GameObject go = Resources.InstantiateView(name, view);
        // Kept across scene loads and recorded for Roots.
        UnityEngine.Object.DontDestroyOnLoad(go);
        _bootObjects.Add(go);
    }

    /// <summary>Runs frames for the seconds, in real time when the player runs for a person.</summary>
    public void Wait(float seconds)
    {
        // Wait(0.1) gives 0.1 / (1/30) = 3 frames, while Wait(0) rounds to 0 and Max raises it to
        // 1, so every call steps at least one frame.
        int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
        Stopwatch clock = Stopwatch.StartNew();
        // Stops early once the app has asked to quit.
        for (int i = 0; i < frames && !Application.quitRequested; i++)
        {
            Frame.Step(FrameTime);
            // Measures against the total time since the start rather than per frame, so slow
            // frames are made up by shorter sleeps. After the first frame at 5 ms elapsed, this
            // gives 33.33 - 5, which is 28 ms of sleep.
            int ahead = (int)((i + 1) * FrameTime * 1000 - clock.ElapsedMilliseconds);
            if (_realTime && ahead > 0)
            {
                Thread.Sleep(ahead);
            }
        }
    }

    /// <summary>Runs one command; false once the player is to end.</summary>
    public bool Execute(string line)
    {
        // Runs of spaces are collapsed, and a blank line is ignored but still keeps the player
        // running.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        try
        {
            switch (words[0])
            {
                // The path is the rest of the trimmed line, so unlike words[1] it may contain
                // spaces.
                case "tap": _out.WriteLine(Tap(line.Trim().Substring(3).Trim())); break;
                case "send":
                    // A missing PATH or METHOD throws IndexOutOfRangeException, which is reported
                    // below as a bad command.
                    GameObject target = Shown(words[1]);
                    if (target == null)
                    {
                        _out.WriteLine("not shown: " + words[1]);
                        break;
                    }
                    // Only the fourth word becomes the argument, and any later words are dropped.
                    target.SendMessage(words[2], Argument(target, words[2], words.Length > 3 ? words[3] : null));
                    // One frame is stepped so the message's effects run before the next command.
                    Frame.Step(FrameTime);
                    break;
                case "type":
                    InputField field = Shown(words[1])?.GetComponents<Component>().OfType<InputField>().FirstOrDefault();
                    _out.WriteLine(field == null ? "no input field at " + words[1] : "typed " + words[1]);
                    if (field != null)
                    {
                        // The text is every word after the path, joined with single spaces.
                        field.text = string.Join(" ", words.Skip(2));
                    }
                    break;
                case "key":
                    // Case-insensitive, so "escape" and "Escape" both work; an unknown name throws
                    // ArgumentException.
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                    // The key is down for one frame and up for the next, so code that polls the
                    // key sees both the press and the release.
                    Input.SetKey(key, true);
                    Frame.Step(FrameTime);
                    Input.SetKey(key, false);
                    Frame.Step(FrameTime);
                    break;
                // Uses the invariant culture, so "0.5" parses whatever the system locale, while
                // "0,5" throws FormatException.
                case "wait": Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); break;
                case "screen": _out.Write(Screen()); break;
                case "quit": return false;
                default: _out.WriteLine("commands: tap PATH, send PATH METHOD [ARG], type PATH TEXT, key escape, wait SECONDS, screen, quit"); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            // Missing words, unparsable numbers and unknown key names all end here.
            _out.WriteLine("bad command: " + line);
        }
        // A command can make the app ask to quit, which ends the player too.
        return !Application.quitRequested;
    }

    /// <summary>The player leaves: the app is paused, then quits.</summary>
    public void Quit()
    {
        foreach (GameObject go in Roots())
        {
            // Each root gets the pause message before the quit message; DontRequireReceiver lets
            // objects without these methods pass silently.
            go.SendMessage("OnApplicationPause", true, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
        }
    }

    IEnumerable<GameObject> Roots()
    {
        // Destroyed objects compare equal to null and are skipped.
        return _bootObjects.Concat(UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects()).Where(go => go != null);
    }

    // The object at a path whose first name is a shown object; null when hidden or missing.
    GameObject Shown(string path)
    {
        // GameObject.Find looks children up without making the missing parts of a view.
        return GameObject.Find(path);
    }

    string Tap(string path)
    {
        GameObject go = Shown(path);
        if (go == null)
        {
            return "not shown: " + path;
        }
        Component[] parts = go.GetComponents<Component>();
        // A single non-interactable Selectable on the object blocks the whole tap.
        if (parts.OfType<Selectable>().Any(s => !s.interactable))
        {
            return "not interactable: " + path;
        }
        // A press as the event system sends it: down, up, click to each handler on the object.
        PointerEventData press = new PointerEventData();
        // The result is kept unless the object has an EventTrigger, Button or Toggle.
        string result = "nothing to press at " + path;
        foreach (Component part in parts)
        {
            try
            {
                Press(part, press);
            }
            catch (Exception e)
            {
                // The event system logs a handler's exception and goes on.
                UnityEngine.Debug.LogException(e);
            }
            // This check runs after the catch, so a handler that threw still counts as tapped.
            if (part is EventTrigger || part is Button || part is Toggle)
            {
                result = "tapped " + path;
            }
        }
        Frame.Step(FrameTime);
        return result;
    }

    static void Press(Component part, PointerEventData press)
    {
        // An EventTrigger gets down, up and click; Button and Toggle only get click, where they
        // act.
        if (part is EventTrigger trigger)
        {
            trigger.OnPointerDown(press);
            trigger.OnPointerUp(press);
            trigger.OnPointerClick(press);
        }
        else if (part is Button button)
        {
            button.OnPointerClick(press);
        }
        else if (part is Toggle toggle)
        {
            toggle.OnPointerClick(press);
        }
    }

    // A handler wired with a value takes it in its own type (an int for OnBtnItemClick, a string for the Android replies).
    static object Argument(GameObject target, string method, string text)
    {
        // With no ARG, the message is sent with a null value.
        if (text == null)
        {
            return null;
        }
        foreach (Component part in target.GetComponents<Component>())
        {
            // The first component with a one-parameter method of this name sets the type, so "send
            // Item OnBtnItemClick 3" passes the int 3; if none matches, the text is passed as it
            // is.
            MethodInfo m = part.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            ParameterInfo[] ps = m?.GetParameters();
            if (ps != null && ps.Length == 1)
            {
                // Text that does not fit the type, such as "abc" for an int, throws
                // FormatException and becomes a bad command.
                return Convert.ChangeType(text, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        return text;
    }

    // Each shown panel with its active texts, buttons and slider values.
    public string Screen()
    {
        StringWriter s = new StringWriter();
        GameObject root = GameObject.Find("UIRoot");
        if (root == null)
        {
            // UIRoot exists only after a panel has been shown, so before that the output is empty.
            return "";
        }
        // Panels sit two levels down: UIRoot, then a layer, then the panel.
        foreach (Transform layer in root.transform)
        {
            foreach (Transform panel in layer)
            {
                if (!panel.gameObject.activeInHierarchy)
                {
                    continue;
                }
                s.WriteLine(panel.name);
                // Without includeInactive, inactive children are left out.
                foreach (Component part in panel.GetComponentsInChildren<Component>())
                {
                    string where = "  " + Path(panel, part.transform);
                    if (part is Text text && text.enabled)
                    {
                        s.WriteLine(where + ": \"" + text.text + "\"");
                    }
                    else if (part is Button button)
                    {
                        s.WriteLine(where + (button.interactable ? " [button]" : " [button, off]"));
                    }
                    else if (part is Slider slider)
                    {
                        // "0.##" writes 0.5 as "0.5", 1 as "1" and 0.333 as "0.33".
                        s.WriteLine(where + " = " + slider.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
            }
        }
        return s.ToString();
    }

    static string Path(Transform top, Transform t)
    {
        string path = t.name;
        // Climbs from t up to, but not including, top: the Title under Shop/Bg gives "Bg/Title"
        // relative to Shop.
        for (Transform p = t.parent; p != null && p != top; p = p.parent)
        {
            path = p.name + "/" + path;
        }
        // The panel itself is written as ".".
        return t == top ? "." : path;
    }

    static int Main(string[] args)
    {
        bool debug = args.Contains("--debug");
        string data = Option(args, "--data", "data");
        string root = Option(args, "--resources", System.IO.Path.Combine("src", "Resources"));
        Player player = new Player(root, data, debug, true, Console.Out);
        BlockingCollection<string> lines = new BlockingCollection<string>();
        // The background reader keeps frames running between commands and does not keep the
        // process alive; at the end of input it queues "quit".
        new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.Add("quit");
        }) { IsBackground = true }.Start();
        while (!Application.quitRequested)
        {
            // TryTake does not block, and when no command is waiting one frame is stepped instead.
            if (lines.TryTake(out string line))
            {
                if (!player.Execute(line))
                {
                    break;
                }
            }
            else
            {
                player.Wait(FrameTime);
            }
        }
        // Reached both after the quit command and after the app asks to quit.
        player.Quit();
        return 0;
    }

    static string Option(string[] args, string name, string fallback)
    {
        int i = Array.IndexOf(args, name);
        // A flag that is missing or is the last argument falls back, so a trailing "--data" gives
        // "data".
        return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
    }
}
