// The example's building blocks for scenes: objects, UI elements and placeholders, made the way a
// scene file would hold them, named after the fields that hold them.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Kit
{
    public static GameObject Obj(string name, Transform parent = null, Vector3 position = default(Vector3))
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, Vector3 position = default(Vector3)) where T : Component
    {
        return Obj(name, parent, position).AddComponent<T>();
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>A button with an Animator and a first child Text; its onClick runs the given methods.</summary>
    public static Button Button(string name, Transform parent, params UnityAction[] onClick)
    {
        Button b = Add<Button>(name, parent);
        b.gameObject.AddComponent<Animator>();
        Text(name + "Text", b.transform);
        foreach (UnityAction call in onClick) b.onClick.AddListener(call);
        return b;
    }

    /// <summary>A slider whose child 1 holds the slider of the maximum bar, as the stat sliders are made.</summary>
    public static Slider Slider(string name, Transform parent, float max)
    {
        Slider s = Add<Slider>(name, parent);
        s.maxValue = max;
        Obj(name + "Fill", s.transform);
        Add<Slider>(name + "Max", Obj(name + "Background", s.transform).transform).maxValue = max;
        return s;
    }

    public static Image Image(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<Image>();
    }

    public static CanvasGroup Panel(string name, Transform parent, Vector3 position = default(Vector3))
    {
        return Add<CanvasGroup>(name, parent, position);
    }

    /// <summary>Makes (or walks) the children down a fixed child path and returns its end.</summary>
    public static Transform Path(Transform root, params int[] path)
    {
        Transform t = root;
        foreach (int index in path)
        {
            while (t.childCount <= index) Obj(t.name + "_" + t.childCount, t);
            t = t.GetChild(index);
        }
        return t;
    }

    public static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>Sets serialized fields from pairs of field name and value, as the scene loader does.</summary>
    public static void SetFields(object target, params object[] pairs)
    {
        for (int i = 0; i < pairs.Length; i += 2) Host.Set(target, (string)pairs[i], pairs[i + 1]);
    }

    /// <summary>Blank placeholder art.</summary>
    public static T Blank<T>(string name) where T : UnityEngine.Object, new()
    {
        T asset = new T();
        asset.name = name;
        return asset;
    }

    public static T[] Blanks<T>(string name, int count) where T : UnityEngine.Object, new()
    {
        T[] assets = new T[count];
        for (int i = 0; i < count; i++) assets[i] = Blank<T>(name + i);
        return assets;
    }
}
