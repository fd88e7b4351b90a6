// The start: the engine's part and no more. Loads the scene root (Resources/Game.prefab), then
// runs frames of 1/30 s and reads commands from standard input, one a line:
//   wait <seconds> | tap <Type>.<method> [args] | key Escape | offline | online | show | quit
using System;
using System.Collections;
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

    // Each live GUI component and the texts of its Text fields (active ones, not empty).
    static void Show()
    {
        foreach (GameObject go in Host.Objects.Where(go => go.activeInHierarchy))
        {
            BaseGUI gui = go.GetComponent<BaseGUI>();
            if (gui == null) continue;
            Console.WriteLine(gui.GetType().Name);
            foreach (FieldInfo f in gui.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object v = f.GetValue(gui);
                var texts = (v is Text one ? new[] { one } : v is IEnumerable e && !(v is string) ? e.OfType<Text>() : Enumerable.Empty<Text>())
                    .Where(x => x != null && x.gameObject.activeInHierarchy && x.text != "").Select(x => x.text.Replace("\n", " / "));
                if (texts.Any()) Console.WriteLine("  " + f.Name + ": " + string.Join(" | ", texts));
            }
        }
    }
}
