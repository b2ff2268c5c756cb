/*
 * Describes one artwork piece: file, nine-slice border and drawing multiplier.
 */
using UnityEngine;

namespace SwarmKit.UI.Models;

/// <summary>How a piece of the game's artwork is drawn: its image file, its nine-slice border, and the
/// <c>pixelsPerUnitMultiplier</c> it is drawn with (<see cref="Shrink"/>).</summary>
public readonly record struct SkinLook(
    string File,
    Vector4 Border,
    float Shrink)
{
    /// <summary>
    /// Same border width on all four sides; zero means unsliced.
    /// </summary>
    public SkinLook(string file, float border, float shrink) : this(file, new Vector4(border, border, border, border), shrink)
    {
    }
}
