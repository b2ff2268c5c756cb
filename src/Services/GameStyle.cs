/*
 * Holds shared, settable colours and sizes for mod UI, and finds the game's TextMeshPro font asset
 * so new labels can reuse it. Font looks first at the labels under TemTemWidget objects, then
 * falls back to any TextMeshProUGUI, and caches the first asset it finds in _font; Invalidate
 * clears that cache. Apply is the extension method that pushes the font, a colour and a size onto
 * a label, taking Text and FontSize whenever no override is given.
 */
using Il2CppContent.UI.Widgets;
using Il2CppTMPro;
using SwarmKit.Services;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SwarmKit.UI.Services;

/// <summary>
/// Le style partagé des éléments d'UI.
/// </summary>
/// <remarks>
/// <para>
/// Les couleurs sont modifiables, par exemple pour suivre celles d'un autre widget.
/// </para>
/// <para>
/// La police est reprise sur les widgets TemTem déjà en place (<see cref="Font"/>),
/// ce qui garantit la cohérence avec le reste de l'UI.
/// </para>
/// </remarks>
public static class GameStyle
{
    /// <summary>
    /// Cache behind Font; null means nothing found yet, so a failed search is simply retried on the
    /// next read.
    /// </summary>
    private static TMP_FontAsset? _font;

    // -------------------------------------------------------------------------------------- palette

    /// <summary>Fond de panneau — très opaque, un voile bleu nuit.</summary>
    public static Color PanelBackground { get; set; } = new(0.06f, 0.07f, 0.1f, 0.92f);

    /// <summary>Fond de titre.</summary>
    public static Color TitleBackground { get; set; } = new(0.1f, 0.12f, 0.17f, 1f);

    /// <summary>Texte principal.</summary>
    public static Color Text { get; set; } = new(0.92f, 0.94f, 0.97f, 1f);

    /// <summary>Texte atténué.</summary>
    public static Color TextMuted { get; set; } = new(0.62f, 0.66f, 0.73f, 1f);

    /// <summary>Accent turquoise.</summary>
    public static Color Accent { get; set; } = new(0.2f, 0.72f, 0.85f, 1f);

    /// <summary>Bouton au repos.</summary>
    public static Color Button { get; set; } = new(0.24f, 0.42f, 0.57f, 1f);

    /// <summary>Bordure de bouton.</summary>
    public static Color ButtonEdge { get; set; } = new(0.62f, 0.74f, 0.84f, 1f);

    /// <summary>Bouton désactivé.</summary>
    public static Color ButtonOff { get; set; } = new(0.38f, 0.42f, 0.48f, 1f);

    /// <summary>Bouton survolé.</summary>
    public static Color ButtonHover { get; set; } = new(0.22f, 0.27f, 0.35f, 1f);

    // ------------------------------------------------------------------------------------ dimensions

    /// <summary>Taille de texte par défaut.</summary>
    public static float FontSize { get; set; } = 18f;

    /// <summary>Marge intérieure des panneaux.</summary>
    public static float Padding { get; set; } = 12f;

    /// <summary>Hauteur d'une ligne d'action.</summary>
    public static float RowHeight { get; set; } = 26f;

    // ---------------------------------------------------------------------------------------- police

    /// <summary>
    /// La police du jeu, reprise d'un widget TemTem déjà présent ou, à défaut, d'un texte de l'UI.
    /// </summary>
    /// <remarks>
    /// Recherchée une seule fois — la cibler coûterait un balayage de la scène entière à chaque
    /// label créé.
    /// </remarks>
    public static TMP_FontAsset? Font
    {
        get
        {
            if (_font is not null)
            {
                return _font;
            }

            // An exception from the scene search is logged at debug level and the getter returns
            // whatever is cached, usually null, instead of throwing; when neither search finds a
            // font, _font stays null and the next read searches again.
            try
            {
                // Un widget TemTem déjà monté porte la police du jeu.
                foreach (var widget in Object.FindObjectsOfType<TemTemWidget>())
                {
                    // The true argument includes inactive children, so a hidden widget's label
                    // still counts.
                    var label = widget.GetComponentInChildren<TextMeshProUGUI>(true);

                    if (label?.font is not null)
                    {
                        // The first label with a font wins and is cached; the remaining widgets
                        // are not examined.
                        _font = label.font;
                        SwarmKitLog.Debug("game font: " + _font.name);
                        return _font;
                    }
                }

                // À défaut, n'importe quel texte de l'UI.
                _font = Object.FindObjectOfType<TextMeshProUGUI>()?.font;
            }
            catch (System.Exception error)
            {
                SwarmKitLog.Debug("Game font not found: " + error.Message);
            }

            return _font;
        }
    }

    /// <summary>Oublie la police trouvée — utile quand la scène a été rechargée.</summary>
    public static void Invalidate() => _font = null;

    // --------------------------------------------------------------- application sur les éléments

    /// <summary>Donne à un texte la police, la couleur et la taille du jeu.</summary>
    public static TextMeshProUGUI Apply(this TextMeshProUGUI label, Color? color = null, float? size = null)
    {
        // Reading Font may run the scene search when nothing is cached yet.
        var font = Font;

        // Without a font the label keeps its current one, while colour and size are still applied.
        if (font is not null)
        {
            label.font = font;
        }

        // A null argument means the shared default: Apply(label) gives Text at FontSize (18 unless
        // changed), and Apply(label, size: 24) gives Text at 24.
        label.color = color ?? Text;
        label.fontSize = size ?? FontSize;

        // Returns the same label so calls can be chained.
        return label;
    }
}
