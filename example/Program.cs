// The start: the engine's part and no more. Loads the scene root (Resources/Game.prefab), then
// runs frames of 1/30 s and reads commands from standard input, one a line:
//   wait <seconds> | tap <Type>.<method> [args] | key Escape | offline | online | show | quit
// A tap reaches what a player could press: the newest popup (and its dimmed background) while one
// is open, and a method only while one of the buttons wired to it (Button.onClick) is shown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Program
{
    const float Frame = 1f / 30;

    static void Main()
    {
        Object.Instantiate(Resources.Load("Game"));
        Host.Step(Frame);
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                switch (w[0])
                {
                    case "wait": Host.Run(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
                    case "tap": Tap(w[1], w.Skip(2).ToArray()); Host.Step(Frame); break;
                    case "key": Host.ReleaseKey(Enum.Parse<KeyCode>(w[1], true)); Host.Step(Frame); break;
                    case "offline": Application.internetReachability = NetworkReachability.NotReachable; break;
                    case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
                    case "show": Show(); break;
                    case "quit": return;
                    default: Console.WriteLine("unknown command (wait, tap, key, offline, online, show, quit)"); break;
                }
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException t) e = t.InnerException;
                Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
            }
        }
    }

    // What a button press does: the public method of the newest live component of that type.
    static void Tap(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        if (dot < 0) throw new ArgumentException("use tap <Type>.<method> [args]");
        string typeName = target.Substring(0, dot), name = target.Substring(dot + 1);
        Type type = new[] { typeof(Game).Assembly, typeof(Object).Assembly }.SelectMany(a => a.GetTypes())
            .FirstOrDefault(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t))
            ?? throw new ArgumentException("no component type " + typeName);
        Component target0 = Host.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent(type))
            .LastOrDefault(c => c != null) ?? throw new InvalidOperationException("no live " + typeName);
        Popup popup = Host.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Popup>()).LastOrDefault(c => c != null);
        if (popup != null && target0.GetComponentInParent<Popup>() != popup && target0.gameObject != popup.bgr?.gameObject)
        {
            Console.WriteLine("covered by " + popup.GetType().Name);
            return;
        }
        string press = string.Join(" ", new[] { name }.Concat(args));
        Button[] wired = Buttons(target0.transform).Where(b => b.onClick == name || b.onClick == press).ToArray();
        if (wired.Length > 0 && !wired.Any(b => b.gameObject.activeInHierarchy))
        {
            Console.WriteLine(wired[0].name + " is hidden");
            return;
        }
        MethodInfo m = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(x => x.Name == name && x.GetParameters().Length >= args.Length
                && x.GetParameters().Count(p => !p.IsOptional) <= args.Length)
            ?? throw new MissingMethodException(typeName + " has no public " + name + " taking " + args.Length + " argument(s)");
        ParameterInfo[] ps = m.GetParameters();
        object[] values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        object result = m.Invoke(target0, values);
        foreach (Slider s in values.OfType<Slider>()) Object.Destroy(s.gameObject);
        if (m.ReturnType != typeof(void)) Console.WriteLine("= " + result);
    }

    static object Convert(string s, Type t)
    {
        if (t == typeof(Slider))
        {
            Slider slider = new GameObject("Slider").AddComponent<Slider>();
            slider.value = float.Parse(s, CultureInfo.InvariantCulture);
            return slider;
        }
        if (t.IsEnum) return Enum.Parse(t, s, true);
        return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    // The buttons of a screen, shown or hidden.
    static IEnumerable<Button> Buttons(Transform t)
    {
        Button b = t.GetComponent<Button>();
        if (b != null) yield return b;
        for (int i = 0; i < t.childCount; i++)
            foreach (Button c in Buttons(t.GetChild(i))) yield return c;
    }

    // Each live GUI component: the texts of its Text fields and the values of its sliders (shown
    // ones, not empty), its badges and panels that are shown, and the methods of its shown buttons.
    static void Show()
    {
        foreach (GameObject go in Host.Objects.Where(go => go.activeInHierarchy))
        {
            BaseGUI gui = go.GetComponent<BaseGUI>();
            if (gui == null) continue;
            Console.WriteLine(gui.GetType().Name);
            var shown = new List<string>();
            var printed = new HashSet<Text>();
            foreach (FieldInfo f in gui.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object v = f.GetValue(gui);
                var items = (v is IEnumerable e && !(v is string) ? e.Cast<object>() : new[] { v }).ToList();
                var texts = items.OfType<Text>().Where(x => x != null && x.gameObject.activeInHierarchy && x.text != "" && printed.Add(x)).Select(x => x.text.Replace("\n", " / "))
                    .Concat(items.OfType<Slider>().Where(x => x != null && x.gameObject.activeInHierarchy).Select(x => x.value.ToString(CultureInfo.InvariantCulture))).ToList();
                if (texts.Any()) Console.WriteLine("  " + f.Name + ": " + string.Join(" | ", texts));
                for (int i = 0; i < items.Count; i++)
                    if ((items[i] as RectTransform ?? (items[i] as GameObject)?.transform) is Transform t && t.gameObject.activeInHierarchy)
                        shown.Add(items.Count > 1 || v is IEnumerable ? f.Name + "[" + i + "]" : f.Name);
            }
            if (shown.Any()) Console.WriteLine("  shown: " + string.Join(", ", shown));
            var buttons = Buttons(gui.transform).Where(b => b.onClick != null && b.gameObject.activeInHierarchy).Select(b => b.onClick);
            if (buttons.Any()) Console.WriteLine("  buttons: " + string.Join(", ", buttons));
        }
        GameMode gm = Gamelogic.GM();
        if (gm != null && (gm.isIngame() || gm.isPaused()) && gm.snake.Count > 0) ShowRoad(gm);
    }

    // The road as a screen shows it, from 2 rows behind the head to 8 ahead, the nearest row last:
    // the road patterns' legend characters, the snake's head @ and its body #.
    static void ShowRoad(GameMode gm)
    {
        var legend = Resources.Load<TextAsset>("RoadPatterns").text.Split('\n').Where(l => l.Length > 2 && l[1] == '=')
            .ToDictionary(l => l.Substring(2).Split('>')[0].Trim().Split('/').Last(), l => l[0]);
        var cells = new Dictionary<(int, int), char>();
        foreach (RoadObject ro in Host.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<RoadObject>()))
            if (ro != null && legend.TryGetValue(ro.name.Replace("(Clone)", ""), out char c)) cells[Cell(ro.transform)] = c;
        for (int i = gm.snake.Count - 1; i >= 0; i--) cells[Cell(gm.snake[i].transform)] = i == 0 ? '@' : '#';
        int head = Cell(gm.snake[0].transform).Item2;
        Console.WriteLine("road");
        for (int z = head + 8; z >= head - 2; z--)
            Console.WriteLine("  " + new string(Enumerable.Range(0, 10).Select(x => cells.TryGetValue((x, z), out char c) ? c : '.').ToArray()));
    }

    static (int, int) Cell(Transform t) { return (Mathf.RoundToInt(t.position.x), Mathf.RoundToInt(t.position.z)); }
}
