/*
 * An example mod, written as a mod author would: the debug overlay, a live info panel whose button plays a
 * HUD banner, a small settings window built from UiControls, and a HUD message once the run is ready.
 */
using MelonLoader;
using SwarmKit.Services;
using SwarmKit.UI.Services;
using UnityEngine;

[assembly: MelonInfo(typeof(SwarmKit.Example.ExampleMod), "SwarmKit example", "1.0.0", "SwarmKit")]

namespace SwarmKit.Example;

public sealed class ExampleMod : MelonMod
{
    /// <summary>
    /// Refresh callbacks returned by the controls that BuildSettings makes; OnUpdate calls every
    /// one of them each frame.
    /// </summary>
    private readonly List<Action> _refreshers = [];
    private bool _music = true;
    private float _volume = 0.8f;
    private int _difficulty = 1;
    /// <summary>
    /// Set true by the key binder's start callback and read back through its third callback;
    /// nothing else in this class writes it.
    /// </summary>
    private bool _capturing;

    public static SwarmPanel? Panel { get; private set; }
    public static GameObject? Settings { get; private set; }

    public override void OnInitializeMelon()
    {
        DebugOverlay.Enable();
        // Subscribed at load, before any run, so the first run's GameReady is caught.
        SwarmEvents.GameReady += OnGameReady;
    }

    private void OnGameReady()
    {
        // The ??= builds the panel on the first GameReady only. The row lambdas are read again on
        // each Refresh: outside a run, both rows give null. During a run the clock reads like
        // "12.3s" for 12.34 seconds.
        Panel ??= UiBuilder.Panel("Example.Info")
            .Title("Swarm")
            .Row("Stage", () => Game.CurrentStage?.stageName)
            .Row("Time", () => Game.IsReady ? $"{Game.ElapsedTime:F1}s" : null)
            .Text("Hold the line.")
            .Button("Alert", () => Hud.ShowAlert("WAVE 10", "The swarm grows"))
            .Build();
        // Without this guard, a later run's GameReady would build a second window and append its
        // refreshers to _refreshers again.
        if (Settings is null) BuildSettings();
        Hud.ShowMessage("SwarmKit example ready");
    }

    private void BuildSettings()
    {
        Settings = UiBuilder.Canvas.transform.CreateChild("Example.Settings");
        var content = UiControls.ScrollView(Settings.transform, "Scroll");
        UiControls.SectionHeader(content, "Audio", GameStyle.Accent, GameStyle.TextMuted);
        _refreshers.Add(UiControls.Toggle(UiControls.LabeledRow(content, "Music").controlParent, () => _music, v => _music = v));
        // The slider runs from 0 to 1, and its label shows the volume as a percentage, so 0.8
        // reads as 80 percent.
        _refreshers.Add(UiControls.Slider(UiControls.LabeledRow(content, "Volume", "Master volume").controlParent,
            0f, 1f, false, () => _volume, v => _volume = v, () => $"{_volume:P0}"));
        UiControls.Separator(content);
        string[] levels = ["Easy", "Normal", "Hard"];
        // Both arrows clamp _difficulty to 0..2, which keeps levels[_difficulty] in range;
        // pressing next at Hard (2) leaves it at 2.
        _refreshers.Add(UiControls.Selector(UiControls.LabeledRow(content, "Difficulty").controlParent, () => levels[_difficulty],
            () => _difficulty = Math.Max(0, _difficulty - 1), () => _difficulty = Math.Min(2, _difficulty + 1)));
        _refreshers.Add(UiControls.KeyBinder(UiControls.LabeledRow(content, "Overlay key").controlParent,
            () => DebugOverlay.ToggleKey.ToString(), () => _capturing = true, () => _capturing).refresh);
        _refreshers.Add(UiControls.CloseButton(Settings.transform, () => Settings.SetActive(false)).refresh);
    }

    public override void OnUpdate()
    {
        // The panel's rows and each settings control are refreshed every frame, so they follow
        // changes made anywhere.
        Panel?.Refresh();
        foreach (var refresh in _refreshers) refresh();
    }

    public override void OnGUI() => DebugOverlay.Draw();
}
