/*
 * Stand-in for Unity's engine core (UnityEngine): plain objects and values with no engine behind them,
 * holding only the members that SwarmKit, its example and its tests call. Destroy takes effect at once,
 * and nothing is rendered. In the game the real UnityEngine assemblies take its place.
 */
using System.Collections;
using Il2CppInterop.Runtime;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public readonly record struct Vector2(float x, float y)
{
    public static Vector2 zero => new(0f, 0f);
    public static Vector2 one => new(1f, 1f);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
}

public readonly record struct Vector3(float x, float y, float z);

public readonly record struct Vector4(float x, float y, float z, float w)
{
    public static Vector4 zero => new(0f, 0f, 0f, 0f);
}

public readonly record struct Color(float r, float g, float b, float a)
{
    public static Color white => new(1f, 1f, 1f, 1f);
    public static Color clear => new(0f, 0f, 0f, 0f);
}

public readonly record struct Rect(float x, float y, float width, float height);

[Flags]
public enum HideFlags
{
    None = 0,
    DontUnloadUnusedAsset = 32,
    HideAndDontSave = 61,
}

public enum TextureWrapMode { Repeat, Clamp }

public enum SpriteMeshType { FullRect, Tight }

public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

/// <summary>An object that counts as null once destroyed, as Unity's does.</summary>
public class Object : Il2CppObjectBase
{
    internal bool destroyed;

    public virtual string name { get; set; } = "";
    public HideFlags hideFlags { get; set; }

    public static implicit operator bool(Object? o) => o is not null && !o.destroyed;
    public static bool operator ==(Object? a, Object? b) => ReferenceEquals(a, b) || !a && !b;
    public static bool operator !=(Object? a, Object? b) => !(a == b);
    public override bool Equals(object? other) => ReferenceEquals(this, other);
    public override int GetHashCode() => base.GetHashCode();

    public static void Destroy(Object? obj)
    {
        if (obj) obj!.Release();
    }

    internal virtual void Release() => destroyed = true;

    /// <summary>
    /// Only a GameObject passes this cast, so a component throws here, while Unity keeps the
    /// component's GameObject.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).home = SceneManager.DontDestroyOnLoadScene;

    /// <summary>Copies the whole hierarchy, each component copied field by field.</summary>
    public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays)
    {
        // The copy keeps the original's name, where Unity appends "(Clone)"; and each component is
        // copied memberwise, so a copied Button shares the original's onClick event and its
        // runtime listeners, which Unity does not copy.
        var copy = new GameObject(original.name) { layer = original.layer };
        copy.components.Clear();
        copy.components.AddRange(original.components.Select(c => c.CopyTo(copy)));
        copy.SetActive(original.activeSelf);
        copy.transform.SetParent(parent, worldPositionStays);
        foreach (var child in original.transform.children.ToList())
            Instantiate(child.gameObject, copy.transform, worldPositionStays);
        return copy;
    }

    /// <summary>
    /// Only components are searched, so FindObjectsOfType&lt;GameObject&gt; gives an empty array
    /// here, unlike Unity.
    /// </summary>
    public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object =>
        GameObject.Live.Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

    public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object =>
        FindObjectsOfType<T>(includeInactive).FirstOrDefault();
}

public sealed class GameObject : Object
{
    internal static readonly List<GameObject> Live = [];
    internal readonly List<Component> components = [];
    internal Scene home = SceneManager.GetActiveScene();

    public GameObject(string name)
    {
        this.name = name;
        components.Add(new Transform { gameObject = this });
        Live.Add(this);
    }

    public int layer { get; set; }
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent is not { } parent || parent.gameObject.activeInHierarchy);
    public Transform transform => (Transform)components[0];

    public void SetActive(bool value) => activeSelf = value;

    /// <summary>A RectTransform takes the Transform's place, as in Unity.</summary>
    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        if (component is Transform rect)
        {
            rect.Adopt(transform);
            components[0] = rect;
        }
        else
        {
            components.Add(component);
        }

        return component;
    }

    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

    public T GetComponentInChildren<T>(bool includeInactive = false) where T : Component =>
        GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

    public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component =>
        !includeInactive && !activeInHierarchy
            ? []
            : components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();

    internal override void Release()
    {
        base.Release();
        foreach (var child in transform.children.ToList())
            child.gameObject.Release();
        foreach (var component in components)
            component.destroyed = true;
        transform.parent?.children.Remove(transform);
        Live.Remove(this);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public override string name
    {
        get => gameObject.name;
        set => gameObject.name = value;
    }

    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    public T[] GetComponents<T>() where T : Component => gameObject.GetComponents<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) where T : Component => gameObject.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => gameObject.GetComponentsInChildren<T>(includeInactive);

    /// <summary>
    /// Unity will not destroy a Transform on its own; here it is removed like any other component,
    /// which breaks the owner's transform property.
    /// </summary>
    internal override void Release()
    {
        base.Release();
        gameObject.components.Remove(this);
    }

    internal virtual Component CopyTo(GameObject owner)
    {
        var copy = (Component)MemberwiseClone();
        copy.gameObject = owner;
        return copy;
    }
}

public class Transform : Component
{
    internal List<Transform> children = [];

    public Transform? parent { get; private set; }
    public int childCount => children.Count;
    public Vector3 localScale { get; set; } = new(1f, 1f, 1f);

    public Transform GetChild(int index) => children[index];

    /// <summary>A direct child by name.</summary>
    public Transform? Find(string n) => children.FirstOrDefault(c => c.name == n);

    /// <summary>
    /// worldPositionStays is ignored, and parenting a transform under itself or one of its
    /// descendants is not refused here, as Unity refuses it.
    /// </summary>
    public void SetParent(Transform? p, bool worldPositionStays = true)
    {
        parent?.children.Remove(this);
        parent = p;
        p?.children.Add(this);
    }

    public void SetAsFirstSibling()
    {
        if (parent is null) return;
        parent.children.Remove(this);
        parent.children.Insert(0, this);
    }

    internal void Adopt(Transform old)
    {
        parent = old.parent;
        parent?.children.Insert(parent.children.IndexOf(old), this);
        parent?.children.Remove(old);
        children = old.children;
        foreach (var child in children) child.parent = this;
        old.destroyed = true;
    }

    internal override Component CopyTo(GameObject owner)
    {
        var copy = (Transform)base.CopyTo(owner);
        copy.parent = null;
        copy.children = [];
        return copy;
    }
}

/// <summary>Anchors, pivot, offsets and sizes are kept as set; no layout computes them.</summary>
public sealed class RectTransform : Transform
{
    public Vector2 anchorMin { get; set; } = new(0.5f, 0.5f);
    public Vector2 anchorMax { get; set; } = new(0.5f, 0.5f);
    public Vector2 pivot { get; set; } = new(0.5f, 0.5f);
    public Vector2 offsetMin { get; set; }
    public Vector2 offsetMax { get; set; }
    public Vector2 sizeDelta { get; set; } = new(100f, 100f);
    public Vector2 anchoredPosition { get; set; }
}

public class Behaviour : Component
{
    public bool enabled { get; set; } = true;
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(IEnumerator routine) => new(routine, this);
}

/// <summary>A running coroutine, stepped once a frame by the host; it stops when its owner is destroyed.</summary>
public sealed class Coroutine
{
    internal static readonly List<Coroutine> Running = [];
    private readonly Stack<IEnumerator> _stack = new();
    private readonly Object? _owner;

    /// <summary>Runs at once up to the routine's first yield, as Unity does.</summary>
    internal Coroutine(IEnumerator routine, Object? owner)
    {
        _stack.Push(routine);
        _owner = owner;
        Running.Add(this);
        Step();
    }

    internal static void StepAll()
    {
        foreach (var coroutine in Running.ToList())
            coroutine.Step();
    }

    /// <summary>Runs to the next yield; a yielded IEnumerator runs nested before its caller resumes.</summary>
    private void Step()
    {
        // Only destruction of the owner stops the routine here; Unity also stops a MonoBehaviour's
        // coroutines when its GameObject is deactivated.
        while (_stack.Count > 0 && (_owner is null || _owner))
        {
            var top = _stack.Peek();
            // Any other yielded value, including a Coroutine, pauses just until the next StepAll,
            // where Unity would wait for that coroutine to finish.
            if (!top.MoveNext())
                _stack.Pop();
            else if (top.Current is IEnumerator nested)
                _stack.Push(nested);
            else
                return;
        }

        Running.Remove(this);
    }
}

public sealed class Camera : Behaviour
{
}

public sealed class Canvas : Behaviour
{
    public RenderMode renderMode { get; set; }
    public int sortingOrder { get; set; }
}

public sealed class Texture2D : Object
{
    public Texture2D(int width, int height)
    {
        this.width = width;
        this.height = height;
    }

    public int width { get; internal set; }
    public int height { get; internal set; }
    public TextureWrapMode wrapMode { get; set; }
}

public sealed class Sprite : Object
{
    public Rect rect { get; private init; }
    public Vector4 border { get; private init; }

    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new() { rect = rect };

    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude,
        SpriteMeshType meshType, Vector4 border) => new() { rect = rect, border = border };
}

public static class ImageConversion
{
    private static readonly byte[] PngSignature = [137, 80, 78, 71, 13, 10, 26, 10];

    /// <summary>Reads a PNG's size from its header; pixels are not decoded, since nothing draws them.</summary>
    public static bool LoadImage(Texture2D tex, byte[] data)
    {
        // Only PNG data loads here; JPG data, which Unity also decodes, returns false and leaves
        // the size unchanged.
        if (data.Length < 24 || !data.Take(8).SequenceEqual(PngSignature)) return false;
        tex.width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
        tex.height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
        return true;
    }
}

public static class LayerMask
{
    /// <summary>
    /// Only these two names are known; Unity's other built-in layers, such as Water (4), give -1
    /// here.
    /// </summary>
    public static int NameToLayer(string layerName) => layerName switch
    {
        "Default" => 0,
        "UI" => 5,
        _ => -1,
    };
}

/// <summary>Advanced by the host's frames.</summary>
public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float realtimeSinceStartup { get; internal set; }
}

/// <summary>The pointer, as the host sets it.</summary>
public static class Input
{
    public static readonly HashSet<int> HeldButtons = [];
    public static Vector3 mousePosition { get; set; }
    public static bool GetMouseButton(int button) => HeldButtons.Contains(button);
}

public static class RectTransformUtility
{
    /// <summary>Tested against the rect's own position and size around its pivot.</summary>
    public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera? cam)
    {
        var left = rect.anchoredPosition.x - rect.pivot.x * rect.sizeDelta.x;
        var bottom = rect.anchoredPosition.y - rect.pivot.y * rect.sizeDelta.y;
        return screenPoint.x >= left && screenPoint.x <= left + rect.sizeDelta.x
            && screenPoint.y >= bottom && screenPoint.y <= bottom + rect.sizeDelta.y;
    }
}
