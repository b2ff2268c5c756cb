/*
 * Owns a single overlay canvas and the helpers that build UI under it. The Canvas getter creates
 * the canvas lazily and caches it in a static field; Shutdown destroys it and clears the field so
 * the next access builds a fresh one. CreateChild, AddBackground and AddLabel add positioned
 * children and their graphics, with AddLabel building on CreateChild.
 */
using Il2CppTMPro;
using SwarmKit.Services;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace SwarmKit.UI.Services;

/// <summary>
/// Our own UI canvas, above the game's HUD, and the primitives to build
/// panels on it. Children get their <c>RectTransform</c>s eagerly in
/// <see cref="CreateChild"/>; label text goes through <see cref="GameStyle"/>.
/// </summary>
public static class UiBuilder
{
    private static Canvas? _canvas;

    /// <summary>The mod's overlay canvas — created on first use, above the game's
    /// HUD (drawing order taken from <see cref="SortingOrder"/>).</summary>
    public static Canvas Canvas
    {
        get
        {
            if (_canvas is not null) return _canvas;

            var go = new GameObject("SwarmKit.Canvas");
            // Kept across scene loads so panels and clones parented to it survive level changes
            // until Shutdown.
            Object.DontDestroyOnLoad(go);
            go.layer = LayerMask.NameToLayer("UI");

            _canvas = go.AddComponent<Canvas>();
            _canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            // SortingOrder is read only here, so changing it after the canvas exists has no effect
            // until a Shutdown forces a new canvas.
            _canvas.sortingOrder = SortingOrder;

            var scaler = go.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            // Layout uses 1920 by 1080 units, and a match of 0.5 blends the width and height
            // ratios, so panel sizes and offsets are in those units on any screen.
            scaler.referenceResolution = new Vector2(1920f, 1080f);
            scaler.matchWidthOrHeight = 0.5f;

            go.AddComponent<GraphicRaycaster>();

            return _canvas;
        }
    }

    /// <summary>The SwarmKit overlay's drawing order, fixed at first use.</summary>
    public static int SortingOrder { get; set; } = 5000;

    public static PanelBuilder Panel(string name) => new(name);

    /// <summary>Tears the overlay canvas down (and with it every panel and
    /// clone hung on it) so a reloaded mod starts clean.</summary>
    public static void Shutdown()
    {
        try
        {
            if (_canvas is not null) _canvas.gameObject.SafeDestroy();
        }
        catch (Exception ex)
        {
            SwarmKitLog.Debug($"SwarmKit canvas already destroyed: {ex.Message}");
        }

        // Cleared even when destroying threw, so the next Canvas access always creates a new
        // canvas.
        _canvas = null;
    }

    /// <summary>A plain child level carrying a RectTransform — in UI there is no
    /// component-free GameObject, everything positions through Rect.</summary>
    public static GameObject CreateChild(this Transform parent, string name)
    {
        // The child takes the parent's layer, so anything built under the canvas stays on the UI
        // layer, and false in SetParent keeps its local values rather than its world placement.
        var go = new GameObject(name)
        {
            layer = parent.gameObject.layer,
        };
        go.transform.SetParent(parent, false);
        go.AddComponent<RectTransform>();
        return go;
    }

    public static Image AddBackground(this GameObject target, Color color)
    {
        var image = target.AddComponent<Image>();
        image.color = color;
        return image;
    }

    /// <summary>Creates a child level with a TMP text in the game style,
    /// single-line with an ellipsis on overflow.</summary>
    public static TextMeshProUGUI AddLabel(this Transform parent, string name, string text,
        Color? color = null, float? size = null,
        TextAlignmentOptions alignment = TextAlignmentOptions.MidlineLeft)
    {
        var go = CreateChild(parent, name);
        var label = go.AddComponent<TextMeshProUGUI>();
        label.text = text;
        label.alignment = alignment;
        label.enableWordWrapping = false;
        label.overflowMode = TextOverflowModes.Ellipsis;
        GameStyle.Apply(label, color, size);
        return label;
    }
}
