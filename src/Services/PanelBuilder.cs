/*
 * Collects a panel description through chained calls and turns it into a live overlay panel. Each
 * Row, Text or Button call queues a step that, at Build, creates its child under the panel root
 * and may add a refresher. Build creates the root on the overlay canvas, sizes and anchors it,
 * adds a background, a vertical layout and an optional title, then runs the steps in call order.
 * The returned SwarmPanel pulls row values from their delegates on each Refresh while visible.
 */
using SwarmKit.Services;
using SwarmKit.UI.Models;
using Il2CppTMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SwarmKit.UI.Services;

/// <summary>Fluent panel assembly on top of <see cref="UiBuilder"/>: rows read
/// their values at every refresh, no manual wiring.</summary>
public sealed class PanelBuilder
{
    private readonly string _name;
    /// <summary>
    /// Steps run only at Build, each given the panel root and the shared refresher list; since the
    /// list is never cleared, a second Build creates another, separate panel from the same steps.
    /// </summary>
    private readonly List<Action<Transform, List<Func<bool>>>> _rows = [];
    private string? _title;
    private PanelAnchor _anchor = PanelAnchor.TopRight;
    /// <summary>
    /// The defaults give a 320 by 180 panel 16 units in from the top-right corner; the negative
    /// offset moves it left and down from that corner.
    /// </summary>
    private Vector2 _size = new(320f, 180f);
    private Vector2 _offset = new(-16f, -16f);

    internal PanelBuilder(string name)
    {
        _name = name;
    }

    public PanelBuilder Title(string title)
    {
        _title = title;
        return this;
    }

    public PanelBuilder Anchor(PanelAnchor anchor)
    {
        _anchor = anchor;
        return this;
    }

    public PanelBuilder Size(float width, float height)
    {
        _size = new Vector2(width, height);
        return this;
    }

    public PanelBuilder Offset(float x, float y)
    {
        _offset = new Vector2(x, y);
        return this;
    }

    /// <summary>A label/value row, refreshed with every <see cref="SwarmPanel.Refresh"/>.
    /// The value is re-read each time; the text is updated only on change.</summary>
    public PanelBuilder Row(string label, Func<string?> value)
    {
        _rows.Add((parent, refreshers) =>
        {
            var row = UiBuilder.CreateChild(parent, $"Row.{label}");
            // The zero width is overridden by the layout, which controls child width, while the
            // height stays because the layout does not control child height.
            row.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, GameStyle.RowHeight);

            var labelText = UiBuilder.AddLabel(row.transform, "Label", label,
                color: GameStyle.TextMuted, alignment: TextAlignmentOptions.MidlineLeft);
            // The label fills the left half of the row and the value the right half, each at the
            // full row height.
            Stretch(labelText.rectTransform, 0f, 0.5f);

            var display = UiBuilder.AddLabel(row.transform, "Value", "—",
                color: GameStyle.Text, alignment: TextAlignmentOptions.MidlineRight);
            Stretch(display.rectTransform, 0.5f, 1f);

            // Because last starts as null and a throwing delegate also yields null, a value that
            // is null or fails on the first refresh writes nothing, so the display starts on the
            // dash that stands for a missing value.
            string? last = null;
            refreshers.Add(() =>
            {
                var current = SafeInvoke(value);
                if (current != last)
                {
                    last = current;
                    display.text = current ?? "—";
                }

                return true;
            });
        });
        return this;
    }

    /// <summary>A static line (notes, instructions).</summary>
    public PanelBuilder Text(string text)
    {
        _rows.Add((parent, _) =>
        {
            var label = UiBuilder.AddLabel(parent, "Text", text,
                color: GameStyle.Text, alignment: TextAlignmentOptions.MidlineLeft);
            label.rectTransform.sizeDelta = new Vector2(0f, GameStyle.RowHeight);
        });
        return this;
    }

    /// <summary>A game-styled button row.</summary>
    public PanelBuilder Button(string text, Action onClick)
    {
        _rows.Add((parent, _) =>
        {
            var button = UiControls.Button(parent, text, onClick);
            button.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, GameStyle.RowHeight + 4f);
        });
        return this;
    }

    public SwarmPanel Build()
    {
        var go = UiBuilder.CreateChild(UiBuilder.Canvas.transform, _name);
        var rect = go.GetComponent<RectTransform>();
        rect.sizeDelta = _size;
        ApplyAnchor(rect, _anchor, _offset);

        var bg = UiBuilder.AddBackground(go, GameStyle.PanelBackground);
        // When the skin call leaves a sprite on the image, the tint is reset to white so the
        // sprite keeps its own colours rather than being multiplied by the background colour.
        if (UiSkin.Apply(bg, UiSkin.Window).sprite is not null) bg.color = Color.white;

        var layout = go.AddComponent<VerticalLayoutGroup>();
        // Padding is truncated to whole units because RectOffset takes integers.
        layout.padding = new RectOffset((int)GameStyle.Padding, (int)GameStyle.Padding,
            (int)GameStyle.Padding, (int)GameStyle.Padding);
        layout.spacing = 4f;
        layout.childControlWidth = true;
        layout.childControlHeight = false;
        layout.childForceExpandWidth = true;
        layout.childForceExpandHeight = false;

        if (_title != null)
        {
            var title = UiBuilder.AddLabel(go.transform, "Title", _title,
                color: GameStyle.Accent, size: GameStyle.FontSize + 2f, alignment: TextAlignmentOptions.MidlineLeft);
            title.fontStyle = FontStyles.Bold;
            title.rectTransform.sizeDelta = new Vector2(0f, GameStyle.RowHeight);
        }

        var refreshers = new List<Func<bool>>();
        foreach (var row in _rows)
            row(go.transform, refreshers);

        return new SwarmPanel(go, refreshers);
    }

    private static void ApplyAnchor(RectTransform rect, PanelAnchor anchor, Vector2 offset)
    {
        // Anchors and pivot sit on the same corner, so the offset runs from that corner of the
        // canvas to the same corner of the panel; any other anchor value centres the panel.
        var (min, max, pivot) = anchor switch
        {
            PanelAnchor.TopLeft => (new Vector2(0f, 1f), new Vector2(0f, 1f), new Vector2(0f, 1f)),
            PanelAnchor.TopRight => (new Vector2(1f, 1f), new Vector2(1f, 1f), new Vector2(1f, 1f)),
            PanelAnchor.BottomLeft => (new Vector2(0f, 0f), new Vector2(0f, 0f), new Vector2(0f, 0f)),
            PanelAnchor.BottomRight => (new Vector2(1f, 0f), new Vector2(1f, 0f), new Vector2(1f, 0f)),
            _ => (new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f)),
        };
        rect.anchorMin = min;
        rect.anchorMax = max;
        rect.pivot = pivot;
        rect.anchoredPosition = offset;
    }

    private static void Stretch(RectTransform rect, float anchorMinX, float anchorMaxX)
    {
        rect.anchorMin = new Vector2(anchorMinX, 0f);
        rect.anchorMax = new Vector2(anchorMaxX, 1f);
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
    }

    /// <summary>
    /// A throwing delegate is logged at debug level and treated like a null value.
    /// </summary>
    private static string? SafeInvoke(Func<string?> value)
    {
        try
        {
            return value();
        }
        catch (Exception ex)
        {
            SwarmKitLog.Debug($"Row value unavailable: {ex.Message}");
            return null;
        }
    }
}

/// <summary>A panel built by <see cref="PanelBuilder"/>. Disposing it destroys
/// its GameObject.</summary>
public sealed class SwarmPanel : IDisposable
{
    private readonly List<Func<bool>> _refreshers;

    internal SwarmPanel(GameObject root, List<Func<bool>> refreshers)
    {
        Root = root;
        _refreshers = refreshers;
    }

    public GameObject Root { get; }

    /// <summary>
    /// Reads only the root's own active flag, so the panel reports visible even while a parent is
    /// inactive.
    /// </summary>
    public bool IsVisible
    {
        get => Root != null && Root.activeSelf;
        set
        {
            if (Root != null) Root.SetActive(value);
        }
    }

    /// <summary>Re-reads each row; does nothing while the panel is hidden.</summary>
    public void Refresh()
    {
        if (!IsVisible) return;
        foreach (var refresh in _refreshers)
        {
            // Each refresher runs in its own try, so one failing row does not stop the rows after
            // it; the returned bool is ignored.
            try
            {
                refresh();
            }
            catch (Exception ex)
            {
                SwarmKitLog.Debug($"Refresh: {ex.Message}");
            }
        }
    }

    public void Dispose()
    {
        Root.SafeDestroy();
    }
}
