// Builds placeholder scene objects. The scene files, art and sound are not part of this source: an
// unset GameObject, Sprite or UI field of the game's components gets a blank placeholder named after
// the field.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Layout
{
    /// <summary>A new object under parent (a root when parent is null), with the given components.</summary>
    public static GameObject Obj(string name, UnityEngine.Object parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent is GameObject g ? g.transform : ((Component)parent).transform, false);
        return go;
    }

    public static T Add<T>(string name, UnityEngine.Object parent = null) where T : Component => Obj(name, parent, typeof(T)).GetComponent<T>();

    /// <summary>A close-up: a picture under the room, hidden until the code shows it.</summary>
    public static GameObject Closeup(string name, Component room) => Hidden(Obj(name, room, typeof(Image)));

    /// <summary>Something to tap: a picture with a Button.</summary>
    public static GameObject Tap(string name, UnityEngine.Object parent) => Obj(name, parent, typeof(Image), typeof(Button));

    /// <summary>n dials under parent: Text and Button on one object, each showing text.</summary>
    public static GameObject[] Dials(string name, GameObject parent, int n, string text) =>
        Enumerable.Range(0, n).Select(i =>
        {
            var dial = Obj(name + i, parent, typeof(Text), typeof(Button));
            dial.GetComponent<Text>().text = text;
            return dial;
        }).ToArray();

    public static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>Gives every unset GameObject, Sprite and UI field (and array element) of the game's
    /// components under root a blank placeholder named after the field.</summary>
    public static void Fill(GameObject root)
    {
        var gameAssembly = typeof(GameScene).Assembly;
        foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.GetType().Assembly == gameAssembly))
            for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.FieldType.IsArray && Placeable(f.FieldType.GetElementType()) && f.GetValue(c) is Array array)
                    {
                        for (int i = 0; i < array.Length; i++)
                            if (array.GetValue(i) == null) array.SetValue(Placeholder(f.FieldType.GetElementType(), f.Name + i, c), i);
                    }
                    else if (Placeable(f.FieldType) && (f.GetValue(c) as UnityEngine.Object) == null)
                        f.SetValue(c, Placeholder(f.FieldType, f.Name, c));
                    else if (f.FieldType == typeof(string) && string.IsNullOrEmpty((string)f.GetValue(c)))
                        f.SetValue(c, t.Name + "." + f.Name);
                }
    }

    static bool Placeable(Type type) => type == typeof(GameObject) || type == typeof(Sprite)
        || type == typeof(Camera) || type == typeof(CanvasGroup) || type.Namespace == "UnityEngine.UI";

    static object Placeholder(Type type, string name, Component owner)
    {
        if (type == typeof(Sprite)) return new Sprite { name = name };
        if (type == typeof(GameObject)) return Tap(name, owner);
        return Obj(name, owner, type).GetComponent(type);
    }
}
