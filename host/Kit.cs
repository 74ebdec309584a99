/*
 * Scene kit for the host's scene builders: objects got or made by name, UI pieces wired as in the editor,
 * prefabs, and blank placeholders for the art, sound and objects a designer would have dragged in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Kit
{
    /// <summary>
    /// Name to object: every call with a name reaches the same object until the next Begin, so
    /// names are unique keys across builders.
    /// </summary>
    static readonly Dictionary<string, GameObject> objs = new Dictionary<string, GameObject>();
    static readonly List<GameObject> prefabs = new List<GameObject>();
    /// <summary>
    /// Objects present at Begin; Finish fills only the ones made after.
    /// </summary>
    static HashSet<GameObject> before = new HashSet<GameObject>();
    static readonly HashSet<(Component, string)> empty = new HashSet<(Component, string)>();

    /// <summary>
    /// Matched by exact field type, so arrays such as Sprite[] and subclasses are never filled.
    /// </summary>
    static readonly HashSet<Type> fillable = new HashSet<Type>
    {
        typeof(Sprite), typeof(AudioClip), typeof(Material), typeof(RuntimeAnimatorController),
        typeof(Text), typeof(Image), typeof(AudioSource), typeof(ParticleSystem), typeof(Animator),
        typeof(SpriteRenderer), typeof(MeshRenderer), typeof(Camera), typeof(GameObject)
    };

    /// <summary>
    /// Call before each build: earlier names are forgotten, so the same names then make new
    /// objects.
    /// </summary>
    public static void Begin()
    {
        objs.Clear();
        prefabs.Clear();
        empty.Clear();
        before = new HashSet<GameObject>(Engine.SceneObjects);
    }

    // active and tag are applied on creation and on any later call that gives them
    public static GameObject Obj(string name, string parent = null, bool? active = null, string tag = null)
    {
        GameObject go;
        if (!objs.TryGetValue(name, out go))
        {
            go = new GameObject(name);
            objs[name] = go;
        }
        if (parent != null)
        {
            // An unknown parent is made by the same lookup: Obj("A", "B") with no B yet makes B at
            // the root and A under it; false keeps A's local position, rotation and scale.
            go.transform.SetParent(Obj(parent).transform, false);
        }
        if (active != null)
        {
            go.SetActive(active.Value);
        }
        if (tag != null)
        {
            go.tag = tag;
        }
        return go;
    }

    public static T C<T>(string name) where T : Component
    {
        GameObject go = Obj(name);
        T c = go.GetComponent<T>();
        // Gets or adds, so repeated calls configure the same component.
        return c != null ? c : go.AddComponent<T>();
    }

    public static Text Txt(string name, string parent = null, string text = "")
    {
        Obj(name, parent);
        Text t = C<Text>(name);
        // Set on every call, so a later Txt without text clears it.
        t.text = text;
        return t;
    }

    public static Image Img(string name, string parent = null)
    {
        Obj(name, parent);
        return C<Image>(name);
    }

    public static Button Btn(string name, string parent, UnityAction onClick)
    {
        Image img = Img(name, parent);
        Button b = C<Button>(name);
        // Button.image makes this image the button's target graphic.
        b.image = img;
        if (onClick != null)
        {
            // Each call adds another listener, so calling Btn twice on one name makes a click run
            // the handler twice.
            b.onClick.AddListener(onClick);
        }
        return b;
    }

    public static Toggle Tgl(string name, string parent, UnityAction<bool> onChanged)
    {
        Img(name, parent);
        Toggle t = C<Toggle>(name);
        if (onChanged != null)
        {
            t.onValueChanged.AddListener(onChanged);
        }
        return t;
    }

    // fields the designer left empty on purpose (the code reads an empty one as "none"): Finish leaves them so
    public static void LeaveEmpty(Component c, params string[] fields)
    {
        foreach (string f in fields)
        {
            // Keyed by the component instance, so the same field on other components is still
            // filled.
            empty.Add((c, f));
        }
    }

    public static GameObject Prefab(string name)
    {
        GameObject go = Obj(name);
        if (!prefabs.Contains(go))
        {
            prefabs.Add(go);
        }
        return go;
    }

    public static void Finish()
    {
        // Listed first so the placeholder objects Make creates during the loop are not walked
        // themselves.
        foreach (GameObject go in Engine.SceneObjects.Where(g => !before.Contains(g)).ToList())
        {
            foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
            {
                if (c.GetType().Assembly != typeof(Component).Assembly && !(c is Placeholder))
                {
                    Fill(c);
                }
            }
        }
        // Made after filling, so each prefab carries its placeholders.
        foreach (GameObject go in prefabs)
        {
            Engine.MakePrefab(go);
        }
        prefabs.Clear();
    }

    // still-null public or [SerializeField] fields of a placeholder-able type, base classes' too
    static void Fill(MonoBehaviour c)
    {
        // DeclaredOnly per level reaches private fields of base classes that GetFields on the
        // derived type would miss; the walk stops at MonoBehaviour.
        for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!fillable.Contains(f.FieldType) || f.GetValue(c) != null || empty.Contains((c, f.Name)))
                {
                    continue;
                }
                // A private field counts only with [SerializeField].
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                {
                    continue;
                }
                f.SetValue(c, Make(f.FieldType, f.Name, c.gameObject));
            }
        }
    }

    static object Make(Type type, string name, GameObject owner)
    {
        if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
        {
            // Sprites, clips, materials and controllers become bare instances named after the
            // field, with no object in the scene.
            UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        // An inactive child marked Placeholder, so show, click and tap pass it by; a null Text
        // field "ScoreTxt" gets an inactive child "ScoreTxt" holding a Text, a GameObject field
        // the child itself.
        GameObject go = new GameObject(name);
        go.transform.SetParent(owner.transform, false);
        go.SetActive(false);
        go.AddComponent<Placeholder>();
        return type == typeof(GameObject) ? go : go.AddComponent(type);
    }
}

/* Marks an object the kit made to stand in for a missing reference; the host's show skips it. */
public class Placeholder : MonoBehaviour
{
}
