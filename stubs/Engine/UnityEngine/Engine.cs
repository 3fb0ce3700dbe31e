// Stand-in for UnityEngine (the Unity engine is not on this machine): Engine is not a Unity class.
// It does Unity's part for the start program and the tests: the scene table (root behaviours per
// scene, counts of serialized lists, fields left empty), loading a scene, and the frame loop
// (simulated time, Start, Update, animators, coroutines, end-of-frame Destroy and scene load).
// Unity messages are called by name; an exception in game code is printed and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        public static bool QuitRequested;

        internal static readonly List<GameObject> roots = new List<GameObject>();

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal static readonly List<Animator> animators = new List<Animator>();

        internal static double time;

        internal static double realtime;

        internal static int frameCount;

        private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();

        private static readonly List<Object> pendingDestroy = new List<Object>();

        private static readonly Dictionary<string, Type[]> scenes = new Dictionary<string, Type[]>();

        private static readonly Dictionary<KeyValuePair<Type, string>, int> counts = new Dictionary<KeyValuePair<Type, string>, int>();

        private static readonly Dictionary<KeyValuePair<Type, string>, bool> leftEmpty = new Dictionary<KeyValuePair<Type, string>, bool>();
        private static readonly Dictionary<KeyValuePair<Type, string>, bool> shared = new Dictionary<KeyValuePair<Type, string>, bool>();
        private static readonly string[] Backdrops = { "bgHide", "btnBgHide", "background", "backgroundColor" };
        private static readonly HashSet<string> loopingStates = new HashSet<string>();
        private static readonly Dictionary<Type, List<KeyValuePair<string, string[]>>> nests = new Dictionary<Type, List<KeyValuePair<string, string[]>>>();
        private static readonly Dictionary<Type, string> defaultStates = new Dictionary<Type, string>();
        private static readonly Dictionary<KeyValuePair<Type, string>, Action<GameObject>> setUps = new Dictionary<KeyValuePair<Type, string>, Action<GameObject>>();

        private static string pendingScene;

        private static bool inFrame;

        private static bool loading;

        public static event Action Updating;

        public static string ActiveScene { get; private set; }

        // Each root type becomes a root GameObject named after the type, carrying that component.
        public static void AddScene(string name, params Type[] roots)
        {
            scenes[name] = roots;
        }

        // The serialized array or List field of owner (or a subclass) starts with count entries.
        public static void SetCount(Type owner, string field, int count)
        {
            counts[new KeyValuePair<Type, string>(owner, field)] = count;
        }

        // The serialized field of owner (or a subclass) stays null.
        public static void LeaveEmpty(Type owner, string field)
        {
            leftEmpty[new KeyValuePair<Type, string>(owner, field)] = true;
        }

        // These serialized fields of owner (or a subclass) are also what the same-named fields of
        // the behaviours on its children refer to, as one object of the scene fills both.
        public static void Share(Type owner, params string[] fields)
        {
            foreach (string field in fields)
            {
                shared[new KeyValuePair<Type, string>(owner, field)] = true;
            }
        }

        // The object filling this serialized field of owner (or a subclass) is set up as the scene
        // has it (inactive, scaled to zero...) before its components wake.
        public static void SetUp(Type owner, string field, Action<GameObject> setUp)
        {
            setUps[new KeyValuePair<Type, string>(owner, field)] = setUp;
        }

        // The objects filling these serialized fields of owner (or a subclass) sit inside the
        // container, a child path of the owner's object (made if missing), as in the scene; "*"
        // names every other field but the backdrop behind a popup.
        public static void Nest(Type owner, string container, params string[] fields)
        {
            if (!nests.ContainsKey(owner))
            {
                nests[owner] = new List<KeyValuePair<string, string[]>>();
            }
            nests[owner].Add(new KeyValuePair<string, string[]>(container, fields));
        }

        internal static void ApplyNests(Component c)
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                List<KeyValuePair<string, string[]>> rules;
                if (!nests.TryGetValue(t, out rules))
                {
                    continue;
                }
                foreach (KeyValuePair<string, string[]> rule in rules)
                {
                    Transform box = c.transform.Find(rule.Key);
                    List<Transform> parts = rule.Value.Length == 1 && rule.Value[0] == "*"
                        ? c.transform.children.FindAll(child => child != box && !Backdrops.Contains(child.name))
                        : c.transform.children.FindAll(child => Array.IndexOf(rule.Value, child.name) >= 0);
                    foreach (Transform part in parts)
                    {
                        part.SetParent(box, false);
                    }
                }
            }
        }

        // Animator states the scene's clips loop (an idle pose, a spinning column): they never end,
        // so they call no animation events.
        public static void SetLooping(params string[] states)
        {
            loopingStates.UnionWith(states);
        }

        // An object carrying this behaviour has an Animator whose controller starts in this state:
        // it plays each time the object becomes active.
        public static void SetDefaultState(Type behaviour, string state)
        {
            defaultStates[behaviour] = state;
        }

        internal static bool IsLooping(string state)
        {
            return loopingStates.Contains(state);
        }

        // At the end of the current frame, or at once when called outside a frame.
        public static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it is not in the scene table");
                return;
            }
            if (inFrame || loading)
            {
                pendingScene = name;
            }
            else
            {
                DoLoadScene(name);
            }
        }

        public static void Frame()
        {
            inFrame = true;
            try
            {
                frameCount++;
                time += FrameTime;
                realtime += FrameTime;
                RunStarts();
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.started && mb.onEnabled && !mb.destroyed)
                    {
                        MethodInfo update = EngineMessages.Find(mb.GetType(), "Update");
                        if (update != null)
                        {
                            Invoke(mb, update);
                        }
                    }
                }
                foreach (Coroutine c in coroutines.ToArray())
                {
                    if (c.Ready())
                    {
                        c.Step();
                    }
                }
                foreach (Animator a in animators.ToArray())
                {
                    a.Tick();
                }
                RaiseUpdating();
                ApplyDestroys();
                if (pendingScene != null)
                {
                    string name = pendingScene;
                    pendingScene = null;
                    DoLoadScene(name);
                    ApplyDestroys();
                }
            }
            finally
            {
                inFrame = false;
            }
        }

        // Runs frames until that much game time has passed.
        public static void Run(float seconds)
        {
            double end = time + seconds;
            while (time < end - 1e-6)
            {
                Frame();
            }
        }

        // For tests: destroys every object at once (OnDisable/OnDestroy run), clears pending work,
        // time, PlayerPrefs and QuitRequested, and reseeds Random with 0. The scene table stays.
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray())
            {
                DestroyNow(root);
            }
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            animators.Clear();
            pendingStart.Clear();
            pendingDestroy.Clear();
            pendingScene = null;
            inFrame = false;
            loading = false;
            ActiveScene = null;
            time = 0;
            realtime = 0;
            frameCount = 0;
            PlayerPrefs.values.Clear();
            Random.source = new System.Random(0);
            QuitRequested = false;
            DG.Tweening.TweenRunner.Clear();
        }

        internal static bool IsLeftEmpty(Type type, string field)
        {
            return Rule(leftEmpty, type, field, false);
        }

        internal static bool IsShared(Type type, string field)
        {
            return Rule(shared, type, field, false);
        }

        internal static void SetUp(Type type, string field, GameObject go)
        {
            Rule(setUps, type, field, delegate { })(go);
        }

        // The scene table's count for this field, or -1.
        internal static int CountOf(Type type, string field)
        {
            return Rule(counts, type, field, -1);
        }

        // The rule the scene table gives this field of type or of its nearest base class.
        private static T Rule<T>(Dictionary<KeyValuePair<Type, string>, T> rules, Type type, string field, T otherwise)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                T value;
                if (rules.TryGetValue(new KeyValuePair<Type, string>(t, field), out value))
                {
                    return value;
                }
            }
            return otherwise;
        }

        // Brings every behaviour under go in line with its object's state: Awake when the object
        // is first active in hierarchy, OnEnable/OnDisable as it becomes (in)active and enabled.
        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    Sync((MonoBehaviour)c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.go);
            }
        }

        internal static void Sync(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.go == null || mb.go.destroyed)
            {
                return;
            }
            bool active = mb.go.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                if (mb.destroyed)
                {
                    return;
                }
                active = mb.go.activeInHierarchy;
            }
            bool enable = active && mb.enabledFlag;
            if (enable && !mb.onEnabled)
            {
                mb.onEnabled = true;
                if (!mb.startQueued)
                {
                    mb.startQueued = true;
                    pendingStart.Add(mb);
                }
                Call(mb, "OnEnable");
                string state;
                if (defaultStates.TryGetValue(mb.GetType(), out state) && !mb.destroyed && mb.go.activeInHierarchy)
                {
                    mb.GetComponent<Animator>().Play(state);
                }
            }
            else if (!enable && mb.onEnabled)
            {
                mb.onEnabled = false;
                Call(mb, "OnDisable");
            }
            if (!mb.go.activeInHierarchy)
            {
                StopCoroutines(mb);
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == (object)mb)
                {
                    c.Stop();
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj != null && !pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        // Calls a method of game code; an exception is printed and the caller goes on.
        internal static object Invoke(MonoBehaviour mb, MethodInfo method)
        {
            try
            {
                return method.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return null;
        }

        private static void Call(MonoBehaviour mb, string message)
        {
            MethodInfo method = EngineMessages.Find(mb.GetType(), message);
            if (method != null)
            {
                Invoke(mb, method);
            }
        }

        // Start runs once, before the behaviour's first Update, while it is active and enabled;
        // an IEnumerator Start runs as a coroutine.
        private static void RunStarts()
        {
            bool ran = true;
            while (ran)
            {
                ran = false;
                foreach (MonoBehaviour mb in pendingStart.ToArray())
                {
                    if (mb.destroyed)
                    {
                        pendingStart.Remove(mb);
                        continue;
                    }
                    if (!mb.onEnabled)
                    {
                        continue;
                    }
                    pendingStart.Remove(mb);
                    mb.started = true;
                    ran = true;
                    MethodInfo start = EngineMessages.Find(mb.GetType(), "Start");
                    if (start != null)
                    {
                        IEnumerator routine = Invoke(mb, start) as IEnumerator;
                        if (routine != null)
                        {
                            mb.StartCoroutine(routine);
                        }
                    }
                }
            }
        }

        private static void RaiseUpdating()
        {
            Action handlers = Updating;
            if (handlers == null)
            {
                return;
            }
            foreach (Action handler in handlers.GetInvocationList())
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
        }

        private static void ApplyDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
        }

        private static void DoLoadScene(string name)
        {
            loading = true;
            try
            {
                foreach (GameObject root in roots.ToArray())
                {
                    if (!root.keepOnLoad)
                    {
                        DestroyNow(root);
                    }
                }
                ActiveScene = name;
                List<GameObject> created = new List<GameObject>();
                foreach (Type type in scenes[name])
                {
                    GameObject go = new GameObject(type.Name, null);
                    EngineFields.Add(go, type, true, 0);
                    created.Add(go);
                }
                foreach (GameObject go in created)
                {
                    Refresh(go);
                }
            }
            finally
            {
                loading = false;
            }
        }

        // Destroys at once: OnDisable on the enabled behaviours, then OnDestroy on the awoken
        // ones, then the object (with its children) or component is gone.
        private static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> all = new List<GameObject>();
                Collect(go, all);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        Disable(c as MonoBehaviour);
                    }
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        Finish(c as MonoBehaviour);
                    }
                }
                all.Clear();
                Collect(go, all);
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                    {
                        Forget(c);
                    }
                }
                Transform parent = go.transform.parentTransform;
                if (parent == null)
                {
                    roots.Remove(go);
                }
                else
                {
                    parent.children.Remove(go.transform);
                }
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                return;
            }
            Component component = obj as Component;
            if (component != null)
            {
                Disable(component as MonoBehaviour);
                Finish(component as MonoBehaviour);
                Forget(component);
                if (component.go != null)
                {
                    component.go.components.Remove(component);
                }
                return;
            }
            obj.destroyed = true;
        }

        private static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                Collect(child.go, all);
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (mb != null && mb.onEnabled)
            {
                mb.onEnabled = false;
                Call(mb, "OnDisable");
            }
        }

        private static void Finish(MonoBehaviour mb)
        {
            if (mb != null)
            {
                StopCoroutines(mb);
                if (mb.awoken)
                {
                    mb.awoken = false;
                    Call(mb, "OnDestroy");
                }
            }
        }

        private static void Forget(Component c)
        {
            c.destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                behaviours.Remove(mb);
                pendingStart.Remove(mb);
                StopCoroutines(mb);
            }
        }
    }
}
