using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What a scene file holds, made in code: objects, components and inspector wiring. A scene is built under an
/// inactive root and then activated, so Awake runs on wired objects as when Unity loads a scene.
/// </summary>
public static class Build
{
    /// <summary>The scene roots made so far, for the host's listing.</summary>
    public static readonly System.Collections.Generic.List<GameObject> Roots = new System.Collections.Generic.List<GameObject>();

    public static GameObject Object(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent == null)
        {
            Roots.Add(go);
        }
        go.SetActive(active);
        go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Object(name, parent, active).AddComponent<T>();
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        var t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static Button Button(string name, Transform parent, UnityAction onClick = null)
    {
        var b = Add<Button>(name, parent);
        Text("Text", b.transform, name);
        if (onClick != null)
        {
            b.onClick.AddListener(onClick);
        }
        return b;
    }

    /// <summary>Sets a [SerializeField] private or protected field, as the inspector does.</summary>
    public static void Field(object target, string name, object value)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (f != null)
            {
                f.SetValue(target, value);
                return;
            }
        }
        throw new System.MissingFieldException(target.GetType().Name, name);
    }

    public static Toggle Toggle(string name, Transform parent, UnityAction<bool> onChanged = null)
    {
        var t = Add<Toggle>(name, parent);
        if (onChanged != null)
        {
            t.onValueChanged.AddListener(onChanged);
        }
        return t;
    }
}
