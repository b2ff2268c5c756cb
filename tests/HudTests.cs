/*
 * Checks SwarmKit's Hud, MenuCloner and UiInspector against a loaded run. Each test opens a
 * RunScope, drives the scene through Host, and compares what SwarmKit returns with the game
 * objects Host exposes. Disposing the scope leaves no run and an empty log. The first test reads
 * the accessors again after the scope ends to check that they fall back to null or empty.
 */
using Il2CppContent.UI.Menus;
using Il2CppContent.UI.Menus.HUD.Scripts;
using Il2CppContent.UI.Widgets.BossAlert.Scripts;
using Il2CppContent.UI.Widgets.Timer.Scripts;
using Il2CppI2.Loc;
using Il2CppTMPro;
using MelonLoader;
using Stubs;
using SwarmKit.UI.Services;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SwarmKit.Tests;

/// <summary>The game's HUD, its messages and banner, and the cloning and inspection of its menus.</summary>
public class HudTests
{
    /// <summary>
    /// Reduces components to their GameObject names, in their order, so widget lists compare as
    /// plain string arrays.
    /// </summary>
    private static string[] Names(IEnumerable<Component> items) => items.Select(i => i.name).ToArray();

    [Fact]
    public void HudFindsTheRunsWidgetsRailsAndPlayerCanvasAndIsEmptyOutsideARun()
    {
        // The scope is block-scoped, so the run is gone before the assertions after the block,
        // which test the out-of-run values.
        using (new RunScope())
        {
            var hud = Host.Hud!;
            var canvas = Host.Player!.playerCanvas!;
            Assert.Same(hud, Hud.Menu);
            // Pairs each HUDMenu field with the matching Hud accessor by position, so a failure
            // points at the index of the wrong accessor.
            Assert.Equal(
                new Component?[] { hud.bossAlertWidget, hud.cycleAlertWidget, hud.difficultyAlertWidget, hud.bossHealthBarWidget, hud.experienceBarWidget, hud.timerWidget, hud.currencyText, hud.deathText, hud.ingameBuildDisplayerWidget },
                new Component?[] { Hud.BossAlert, Hud.CycleAlert, Hud.DifficultyAlert, Hud.BossHealth, Hud.Experience, Hud.Timer, Hud.Currency, Hud.Deaths, Hud.Build });
            Assert.Equal(["SpotA", "SpotB", "SpotC"], Names(Hud.Spots));
            // Slots are joined in rail order: techs, then gears, then the ultimate slot last.
            Assert.Equal(["Tech1", "Tech2", "Gear1", "Ultimate"], Names([.. Hud.Techs, .. Hud.Gears, Hud.UltimateSlot!]));
            Assert.Equal(
                new Component?[] { canvas, canvas.healthFill, canvas.dashBar, canvas.dashDisplayer, canvas.activeFill, canvas.activeIcon },
                new Component?[] { Hud.PlayerCanvas, Hud.HealthFill, Hud.DashBar, Hud.Dashes, Hud.UltimateFill, Hud.UltimateIcon });
            // After one spot and the first tech element are destroyed, the next read must leave
            // out SpotB and Tech1, so the lists follow the live scene.
            Object.Destroy(hud.spotWidgetHandler!.spotB!.gameObject);
            Object.Destroy(hud.ingameBuildDisplayerWidget!.TechElementList![0].gameObject);
            Assert.Equal(["SpotA", "SpotC", "Tech2"], Names([.. Hud.Spots, .. Hud.Techs]));
            // Loading another run while one is open replaces Host.Hud, and Hud.Menu must follow
            // the new instance.
            Host.LoadRun();
            Assert.Same(Host.Hud, Hud.Menu);
        }

        // By now the scope's Dispose has left the run and run a frame, so every accessor reads
        // null and every list is empty instead of throwing.
        Assert.Null(Hud.Menu);
        Assert.Equal(new object?[] { null, null, null, null, null, null, null },
            new object?[] { Hud.BossAlert, Hud.Timer, Hud.Build, Hud.UltimateSlot, Hud.PlayerCanvas, Hud.HealthFill, Hud.UltimateIcon });
        Assert.Empty(Hud.Spots);
        Assert.Empty(Hud.Techs);
        Assert.Empty(Hud.Gears);
    }

    [Fact]
    public void MessageGoesThroughTheGamesNotificationServiceAndIsRefusedOutsideARun()
    {
        using (new RunScope())
        {
            // ShowMessage returns true when the run's notification service got the text, and
            // Host.Notifications records what was shown.
            Assert.True(Hud.ShowMessage("Wave 10"));
            Assert.Equal(["Wave 10"], Host.Notifications!.Shown);
        }

        // Outside a run the call returns false instead of throwing.
        Assert.False(Hud.ShowMessage("Too late"));
    }

    [Fact]
    public void AlertPlaysTheBannerThenRestoresSubtitleAndLocalisationAndIsRefusedWhileBusyOrWithoutBanner()
    {
        // With run: false the first call finds no banner, which exercises the refusal and its
        // logged warning.
        using var _ = new RunScope(run: false);
        Assert.False(Hud.ShowAlert("No run"));
        Assert.Contains("[Warning] Hud.ShowAlert: boss panel not found.", MelonLogger.Lines);

        Host.LoadRun();
        var banner = Host.Hud!.bossAlertWidget!;
        var name = banner.bossNameLocalize!;
        var subtitle = banner.transform.Find("Subtitle")!.GetComponent<Localize>()!;
        (bool, string, bool, string, bool) State() => (banner.gameObject.activeSelf, name.GetComponent<TextMeshProUGUI>()!.text,
            name.enabled, subtitle.GetComponent<TextMeshProUGUI>()!.text, subtitle.enabled);

        // The first alert takes the banner. The second is made before any frame runs and is
        // refused because the banner is busy.
        Assert.True(Hud.ShowAlert("WAVE 10", "The swarm grows"));
        Assert.False(Hud.ShowAlert("Another"));
        // After one frame the banner shows the given texts, and both Localize components are
        // disabled so localisation cannot overwrite them.
        Host.Frame();
        Assert.Equal((true, "WAVE 10", false, "The swarm grows", false), State());
        // Runs frames until the widget reports Idle, capped at 100 so a banner that never finishes
        // fails the assertion instead of hanging the test.
        for (var i = 0; i < 100 && banner.Status != BossAlertWidget.DisplayStatus.Idle; i++) Host.Frame();
        // One more frame after Idle performs the restore: the banner is hidden, the subtitle
        // returns to its localised "Defeat it" and both Localize components are re-enabled, while
        // the name keeps "WAVE 10".
        Host.Frame();
        Assert.Equal((false, "WAVE 10", true, "Defeat it", true), State());
        // Once restored, the banner accepts a new alert.
        Assert.True(Hud.ShowAlert("Free again"));
    }

    [Fact]
    public void ClonerFindsAndCopiesAWidgetOntoTheOverlayWithoutLocalisationAndReachesItsLabels()
    {
        using var _ = new RunScope();
        var hud = Host.Hud!;
        // FindWidget and FindMenu return the live HUD instances themselves.
        Assert.Same(hud.timerWidget, MenuCloner.FindWidget<TimerWidget>());
        Assert.Same(hud, MenuCloner.FindMenu<HUDMenu>());

        // Without a parent or a name, the copy goes under the overlay canvas, active, named after
        // the source with " (SwarmKit)" appended.
        var clone = MenuCloner.Clone(hud.bossAlertWidget!)!;
        Assert.Equal(("BossAlert (SwarmKit)", true, UiBuilder.Canvas.transform), (clone.name, clone.activeSelf, clone.transform.parent));
        // The copy has no Localize left, so set text stays put; the source keeps its two.
        Assert.Empty(clone.GetComponentsInChildren<Localize>(true));
        Assert.Equal(2, hud.bossAlertWidget!.GetComponentsInChildren<Localize>(true).Length);
        // SetText finds a label by child name and returns false when no child has that name.
        Assert.True(MenuCloner.SetText(clone, "Subtitle", "Hold on"));
        Assert.False(MenuCloner.SetText(clone, "Missing", "x"));
        // Labels maps child names to texts. The pairs are ordered before comparing so the test
        // does not depend on enumeration order. BossName still carries the source's text.
        Assert.Equal(["BossName=THE HIVE", "Subtitle=Hold on"], MenuCloner.Labels(clone).Select(p => $"{p.Key}={p.Value.text}").Order());

        // A parent and a name passed in replace both defaults.
        var clock = MenuCloner.Clone(hud.timerWidget!, hud.transform, "Clock")!;
        Assert.Equal(("Clock", hud.transform), (clock.name, clock.transform.parent));
        // A null source yields null and a logged warning instead of an exception.
        Assert.Null(MenuCloner.Clone(null!));
        Assert.Contains("[Warning] MenuCloner.Clone: null source.", MelonLogger.Lines);
        // Returns the count removed. The HUD's only two Localize components are the boss alert's,
        // so the count matches the earlier check on the source.
        Assert.Equal(2, MenuCloner.StripLocalization(hud.gameObject));
    }

    [Fact]
    public void InspectorListsMenusAndWidgetsDescribesABranchAndListsLabels()
    {
        using var _ = new RunScope();
        var hud = Host.Hud!;
        // Menus are sorted before comparing because only the set matters: the HUD and a PauseMenu.
        Assert.Equal(["HUD", "PauseMenu"], Names(UiInspector.Menus()).Order());
        Assert.Equal(10, UiInspector.Widgets().Count);
        Assert.Same(hud, UiInspector.Menu<HUDMenu>());
        Assert.Same(hud.bossAlertWidget, UiInspector.Widget<BossAlertWidget>());

        // The scene text has a count header, then one line per entry: the type padded to 32
        // characters, a visible flag on some entries, and the hierarchy path.
        var scene = UiInspector.DescribeScene();
        Assert.Contains("--- 2 menus ---", scene);
        Assert.Contains($"  {"TemTemMenu",-32} visible=False PauseMenu", scene);
        Assert.Contains($"  {"SpotWidget",-32} HUD/Spots/SpotA", scene);
        // Gives the widget type and path, then one indented line per label with its quoted text,
        // Localize term and component list. Carriage returns are stripped so the comparison
        // ignores newline style.
        Assert.Equal("BossAlertWidget  HUD/BossAlert\n  BossName  \"THE HIVE\"  [Localize:Boss/Name]  (Localize)\n"
            + "  Subtitle  \"Defeat it\"  [Localize:Boss/Subtitle]  (Localize)\n", UiInspector.Describe(hud.bossAlertWidget!).Replace("\r", ""));
        // Depth 1 stops above the spot widgets, which sit two levels under the HUD
        // (HUD/Spots/SpotA).
        Assert.DoesNotContain("SpotA", UiInspector.Describe(hud, 1));
        // Each label gives its path, text and localisation term. The timer label has no Localize,
        // so its term is null.
        Assert.Equal([("HUD/BossAlert/BossName", "THE HIVE", "Boss/Name"), ("HUD/BossAlert/Subtitle", "Defeat it", "Boss/Subtitle")],
            UiInspector.Labels(hud.bossAlertWidget!));
        Assert.Equal([("HUD/Timer/Time", "00:00", null!)], UiInspector.Labels(hud.timerWidget!));
        // Null input gives "(null)" and no labels instead of an exception.
        Assert.Equal(("(null)", 0), (UiInspector.Describe(null!), UiInspector.Labels(null!).Count));
    }
}
