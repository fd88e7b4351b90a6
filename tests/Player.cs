// What the tests share: a program start as the example does it, on a profile file of the test's
// own, and the live screens as a player reaches them.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Player
{
    static readonly System.Collections.Generic.Dictionary<FieldInfo, object> initial = new System.Collections.Generic.Dictionary<FieldInfo, object>();
    static readonly string prefs = Path.Combine(Path.GetTempPath(), "snake-tests-" + Environment.ProcessId + ".json");

    // Ends the running program: every object, the engine's state and the game's singletons.
    public static void Quit()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        Host.Reset();
        // Each static field back to its start value (a collection at its start, emptied).
        foreach (Type t in typeof(User).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly)
                {
                    if (!initial.TryGetValue(f, out object v)) initial[f] = v = f.GetValue(null);
                    v?.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(v, null);
                    f.SetValue(null, v);
                }
    }

    // A first start on a new device (fresh = true: English picked, unless pick is false) or a
    // restart on the same profile.
    public static void Start(bool fresh = true, bool pick = true)
    {
        Quit();
        if (fresh) File.Delete(prefs);
        Quit();
        UnityEngine.Object.Instantiate(Resources.Load("Game"));
        Host.Run(2);
        if (fresh && pick) Tap<LocalizationGUI>(l => l.onSelectLang((int)Constants.eSupportedLangs.English));
    }

    public static T Find<T>() where T : Component
    {
        return Host.Objects.Select(o => o.GetComponent<T>()).LastOrDefault(c => c != null && c.gameObject.activeInHierarchy);
    }

    public static void Tap<T>(Action<T> press, float wait = 1) where T : Component
    {
        T c = Find<T>();
        Assert.True(c != null, typeof(T).Name + " is not open");
        press(c);
        Host.Run(wait);
    }

    public static void Key(KeyCode k, float wait = 1)
    {
        Host.ReleaseKey(k);
        Host.Run(wait);
    }
}
