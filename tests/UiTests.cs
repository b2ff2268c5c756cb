/*
 * Tests SwarmKit's UI building: the overlay canvas UiBuilder makes on demand, fluent panels
 * refreshed from getter callbacks, the UiControls widgets, UiSkin artwork, and GameStyle's font
 * and colours. Each control is built under a fresh Box on the canvas and returns a refresh action.
 * The tests change the values behind the getters, call refresh and read the labels back. A
 * throwing callback is expected to be logged and shown as a placeholder instead of propagating.
 * RunScope's disposal shuts the canvas down, so each test gets a new one.
 */
using System.Collections;
using System.Reflection;
using Il2CppTMPro;
using MelonLoader;
using Stubs;
using SwarmKit.UI.Models;
using SwarmKit.UI.Services;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace SwarmKit.Tests;

/// <summary>The overlay canvas, panels, controls, artwork, images and the game's look.</summary>
public class UiTests
{
    /// <summary>
    /// Creates an empty child of the overlay canvas to hold one test's controls. Reading Canvas
    /// creates the canvas if none exists.
    /// </summary>
    private static Transform Box() => UiBuilder.Canvas.transform.CreateChild("Box").transform;

    /// <summary>
    /// Returns the first text under a component, which for buttons is the caption.
    /// </summary>
    private static TextMeshProUGUI Label(Component owner) => owner.GetComponentInChildren<TextMeshProUGUI>()!;

    [Fact]
    public void CanvasIsMadeOnceAsAKeptScaledOverlayAndRemadeAfterShutdown()
    {
        using var _ = new RunScope();
        // The canvas is made on first read and returned as the same instance until Shutdown.
        var canvas = UiBuilder.Canvas;
        var scaler = canvas.GetComponent<CanvasScaler>()!;
        Assert.Same(canvas, UiBuilder.Canvas);
        // A screen-space overlay at sort order 5000 on layer 5, Unity's UI layer, scaled against
        // 1920 by 1080 with width and height weighted equally at 0.5.
        Assert.Equal((RenderMode.ScreenSpaceOverlay, 5000, 5), (canvas.renderMode, canvas.sortingOrder, canvas.gameObject.layer));
        Assert.Equal((CanvasScaler.ScaleMode.ScaleWithScreenSize, new Vector2(1920f, 1080f), 0.5f),
            (scaler.uiScaleMode, scaler.referenceResolution, scaler.matchWidthOrHeight));
        Assert.NotNull(canvas.GetComponent<GraphicRaycaster>());
        // The canvas outlives the run scene. Only Shutdown destroys it, and the next read makes a
        // new one.
        Host.LeaveRun();
        Assert.True(canvas != null, "kept across the run scene's unload");
        UiBuilder.Shutdown();
        Assert.True(canvas == null);
        Assert.True(UiBuilder.Canvas != null);
        Assert.NotSame(canvas, UiBuilder.Canvas);
    }

    [Fact]
    public void PanelShowsRowsRefreshesThemWhileVisibleAndIsDestroyedOnDispose()
    {
        using var _ = new RunScope(run: false);
        string? stage = null;
        var clicks = 0;
        // The chain sets title, anchor, size and offset, adds two getter rows, a fixed text and a
        // button, and Build creates the panel under the canvas.
        var panel = UiBuilder.Panel("Info").Title("Swarm").Anchor(PanelAnchor.BottomLeft).Size(200f, 90f).Offset(8f, 10f)
            .Row("Stage", () => stage).Row("Broken", () => throw new InvalidOperationException("no stage"))
            .Text("Hold the line.").Button("Go", () => clicks++).Build();
        string Texts() => string.Join("|", panel.Root.GetComponentsInChildren<TextMeshProUGUI>(true).Select(t => t.text));
        var rect = panel.Root.GetComponent<RectTransform>()!;
        var background = panel.Root.GetComponent<Image>()!;

        Assert.Same(UiBuilder.Canvas.transform, rect.parent);
        // BottomLeft puts both anchor and pivot at (0, 0), so the Offset of (8, 10) becomes the
        // anchored position unchanged.
        Assert.Equal((new Vector2(200f, 90f), Vector2.zero, Vector2.zero, new Vector2(8f, 10f)),
            (rect.sizeDelta, rect.anchorMin, rect.pivot, rect.anchoredPosition));
        // The panel background is the Window artwork, untinted.
        Assert.Equal((UiSkin.Load(UiSkin.Window), Color.white), (background.sprite, background.color));
        // A null value and a throwing getter both show "—". Texts come in hierarchy order: title,
        // then label and value for each row, then the text and the button caption.
        Assert.Equal("Swarm|Stage|—|Broken|—|Hold the line.|Go", Texts());
        panel.Refresh();
        Assert.Equal("Swarm|Stage|—|Broken|—|Hold the line.|Go", Texts());
        // The getter's exception is logged at debug level with its message, not rethrown.
        Assert.Contains("[Debug] Row value unavailable: no stage", MelonLogger.Lines);
        stage = "Crater";
        panel.Refresh();
        Assert.Equal("Swarm|Stage|Crater|Broken|—|Hold the line.|Go", Texts());
        // While hidden, Refresh leaves the stale "Crater" even though the getter now returns null;
        // showing the panel and refreshing picks up the null.
        panel.IsVisible = false;
        stage = null;
        panel.Refresh();
        Assert.Contains("Crater", Texts());
        panel.IsVisible = true;
        panel.Refresh();
        Assert.Equal("Swarm|Stage|—|Broken|—|Hold the line.|Go", Texts());
        panel.Root.GetComponentInChildren<Button>()!.onClick.Invoke();
        Assert.Equal(1, clicks);
        // After Dispose the root is destroyed, IsVisible reads false, and Refresh neither throws
        // nor logs.
        panel.Dispose();
        Assert.True(panel.Root == null);
        var logged = MelonLogger.Lines.Count;
        panel.Refresh();
        Assert.Equal((false, logged), (panel.IsVisible, MelonLogger.Lines.Count));
    }

    [Fact]
    public void SettingsLayoutHasRowsHeadersWithTheirRuleSeparatorsAndLabeledRows()
    {
        using var _ = new RunScope(run: false);
        var box = Box();
        // Row takes an explicit preferred height.
        Assert.Equal(40f, UiControls.Row(box, "Tall", 40f).GetComponent<LayoutElement>()!.preferredHeight);

        // A section header is named "Header." plus its title and is a row height plus 8 tall. Its
        // text uses the first colour and the given style, and the rule uses the second colour.
        var header = UiControls.SectionHeader(box, "Audio", GameStyle.Accent, GameStyle.TextMuted, style: FontStyles.Bold);
        var rule = (RectTransform)header.transform.Find("Line")!;
        Assert.Equal(("Header.Audio", GameStyle.RowHeight + 8f), (header.name, header.GetComponent<LayoutElement>()!.minHeight));
        Assert.Equal(("Audio", FontStyles.Bold, GameStyle.Accent), (Label(header.transform).text, Label(header.transform).fontStyle, Label(header.transform).color));
        // The rule starts after the estimated title width. For "Audio" that is 4, plus 5
        // characters at 0.55 of the font size each, plus the scrollbar width.
        Assert.Equal((GameStyle.TextMuted, 4f + 5 * GameStyle.FontSize * 0.55f + UiControls.ScrollbarWidth),
            (rule.GetComponent<Image>()!.color, rule.offsetMin.x));

        var separator = UiControls.Separator(box);
        // A separator is a line one unit high in white at 8 percent opacity.
        Assert.Equal((1f, new Color(1f, 1f, 1f, 0.08f)), (separator.GetComponent<LayoutElement>()!.preferredHeight, separator.GetComponent<Image>()!.color));

        // LabeledRow returns the row, its control slot and its label. Without a description the
        // row is a row height plus 6 tall, the label ends 288 short of the right edge, the control
        // slot is 280 by 28, and there is no Description child.
        var (plain, control, label) = UiControls.LabeledRow(box, "Music");
        Assert.Equal((GameStyle.RowHeight + 6f, "Music", -288f, new Vector2(280f, 28f), null),
            (plain.GetComponent<LayoutElement>()!.minHeight, label.text, label.rectTransform.offsetMax.x,
                ((RectTransform)control).sizeDelta, plain.transform.Find("Description")));

        // With a description the row grows to a row height plus 24, the label keeps to the upper
        // part (anchorMin.y 0.45), and the control slot takes the given width of 100.
        var (described, narrow, top) = UiControls.LabeledRow(box, "Volume", new string('v', 150), 100f);
        var description = described.transform.Find("Description")!.GetComponent<TextMeshProUGUI>()!;
        Assert.Equal((GameStyle.RowHeight + 24f, 0.45f, new Vector2(100f, 28f)),
            (described.GetComponent<LayoutElement>()!.minHeight, top.rectTransform.anchorMin.y, ((RectTransform)narrow).sizeDelta));
        // The 150-character description is cut to 110 characters plus an ellipsis, in the muted
        // colour and 4 points below the body size.
        Assert.Equal((new string('v', 110) + "…", GameStyle.TextMuted, GameStyle.FontSize - 4f),
            (description.text, description.color, description.fontSize));
    }

    [Fact]
    public void ButtonRunsItsCallbackLogsAThrowingOneAndShowsSelectedInAccent()
    {
        using var _ = new RunScope(run: false);
        var clicks = 0;
        // A plain button uses the button fill with the normal text colour.
        var plain = UiControls.Button(Box(), "Go", () => clicks++);
        plain.onClick.Invoke();
        Assert.Equal((1, GameStyle.Button, GameStyle.Text), (clicks, plain.targetGraphic!.color, Label(plain).color));

        var boom = UiControls.Button(Box(), "Boom", () => throw new InvalidOperationException("bad click"));
        // The thrown exception is caught and logged as an error naming the button's caption.
        boom.onClick.Invoke();
        Assert.Contains(MelonLogger.Lines, line => line.StartsWith("[Error] Click on 'Boom'") && line.Contains("bad click"));

        // A selected button swaps the colours: accent fill with its text in the panel background
        // colour.
        var selected = UiControls.Button(Box(), "Easy", () => { }, selected: true);
        Assert.Equal((GameStyle.Accent, GameStyle.PanelBackground), (selected.targetGraphic!.color, Label(selected).color));
    }

    [Fact]
    public void CloseCornerClosesAndItsIconGrowsOnHoverShrinksOnPressAndStopsOnceDestroyed()
    {
        using var _ = new RunScope(run: false);
        var closed = false;
        // Returns the button and a refresh action that sets the icon's scale from the mouse
        // position and the left-button state each time it is called.
        var (button, refresh) = UiControls.CloseButton(Box(), () => closed = true);
        var icon = button.transform.Find("Icon")!;
        // Places the mouse at x, sets or clears the held left button, runs the refresh and returns
        // the icon's resulting scale.
        float Scale(float x, bool held)
        {
            Input.mousePosition = new Vector3(x, 0f, 0f);
            if (held) Input.HeldButtons.Add(0);
            else Input.HeldButtons.Clear();
            refresh();
            return icon.localScale.x;
        }

        try
        {
            // The button itself is invisible, clear with no sprite. The Close artwork sits on a
            // child icon that ignores raycasts so clicks reach the button.
            Assert.Equal(("Button.Close", Color.clear, null), (button.name, button.targetGraphic!.color, ((Image)button.targetGraphic).sprite));
            Assert.Equal((UiSkin.Load(UiSkin.Close), false), (icon.GetComponent<Image>()!.sprite, icon.GetComponent<Image>()!.raycastTarget));
            // Hovering gives 1.25, hovering while held gives 0.9, and holding at x = 500, off the
            // button, gives 1.
            Assert.Equal((1.25f, 0.9f, 1f), (Scale(0f, false), Scale(0f, true), Scale(500f, true)));
            button.onClick.Invoke();
            Assert.True(closed);
            // After the button is destroyed, refresh still runs without throwing and the scale
            // reads 1.
            Object.Destroy(button.gameObject);
            Assert.Equal(1f, Scale(0f, false));
        }
        finally
        {
            // Clearing held buttons keeps this test's mouse state out of later tests.
            Input.HeldButtons.Clear();
        }
    }

    [Fact]
    public void SelectorArrowsCallPreviousAndNextAndRefreshShowsValueDashOrQuestionMark()
    {
        using var _ = new RunScope(run: false);
        var box = Box();
        var index = 0;
        Func<string> display = () => "Easy";
        // Builds "<" and ">" buttons and a Value text directly under the box. The arrows call
        // previous and next, and the returned action re-reads the display getter.
        var refresh = UiControls.Selector(box, () => display(), () => index--, () => index++);
        var value = box.Find("Value")!.GetComponent<TextMeshProUGUI>()!;
        var left = box.Find("Button.<")!.GetComponent<Button>()!;
        Assert.Equal("Easy", value.text);
        // One left click and two right clicks: 0 − 1 + 2 = 1.
        left.onClick.Invoke();
        box.Find("Button.>")!.GetComponent<Button>()!.onClick.Invoke();
        box.Find("Button.>")!.GetComponent<Button>()!.onClick.Invoke();
        Assert.Equal(1, index);
        display = () => "Hard";
        refresh();
        Assert.Equal("Hard", value.text);
        // A null display shows "—". A throwing one shows "?" and logs its message at debug level.
        display = () => null!;
        refresh();
        Assert.Equal("—", value.text);
        display = () => throw new InvalidOperationException("no level");
        refresh();
        Assert.Equal("?", value.text);
        Assert.Contains("[Debug] Displaying value: no level", MelonLogger.Lines);
        // The arrows are small buttons: the hover artwork on the game's small fill.
        Assert.Equal((UiSkin.Load(UiSkin.ItemHover), new Color(0.16f, 0.19f, 0.25f, 1f)), (((Image)left.targetGraphic!).sprite, left.targetGraphic!.color));
    }

    [Fact]
    public void SliderMoveCallsSetAndRefreshPushesGetWithoutCallingSet()
    {
        using var _ = new RunScope(run: false);
        var box = Box();
        var volume = 3f;
        var sets = new List<float>();
        // Range 0 to 10 with the fourth argument true. The 7.4 set below reaches the setter as 7,
        // so the value snaps to whole numbers.
        var refresh = UiControls.Slider(box, 0f, 10f, true, () => volume, v =>
        {
            sets.Add(v);
            if (v > 9f) throw new InvalidOperationException("too loud");
            volume = v;
        }, () => $"{volume}%");
        var slider = box.GetComponentInChildren<Slider>()!;
        var readout = box.Find("Value")!.GetComponent<TextMeshProUGUI>()!;
        Assert.Equal((3f, "3%"), (slider.value, readout.text));
        // Moving the slider calls set once, with the snapped 7.
        slider.value = 7.4f;
        Assert.Equal([7f], sets);
        volume = 2f;
        // Refresh pushes get's value into the slider and the readout without calling set again, so
        // sets still holds one entry.
        refresh();
        Assert.Equal((2f, "2%", 1), (slider.value, readout.text, sets.Count));
        // A setter that throws, here above 9, is caught and logged as an error.
        slider.value = 10f;
        Assert.Contains(MelonLogger.Lines, line => line.StartsWith("[Error] Moving a slider") && line.Contains("too loud"));
    }

    [Fact]
    public void ToggleClickFlipsTheValueAndRefreshShowsOnOffTextAndColours()
    {
        using var _ = new RunScope(run: false);
        var on = false;
        var broken = false;
        // Starts showing the off text "No" in the muted colour on the off fill. A click writes the
        // opposite of the current value through the setter.
        var refresh = UiControls.Toggle(Box(), () => broken ? throw new InvalidOperationException() : on, v => on = v, "Yes", "No");
        var button = UiBuilder.Canvas.GetComponentInChildren<Button>()!;
        Assert.Equal(("No", GameStyle.TextMuted, GameStyle.ButtonOff), (Label(button).text, Label(button).color, button.targetGraphic!.color));
        button.onClick.Invoke();
        Assert.True(on);
        // Refresh redraws the on state: "Yes" in normal text on the button fill.
        refresh();
        Assert.Equal(("Yes", GameStyle.Text, GameStyle.Button), (Label(button).text, Label(button).color, button.targetGraphic!.color));
        // A throwing getter is shown as off.
        broken = true;
        refresh();
        Assert.Equal("No", Label(button).text);
    }

    [Fact]
    public void KeyBinderClickBeginsTheCaptureAndRefreshShowsThePromptThenTheKey()
    {
        using var _ = new RunScope(run: false);
        var capturing = false;
        string? key = "F8";
        // KeyBinder takes the key-name getter, a begin-capture action for clicks and an
        // is-capturing query, and returns a refresh action with that query.
        var (refresh, isCapturing) = UiControls.KeyBinder(Box(), () => key ?? throw new InvalidOperationException("no key"), () => capturing = true, () => capturing);
        var button = UiBuilder.Canvas.GetComponentInChildren<Button>()!;
        Assert.Equal(("F8", GameStyle.Text), (Label(button).text, Label(button).color));
        button.onClick.Invoke();
        Assert.True(isCapturing());
        refresh();
        // While capturing, refresh shows the prompt in the accent colour. Once capture ends it
        // shows the key again in the normal colour.
        Assert.Equal(("Press a key…  (Esc: cancel)", GameStyle.Accent), (Label(button).text, Label(button).color));
        capturing = false;
        key = "F9";
        refresh();
        Assert.Equal(("F9", GameStyle.Text), (Label(button).text, Label(button).color));
        // The getter throws for a null key, and the label shows "?".
        key = null;
        refresh();
        Assert.Equal("?", Label(button).text);
    }

    [Fact]
    public void ScrollViewHasAClippedGrowingColumnWithADressedAutoHidingScrollbarAndClearEmptiesIt()
    {
        using var _ = new RunScope(run: false);
        // ScrollView returns the content column. Its parent is the viewport, and the viewport's
        // parent holds the ScrollRect.
        var content = UiControls.ScrollView(Box(), "Scroll");
        var scroll = content.parent!.parent!.GetComponent<ScrollRect>()!;
        var bar = scroll.verticalScrollbar!;
        Assert.Same(content, scroll.content);
        // The viewport clips with a RectMask2D. Scrolling is vertical only, clamped at the ends,
        // with a sensitivity of 24.
        Assert.NotNull(scroll.viewport!.GetComponent<RectMask2D>());
        Assert.Equal((false, true, ScrollRect.MovementType.Clamped, 24f), (scroll.horizontal, scroll.vertical, scroll.movementType, scroll.scrollSensitivity));
        // The column controls its children's heights and grows to its preferred size, so long
        // content overflows the viewport and can scroll.
        Assert.Equal((true, ContentSizeFitter.FitMode.PreferredSize),
            (content.GetComponent<VerticalLayoutGroup>()!.childControlHeight, content.GetComponent<ContentSizeFitter>()!.verticalFit));
        // The scrollbar hides when the content fits and the viewport expands into its space. It
        // sits 6 from the viewport and is ScrollbarWidth wide.
        Assert.Equal((ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport, 6f, UiControls.ScrollbarWidth),
            (scroll.verticalScrollbarVisibility, scroll.verticalScrollbarSpacing, ((RectTransform)bar.transform).sizeDelta.x));
        Assert.Equal((UiSkin.Load(UiSkin.ScrollTrack), UiSkin.Load(UiSkin.ScrollThumb), Color.white),
            (bar.GetComponent<Image>()!.sprite, ((Image)bar.targetGraphic!).sprite, bar.targetGraphic!.color));
        // The thumb swaps to its active artwork while pressed.
        Assert.Equal((Selectable.Transition.SpriteSwap, UiSkin.Load(UiSkin.ScrollThumbActive)), (bar.transition, bar.spriteState.pressedSprite));
        UiControls.Row(content, "A");
        UiControls.Separator(content);
        // Clear removes every child of the content.
        UiControls.Clear(content);
        Assert.Equal(0, content.childCount);
    }

    [Fact]
    public void SkinLoadsEachLookOnceAppliesItSlicedOrSimpleDressesButtonsAndStripsThem()
    {
        using var _ = new RunScope(run: false);
        // Loading is cached per look, so a second call returns the same sprite. The window art is
        // 96 square with 48-unit borders for nine-slicing.
        var window = UiSkin.Load(UiSkin.Window);
        Assert.Same(window, UiSkin.Load(UiSkin.Window));
        Assert.Equal((96f, 96f, new Vector4(48f, 48f, 48f, 48f)), (window.rect.width, window.rect.height, window.border));
        var missing = new SkinLook("missing.png", 0f, 1f);
        // The private cache is read through reflection to check that a missing file is stored as
        // null, so the miss is cached too.
        var cache = (IDictionary)typeof(UiSkin).GetField("Sprites", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;
        Assert.Null(UiSkin.Load(missing));
        Assert.True(cache.Contains("missing.png") && cache["missing.png"] is null, "a missing look is cached as null");

        var image = Box().gameObject.AddBackground(Color.white);
        // Applying a missing look leaves the image without a sprite.
        Assert.Null(image.Apply(missing).sprite);
        // Panel is drawn sliced with a 1.5 multiplier. Arrow is drawn simple at 1 with its aspect
        // preserved.
        Assert.Equal((Image.Type.Sliced, 1.5f, false), (image.Apply(UiSkin.Panel).type, image.pixelsPerUnitMultiplier, image.preserveAspect));
        Assert.Equal((Image.Type.Simple, 1f, true), (image.Apply(UiSkin.Arrow).type, image.pixelsPerUnitMultiplier, image.preserveAspect));

        var button = UiControls.Button(Box(), "Go", () => { });
        var plate = (Image)button.targetGraphic!;
        var stroke = button.transform.GetChild(0).GetComponent<Image>()!;
        // The plate's multiplier is 64 divided by the button height, a row height plus 4, which
        // fits the art's border to the button.
        Assert.Equal((UiSkin.Load(UiSkin.Button), 64f / (GameStyle.RowHeight + 4f)), (plate.sprite, plate.pixelsPerUnitMultiplier));
        // The first child, Stroke, carries the outline artwork and ignores raycasts.
        Assert.Equal(("Stroke", UiSkin.Load(UiSkin.ButtonStroke), false), (stroke.name, stroke.sprite, stroke.raycastTarget));
        // Strip returns the plate with its sprite removed and its type back to Simple, and deletes
        // the Stroke child.
        Assert.Same(plate, UiSkin.Strip(button));
        Assert.Equal((null, Image.Type.Simple, null), (plate.sprite, plate.type, button.transform.Find("Stroke")));
        button.targetGraphic = Label(button);
        // Strip throws when the button's targetGraphic is not an Image.
        Assert.Throws<InvalidOperationException>(() => UiSkin.Strip(button));
    }

    [Fact]
    public void ModImagesAreFoundBySuffixAsTexturesAndCachedSpritesAndNullWhenMissing()
    {
        var assembly = typeof(UiSkin).Assembly;
        // Resources are matched by name suffix, but the tail must be a whole name: "lose.png"
        // below finds nothing.
        var texture = assembly.LoadTexture("close.png")!;
        var sprite = assembly.LoadSprite("close.png")!;
        Assert.Equal((32, 32), (texture.width, texture.height));
        // Sprites are cached per name, and each sprite covers its whole 32 by 32 texture.
        Assert.Same(sprite, assembly.LoadSprite("close.png"));
        Assert.Equal(new Rect(0f, 0f, 32f, 32f), sprite.rect);
        Assert.Null(assembly.LoadTexture("lose.png"));
        Assert.Null(assembly.LoadSprite("nothing.png"));
    }

    [Fact]
    public void GameFontComesFromATemTemWidgetElseAnyLabelAndIsCachedUntilInvalidate()
    {
        using var _ = new RunScope(run: false);
        // A loose label outside any TemTem widget supplies the font while no run is loaded.
        var loose = new GameObject("Loose").AddComponent<TextMeshProUGUI>();
        loose.font = new TMP_FontAsset { name = "LooseFont" };
        try
        {
            GameStyle.Invalidate();
            Assert.Same(loose.font, GameStyle.Font);
            // The font stays cached across loading a run until Invalidate. After that, the run's
            // "GameFont" takes precedence over the loose label.
            Host.LoadRun();
            Assert.Same(loose.font, GameStyle.Font);
            GameStyle.Invalidate();
            Assert.Equal("GameFont", GameStyle.Font?.name);
            // AddLabel applies the game font, text colour and body size. Apply then overrides the
            // colour and the size.
            var label = Box().AddLabel("Label", "Hi");
            Assert.Equal(("GameFont", GameStyle.Text, GameStyle.FontSize), (label.font?.name, label.color, label.fontSize));
            Assert.Equal((GameStyle.Accent, 24f), (label.Apply(GameStyle.Accent, 24f).color, label.fontSize));
        }
        finally
        {
            // The loose label is destroyed so font lookups in later tests cannot find it.
            Object.Destroy(loose.gameObject);
        }
    }
}
