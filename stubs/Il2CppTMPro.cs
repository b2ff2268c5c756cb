/*
 * Stand-in for TextMeshPro (Il2CppTMPro): a text label that keeps its text, font and style; nothing is
 * measured or drawn, so preferredWidth is 0. In the game the real TextMeshPro assembly takes its place.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Il2CppTMPro;

public enum TextAlignmentOptions { Center, MidlineLeft, MidlineRight }

public enum TextOverflowModes { Overflow, Ellipsis }

public enum FontStyles { Normal, Bold }

public sealed class TMP_FontAsset : UnityEngine.Object
{
}

public sealed class TextMeshProUGUI : Graphic
{
    public string text { get; set; } = "";
    public TextAlignmentOptions alignment { get; set; }
    public bool enableWordWrapping { get; set; } = true;
    public TextOverflowModes overflowMode { get; set; }
    public TMP_FontAsset? font { get; set; }
    public float fontSize { get; set; } = 36f;
    public FontStyles fontStyle { get; set; }
    public float preferredWidth => 0f;
}
