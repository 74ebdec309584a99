/* Stand-in for the engine's player loop: the host-facing Engine (scenes, frames, input, prefabs),
   messages found by name and cached per type, coroutines, destroys, Instantiate's deep copy, and
   Time, Input, KeyCode and SceneManager. */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static string nextScene;
        static int building;
        static bool inFrame;
        internal static int frame;
        internal static double time;
        internal static float timeScale = 1f;

        public static bool QuitRequested { get; internal set; }
        public static string SceneName { get; private set; }

        public static IEnumerable<GameObject> SceneObjects
        {
            get { return objects.FindAll(o => !o.prefab && !o.destroyed); }
        }

        /* The live scene objects without a copy, for lookups that send no message. */
        internal static IEnumerable<GameObject> Scene()
        {
            foreach (GameObject o in objects)
            {
                if (!o.prefab && !o.destroyed)
                {
                    yield return o;
                }
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.p == null)
                {
                    Kill(go, !go.prefab);
                }
            }
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            scenes.Clear();
            pressed.Clear();
            down.Clear();
            Physics.contacts.Clear();
            nextScene = null;
            SceneName = null;
            building = 0;
            inFrame = false;
            frame = 0;
            time = 0;
            timeScale = 1f;
            QuitRequested = false;
            PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void PressKey(KeyCode key) { pressed.Add(key); }

        public static void Run(float seconds)
        {
            // Each frame here is a fixed 1/60 s, so Run(1) always steps 60 frames. The time scale
            // shrinks deltaTime but not the frame count, whereas Unity's frame length follows real
            // time.
            for (int i = (int)Math.Round(seconds * 60.0); i > 0 && !QuitRequested; i--)
            {
                Step();
            }
        }

        public static void Tap(GameObject go)
        {
            AsInput(() =>
            {
                Broadcast(go, "OnMouseDown", null);
                Broadcast(go, "OnMouseUp", null);
            });
        }

        public static void ApplicationPause(bool paused)
        {
            AsInput(() =>
            {
                foreach (GameObject go in SceneObjects)
                {
                    Broadcast(go, "OnApplicationPause", paused);
                }
            });
        }

        /* Runs an action as input of a frame: Destroy and LoadScene inside it take effect once it returns. */
        public static void AsInput(Action action)
        {
            if (inFrame)
            {
                action();
                return;
            }
            inFrame = true;
            try
            {
                action();
            }
            finally
            {
                inFrame = false;
            }
            EndOfFrame();
        }

        public static GameObject MakePrefab(GameObject go)
        {
            go.prefab = true;
            foreach (Transform k in go.transform.kids)
            {
                MakePrefab(k.go);
            }
            return go;
        }

        public static void Step()
        {
            inFrame = true;
            frame++;
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
            time += Time.deltaTime;
            foreach (GameObject go in Live())
            {
                for (int i = 0; i < go.comps.Count; i++)
                {
                    Component c = go.comps[i];
                    if (c.live && !c.started)
                    {
                        c.started = true;
                        Call(c, "Start", null);
                    }
                }
            }
            // FixedUpdate, the physics step and the resuming of WaitForFixedUpdate happen exactly
            // once per frame here, and not at all while the time scale is zero. Unity's fixed
            // timestep can run several times in one frame or skip a frame.
            if (timeScale > 0f)
            {
                Each("FixedUpdate");
                Physics.Step(FrameTime * timeScale);
                foreach (Coroutine c in routines.ToArray())
                {
                    if (!c.done && c.wait is WaitForFixedUpdate && c.stepped != frame)
                    {
                        Advance(c);
                    }
                }
            }
            Each("Update");
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done || c.stepped == frame)
                {
                    continue;
                }
                object w = c.wait;
                if (w == null || (w is WaitForSeconds && time >= c.until - 1e-6) || (w is Coroutine && ((Coroutine)w).done)
                    || !(w is WaitForSeconds || w is Coroutine || w is WaitForFixedUpdate))
                {
                    Advance(c);
                }
            }
            routines.RemoveAll(c => c.done);
            Each("LateUpdate");
            inFrame = false;
            EndOfFrame();
            down.Clear();
        }

        static void EndOfFrame()
        {
            foreach (Object d in doomed.ToArray())
            {
                doomed.Remove(d);
                DestroyNow(d);
            }
            if (nextScene != null)
            {
                string s = nextScene;
                nextScene = null;
                LoadScene(s);
            }
        }

        static GameObject[] Live()
        {
            return objects.FindAll(o => !o.prefab && !o.destroyed && o.self).ToArray();
        }

        static void Each(string message)
        {
            foreach (GameObject go in Live())
            {
                for (int i = 0; i < go.comps.Count; i++)
                {
                    Component c = go.comps[i];
                    if (c.live && c.started)
                    {
                        Call(c, message, null);
                    }
                }
            }
        }

        internal static void Broadcast(GameObject go, string message, object arg)
        {
            foreach (Component c in go.comps.ToArray())
            {
                if (c.live)
                {
                    Call(c, message, arg);
                }
            }
        }

        /* Calls a message on a component if its class has it; a returned IEnumerator becomes a coroutine. */
        internal static object Call(Component c, string message, object arg, bool coroutine = true)
        {
            if (c.msgs == null)
            {
                c.msgs = Messages.Of(c.GetType());
            }
            Messages.Method m = c.msgs.Get(message);
            if (m == null)
            {
                return null;
            }
            object result = null;
            try
            {
                result = m.info.Invoke(c, m.args == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            if (coroutine && result is IEnumerator && c is MonoBehaviour)
            {
                StartRoutine((MonoBehaviour)c, (IEnumerator)result, message);
            }
            return result;
        }

        /* Brings a component's Awake / OnEnable / OnDisable up to date with its object's state. */
        internal static void Sync(GameObject go)
        {
            if (building > 0 || go.prefab || go.destroyed)
            {
                return;
            }
            foreach (Component c in go.comps.ToArray())
            {
                if (c.destroyed)
                {
                    continue;
                }
                if (!c.awoken && go.activeInHierarchy)
                {
                    c.awoken = true;
                    Call(c, "Awake", null);
                }
                bool act = go.activeInHierarchy;
                if (act && c.On && c.awoken && !c.live && !c.destroyed)
                {
                    c.live = true;
                    Call(c, "OnEnable", null);
                }
                else if ((!act || !c.On) && c.live)
                {
                    c.live = false;
                    Call(c, "OnDisable", null);
                }
                if (!act)
                {
                    StopRoutines(c, r => true);
                }
            }
        }

        internal static void SyncTree(GameObject go)
        {
            Sync(go);
            foreach (Transform k in go.transform.kids.ToArray())
            {
                SyncTree(k.go);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (!owner.go.activeInHierarchy || owner.go.prefab)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, method = method };
            routines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.stepped = frame;
            bool more = false;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (c.done)
            {
                return;
            }
            if (!more)
            {
                c.done = true;
                foreach (Coroutine parent in routines.FindAll(r => r.wait == c && !r.done))
                {
                    Advance(parent);
                }
                return;
            }
            object w = c.routine.Current;
            if (w is IEnumerator)
            {
                w = c.owner.StartCoroutine((IEnumerator)w);
            }
            c.wait = w;
            if (w is WaitForSeconds)
            {
                c.until = time + ((WaitForSeconds)w).seconds;
            }
        }

        internal static void StopRoutines(Component owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in routines)
            {
                if (c.owner == (object)owner && which(c))
                {
                    c.done = true;
                }
            }
        }

        // ---- destroys and scenes ----

        internal static void Destroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            // Called outside Step or AsInput, the object is destroyed at once. Unity always waits
            // until the end of the frame before destroying it.
            if (!inFrame)
            {
                DestroyNow(obj);
            }
            else
            {
                doomed.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject)
            {
                Kill((GameObject)obj, true);
            }
            else if (obj is Component && !(obj is Transform))
            {
                Component c = (Component)obj;
                Finish(c, true);
                c.go.comps.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Kill(GameObject go, bool messages)
        {
            if (go.destroyed)
            {
                return;
            }
            foreach (Component c in go.comps.ToArray())
            {
                Finish(c, messages && !go.prefab);
            }
            foreach (Transform k in go.transform.kids.ToArray())
            {
                Kill(k.go, messages);
            }
            go.destroyed = true;
            if (go.transform.p != null)
            {
                go.transform.p.kids.Remove(go.transform);
                go.transform.p = null;
            }
            objects.Remove(go);
        }

        static void Finish(Component c, bool messages)
        {
            if (messages && c.live)
            {
                c.live = false;
                Call(c, "OnDisable", null);
            }
            if (messages && c.awoken)
            {
                Call(c, "OnDestroy", null);
            }
            c.live = false;
            c.destroyed = true;
            StopRoutines(c, r => true);
        }

        internal static void LoadScene(string name)
        {
            // Inside a frame the load waits for EndOfFrame. Outside one it replaces the scene
            // before returning, whereas Unity's LoadScene always completes on a later frame.
            if (inFrame)
            {
                nextScene = name;
                return;
            }
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.p == null && !go.keep)
                {
                    Kill(go, !go.prefab);
                }
            }
            SceneName = name;
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            foreach (GameObject go in objects.ToArray())
            {
                Sync(go);
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(src, map);
            root.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> kv in map)
            {
                if (kv.Key is Component && !(kv.Key is Transform))
                {
                    CopyFields(kv.Key, kv.Value, map);
                }
            }
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            else
            {
                root.transform.position = src.transform.position;
            }
            SyncTree(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name) { self = src.self, tag = src.tag, layer = src.layer };
            if (src.transform is RectTransform)
            {
                go.MakeRect();
                RectTransform r = (RectTransform)go.transform, s = (RectTransform)src.transform;
                r.anchoredPosition = s.anchoredPosition;
                r.sizeDelta = s.sizeDelta;
            }
            go.transform.lpos = src.transform.lpos;
            go.transform.leul = src.transform.leul;
            go.transform.lscale = src.transform.lscale;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.comps)
            {
                if (!(c is Transform))
                {
                    Component copy = go.Attach(c.GetType());
                    if (c is Behaviour)
                    {
                        ((Behaviour)copy).SetOn(((Behaviour)c).enabled);
                    }
                    map[c] = copy;
                }
            }
            foreach (Transform k in src.transform.kids)
            {
                GameObject child = CopyTree(k.go, map);
                child.transform.p = go.transform;
                go.transform.kids.Add(child.transform);
            }
            return go;
        }

        /* Copies the fields the inspector would keep: for the game's classes public and [SerializeField]
           ones, for the stand-ins' own classes all; only of types the engine serializes. */
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool own = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((own || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly
                        && !f.IsDefined(typeof(NonSerializedAttribute), false) && Kept(f.FieldType))
                    {
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
        }

        /// <summary>
        /// Only primitives, enums, strings, engine objects, Unity value types and arrays or lists
        /// of these pass here. Fields of the game's own serializable classes or structs stay as
        /// Attach made them in an Instantiate copy, while Unity copies them.
        /// </summary>
        static bool Kept(Type t)
        {
            if (t.IsArray)
            {
                return Kept(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Kept(t.GetGenericArguments()[0]);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object;
            Object mapped;
            if (!ReferenceEquals(o, null) && map.TryGetValue(o, out mapped))
            {
                return mapped;
            }
            if (v is Array)
            {
                Array a = (Array)v;
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    n.SetValue(Remap(a.GetValue(i), map), i);
                }
                return n;
            }
            if (v is IList)
            {
                IList n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in (IList)v)
                {
                    n.Add(Remap(e, map));
                }
                return n;
            }
            return v;
        }

        /* A class's messages by name: the most derived declaration, private ones too, taking no
           argument or one. */
        internal sealed class Messages
        {
            internal sealed class Method
            {
                internal MethodInfo info;
                internal int args;
            }

            static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
            readonly Dictionary<string, Method> byName = new Dictionary<string, Method>();
            Type type;

            internal static Messages Of(Type type)
            {
                Messages m;
                if (!cache.TryGetValue(type, out m))
                {
                    cache[type] = m = new Messages { type = type };
                }
                return m;
            }

            internal Method Get(string name)
            {
                Method found;
                if (byName.TryGetValue(name, out found))
                {
                    return found;
                }
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.ContainsGenericParameters)
                        {
                            found = new Method { info = mi, args = mi.GetParameters().Length };
                            break;
                        }
                    }
                }
                byName[name] = found;
                return found;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.FrameTime * Engine.timeScale; } }
        public static float time { get { return (float)Engine.time; } }

        public static float timeScale
        {
            get { return Engine.timeScale; }
            set { Engine.timeScale = Math.Max(0f, value); }
        }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only these three keys exist here, unlike Unity's full KeyCode set.
        /// </summary>
        Escape, RightArrow, LeftArrow
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.down.Contains(key); }

        public static bool GetKeyDown(string name)
        {
            KeyCode key;
            // Names are matched to these enum names ignoring case. "escape" works, but Unity key
            // names such as "right" or "left" give false here, and an unknown name gives false
            // where Unity throws.
            return Enum.TryParse(name, true, out key) && GetKeyDown(key);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}
