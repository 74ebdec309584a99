/* Stand-in for the engine's object model: Object (destroyed objects compare equal to null),
   GameObject, Component, Behaviour, MonoBehaviour (coroutines), Transform, RectTransform, Coroutine
   and the yield instructions, and the inspector attributes the scripts carry. Lifecycle work is
   done by Engine (Engine.cs). */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;
        string objName = "";

        public virtual string name
        {
            get { return objName; }
            set { objName = value; }
        }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !Dead(o); }

        public static bool operator ==(Object a, Object b)
        {
            if (Dead(a) || Dead(b))
            {
                return Dead(a) && Dead(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        /// <summary>
        /// Equals compares references only, so a destroyed object is not Equals to null here.
        /// Unity's Equals, like its ==, treats a destroyed object as equal to null.
        /// </summary>
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal Object CloneAsset() { return (Object)MemberwiseClone(); }

        public static void Destroy(Object obj) { Engine.Destroy(obj); }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.keep = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Clone(original, position, rotation);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true;
        internal bool prefab;
        internal bool keep;
        string objTag = "Untagged";

        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.go = this;
            comps.Add(transform);
            Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// This stub accepts any string as a tag. Unity throws for a tag that is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get { return objTag; } set { objTag = value; } }
        public bool activeSelf { get { return self; } }

        public bool activeInHierarchy
        {
            get { return self && !destroyed && (transform.p == null || transform.p.go.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (self != value)
            {
                self = value;
                Engine.SyncTree(this);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in comps)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in comps)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in comps)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type.Namespace == "UnityEngine.UI" || type == typeof(RectTransform))
            {
                MakeRect();
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return transform;
            }
            Component c = Attach(type);
            Engine.Sync(this);
            return c;
        }

        /* Adds a component without any message (copies and AddComponent use it). */
        internal Component Attach(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            return c;
        }

        /* Swaps the Transform for a RectTransform in place, keeping parent, children and place. */
        internal void MakeRect()
        {
            Transform old = transform;
            if (old is RectTransform)
            {
                return;
            }
            RectTransform r = new RectTransform();
            r.go = this;
            r.lpos = old.lpos;
            r.leul = old.leul;
            r.lscale = old.lscale;
            r.p = old.p;
            r.kids.AddRange(old.kids);
            foreach (Transform k in r.kids)
            {
                k.p = r;
            }
            if (r.p != null)
            {
                r.p.kids[r.p.kids.IndexOf(old)] = r;
            }
            comps[0] = r;
            transform = r;
            old.destroyed = true;
        }

        public static GameObject Find(string name)
        {
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.Scene())
            {
                if (go.name == path[0] && go.activeInHierarchy)
                {
                    Transform t = path.Length == 1 ? go.transform : go.transform.Find(name.TrimStart('/').Substring(path[0].Length + 1));
                    if (t != null && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined just finds nothing here: null, or an empty array from
        /// FindGameObjectsWithTag. Unity throws instead.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.Scene())
            {
                if (go.objTag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.Scene())
            {
                if (go.objTag == tag && go.activeInHierarchy)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        internal bool started;
        internal bool live;
        internal Engine.Messages msgs;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public override string name
        {
            get { return go != null ? go.name : base.name; }
            set
            {
                if (go != null)
                {
                    go.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        internal virtual bool On { get { return true; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
    }

    public class Behaviour : Component
    {
        bool isOn = true;

        public bool enabled
        {
            get { return isOn; }
            set
            {
                if (isOn != value)
                {
                    isOn = value;
                    if (go != null)
                    {
                        Engine.Sync(go);
                    }
                }
            }
        }

        internal override bool On { get { return isOn; } }
        internal void SetOn(bool value) { isOn = value; }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            Engine.Messages.Method m = Engine.Messages.Of(GetType()).Get(methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            // Unity logs an error and starts nothing when StartCoroutine is called on an inactive
            // object. Here the method name is passed to Engine.StartRoutine with no enumerator
            // instead of being refused.
            if (!go.activeInHierarchy)
            {
                return Engine.StartRoutine(this, null, methodName);
            }
            // A method that is no coroutine just runs, as in the engine.
            object r = Engine.Call(this, methodName, null, false);
            return r is IEnumerator ? Engine.StartRoutine(this, (IEnumerator)r, methodName) : null;
        }

        public void StopCoroutine(string methodName) { Engine.StopRoutines(this, c => c.method == methodName); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopRoutines(this, c => c.routine == routine); }
        public void StopAllCoroutines() { Engine.StopRoutines(this, c => true); }
    }

    public class Transform : Component
    {
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();
        internal Vector3 lpos;
        internal Vector3 leul;
        internal Vector3 lscale = Vector3.one;

        public Transform parent { get { return p; } set { SetParent(value, true); } }
        public Transform root { get { return p == null ? this : p.root; } }
        public int childCount { get { return kids.Count; } }
        public Transform GetChild(int index) { return kids[index]; }

        /// <summary>
        /// When worldPositionStays is true, only the world position is kept; the local rotation and
        /// scale stay as they were. Unity also keeps the world rotation and scale.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            if (p != null)
            {
                p.kids.Remove(this);
            }
            p = parent;
            if (p != null)
            {
                p.kids.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            Engine.SyncTree(go);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.kids.Find(k => k.go.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
        public Vector3 localScale { get { return lscale; } set { lscale = value; } }
        public Quaternion localRotation { get { return Quaternion.Euler(leul); } set { leul = value.eulerAngles; } }
        public Vector3 lossyScale { get { return p == null ? lscale : Vector3.Scale(p.lossyScale, lscale); } }

        public Vector3 position
        {
            get { return p == null ? lpos : p.TransformPoint(lpos); }
            set { lpos = p == null ? value : p.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return p == null ? localRotation : p.rotation * localRotation; }
            set { localRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            set
            {
                if (p == null)
                {
                    leul = value;
                }
                else
                {
                    rotation = Quaternion.Euler(value);
                }
            }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }

        public void Translate(Vector3 v) { position += rotation * v; }

        public Vector3 TransformPoint(Vector3 v) { return position + rotation * Vector3.Scale(lossyScale, v); }

        public Vector3 InverseTransformPoint(Vector3 v)
        {
            Vector3 d = Quaternion.Inverse(rotation) * (v - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// anchoredPosition and sizeDelta are plain stored values here, not tied to localPosition
        /// or any size as in Unity, so setting them moves nothing.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal object wait;
        internal double until;
        internal bool done;
        internal int stepped;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
