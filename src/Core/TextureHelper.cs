/*
 * Decodes PNG images embedded in an assembly into textures.
 */
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SwarmKit.Services;

public static class TextureHelper
{
    /// <summary>The first of <paramref name="names"/> that the assembly embeds, decoded into a texture;
    /// null when none exists or it does not decode.</summary>
    public static Texture2D? LoadPng(Assembly assembly, IEnumerable<string> names)
    {
        foreach (var name in names)
        {
            using var stream = assembly.GetManifestResourceStream(name);
            if (stream is null) continue;

            using var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            var texture = new Texture2D(2, 2);
            if (ImageConversion.LoadImage(texture, bytes.ToArray())) return texture;

            SwarmKitLog.Warn($"{name} is not a PNG image.");
            Object.Destroy(texture);
            return null;
        }

        return null;
    }
}
