/*
 * Holds the look of each piece of the game's artwork and paints Unity UI images with it. Load
 * turns an image file from this assembly into a sprite once and keeps it in a static cache, a null
 * included for artwork that failed to load; Apply sets that sprite on an Image and picks sliced or
 * simple drawing from the look's border. The Dress methods build on Apply for buttons, small
 * buttons and scrollbars, and check the outcome before changing colours or sprite states, so
 * without artwork the caller's own styling stays. Strip clears a button's sprite and removes the
 * Stroke child that DressButton adds.
 */
using System;
using System.Collections.Generic;
using SwarmKit.Services;
using SwarmKit.UI.Models;
using UnityEngine;
using UnityEngine.UI;

namespace SwarmKit.UI.Services;

/// <summary>The game's own artwork as sprites, with the border and scaling each piece is drawn with.
/// The images are loaded through UiImages; where one is missing, Load returns null and the image is
/// left as it was.</summary>
public static class UiSkin
{
    /// <summary>
    /// A single float gives the same border on all four sides, in artwork pixels; the last value
    /// becomes the image's pixelsPerUnitMultiplier, so a larger number draws the borders smaller.
    /// </summary>
    public static readonly SkinLook Window = new("window.png", 48f, 1f);
    public static readonly SkinLook Bar = new("bar.png", 24f, 1.5f);
    public static readonly SkinLook Panel = new("panel.png", 36f, 1.5f);

    /// <summary>Button artwork is sliced at its left and right caps only, so the ends keep their shape
    /// while the middle stretches.</summary>
    private static readonly Vector4 ButtonCaps = new(78f, 0f, 66f, 0f);

    /// <summary>
    /// Plate and outline share the same caps, and DressButton gives both the same multiplier, so
    /// their ends line up.
    /// </summary>
    public static readonly SkinLook Button = new("button.png", ButtonCaps, 2f);
    public static readonly SkinLook ButtonStroke = new("button_stroke.png", ButtonCaps, 2f);
    public static readonly SkinLook Item = new("item.png", 40f, 2.5f);
    public static readonly SkinLook ItemHover = new("item_hover.png", 40f, 2.5f);
    public static readonly SkinLook ItemSelected = new("item_selected.png", 40f, 2.5f);
    public static readonly SkinLook ScrollTrack = new("scroll_track.png", 5f, 1f);
    public static readonly SkinLook ScrollThumb = new("scroll_thumb.png", 7f, 1f);
    public static readonly SkinLook ScrollThumbActive = new("scroll_thumb_active.png", 7f, 1f);
    /// <summary>
    /// A zero border makes Apply draw these as simple images that keep their aspect ratio instead
    /// of slicing them.
    /// </summary>
    public static readonly SkinLook Close = new("close.png", 0f, 1f);
    public static readonly SkinLook Arrow = new("arrow.png", 0f, 1f);

    /// <summary>The game's own small button fill - the colour its dropdowns and small buttons sit on.</summary>
    private static readonly Color SmallFill = new(0.16f, 0.19f, 0.25f, 1f);

    /// <summary>
    /// Keyed by file name; a stored null records artwork that failed to load, so it is not loaded
    /// again.
    /// </summary>
    private static readonly Dictionary<string, Sprite> Sprites = new();

    /// <summary>The sprite a look's file names, or null where there is no artwork. Cached per file.</summary>
    public static Sprite Load(SkinLook look)
    {
        // The second test uses Unity's object check: a cached null or a live sprite is returned,
        // while a sprite that has since been destroyed falls through and is loaded again.
        if (Sprites.TryGetValue(look.File, out var cached))
            if (cached is null || cached)
                return cached;

        // A null texture leaves sprite null, and that null is cached below.
        var texture = UiImages.LoadTexture(typeof(UiSkin).Assembly, look.File);
        Sprite sprite = null;
        if (texture is not null)
        {
            // Clamp keeps the artwork's edges from sampling pixels from the opposite side when
            // filtered.
            texture.wrapMode = TextureWrapMode.Clamp;
            // Whole texture, centred pivot, 100 pixels per unit and a FullRect mesh, which
            // nine-slicing needs; the look's border becomes the sprite's slice border.
            sprite = Sprite.Create(texture, new(0f, 0f, texture.width, texture.height), new(0.5f, 0.5f),
                100f, 0u, SpriteMeshType.FullRect, look.Border);
            // The cache owns its sprites; without this a scene unload can take them.
            sprite.hideFlags = HideFlags.HideAndDontSave;
        }
        // The result is stored, null or not, before it is returned.
        return Sprites[look.File] = sprite;
    }

    /// <summary>Paints an image with one of the game's pieces: sliced where the look has a border, kept
    /// to its aspect where it has none. Leaves the image as it is where the artwork is missing.</summary>
    public static Image Apply(this Image image, SkinLook look)
    {
        var sprite = Load(look);
        // With no artwork nothing on the image is touched, so its existing sprite, type and colour
        // remain.
        if (sprite is null)
            return image;
        image.sprite = sprite;
        // Any non-zero side counts as a border: Button's caps (78, 0, 66, 0) are sliced, while
        // Close and Arrow, all zeros, are drawn Simple.
        var sliced = look.Border != Vector4.zero;
        image.type = sliced ? Image.Type.Sliced : Image.Type.Simple;
        image.pixelsPerUnitMultiplier = look.Shrink;
        image.preserveAspect = !sliced;
        return image;
    }

    /// <summary>Takes the artwork off a button's target graphic, leaving a plain image, and removes its
    /// Stroke child if it has one.</summary>
    public static Image Strip(Button button)
    {
        // Throws when the target graphic is not an Image; otherwise the cleared image is handed
        // back for the caller to restyle.
        var graphic = button.targetGraphic.TryCast<Image>()
            ?? throw new InvalidOperationException($"{button.name}: target graphic is not an Image.");
        graphic.sprite = null;
        graphic.type = Image.Type.Simple;
        // Only a direct child named Stroke is removed, the name DressButton gives its outline.
        var stroke = button.transform.Find("Stroke");
        if (stroke is null)
            return graphic;
        stroke.gameObject.SafeDestroy();
        return graphic;
    }

    /// <summary>The game's ordinary button on an image that already exists: <c>button.png</c> as the plate,
    /// and <c>button_stroke.png</c> as the outline on a child image.</summary>
    internal static void DressButton(Image image, float height)
    {
        image.Apply(Button);

        // Scaled so the artwork's height fits the given height; without one the look's own scale is used.
        var sprite = image.sprite;
        // Returns early only when the image ends up with no sprite at all.
        if (sprite is null)
            return;
        // Example: artwork 120 pixels tall at height 40 gives 3; a height of 0 or less falls back
        // to Button.Shrink, 2.
        var shrink = height > 0f ? sprite.rect.height / height : Button.Shrink;
        image.pixelsPerUnitMultiplier = shrink;

        // Stretched over the whole button, beneath the button's other children.
        var stroke = UiBuilder.CreateChild(image.transform, "Stroke");
        // The first sibling is drawn first, so the outline sits under the label and any other
        // children.
        stroke.transform.SetAsFirstSibling();
        var rect = stroke.GetComponent<RectTransform>();
        // Corner anchors with zero offsets make the child fill its parent exactly.
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
        // The outline image is created even when button_stroke.png is missing; Apply then leaves
        // it as AddBackground made it.
        var frame = stroke.AddBackground(GameStyle.ButtonEdge).Apply(ButtonStroke);
        frame.pixelsPerUnitMultiplier = shrink;
        // The frame is only a picture of the edge; it takes no pointer events.
        frame.raycastTarget = false;
    }

    /// <summary>A small square button: the game's dark fill with its outline. Skipped where the artwork
    /// is missing, so the caller's own fill is what shows.</summary>
    internal static void DressSmall(Image image)
    {
        // Checked first because Apply alone would leave the image as it was, yet the colour below
        // would still be set.
        if (Load(ItemHover) is null)
            return;
        // The hover artwork serves as the small button's outline, tinted with SmallFill.
        image.Apply(ItemHover).color = SmallFill;
    }

    /// <summary>The game's scrollbar: its track and thumb, with the active thumb shown while the thumb is
    /// highlighted, pressed or selected.</summary>
    internal static void DressScrollbar(Image track, Image handle, Scrollbar scrollbar)
    {
        // Colour goes to white only where the image has a sprite after Apply, so the artwork shows
        // in its own colours.
        if (track.Apply(ScrollTrack).sprite is not null)
            track.color = Color.white;
        if (handle.Apply(ScrollThumb).sprite is not null)
            handle.color = Color.white;

        // Without the active thumb the scrollbar keeps its existing transition.
        var active = Load(ScrollThumbActive);
        if (active is null)
            return;
        // SpriteSwap replaces colour tinting; the normal state keeps the handle's own sprite.
        scrollbar.transition = Selectable.Transition.SpriteSwap;
        // SpriteState is a struct, so it is read, changed and assigned back; changing the copy
        // alone would have no effect.
        var spriteState = scrollbar.spriteState;
        spriteState.highlightedSprite = active;
        spriteState.pressedSprite = active;
        spriteState.selectedSprite = active;
        scrollbar.spriteState = spriteState;
    }
}
