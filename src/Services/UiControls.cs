/*
 * Builds the styled controls of mod settings windows as GameObject trees under a given parent.
 * Each public method creates its children and places them either by hand with anchors and offsets,
 * or by `LayoutElement` sizes that an enclosing `VerticalLayoutGroup` reads. It then wires
 * UnityEvent listeners and returns either the element or a refresh closure over the created
 * components. The owning window must call those refresh closures whenever the bound value changes;
 * the close corner's closure must run every frame. Click and slider handlers are wrapped so that
 * an exception is logged instead of leaving the listener, and display getters in refresh paths go
 * through `SafeDisplay` and `SafeGet`, which put a placeholder in place of a failure.
 */
using System;
using System.Linq;
using Il2CppTMPro;
using SwarmKit.Services;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace SwarmKit.UI.Services;

/// <summary>
/// Custom-styled controls for mod windows, built on the shared UI primitives:
/// <see cref="UiBuilder.CreateChild" /> + <c>AddBackground</c> +
/// <c>AddComponent&lt;LayoutElement&gt;()</c> for every element, so completed rows
/// line up inside a <c>VerticalLayoutGroup</c>.
/// </summary>
/// <remarks>
/// Buttons are dressed through <see cref="UiSkin" />; when no art is available they
/// keep the plain tinted-block look.
/// Several controls (selector, slider, toggle) place their children by hand
/// (anchors/offsets) rather than relying on <c>HorizontalLayoutGroup</c>.
/// </remarks>
public static class UiControls
{
    /// <summary>The shared width of the right-hand control column.</summary>
    public const float ControlWidth = 280f;

    /// <summary>The height of a control within its row.</summary>
    public const float ControlHeight = 28f;

    /// <summary>
    /// The fixed width reserved for the vertical scrollbar of
    /// <see cref="ScrollView" />.
    /// </summary>
    public const float ScrollbarWidth = 14f;

    /// <summary>Builds a row container (a <see cref="GameObject" />) laid out horizontally.</summary>
    /// <remarks>
    /// Children are placed manually (their own anchors/pivots/offsets). The row keeps a
    /// <c>LayoutElement</c> so the enclosing <c>VerticalLayoutGroup</c> sizes it.
    /// </remarks>
    public static GameObject Row(Transform parent, string name, float? height = null)
    {
        // Min and preferred height get the same value, so the layout group keeps the row at
        // exactly that height; a null height means `GameStyle.RowHeight`. `flexibleWidth` 1 lets
        // the row take the full width of the column.
        var row = parent.CreateChild(name);
        var layout = row.AddComponent<LayoutElement>();
        layout.minHeight = height ?? GameStyle.RowHeight;
        layout.preferredHeight = height ?? GameStyle.RowHeight;
        layout.flexibleWidth = 1f;
        return row;
    }

    /// <summary>
    /// Adds a section heading: the label at the row's left, followed by a
    /// thin line rule.
    /// </summary>
    public static GameObject SectionHeader(
        Transform parent,
        string text,
        Color color,
        Color lineColor,
        float? size = null,
        FontStyles style = FontStyles.Normal)
    {
        // A heading row is 8 units taller than a plain row, and its object name is "Header." plus
        // the heading text.
        var row = Row(parent, "Header." + text, GameStyle.RowHeight + 8f);

        // The label and the line share the row: the label hugs the left edge.
        var label = row.transform.AddLabel("Label", text, color, size);
        label.fontStyle = style;

        // A label that reports no preferred width falls back to a character estimate.
        var width = label.preferredWidth;

        // Fallback estimate of 0.55 font-size per character: "Audio" at size 20 gives 5 × 20 ×
        // 0.55 = 55.
        if (width < 1f)
        {
            width = text.Length * (size ?? GameStyle.FontSize) * 0.55f;
        }

        var labelRect = label.rectTransform;

        // The label is anchored to the left edge and spans the row's full height, starting 4 units
        // in, with a width of the measured text plus 4 units of padding.
        labelRect.anchorMin = new Vector2(0f, 0f);
        labelRect.anchorMax = new Vector2(0f, 1f);
        labelRect.pivot = new Vector2(0f, 0.5f);
        labelRect.offsetMin = new Vector2(4f, 0f);
        labelRect.offsetMax = new Vector2(4f + width + 4f, 0f);

        var line = row.transform.CreateChild("Line");
        line.AddBackground(lineColor);

        var rect = line.GetComponent<RectTransform>();

        // Start past the label and run to just short of the right edge.
        rect.anchorMin = new Vector2(0f, 0.5f);
        rect.anchorMax = new Vector2(1f, 0.5f);
        // The rule is 1 unit thick (±0.5 around the row's middle). It starts at 4 + width +
        // `ScrollbarWidth`, so for width 55 the label ends at x 63 and the rule starts at x 73.
        // The rule stops 4 units short of the right edge.
        rect.offsetMin = new Vector2(4f + width + ScrollbarWidth, -0.5f);
        rect.offsetMax = new Vector2(-4f, 0.5f);

        return row;
    }

    /// <summary>
    /// Adds a thin horizontal divider.
    /// </summary>
    public static GameObject Separator(Transform parent)
    {
        var line = parent.CreateChild("Separator");

        // White at 8% alpha, laid out as a fixed 1-unit-high element.
        line.AddBackground(new Color(1f, 1f, 1f, 0.08f));

        var layout = line.AddComponent<LayoutElement>();

        layout.minHeight = 1f;
        layout.preferredHeight = 1f;

        return line;
    }

    /// <summary>
    /// Adds a button with a tinted background and a centered label.
    /// </summary>
    /// <param name="text">The initial label text.</param>
    /// <param name="onClick">Invoked when the button is pressed.</param>
    /// <param name="height">The preferred row height (<see cref="GameStyle.RowHeight" /> + 4 when <c>null</c>).</param>
    /// <param name="selected">Whether the button starts in the accent color (a "selected" state).</param>
    public static Button Button(
        Transform parent,
        string text,
        Action onClick,
        float? height = null,
        bool selected = false,
        TextAlignmentOptions? alignment = null)
    {
        // Ordinary buttons use the non-small path, so they are dressed by `UiSkin.DressButton` at
        // their row height.
        return MakeButton(parent, text, onClick, height, selected, alignment, false);
    }

    /// <summary>The shared implementation of the two button flavors.</summary>
    /// <remarks>
    /// Ordinary buttons are dressed at their preferred height via
    /// <see cref="UiSkin.DressButton" />; <paramref name="small" /> buttons (the close
    /// corner and the selector's arrows) via <see cref="UiSkin.DressSmall" />.
    /// </remarks>
    private static Button MakeButton(
        Transform parent,
        string text,
        Action onClick,
        float? height,
        bool selected,
        TextAlignmentOptions? alignment,
        bool small)
    {
        var root = parent.CreateChild("Button." + text);
        var layout = root.AddComponent<LayoutElement>();

        // Without an explicit height the button is `RowHeight` + 4 tall, fixed through equal min
        // and preferred heights.
        layout.minHeight = height ?? (GameStyle.RowHeight + 4f);
        layout.preferredHeight = height ?? (GameStyle.RowHeight + 4f);
        layout.flexibleWidth = 1f;

        // This tinted background becomes the button's target graphic, so the hover and press tints
        // below multiply its color. Selected buttons start in `Accent`.
        var fallback = root.AddBackground(
            selected ? GameStyle.Accent : GameStyle.Button);

        if (small)
        {
            // Small buttons are dressed without a height; the 1.3/0.8 tints still apply to
            // whatever color remains on the graphic.
            UiSkin.DressSmall(fallback);
        }
        else
        {
            // Dress at the requested height; without art the tinted color stays.
            UiSkin.DressButton(fallback, layout.preferredHeight);
        }

        var button = root.AddComponent<Button>();

        button.targetGraphic = fallback;

        var colors = button.colors;

        // `ColorBlock` tints multiply the graphic's color: white keeps it as is, 1.3 brightens it
        // on hover and 0.8 darkens it on press. `ColorBlock` is a struct, so the modified copy
        // must be assigned back to `button.colors`.
        colors.normalColor = Color.white;
        colors.highlightedColor = new Color(1.3f, 1.3f, 1.3f, 1f);
        colors.pressedColor = new Color(0.8f, 0.8f, 0.8f, 1f);
        button.colors = colors;

        // On a selected (accent) button the text uses `PanelBackground` so it contrasts with the
        // accent fill; otherwise it uses `Text`.
        var label = root.transform.AddLabel(
            "Label",
            text,
            selected ? GameStyle.PanelBackground : GameStyle.Text,
            null,
            alignment ?? TextAlignmentOptions.Center);

        // The label fills the button except for an 8-unit margin on each side.
        label.rectTransform.Stretch(8f);

        // A dressed button carries a sprite; the label sits inside its frame.
        if (!small && fallback.sprite != null)
        {
            // Only non-small buttons that ended up with a sprite get this adjustment. The sides
            // keep 8 units, the bottom edge drops 1 unit and the top edge drops 2, nudging the
            // text slightly lower inside the framed art.
            label.rectTransform.offsetMin = new Vector2(8f, -1f);
            label.rectTransform.offsetMax = new Vector2(-8f, -2f);
        }

        // The managed `Action` is converted explicitly to `UnityAction` before being registered.
        // Any exception from `onClick` is logged together with the button's text instead of
        // propagating out of the listener.
        button.onClick.AddListener((UnityEngine.Events.UnityAction)new Action(() =>
        {
            try
            {
                onClick();
            }
            catch (Exception exception)
            {
                SwarmKitLog.Error("Click on '" + text + "'", exception);
            }
        }));

        return button;
    }

    /// <summary>
    /// Adds the window's close corner: a small button stripped to a transparent
    /// background, showing the <see cref="UiSkin.Close" /> art as its icon.
    /// </summary>
    /// <remarks>
    /// The icon scales to 1.25 while hovered and to 0.9 while pressed. Returns the
    /// button and the callback to run every frame to update that scale.
    /// </remarks>
    /// <param name="parent">The canvas the corner lives in.</param>
    /// <param name="onClick">The close action.</param>
    public static (Button button, Action refresh) CloseButton(Transform parent, Action onClick)
    {
        // Built as a small button named "Button.Close", so it is dressed through
        // `UiSkin.DressSmall` and gets the usual click logging.
        var button = MakeButton(parent, "Close", onClick, null, false, null, true);

        // The graphic returned by `UiSkin.Strip` is made fully transparent, leaving the icon child
        // as the only visible art.
        UiSkin.Strip(button).color = Color.clear;

        var iconObject = button.transform.CreateChild("Icon");

        iconObject.GetComponent<RectTransform>().Stretch(0f);
        // The icon fills the button and has `raycastTarget` off, so pointer events go to the
        // button rather than the icon.
        UiSkin.Apply(iconObject.AddBackground(Color.white), UiSkin.Close).raycastTarget = false;

        var rect = button.GetComponent<RectTransform>();

        return (button, refresh: () =>
        {
            // Unity's overloaded `==` treats a destroyed object as null, so calling refresh after
            // the window is torn down does nothing.
            if (iconObject == null)
            {
                return;
            }

            // Hover is tested against the live mouse position with a null camera, which is the
            // form used for a screen-space overlay canvas.
            var hover = RectTransformUtility.RectangleContainsScreenPoint(
                rect,
                Input.mousePosition,
                null);

            var down = hover && Input.GetMouseButton(0);
            // Press takes precedence over hover: pressed gives 0.9, hovered only gives 1.25,
            // otherwise 1. Only x and y are scaled.
            var scale = down ? 0.9f : hover ? 1.25f : 1f;

            iconObject.transform.localScale = new Vector3(scale, scale, 1f);
        });
    }

    /// <summary>
    /// Adds a left-aligned label on the left portion of a new row sharing its height with
    /// a control on the right. The control takes <paramref name="controlWidth" /> on the
    /// right side; the label fills the remaining width.
    /// </summary>
    /// <returns>The row, the control's parent container, and the label (for updates).</returns>
    public static (GameObject row, Transform controlParent, TextMeshProUGUI label) LabeledRow(
        Transform parent,
        string label,
        string? tooltip = null,
        float controlWidth = ControlWidth)
    {
        // A row with a tooltip is 18 units taller (`RowHeight` + 24 instead of + 6) to make room
        // for the description line under the label.
        var row = Row(
            parent,
            "Row." + label,
            string.IsNullOrWhiteSpace(tooltip) ? GameStyle.RowHeight + 6f : GameStyle.RowHeight + 24f);

        var text = row.transform.AddLabel("Label", label, GameStyle.Text);
        var rect = text.rectTransform;

        // The label spans the row but stops `controlWidth` + 8 from the right edge. That is the
        // control's 4-unit inset plus a 4-unit gap, so with the default 280 the label ends 288
        // units from the right.
        rect.anchorMin = new Vector2(0f, 0f);
        rect.anchorMax = new Vector2(1f, 1f);
        rect.offsetMin = new Vector2(4f, 0f);

        // Reserve a small gap before the control column.
        rect.offsetMax = new Vector2(-controlWidth - 8f, 0f);

        if (!string.IsNullOrWhiteSpace(tooltip))
        {
            // The description is cut to 110 characters, drawn muted at 4 points smaller, and fills
            // the bottom 45% of the row in the same column as the label.
            var description = row.transform.AddLabel("Description", Shorten(tooltip), GameStyle.TextMuted, GameStyle.FontSize - 4f);
            var descRect = description.rectTransform;

            descRect.anchorMin = new Vector2(0f, 0f);
            descRect.anchorMax = new Vector2(1f, 0.45f);
            descRect.offsetMin = new Vector2(4f, 0f);
            descRect.offsetMax = new Vector2(-controlWidth - 8f, 0f);

            // With a description present, the label is confined to the top 55% of the row.
            rect.anchorMin = new Vector2(0f, 0.45f);
        }

        // The control container is a fixed `controlWidth` × `ControlHeight` box (280 × 28 by
        // default), pinned 4 units from the right edge. It is vertically centered whether or not
        // there is a description.
        var control = row.transform.CreateChild("Control").GetComponent<RectTransform>();

        control.anchorMin = new Vector2(1f, 0.5f);
        control.anchorMax = new Vector2(1f, 0.5f);
        control.pivot = new Vector2(1f, 0.5f);
        control.sizeDelta = new Vector2(controlWidth, ControlHeight);
        control.anchoredPosition = new Vector2(-4f, 0f);

        return (row, control, text);
    }

    /// <summary>
    /// Adds a custom selector: a left button, a value label, and a right
    /// button, for cycling between a closed set of values.
    /// </summary>
    /// <param name="parent">The container to fill.</param>
    /// <param name="display">Returns the current value's text.</param>
    /// <param name="previous">Invoked when the previous (left) button is pressed.</param>
    /// <param name="next">Invoked when the next (right) button is pressed.</param>
    /// <param name="leftText">The left button's symbol.</param>
    /// <param name="rightText">The right button's symbol.</param>
    /// <returns>A callback to update the value label.</returns>
    public static Action Selector(
        Transform parent,
        Func<string> display,
        Action previous,
        Action next,
        string leftText = "<",
        string rightText = ">")
    {
        // Both arrows are small buttons. The layout below assumes `parent` is a fixed-size box
        // such as `LabeledRow`'s control container.
        var leftButton = MakeButton(parent, leftText, previous, null, false, TextAlignmentOptions.Center, small: true);

        var valueLabel = parent.AddLabel("Value", display(), GameStyle.Accent, null, TextAlignmentOptions.Center);

        var rightButton = MakeButton(parent, rightText, next, null, false, TextAlignmentOptions.Center, small: true);

        // In a 280-wide container the left arrow covers x 0–34, the value label stretches from 38
        // to 38 units short of the right edge (38–242), and the right arrow covers 246–280.
        leftButton.GetComponent<RectTransform>().Place(0f, 34f);
        valueLabel.rectTransform.Place(38f, -38f, true);
        rightButton.GetComponent<RectTransform>().PlaceRight(34f);

        // The arrows carry `LayoutElement`s from `MakeButton`. Marking them `ignoreLayout` stops
        // any layout group on the parent from overriding the hand placement.
        foreach (var element in new[]
        {
            leftButton.GetComponent<LayoutElement>(),
            rightButton.GetComponent<LayoutElement>()
        })
        {
            if (element != null)
            {
                element.ignoreLayout = true;
            }
        }

        // The returned refresh reads the value through `SafeDisplay`, so a null value shows "—"
        // and a throwing getter shows "?".
        return () => valueLabel.text = SafeDisplay(display);
    }

    /// <summary>
    /// Adds a custom slider (straight back/fill/handle lines) bound to a getter and
    /// setter, plus a readout label on its right.
    /// </summary>
    /// <param name="parent">The container to fill.</param>
    /// <param name="min">The minimum of the range.</param>
    /// <param name="max">The maximum of the range.</param>
    /// <param name="wholeNumbers">Whether to snap to integers.</param>
    /// <param name="get">Returns the current value.</param>
    /// <param name="set">Invoked with the new value when the slider moves.</param>
    /// <param name="display">Returns the current value's text.</param>
    /// <param name="labelWidth">The width reserved for the value label, to the slider's right.</param>
    /// <returns>A callback to update the slider and the value label from the current getter.</returns>
    public static Action Slider(
        Transform parent,
        float min,
        float max,
        bool wholeNumbers,
        Func<float> get,
        Action<float> set,
        Func<string> display,
        float labelWidth = 76f)
    {
        // The whole strip is pickable: the back/fill/handle lines span it and the
        // handle is its own graphic.
        var strip = parent.CreateChild("Slider");

        // The strip carries a fully transparent background. Placed in stretch mode, it ends
        // `labelWidth` + 8 units before the right edge (84 by default), leaving room for the
        // readout.
        strip.AddBackground(new Color(0f, 0f, 0f, 0f));
        strip.GetComponent<RectTransform>().Place(0f, -(labelWidth + 8f), true);

        var (fill, handle, handleGraphic) = BuildSliderParts(strip);

        var slider = strip.AddComponent<Slider>();

        // `Slider` resizes the fill and moves the handle by rewriting their anchors from the
        // current value, so these rects must be the ones built by `BuildSliderParts`.
        slider.fillRect = fill;
        slider.handleRect = handle;
        slider.targetGraphic = handleGraphic;
        slider.direction = UnityEngine.UI.Slider.Direction.LeftToRight;
        slider.minValue = min;
        slider.maxValue = max;
        slider.wholeNumbers = wholeNumbers;
        // Range and snapping are set before the initial value, so that value is clamped and
        // rounded against the final range. Setting it without notify keeps construction from
        // calling `set`.
        slider.SetValueWithoutNotify(get());

        var navigation = slider.navigation;

        // Navigation is off so keyboard or gamepad focus never lands on the slider. `Navigation`
        // is a struct, so the copy is assigned back.
        navigation.mode = Navigation.Mode.None;
        slider.navigation = navigation;

        var label = parent.AddLabel("Value", display(), GameStyle.Accent, null, TextAlignmentOptions.MidlineRight);

        // The readout takes the reserved `labelWidth` flush against the right edge, right-aligned.
        label.rectTransform.PlaceRight(labelWidth);

        // Each move passes the value to `set`; an exception is logged instead of propagating out
        // of the listener.
        slider.onValueChanged.AddListener
            ((UnityEngine.Events.UnityAction<float>)new Action<float>(value =>
            {
                try
                {
                    set(value);
                }
                catch (Exception exception)
                {
                    SwarmKitLog.Error("Moving a slider", exception);
                }
            }));

        return () =>
        {
            // The getter's value is pushed without notify, so refreshing never echoes the value
            // back into `set`.
            slider.SetValueWithoutNotify(get());
            label.text = SafeDisplay(display);
        };
    }

    /// <summary>
    /// Builds the slider's line set into its parent: a faint back line, an accent
    /// fill inset from the edges, and a text-colored handle.
    /// The handle graphic is the one to pass to the Slider component as its target graphic.
    /// </summary>
    private static (RectTransform fill, RectTransform handle, Image handleGraphic) BuildSliderParts(
        GameObject root)
    {
        // The faint back line spans the strip's full width within the band.
        var back = root.transform.CreateChild("Background");

        Band(back.GetComponent<RectTransform>(), 0f, 0f);
        back.AddBackground(new Color(1f, 1f, 1f, 0.14f));

        var area = root.transform.CreateChild("Fill Area");

        // The fill area is inset 5 units from the left and ends 15 units short of the right edge.
        Band(area.GetComponent<RectTransform>(), 5f, -15f);

        var fillObject = area.transform.CreateChild("Fill");
        var fill = fillObject.GetComponent<RectTransform>();

        // The fill's 10 units of width are added on top of the span that `Slider` anchors to the
        // current value.
        fill.sizeDelta = new Vector2(10f, 0f);
        fillObject.AddBackground(GameStyle.Accent);

        var slide = root.transform.CreateChild("Handle Slide Area");
        var slideRect = slide.GetComponent<RectTransform>();

        slideRect.anchorMin = Vector2.zero;
        slideRect.anchorMax = Vector2.one;
        // The handle travels inside a region inset 10 units on each side, so the 16-wide handle
        // stays within the strip at both ends of the range.
        slideRect.offsetMin = new Vector2(10f, 0f);
        slideRect.offsetMax = new Vector2(-10f, 0f);

        var handleObject = slide.transform.CreateChild("Handle");
        var handle = handleObject.GetComponent<RectTransform>();

        handle.sizeDelta = new Vector2(16f, 0f);

        // This `Image` is returned so that `Slider` uses it as the graphic it tints.
        var graphic = handleObject.AddBackground(GameStyle.Text);

        return (fill, handle, graphic);
    }

    /// <summary>Anchors a thin, vertically centered strip between horizontally inset edges.</summary>
    private static void Band(RectTransform rect, float left, float right)
    {
        // The band covers the middle 16% of the parent's height (42% to 58%). `right` is applied
        // as `offsetMax.x`, so negative values inset from the right edge.
        rect.anchorMin = new Vector2(0f, 0.42f);
        rect.anchorMax = new Vector2(1f, 0.58f);
        rect.offsetMin = new Vector2(left, 0f);
        rect.offsetMax = new Vector2(right, 0f);
    }

    /// <summary>
    /// Adds a toggle button that shows <paramref name="onText" />/<paramref name="offText" /> and flips
    /// its background color according to a getter.
    /// </summary>
    /// <returns>A callback to re-read the value into the label.</returns>
    public static Action Toggle(
        Transform parent,
        Func<bool> get,
        Action<bool> set,
        string onText = "On",
        string offText = "Off")
    {
        // `label` and `background` start null and are filled in after the button exists. `Refresh`
        // captures these variables, not their initial values, and skips whichever is still null.
        TextMeshProUGUI? label = null;
        Image? background = null;

        void Refresh()
        {
            // A getter that throws reads as off.
            var value = SafeGet(get);

            if (label != null)
            {
                label.text = value ? onText : offText;
                label.color = value ? GameStyle.Text : GameStyle.TextMuted;
            }

            if (background != null)
            {
                // Off state uses the `ButtonOff` tint and muted text; on state uses `Button` and
                // normal text.
                background.color = value ? GameStyle.Button : GameStyle.ButtonOff;
            }
        }

        // A click flips the value with `set(!get())` but does not refresh the label itself; the
        // owner calls the returned callback once the value has changed. Exceptions here are logged
        // by `MakeButton`'s wrapper.
        var button = Button(parent, "", () => set(!get()));

        // This finds the "Label" text that `MakeButton` created.
        label = button.GetComponentInChildren<TextMeshProUGUI>();
        // `TryCast` is Il2CppInterop's checked cast; the result is null if the target graphic is
        // not an `Image`.
        background = button.targetGraphic?.TryCast<Image>();

        // The button fills its container: leave it out of the layout.
        var layout = button.GetComponent<LayoutElement>();

        if (layout != null)
        {
            layout.ignoreLayout = true;
        }

        // The button fills the whole control container.
        button.GetComponent<RectTransform>().Stretch(0f);

        // The button was created with empty text, so the first `Refresh` is what shows On or Off.
        Refresh();

        return Refresh;
    }

    /// <summary>
    /// Adds a capture-a-key field as a button that reads its value from
    /// <paramref name="display" />, shows <paramref name="prompt" /> while capturing, and
    /// invokes <paramref name="onBeginCapture" /> when clicked.
    /// </summary>
    /// <returns>
    /// A callback to refresh the label after a capture ends, plus the capturing
    /// getter.
    /// </returns>
    public static (Action refresh, Func<bool> isCapturing) KeyBinder(
        Transform parent,
        Func<string> display,
        Action onBeginCapture,
        Func<bool> isCapturing,
        string prompt = "Press a key…  (Esc: cancel)")
    {
        // The label starts from `display()`, and clicking only calls `onBeginCapture`. The prompt
        // appears only once the owner calls refresh while `isCapturing` returns true.
        var button = Button(parent, display(), onBeginCapture);

        var label = button.GetComponentInChildren<TextMeshProUGUI>();

        // The button fills its container: leave it out of the layout.
        var layout = button.GetComponent<LayoutElement>();

        if (layout != null)
        {
            layout.ignoreLayout = true;
        }

        button.GetComponent<RectTransform>().Stretch(0f);

        void Refresh()
        {
            if (label == null)
            {
                return;
            }

            // The capturing state lives with the caller. While it is true the label shows `prompt`
            // in accent; afterwards it shows `display()`, through `SafeDisplay`, in normal text.
            var capturing = isCapturing();

            label.text = capturing ? prompt : SafeDisplay(display);
            label.color = capturing ? GameStyle.Accent : GameStyle.Text;
        }

        Refresh();

        // The same `isCapturing` delegate that was passed in is handed back unchanged alongside
        // the refresh.
        return (refresh: Refresh, isCapturing);
    }

    /// <summary>
    /// Adds a vertical scroll area: a clipped viewport hosting a growing content
    /// container, scrolled by the wheel and by an auto-hiding scrollbar
    /// next to it.
    /// </summary>
    /// <returns>
    /// The content container — fill it (it keeps its own
    /// <c>VerticalLayoutGroup</c> and a <c>ContentSizeFitter</c> growing it to
    /// the content's preferred height).
    /// </returns>
    public static Transform ScrollView(Transform parent, string name)
    {
        var root = parent.CreateChild(name);

        root.GetComponent<RectTransform>().Stretch();

        var scroll = root.AddComponent<ScrollRect>();

        // Vertical-only scrolling, clamped at both ends, moving 24 units per wheel step.
        scroll.horizontal = false;
        scroll.vertical = true;
        scroll.movementType = ScrollRect.MovementType.Clamped;
        scroll.scrollSensitivity = 24f;

        // Viewport: the clipping window, masked off the content overflow.
        var viewport = root.transform.CreateChild("Viewport");
        var viewportRect = viewport.GetComponent<RectTransform>();

        viewportRect.Stretch();
        // `RectMask2D` clips the content to the viewport's rectangle. The clear background gives
        // the viewport a fully transparent graphic across its whole area, as the slider strip has.
        viewport.AddComponent<RectMask2D>();
        viewport.AddBackground(Color.clear);

        // Content: grows to its children's preferred height.
        var content = CreateScrollContent(viewport.transform);

        // `ScrollRect` scrolls `content` inside `viewport`, so both must be assigned before the
        // scroll area is used.
        scroll.viewport = viewportRect;
        scroll.content = content;

        // Vertical scrollbar, shown only when the content overflows.
        AttachScrollbar(scroll, root.transform);

        return content;
    }

    /// <summary>
    /// Adds a viewport-clipped content container (see <see cref="ScrollView" />).
    /// </summary>
    /// <remarks>
    /// A <c>VerticalLayoutGroup</c> packing children from the top, with a
    /// <c>ContentSizeFitter</c> sizing the content to its preferred height.
    /// </remarks>
    private static RectTransform CreateScrollContent(Transform viewport)
    {
        var contentObject = viewport.CreateChild("Content");
        var rect = contentObject.GetComponent<RectTransform>();

        // Anchored to the top and stretched across the width, with a top pivot, so a growing
        // height extends downward from the top of the viewport.
        rect.anchorMin = new Vector2(0f, 1f);
        rect.anchorMax = new Vector2(1f, 1f);
        rect.pivot = new Vector2(0.5f, 1f);
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;

        var layout = contentObject.AddComponent<VerticalLayoutGroup>();

        layout.spacing = 4f;
        // Widths are controlled and force-expanded to the column; heights come from each child's
        // preferred height (such as `Row`'s `LayoutElement`) without expanding.
        layout.childControlWidth = true;
        layout.childControlHeight = true;
        layout.childForceExpandWidth = true;
        layout.childForceExpandHeight = false;
        layout.padding = new RectOffset(4, 4, 4, 4);

        var fitter = contentObject.AddComponent<ContentSizeFitter>();

        // Height follows the group's preferred height: three 30-unit rows give 3 × 30 + 2 × 4
        // spacing + 8 padding = 106.
        fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

        return rect;
    }

    /// <summary>Adds a vertical scrollbar along the right edge of a scroll area's root.</summary>
    private static Scrollbar AttachScrollbar(ScrollRect scroll, Transform root)
    {
        var barObject = root.CreateChild("Scrollbar");
        var bar = barObject.GetComponent<RectTransform>();

        // Pinned to the root's right edge at full height and `ScrollbarWidth` (14) wide.
        bar.anchorMin = new Vector2(1f, 0f);
        bar.anchorMax = Vector2.one;
        bar.pivot = new Vector2(1f, 0.5f);
        bar.sizeDelta = new Vector2(ScrollbarWidth, 0f);

        var track = barObject.AddBackground(new Color(1f, 1f, 1f, 0.14f));

        var area = barObject.transform.CreateChild("Sliding Area")
            .GetComponent<RectTransform>();

        area.Stretch();

        var handleObject = area.CreateChild("Handle");
        var handle = handleObject.GetComponent<RectTransform>();

        // `Scrollbar` sets the handle's anchors from its value and size, so zero offsets make the
        // handle fill exactly that span.
        handle.offsetMin = Vector2.zero;
        handle.offsetMax = Vector2.zero;

        var handleGraphic = handleObject.AddBackground(GameStyle.Accent);

        var scrollbar = barObject.AddComponent<Scrollbar>();

        scrollbar.handleRect = handle;
        scrollbar.targetGraphic = handleGraphic;
        // Bottom-to-top matches `ScrollRect`'s vertical position, where 1 is the top.
        scrollbar.direction = Scrollbar.Direction.BottomToTop;

        var navigation = scrollbar.navigation;

        navigation.mode = Navigation.Mode.None;
        scrollbar.navigation = navigation;

        // Skinning happens after track, handle and scrollbar are wired, so `UiSkin.DressScrollbar`
        // receives the finished parts.
        UiSkin.DressScrollbar(track, handleGraphic, scrollbar);

        scroll.verticalScrollbar = scrollbar;
        // The bar hides when the content fits and the viewport then takes its space. When the bar
        // is shown, the viewport gives up the bar's width plus 6 units of spacing.
        scroll.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
        scroll.verticalScrollbarSpacing = 6f;

        return scrollbar;
    }

    /// <summary>Anchors a child rectangle to fill its parent.</summary>
    private static void Stretch(this RectTransform rect)
    {
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
    }

    /// <summary>
    /// Destroys every child of a container (used when refreshing a dynamic
    /// section).
    /// </summary>
    public static void Clear(Transform container)
    {
        // Children are copied to a list first, so destroying them does not disturb the iteration.
        foreach (var child in container.Children().ToList())
        {
            child.gameObject.SafeDestroy();
        }
    }

    /// <summary>Anchors a child rectangle to fill its parent with a horizontal margin.</summary>
    private static void Stretch(this RectTransform rect, float margin)
    {
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        // Only a horizontal margin is applied; the rect still fills its parent's full height.
        rect.offsetMin = new Vector2(margin, 0f);
        rect.offsetMax = new Vector2(-margin, 0f);
    }

    /// <summary>Anchors a child to the left edge of its parent row, with a fixed width and height.</summary>
    private static void Place(this RectTransform rect, float left, float width, bool stretch = false)
    {
        rect.anchorMin = new Vector2(0f, 0f);
        // Stretch mode treats `width` as the right offset (negative insets from the right), e.g.
        // `Place(38f, -38f, true)` leaves 38 units on each side.
        rect.anchorMax = stretch ? new Vector2(1f, 1f) : new Vector2(0f, 1f);
        rect.pivot = new Vector2(0f, 0.5f);

        if (stretch)
        {
            rect.offsetMin = new Vector2(left, 0f);
            rect.offsetMax = new Vector2(width, 0f);
        }
        else
        {
            rect.offsetMin = new Vector2(left, 0f);
            // Fixed mode sets the width with `sizeDelta` and the full parent height, then uses the
            // left pivot and `anchoredPosition` so the left edge sits `left` units in.
            rect.sizeDelta = new Vector2(width, 0f);
            rect.anchoredPosition = new Vector2(left, 0f);
        }
    }

    /// <summary>Anchors a child to the right edge of its parent row, with a fixed width.</summary>
    private static void PlaceRight(this RectTransform rect, float width)
    {
        rect.anchorMin = new Vector2(1f, 0f);
        rect.anchorMax = new Vector2(1f, 1f);
        // The right pivot with a zero `anchoredPosition` puts the right edge flush with the
        // parent's right edge, at full height.
        rect.pivot = new Vector2(1f, 0.5f);
        rect.sizeDelta = new Vector2(width, 0f);
        rect.anchoredPosition = Vector2.zero;
    }

    /// <summary>Invokes a display getter, returning a placeholder on failure.</summary>
    private static string SafeDisplay(Func<string?> display)
    {
        try
        {
            // A null result shows "—". An exception is logged at debug level and shows "?".
            return display() ?? "—";
        }
        catch (Exception exception)
        {
            SwarmKitLog.Debug("Displaying value: " + exception.Message);

            return "?";
        }
    }

    /// <summary>Invokes a boolean getter, returning <c>false</c> on failure.</summary>
    private static bool SafeGet(Func<bool> get)
    {
        try
        {
            // Any exception counts as false and is not logged.
            return get();
        }
        catch
        {
            return false;
        }
    }

    /// <summary>Truncates a string with an ellipsis when it exceeds <paramref name="max" /> characters.</summary>
    private static string Shorten(string value, int max = 110)
    {
        // A 150-character tooltip becomes its first 110 characters plus "…", 111 characters in
        // all.
        return value.Length <= max ? value : value.Substring(0, max) + "…";
    }
}
