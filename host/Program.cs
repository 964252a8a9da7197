using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The start: plays the Unity player's part. It registers the scene builders (Scenes.cs), loads
// "Loading", then reads commands from standard input, one a line, until `quit` or end of input:
//   wait SECONDS | key NAME | tap [X Y] | swipe up|down|left|right
//   click Type.Method [ARG ...] | get PATH | set PATH VALUE | show | quit
// A PATH starts with a type of the game or the engine and goes on through fields, properties and
// methods without parameters, e.g. SessionManager.current.Coins.
public static class Program
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly Vector2 Centre = new Vector2(640, 360);
    const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static
        | BindingFlags.Instance | BindingFlags.FlattenHierarchy;

    public static int Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Run(line);
            if (Player.QuitRequested)
                return 0;
        }
        Player.Quit();
        return 0;
    }

    public static void Start()
    {
        // The game is a phone game: the player runs it as an Android build (its rate button opens the store page).
        Application.platform = RuntimePlatform.Android;
        Player.RegisterScene("Loading", Scenes.BuildLoading);
        Player.RegisterScene("Game", Scenes.BuildGame);
        SceneManager.LoadScene("Loading");
    }

    // Runs one command line; a failing command prints one `error:` line.
    public static void Run(string line)
    {
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return;
        try
        {
            switch (w[0])
            {
                case "wait":
                    Frames((int)Math.Round(Number(w, 1) * 60));
                    break;
                case "key":
                    Input.PressKey(Key(Word(w, 1)));
                    Frames(1);
                    break;
                case "tap":
                    Vector2 p = w.Length > 2 ? new Vector2(Number(w, 1), Number(w, 2)) : Centre;
                    Input.QueueTouches(Finger(TouchPhase.Began, p, Vector2.zero));
                    Input.QueueTouches(Finger(TouchPhase.Ended, p, Vector2.zero));
                    Frames(2);
                    break;
                case "swipe":
                    Vector2 d = Direction(Word(w, 1)) * 200;
                    Input.QueueTouches(Finger(TouchPhase.Began, Centre, Vector2.zero));
                    Input.QueueTouches(Finger(TouchPhase.Moved, Centre + d, d));
                    Input.QueueTouches(Finger(TouchPhase.Ended, Centre + d, Vector2.zero));
                    Frames(3);
                    break;
                case "click":
                    string[] args = new string[w.Length > 2 ? w.Length - 2 : 0];
                    for (int i = 0; i < args.Length; i++)
                        args[i] = w[i + 2];
                    Click(Word(w, 1), args, Rest(line, 2));
                    break;
                case "get":
                    Console.WriteLine(Format(Get(Word(w, 1))));
                    break;
                case "set":
                    Set(Word(w, 1), Rest(line, 2));
                    break;
                case "show":
                    Show();
                    break;
                default:
                    throw new ArgumentException("unknown command '" + w[0] + "'");
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + Inner(e).Message);
        }
    }

    // Runs frames; an exception from the game prints once per command and the frames go on.
    static void Frames(int count)
    {
        string last = null;
        for (int i = 0; i < count && !Player.QuitRequested; i++)
        {
            try
            {
                Player.Frame();
            }
            catch (Exception e)
            {
                string message = Inner(e).GetType().Name + ": " + Inner(e).Message;
                if (message != last)
                    Console.WriteLine("error: " + message);
                last = message;
            }
        }
    }

    static Exception Inner(Exception e)
    {
        while (e is TargetInvocationException && e.InnerException != null)
            e = e.InnerException;
        return e;
    }

    static string Word(string[] w, int i)
    {
        if (i >= w.Length)
            throw new ArgumentException("missing argument to " + w[0]);
        return w[i];
    }

    static float Number(string[] w, int i)
    {
        return float.Parse(Word(w, i), Inv);
    }

    // The line after its first `skip` words (for a one-string argument or a value with spaces).
    static string Rest(string line, int skip)
    {
        string rest = line.Trim();
        for (int i = 0; i < skip; i++)
        {
            int space = rest.IndexOfAny(new char[] { ' ', '\t' });
            rest = space < 0 ? "" : rest.Substring(space).TrimStart();
        }
        return rest;
    }

    static KeyCode Key(string name)
    {
        switch (name)
        {
            case "Up": return KeyCode.UpArrow;
            case "Down": return KeyCode.DownArrow;
            case "Left": return KeyCode.LeftArrow;
            case "Right": return KeyCode.RightArrow;
        }
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    static Vector2 Direction(string name)
    {
        switch (name)
        {
            case "up": return Vector2.up;
            case "down": return Vector2.down;
            case "left": return Vector2.left;
            case "right": return Vector2.right;
        }
        throw new ArgumentException("swipe up, down, left or right");
    }

    static Touch Finger(TouchPhase phase, Vector2 position, Vector2 delta)
    {
        return new Touch { fingerId = 0, phase = phase, position = position, deltaPosition = delta };
    }

    // ================================================
    // paths: click, get and set share Owner

    // Resolves all of PATH but its last member: returns the object that holds it (null for a
    // static start) with its type, and the member's name in `last`.
    static object Owner(string path, out Type type, out string last)
    {
        string[] seg = path.Split('.');
        type = null;
        int n = 0;
        while (type == null && ++n < seg.Length)
            type = FindType(string.Join(".", seg, 0, n));
        if (type == null)
            throw new ArgumentException("no type of the game or the engine in '" + path + "'");
        object obj = null;
        for (int i = n; i < seg.Length - 1; i++)
        {
            obj = Member(obj, type, seg[i]);
            if (obj == null)
                throw new ArgumentException(seg[i] + " is null");
            type = obj.GetType();
        }
        last = seg[seg.Length - 1];
        return obj;
    }

    static Type FindType(string name)
    {
        foreach (Assembly a in new Assembly[] { typeof(UIManager).Assembly, typeof(GameObject).Assembly })
            foreach (Type t in a.GetTypes())
                if (t.FullName == name || t.Name == name)
                    return t;
        return null;
    }

    // The value of a field, property or parameterless method; an instance member reached from
    // a type uses Instance(type).
    static object Member(object obj, Type type, string name)
    {
        FieldInfo f = type.GetField(name, All);
        PropertyInfo p = f == null ? type.GetProperty(name, All) : null;
        MethodInfo m = f == null && p == null ? type.GetMethod(name, All, null, Type.EmptyTypes, null) : null;
        if (f == null && p == null && m == null)
            throw new ArgumentException(type.Name + " has no member " + name);
        bool isStatic = f != null ? f.IsStatic : (p != null ? p.GetGetMethod(true) : m).IsStatic;
        if (!isStatic && obj == null)
            obj = Instance(type);
        return f != null ? f.GetValue(obj) : p != null ? p.GetValue(obj) : m.Invoke(obj, null);
    }

    // The object an instance member of a type runs on: its static `current`, else the first
    // active component of that type in the scene.
    static object Instance(Type type)
    {
        object current = null;
        FieldInfo field = type.GetField("current", All);
        if (field != null)
            current = field.GetValue(null);
        if (current == null)
        {
            PropertyInfo property = type.GetProperty("current", All);
            if (property != null)
                current = property.GetValue(null);
        }
        if (current != null)
            return current;
        if (typeof(Component).IsAssignableFrom(type))
            foreach (GameObject go in Player.Objects)
            {
                if (!go.activeInHierarchy)
                    continue;
                Component c = go.GetComponent(type);
                if (c != null)
                    return c;
            }
        throw new ArgumentException("no active " + type.Name + " in the scene");
    }

    static object Get(string path)
    {
        Type type;
        string last;
        object obj = Owner(path, out type, out last);
        return Member(obj, type, last);
    }

    static void Set(string path, string text)
    {
        Type type;
        string name;
        object obj = Owner(path, out type, out name);
        FieldInfo f = type.GetField(name, All);
        PropertyInfo p = f == null ? type.GetProperty(name, All) : null;
        if (f == null && (p == null || !p.CanWrite))
            throw new ArgumentException(type.Name + " has no settable " + name);
        bool isStatic = f != null ? f.IsStatic : p.GetSetMethod(true).IsStatic;
        if (!isStatic && obj == null)
            obj = Instance(type);
        if (f != null)
            f.SetValue(obj, Parse(text, f.FieldType));
        else
            p.SetValue(obj, Parse(text, p.PropertyType));
    }

    static void Click(string path, string[] args, string rest)
    {
        Type type;
        string name;
        object obj = Owner(path, out type, out name);
        List<MethodInfo> methods = new List<MethodInfo>();
        foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance))
            if (m.Name == name)
                methods.Add(m);
        if (methods.Count == 0)
            throw new ArgumentException(type.Name + " has no public method " + name);
        foreach (MethodInfo m in methods)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] values;
            if (ps.Length == 1 && ps[0].ParameterType == typeof(string) && args.Length > 0)
                values = new object[] { rest };
            else if (ps.Length == args.Length)
            {
                values = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                    values[i] = Parse(args[i], ps[i].ParameterType);
            }
            else
                continue;
            if (!m.IsStatic && obj == null)
            {
                obj = Instance(type);
                if (obj is Behaviour && !((Behaviour)obj).isActiveAndEnabled)
                    throw new ArgumentException(type.Name + " is not on screen");
            }
            object result = m.Invoke(obj, values);
            if (m.ReturnType != typeof(void))
                Console.WriteLine("=> " + Format(result));
            return;
        }
        throw new ArgumentException(name + " does not take " + args.Length + " argument(s)");
    }

    static object Parse(string s, Type t)
    {
        if (t == typeof(string))
            return s;
        if (s == "null" && !t.IsValueType)
            return null;
        if (t.IsEnum)
            return Enum.Parse(t, s, true);
        if (t == typeof(Vector3) || t == typeof(Vector2))
        {
            string[] parts = s.Split(',');
            float[] v = new float[parts.Length];
            for (int i = 0; i < parts.Length; i++)
                v[i] = float.Parse(parts[i], Inv);
            return t == typeof(Vector3) ? (object)new Vector3(v[0], v[1], v[2]) : new Vector2(v[0], v[1]);
        }
        return Convert.ChangeType(s, t, Inv);
    }

    static string Format(object v)
    {
        if (v == null)
            return "null";
        if (v is string)
            return (string)v;
        if (v is float)
            return ((float)v).ToString("0.###", Inv);
        if (v is double)
            return ((double)v).ToString("0.###", Inv);
        if (v is Vector3)
        {
            Vector3 p = (Vector3)v;
            return "(" + Round(p.x) + ", " + Round(p.y) + ", " + Round(p.z) + ")";
        }
        if (v is Vector2)
        {
            Vector2 p = (Vector2)v;
            return "(" + Round(p.x) + ", " + Round(p.y) + ")";
        }
        if (v is GameObject)
        {
            GameObject g = (GameObject)v;
            return g.name + (g.activeInHierarchy ? " (active)" : " (inactive)");
        }
        if (v is Text)
        {
            Text t = (Text)v;
            return t.name + " \"" + t.text + "\"";
        }
        if (v is Component)
        {
            Component c = (Component)v;
            return c.GetType().Name + " on " + c.name;
        }
        if (v is UnityEngine.Object)
            return ((UnityEngine.Object)v).name;
        if (v is IEnumerable)
        {
            List<string> items = new List<string>();
            foreach (object item in (IEnumerable)v)
                items.Add(Format(item));
            return "[" + string.Join(", ", items) + "]";
        }
        return Convert.ToString(v, Inv);
    }

    // One decimal, and no "-0.0".
    static string Round(float v)
    {
        return ((float)Math.Round(v, 1) + 0f).ToString("0.0", Inv);
    }

    // ================================================
    // show

    static readonly string[] Windows = { "MissionsWindow", "SettingsWindow", "SaveMeWindow", "GameOverWindow",
        "PauseWindow", "RateWindow", "MeUIWindow", "ShopWindow", "CoinShopWindow", "BucksShopWindow",
        "MysteryBoxes", "ConnectingWindow" };
    static readonly string[] Buttons = { "TapToPlayText", "RhinboLogo", "SettingsButton", "BestRunsButton",
        "MeButton", "FrontShopButton", "MissionsButton", "NewGameIcon", "ShopButton", "RetryButton", "HomeButton",
        "BackButton", "ForwardButton", "ResumeButton", "PauseHomeButton", "PauseButton", "CoinsBar", "CashBar" };

    static void Show()
    {
        UIManager ui = UIManager.current;
        if (Scenes.Current != "Game" || ui == null)
        {
            Console.WriteLine("Scene: " + Scenes.Current);
            Console.WriteLine("Screen: " + Contents(Scenes.LoadingScreen, true));
            return;
        }
        Console.WriteLine("GameScreen: " + ui.GameScreen);
        foreach (string name in Windows)
        {
            GameObject window = (GameObject)typeof(UIManager).GetField(name).GetValue(ui);
            if (window.activeInHierarchy)
                Console.WriteLine("Window " + name + ": " + Contents(window, false));
        }
        List<string> buttons = new List<string>();
        foreach (string name in Buttons)
            if (((GameObject)typeof(UIManager).GetField(name).GetValue(ui)).activeInHierarchy)
                buttons.Add(name);
        Console.WriteLine("Buttons: " + string.Join(" ", buttons));
        string hud = Hud(ui);
        if (hud != "")
            Console.WriteLine("HUD: " + hud);

        Rhinbo r = Rhinbo.current;
        List<string> state = new List<string>();
        if (r.IsDead()) state.Add("dead");
        else state.Add(r.IsRunning() ? "running" : "standing");
        if (r.IsJumping()) state.Add("jumping");
        if (r.IsSliding()) state.Add("sliding");
        if (r.IsCharging()) state.Add("charging");
        if (r.IsRageMode()) state.Add("rage");
        if (RhinboAutoPilot.current.IsActive) state.Add("head start");
        Console.WriteLine("Rhinbo: pos " + Format(r.transform.position) + " distance " + Round(r.Distance)
            + " lane " + r.GetCurrentLane() + " speed " + Round(r.speed) + " " + string.Join(" ", state));
        GameObject track = GameManager.current.GetCurrentTrack();
        GameObject next = GameManager.current.GetNextSpawnedTrack();
        Console.WriteLine("Track: " + (track == null ? "none" : track.name) + " level " + GameManager.current.GetCurrentLevel()
            + " next " + (next == null ? "none" : next.name));
        List<string> cars = new List<string>();
        foreach (GameObject go in Player.Objects)
        {
            if (!go.activeInHierarchy)
                continue;
            CarMove car = go.GetComponent(typeof(CarMove)) as CarMove;
            if (car != null && Vector3.Distance(go.transform.position, r.transform.position) < 150)
                cars.Add(go.name + " " + Format(go.transform.position) + (car.Destroyed ? " smashed" : ""));
        }
        if (cars.Count > 0)
            Console.WriteLine("Cars: " + string.Join(" | ", cars));
        SessionManager s = SessionManager.current;
        Console.WriteLine("Score: " + Mathf.FloorToInt(s.GameScore) + " SessionCoins: " + s.SessionCoins
            + " Coins: " + s.Coins + " Bucks: " + s.Bucks);
    }

    // The in-game UI that is up: counters, rage bar, booster timers, distance target, tutorial.
    static string Hud(UIManager ui)
    {
        List<string> parts = new List<string>();
        if (ui.GameScoreUI.activeInHierarchy) parts.Add("score " + ui.GameScoreCounterText.text + " " + ui.ScoreMultiplayerLevelText.text);
        if (ui.GameCoinsUI.activeInHierarchy) parts.Add("coins " + ui.GameCoinsCounterText.text);
        if (ui.InstaRageUI.activeInHierarchy) parts.Add("instarages " + ui.InstarageCounterText.text);
        if (ui.RageModeUI.activeInHierarchy) parts.Add("rage bar " + ui.RageModeMaskImage.fillAmount.ToString("0.00", Inv));
        if (ui.MagnetActiveTime > 0) parts.Add("magnet " + ui.MagnetActiveTime.ToString("0.0", Inv) + "s");
        if (ui.CoinMultiplayerActiveTime > 0) parts.Add("coins x2 " + ui.CoinMultiplayerActiveTime.ToString("0.0", Inv) + "s");
        if (ui.ScoreBoosterActiveTime > 0) parts.Add("score booster " + ui.ScoreBoosterActiveTime.ToString("0.0", Inv) + "s");
        if (ui.HeadStartActiveTime > 0) parts.Add("head start " + ui.HeadStartActiveTime.ToString("0.0", Inv) + "s");
        if (ui.BoosterPanelUIRect.anchoredPosition.x < 110) parts.Add("booster panel " + ui.BoosterPanelCountText.text);
        if (ui.GameBonusCoinsUIRect.anchoredPosition.x < 110) parts.Add("bonus coins " + ui.GameBounsCoinsText.text);
        if (ui.SmashBonusUIRect.anchoredPosition.x < 110) parts.Add("smash bonus " + ui.SmashBonusText.text);
        DistanceMeter meter = DistanceMeter.current;
        if (meter != null && meter.GetComponent<RectTransform>().anchoredPosition.x < 107)
            parts.Add("target " + meter.Name.text + " " + meter.Score.text);
        if (ui.TutorialText.gameObject.activeInHierarchy) parts.Add("tutorial \"" + ui.TutorialText.text + "\"");
        if (ui.Arrow.gameObject.activeInHierarchy)
        {
            Vector3 up = ui.Arrow.GetComponent<RectTransform>().rotation * Vector3.up;
            parts.Add("arrow " + (Mathf.Abs(up.x) > Mathf.Abs(up.y) ? (up.x > 0 ? "right" : "left") : (up.y > 0 ? "up" : "down")));
        }
        return string.Join(" | ", parts);
    }

    // The active objects under root: `Name=text` for a Text, `[Name]` for a button, `Name:sprite`
    // for an image with a sprite; with `names`, every other active object's name too.
    static string Contents(GameObject root, bool names)
    {
        List<string> parts = new List<string>();
        if (root == null)
            return "";
        foreach (GameObject go in Player.Objects)
        {
            if (!go.activeInHierarchy || !Under(go.transform, root.transform))
                continue;
            Text text = go.GetComponent<Text>();
            Image image = go.GetComponent<Image>();
            string sprite = image != null && image.sprite != null ? ":" + image.sprite.name : "";
            if (text != null)
                parts.Add(go.name + "=" + text.text);
            else if (go.GetComponent<Button>() != null)
                parts.Add("[" + go.name + sprite + "]");
            else if (sprite != "" || names)
            {
                string at = "";
                if (names && go.transform is RectTransform)
                {
                    RectTransform rect = (RectTransform)go.transform;
                    if (rect.anchoredPosition != Vector2.zero)
                        at = " at " + Format(rect.anchoredPosition);
                }
                parts.Add(go.name + sprite + at);
            }
        }
        return string.Join(" | ", parts);
    }

    static bool Under(Transform t, Transform root)
    {
        for (t = t.parent; t != null; t = t.parent)
            if (t == root)
                return true;
        return false;
    }
}
