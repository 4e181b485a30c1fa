using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Small helpers that build objects the way the editor would: children, serialized fields,
/// placeholder art, animator states.
/// </summary>
public static class Make
{
    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    public static GameObject Child(GameObject parent, string name, float x, float y, params Type[] components)
    {
        GameObject go = Child(parent, name, components);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    /// <summary>
    /// Sets a serialized field (private ones of base classes included), as the inspector does.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        FieldInfo info = Field(target.GetType(), field);
        if (info == null)
        {
            throw new MissingFieldException(target.GetType().Name, field);
        }
        info.SetValue(target, value);
    }

    /// <summary>
    /// The field of that name (any access) in the type or its base classes, or null.
    /// </summary>
    public static FieldInfo Field(Type type, string field)
    {
        FieldInfo info = null;
        for (; type != null && info == null; type = type.BaseType)
        {
            info = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        }
        return info;
    }

    /// <summary>
    /// Blank placeholder art named after its path.
    /// </summary>
    public static Sprite Art(string path)
    {
        return Resources.Load<Sprite>(path);
    }

    public static SpriteRenderer Sprite(GameObject go, string path)
    {
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = Art(path);
        return renderer;
    }

    public static Text Text(GameObject parent, string name, string text)
    {
        Text label = Child(parent, name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static Image Image(GameObject parent, string name, string path)
    {
        Image image = Child(parent, name).AddComponent<Image>();
        image.sprite = path == null ? null : Art(path);
        return image;
    }

    /// <summary>
    /// An Animator with its states: name, length in seconds and the message its end sends (the
    /// clip's end event), or null; the default state is entered when the object is enabled.
    /// </summary>
    public static Animator Animator(GameObject go, string defaultState, params (string name, float length, string endMessage)[] states)
    {
        Animator animator = go.AddComponent<Animator>();
        foreach (var state in states)
        {
            animator.AddState(state.name, state.length, state.endMessage);
        }
        animator.defaultState = defaultState;
        return animator;
    }

    /// <summary>
    /// A persistent listener: target.method is called when the event is invoked.
    /// </summary>
    public static void Listen(UnityEventBase unityEvent, UnityEngine.Object target, string method)
    {
        unityEvent.AddPersistentListener(target, method);
    }
}
