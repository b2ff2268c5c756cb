/*
 * The host's part, played by the example and the tests in place of the game under MelonLoader: loads
 * melons, loads and leaves the run scene (its HUD and widgets with their labels, a localised label, a
 * TemTem widget's font, a player, the run's context and services), and runs frames. A run's moments are
 * played on the services it holds. In the game, the game and MelonLoader do all this.
 */
using System.Reflection;
using Il2Cpp;
using Il2CppContent.Scripts.IngameCanvas.Players;
using Il2CppContent.Scripts.Zenject.Services.NotificationIngame.Scripts;
using Il2CppContent.UI.Menus;
using Il2CppContent.UI.Menus.HUD.Scripts;
using Il2CppContent.UI.Widgets.BossAlert.Scripts;
using Il2CppContent.UI.Widgets.BossInfo.Scripts;
using Il2CppContent.UI.Widgets.CycleAlert.Scripts;
using Il2CppContent.UI.Widgets.DifficultyAlert.Scripts;
using Il2CppContent.UI.Widgets.IngameBuildDisplayer.Scripts;
using Il2CppContent.UI.Widgets.IngameBuildDisplayer.Scripts.Elements;
using Il2CppContent.UI.Widgets.SmoothSlider.Scripts;
using Il2CppContent.UI.Widgets.Spots.Scripts;
using Il2CppContent.UI.Widgets.Timer.Scripts;
using Il2CppI2.Loc;
using Il2CppTMPro;
using Il2CppZenject;
using MelonLoader;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Stubs;

public static class Host
{
    private static Scene? _run;

    public static HUDMenu? Hud { get; private set; }
    public static Player? Player { get; private set; }
    public static NotificationIngameService? Notifications { get; private set; }
    public static StageSystem? Stages { get; private set; }
    public static TimerService? Timer { get; private set; }
    public static SpawnerService? Spawner { get; private set; }

    /// <summary>Loads a melon as MelonLoader would: the class its assembly's MelonInfo names, registered and initialised.</summary>
    public static MelonBase Load(Assembly assembly) => MelonBase.Load(assembly);

    /// <summary>Loads the run scene, leaving any run already loaded first.</summary>
    public static void LoadRun()
    {
        LeaveRun();
        _run = SceneManager.Load("Run", BuildRun);
    }

    public static void LeaveRun()
    {
        if (_run is { } run) SceneManager.Unload(run);
        _run = null;
        Hud = null;
        Player = null;
        Notifications = null;
        Stages = null;
        Timer = null;
        Spawner = null;
    }

    /// <summary>One frame: time advances (the run's clock unless paused), each melon's OnUpdate runs, the
    /// coroutines step, then each melon's OnGUI runs with <paramref name="input"/> as the current event.
    /// Returns what OnGUI drew.</summary>
    public static List<string> Frame(Event? input = null, float deltaTime = 0.1f)
    {
        Time.deltaTime = deltaTime;
        Time.realtimeSinceStartup += deltaTime;
        if (Timer is { IsPaused: false }) Timer.ElapsedTime += deltaTime;
        foreach (var melon in MelonBase.RegisteredMelons) melon.OnUpdate();
        Coroutine.StepAll();
        Event.current = input ?? new Event();
        GUILayout.Drawn.Clear();
        foreach (var melon in MelonBase.RegisteredMelons) melon.OnGUI();
        return GUILayout.Drawn.ToList();
    }

    private static void BuildRun()
    {
        var font = new TMP_FontAsset { name = "GameFont" };
        Hud = Make<HUDMenu>("HUD", null);
        var hud = Hud.transform;

        var alert = Make<BossAlertWidget>("BossAlert", hud);
        alert.bossNameLocalize = Label("BossName", alert.transform, "THE HIVE", "Boss/Name").GetComponent<Localize>();
        Label("Subtitle", alert.transform, "Defeat it", "Boss/Subtitle");
        alert.gameObject.SetActive(false);
        Hud.bossAlertWidget = alert;
        Hud.cycleAlertWidget = Make<CycleAlertWidget>("CycleAlert", hud);
        Hud.difficultyAlertWidget = Make<DifficultyAlertWidget>("DifficultyAlert", hud);
        Hud.bossHealthBarWidget = Make<BossHealthBarWidget>("BossHealth", hud);
        var spots = Hud.spotWidgetHandler = Make<SpotWidgetHandler>("Spots", hud);
        spots.spotA = Make<SpotWidget>("SpotA", spots.transform);
        spots.spotB = Make<SpotWidget>("SpotB", spots.transform);
        spots.spotC = Make<SpotWidget>("SpotC", spots.transform);
        Hud.experienceBarWidget = Make<ExperienceSlider>("Experience", hud);
        Hud.timerWidget = Make<TimerWidget>("Timer", hud);
        Label("Time", Hud.timerWidget.transform, "00:00", null).font = font;
        Hud.currencyText = Label("Currency", hud, "120", null);
        Hud.deathText = Label("Deaths", hud, "0", null);
        var build = Hud.ingameBuildDisplayerWidget = Make<IngameBuildDisplayerWidget>("Build", hud);
        build.TechElementList = [Make<IngamePerkElement>("Tech1", build.transform), Make<IngamePerkElement>("Tech2", build.transform)];
        build.GearElementList = [Make<IngamePerkElement>("Gear1", build.transform)];
        build.ActiveElement = Make<IngamePerkElement>("Ultimate", build.transform);
        Make<TemTemMenu>("PauseMenu", null).gameObject.SetActive(false);

        Player = Make<Player>("Player", null);
        var canvas = Player.playerCanvas = Make<PlayerCanvas>("PlayerCanvas", Player.transform);
        canvas.healthFill = Make<Image>("HealthFill", canvas.transform);
        canvas.dashBar = Make<DashBar>("DashBar", canvas.transform);
        canvas.dashDisplayer = Make<RectTransform>("Dashes", canvas.transform);
        canvas.activeFill = Make<Image>("ActiveFill", canvas.transform);
        canvas.activeIcon = Make<Image>("ActiveIcon", canvas.transform);

        var context = Make<SceneContext>("SceneContext", null).Container;
        context.BindInstance(Notifications = new NotificationIngameService());
        context.BindInstance(Stages = new StageSystem { CurrentStage = new Stage { stageName = "Crater" } });
        context.BindInstance(Timer = new TimerService());
        context.BindInstance(Spawner = new SpawnerService { LocalPlayer = Player });
        context.BindInstance(new SceneSystem());
        context.BindInstance(new PerkSystem());
        context.BindInstance(new RunStatsService());
    }

    private static T Make<T>(string name, Transform? parent) where T : Component, new()
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    private static TextMeshProUGUI Label(string name, Transform parent, string text, string? term)
    {
        var label = Make<TextMeshProUGUI>(name, parent);
        label.text = text;
        if (term != null) label.gameObject.AddComponent<Localize>().Term = term;
        return label;
    }
}
