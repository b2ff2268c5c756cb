/*
 * Loads PNG images embedded as manifest resources of a given assembly, first as textures and then
 * as centered-pivot sprites. `LoadSprite` builds on `LoadTexture` and caches each sprite in a
 * static dictionary keyed by the assembly's name and the file name, so repeated requests return
 * the same Sprite until Unity destroys it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SwarmKit.Services;
using UnityEngine;

namespace SwarmKit.UI.Services;

/// <summary>
/// Loads a mod's PNG assets (embedded resources) as textures and sprites, to theme a
/// window with real art instead of plain color rows.
/// </summary>
public static class UiImages
{
    /// <summary>Sprites in natural size, cached by (assembly, file) and never destroyed.</summary>
    private static readonly Dictionary<string, Sprite> Sprites = new(StringComparer.Ordinal);

    /// <summary>
    /// Loads an embedded PNG as a texture. The resource is matched by file name suffix
    /// (so the manifest's namespace is irrelevant).
    /// </summary>
    public static Texture2D? LoadTexture(this System.Reflection.Assembly assembly, string file)
    {
        // The first resource named exactly `file` or ending in "." + `file` wins, so "Close.png"
        // matches "SomeMod.Assets.Close.png". Without a match, the plain file name is passed on.
        var full = assembly.GetManifestResourceNames()
            .FirstOrDefault(r => r == file || r.EndsWith("." + file, StringComparison.Ordinal));

        return TextureHelper.LoadPng(assembly, new[] { full ?? file });
    }

    /// <summary>
    /// Loads an embedded PNG as a sprite in its natural size. Sprites are cached by
    /// (assembly, file) and never destroyed.
    /// </summary>
    /// <remarks>
    /// <c>null</c> when the file cannot be loaded.
    /// </remarks>
    public static Sprite? LoadSprite(this System.Reflection.Assembly assembly, string file)
    {
        // Two assemblies with the same short name share keys.
        var key = assembly.GetName().Name + "|" + file;

        // The `&& cached` test uses Unity's bool conversion, so a cached sprite that has been
        // destroyed is rebuilt and its entry overwritten.
        if (Sprites.TryGetValue(key, out var cached) && cached)
        {
            return cached;
        }

        var texture = LoadTexture(assembly, file);

        if (texture == null)
        {
            return null;
        }

        var sprite = Sprite.Create(
            texture,
            new Rect(0f, 0f, texture.width, texture.height),
            new Vector2(0.5f, 0.5f));

        // These flags keep unused-asset cleanup from unloading the sprite and keep it hidden and
        // unsaved.
        sprite.hideFlags = HideFlags.DontUnloadUnusedAsset | HideFlags.HideAndDontSave;

        return Sprites[key] = sprite;
    }
}
