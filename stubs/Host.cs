// Stands in for the Unity player loop and the physics engine's contact reports: the host's side
// (the start program and tests) runs frames, reports released keys and lists the live objects.
// Messages are found by name, public or private, the most derived declaration only; an exception
// in one is printed and kept in Errors, like Unity logs it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;

namespace UnityEngine
{
    public static class Host
    {
        internal static int building, frame;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>The live GameObjects (prefab templates from Resources.Load are not live).</summary>
        public static IReadOnlyList<GameObject> Objects { get { return objects.ToArray(); } }
        /// <summary>Exceptions thrown by messages and coroutines (each was printed).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;

        /// <summary>Input.GetKeyUp(key) is true during the next frame.</summary>
        public static void ReleaseKey(KeyCode key) { released.Add(key); }

        /// <summary>Steps frames of 1/30 s for the given time.</summary>
        public static void Run(float seconds)
        {
            // Frames are always 1/30 s here, where Unity's frame times vary; a request of 1 s
            // steps exactly 30 frames.
            for (int n = (int)Math.Ceiling(seconds * 30 - 1e-3); n > 0; n--) Step(1f / 30);
        }

        /// <summary>One frame: Start, FixedUpdate, Update, coroutines, LateUpdate, deferred destroys, contacts.</summary>
        public static void Step(float dt)
        {
            frame++;
            Time.deltaTime = dt * Time.timeScale;
            Time.now += Time.deltaTime;
            Input.up.Clear();
            Input.up.UnionWith(released);
            released.Clear();
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (b.awoken && !b.started && Runs(b)) { b.started = again = true; Send(b, "Start"); }
            }
            // FixedUpdate runs exactly once per frame here, unlike Unity, which calls it zero or
            // more times per frame on its own fixed timestep.
            Each("FixedUpdate");
            Each("Update");
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else if (co.Ready()) co.Advance();
            }
            coroutines.RemoveAll(c => c.done);
            Each("LateUpdate");
            while (toDestroy.Count > 0)
            {
                Object[] list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            // Contacts are checked after LateUpdate and the destroys, whereas Unity sends trigger
            // messages from its physics step, which comes before Update.
            Contacts();
            Input.up.Clear();
        }

        // The physics engine's part: two enabled colliders on live, active objects whose spheres
        // (radius around the world position) start to overlap get OnTriggerEnter(other), once per
        // contact start.
        static void Contacts()
        {
            Collider[] all = objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Collider>())
                .Where(c => c.enabled && !c.destroyed).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    // Any two enabled colliders on different objects count here, each taken as a
                    // sphere (0.5 for any other shape) with no scale, unlike Unity, which needs a
                    // trigger and a Rigidbody and uses the true shape and scale.
                    if (a.gameObject == b.gameObject || (a.transform.position - b.transform.position).magnitude >= Radius(a) + Radius(b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    Trigger(a, b);
                    Trigger(b, a);
                }
            touching = now;
        }

        static float Radius(Collider c) { return c is SphereCollider s ? s.radius : 0.5f; }

        static void Trigger(Collider c, Collider other)
        {
            // Only the collider's own object gets the message here; Unity also sends it to the
            // object that holds the Rigidbody.
            foreach (Component b in c.gameObject.components.ToArray())
                if (b is MonoBehaviour m && m.awoken && !m.destroyed && !other.destroyed) Send(m, "OnTriggerEnter", other);
        }

        /// <summary>Destroys every object and resets time, input, network, PlayerPrefs cache, Resources cache, ads.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); toDestroy.Clear(); released.Clear(); Input.up.Clear(); touching.Clear();
            frame = 0; Time.now = 0; Time.deltaTime = 0; Time.timeScale = 1;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.targetFrameRate = -1;
            QuitRequested = false;
            PlayerPrefs.Unload();
            Resources.Unload();
            Advertisement.Reset();
            Errors.Clear();
        }

        static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        static void Each(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray()) if (b.started && Runs(b)) Send(b, message);
        }

        static MethodInfo Find(Type type, string name, int args)
        {
            if (messages.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return messages[(type, name)] = m;
        }

        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = Find(b.GetType(), message, args.Length);
            if (m == null) return;
            try
            {
                if (m.Invoke(b, args) is IEnumerator routine) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.WriteLine("Exception: " + e);
        }

        internal static void MakeLive(Object o)
        {
            if (o is GameObject go)
            {
                Register(go);
                AwakeTree(go);
            }
            else if (o is MonoBehaviour b)
            {
                behaviours.Add(b);
                AwakeTree(b.gameObject);
            }
        }

        static void Register(GameObject go)
        {
            go.live = true;
            objects.Add(go);
            foreach (Component c in go.components) if (c is MonoBehaviour b) behaviours.Add(b);
            foreach (Transform child in go.transform.children) Register(child.gameObject);
        }

        // Awake for behaviours not yet awoken, on objects active in the hierarchy.
        internal static void AwakeTree(GameObject go)
        {
            if (!go.live || go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.awoken && !b.destroyed) { b.awoken = true; Send(b, "Awake"); }
            foreach (Transform child in go.transform.children.ToArray()) AwakeTree(child.gameObject);
        }

        internal static void DestroyLater(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components) Kill(c);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (o is Component c && !(o is Transform))
            {
                if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
                Kill(c);
                c.gameObject.components.Remove(c);
            }
            else if (!(o is Component)) o.destroyed = true;
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            if (!(c is MonoBehaviour b)) return;
            behaviours.Remove(b);
            foreach (Coroutine co in coroutines) if (co.owner == (object)b) co.done = true;
        }
    }
}
