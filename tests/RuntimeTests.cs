/*
 * Tests SwarmKit's runtime layer: the F8 debug overlay drawn through TestMod.OnGUI, the hooks
 * SwarmKitRuntime binds to a run's services and the SwarmEvents they raise, the Game accessors,
 * Il2CppEvent subscriptions, and the Transform and texture helpers. Host.Frame advances one frame
 * and returns the lines the overlay drew. GUILayout.Click and GUI.DragDelta feed input into the
 * frames that follow. The state under test is static and shared, so each test undoes its clicks,
 * overlay and handlers in a finally block or through RunScope.
 */
using System.Reflection;
using Il2Cpp;
using Il2CppZenject;
using MelonLoader;
using Stubs;
using SwarmKit.Services;
using SwarmKit.UI.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace SwarmKit.Tests;

/// <summary>The debug overlay, SwarmKit's runtime and events, and SwarmKit.Services' helpers.</summary>
public class RuntimeTests
{
    /// <summary>
    /// A KeyDown for F8, passed into Host.Frame. The first press opens the overlay window and the
    /// next press closes it.
    /// </summary>
    private static readonly Event F8 = new() { type = EventType.KeyDown, keyCode = KeyCode.F8 };

    /// <summary>
    /// Sets the control the next layout pass reports as clicked, then runs that frame and returns
    /// what the overlay drew.
    /// </summary>
    private static List<string> Click(string control)
    {
        GUILayout.Click = control;
        return Host.Frame();
    }

    /// <summary>Writes each of SwarmEvents' events into <paramref name="seen"/>; the result unsubscribes.</summary>
    private static Action Listen(List<string> seen)
    {
        // Each handler is kept in a local so the returned action removes exactly the delegates it
        // added; a new lambda would not compare equal and would stay subscribed.
        Action ready = () => seen.Add("GameReady"), started = () => seen.Add("RunStarted"), ended = () => seen.Add("RunEnded"),
            paused = () => seen.Add("GamePaused"), resumed = () => seen.Add("GameResumed");
        Action<Scene> loaded = s => seen.Add("SceneLoaded " + s.name), unloaded = s => seen.Add("SceneUnloaded " + s.name);
        Action<Player> spawned = _ => seen.Add("PlayerSpawned"), despawned = _ => seen.Add("PlayerDespawned"), died = _ => seen.Add("PlayerDied");
        // Waves are recorded with their IsBoss flag so the expected list can tell which wave
        // raised each event.
        Action<Wave> waveStarted = w => seen.Add($"WaveStarted {w.IsBoss}"), waveEnded = w => seen.Add($"WaveEnded {w.IsBoss}");
        Action<int> cycle = c => seen.Add($"EndlessCycleStarted {c}");
        SwarmEvents.GameReady += ready; SwarmEvents.RunStarted += started; SwarmEvents.RunEnded += ended;
        SwarmEvents.GamePaused += paused; SwarmEvents.GameResumed += resumed; SwarmEvents.SceneLoaded += loaded;
        SwarmEvents.SceneUnloaded += unloaded; SwarmEvents.PlayerSpawned += spawned; SwarmEvents.PlayerDespawned += despawned;
        SwarmEvents.PlayerDied += died; SwarmEvents.WaveStarted += waveStarted; SwarmEvents.WaveEnded += waveEnded;
        SwarmEvents.EndlessCycleStarted += cycle;
        // Callers invoke this in finally, because SwarmEvents is static and leftover handlers
        // would keep writing into this list during later tests.
        return () =>
        {
            SwarmEvents.GameReady -= ready; SwarmEvents.RunStarted -= started; SwarmEvents.RunEnded -= ended;
            SwarmEvents.GamePaused -= paused; SwarmEvents.GameResumed -= resumed; SwarmEvents.SceneLoaded -= loaded;
            SwarmEvents.SceneUnloaded -= unloaded; SwarmEvents.PlayerSpawned -= spawned; SwarmEvents.PlayerDespawned -= despawned;
            SwarmEvents.PlayerDied -= died; SwarmEvents.WaveStarted -= waveStarted; SwarmEvents.WaveEnded -= waveEnded;
            SwarmEvents.EndlessCycleStarted -= cycle;
        };
    }

    [Fact]
    public void OverlayShowsOnF8AsADraggableWindowWithStatusJournalAndHierarchyAndDisableEmptiesIt()
    {
        using var _ = new RunScope();
        // Disable then Enable empties the overlay's journal, so this test starts from a known
        // state whatever ran before it.
        DebugOverlay.Disable();
        DebugOverlay.Enable();
        // The window rectangle is private, so reflection reads it to check the drag.
        var window = typeof(DebugOverlay).GetField("_window", BindingFlags.NonPublic | BindingFlags.Static)!;
        try
        {
            // A boss wave starts while the overlay is closed. Nothing is drawn, but the Journal
            // tab shows the event later.
            Host.Spawner!.StartWave(new Wave { IsBoss = true });
            Assert.Empty(Host.Frame());
            // The tab click and the F8 press go into the same frame, so the window opens directly
            // on the Status tab.
            GUILayout.Click = "Status";
            var status = Host.Frame(F8);
            Assert.Equal("SwarmKit — debug", status[0]);
            Assert.Contains("Game.IsReady : True", status);
            Assert.Contains("Stage : Crater", status);
            // The status lists each bound service and each event hook, marked OK.
            Assert.Contains("  OK    SpawnerService", status);
            Assert.Contains("  OK    WaveStarted", status);
            Assert.Contains("Game font: GameFont", status);

            // Reads the window rectangle before the drag so the later check can compare against
            // it.
            var before = (Rect)window.GetValue(null)!;
            // After the drag frames the rectangle has moved by exactly 30 and 40, with its size
            // unchanged.
            GUI.DragDelta = new Vector2(30f, 40f);
            Host.Frame();
            Host.Frame();
            Assert.Equal(before with { x = before.x + 30f, y = before.y + 40f }, window.GetValue(null));

            Assert.Contains(Click("Journal"), line => line.EndsWith("] WaveStarted boss=True"));
            for (var i = 0; i < 250; i++) DebugOverlay.Append($"line {i}");
            var journal = Host.Frame().Where(line => line.Contains("] line ")).ToList();
            Assert.Equal((200, "line 50"), (journal.Count, journal[0][11..]));

            Assert.Contains("PauseMenu", Click("Hierarchy"));
            // The dump is one multi-line log entry, each node followed by its component types, and
            // the journal records that it was written.
            Click("Dump the scene hierarchy to the log");
            Assert.Contains(MelonLogger.Lines, line => line.Contains("HUD  (Transform, HUDMenu)\n  BossAlert  (Transform, BossAlertWidget)\n"));
            Assert.Contains(Click("Journal"), line => line.EndsWith("] hierarchy dumped to the MelonLoader log"));
            // The second F8 closes the window, so the frame draws nothing.
            Assert.Empty(Host.Frame(F8));

            // Disabled, the overlay stops recording: the wave started next leaves no entry, and
            // the window F8 opens shows "(no event)".
            DebugOverlay.Disable();
            Assert.Empty(Host.Frame());
            Host.Spawner.StartWave(new Wave());
            Assert.Contains("(no event)", Host.Frame(F8));
            DebugOverlay.Enable();
            // Enabling resumes recording, and only the wave started after Enable appears.
            Host.Spawner.StartWave(new Wave());
            Assert.Single(Host.Frame(), line => line.EndsWith("] WaveStarted boss=False"));
        }
        finally
        {
            // Clearing the click and disabling the overlay keep this test's input and state out of
            // later tests.
            GUILayout.Click = null;
            DebugOverlay.Disable();
        }
    }

    [Fact]
    public void RuntimeRaisesSwarmEventsWhileARunIsThereReleasesItsHooksAfterAndCountsItsUsers()
    {
        using var _ = new RunScope(run: false);
        var seen = new List<string>();
        var stop = Listen(seen);
        // Counts the subscriptions already open so the count after the run can be compared with
        // the same baseline.
        var open = Il2CppEvent.ActiveSubscriptions.Count;
        try
        {
            Host.LoadRun();
            Host.Frame();
            // The first frame of a run binds ten hooks, each adding one Il2CppEvent subscription.
            Assert.Equal(10, SwarmKitRuntime.HookStatus.Count(hook => hook.Value));
            Assert.Equal(open + 10, Il2CppEvent.ActiveSubscriptions.Count);
            var (spawner, stages, timer, player) = (Host.Spawner!, Host.Stages!, Host.Timer!, Host.Player!);
            // Each call drives one game-service event. The expected list fixes both the mapping to
            // SwarmEvents and the order in which they are raised.
            stages.StartRun();
            spawner.Spawn(player);
            spawner.StartWave(new Wave { IsBoss = true });
            spawner.EndWave(new Wave());
            timer.Pause();
            stages.StartEndlessCycle(3);
            timer.Resume();
            spawner.Kill(player);
            spawner.Despawn(player);
            stages.EndRun();
            // Leaving the run and running a frame releases every hook. The wave started afterwards
            // goes unheard, so SceneUnloaded is the last recorded event.
            Host.LeaveRun();
            Host.Frame();
            spawner.StartWave(new Wave());
            Assert.Equal(["SceneLoaded Run", "GameReady", "RunStarted", "PlayerSpawned", "WaveStarted True", "WaveEnded False",
                "GamePaused", "EndlessCycleStarted 3", "GameResumed", "PlayerDied", "PlayerDespawned", "RunEnded", "SceneUnloaded Run"], seen);
            Assert.Empty(SwarmKitRuntime.HookStatus);
            Assert.Equal(open, Il2CppEvent.ActiveSubscriptions.Count);
            Assert.Equal(1, SwarmKitRuntime.UserCount);
        }
        finally
        {
            stop();
        }
    }

    [Fact]
    public void RuntimeRecordsAHookWhoseServiceIsMissingAsNotBound()
    {
        using var _ = new RunScope(run: false);
        // A SceneContext binding only a TimerService: the runtime hooks what it can resolve and
        // records the rest as false.
        var context = new GameObject("SceneContext").AddComponent<SceneContext>();
        context.Container.BindInstance(new TimerService());
        // One frame is enough for the runtime to find the context and try each hook.
        Host.Frame();
        Assert.Equal((true, false), (SwarmKitRuntime.HookStatus["GamePaused"], SwarmKitRuntime.HookStatus["WaveStarted"]));
        Assert.Contains("[Warning] Hooking WaveStarted: its service is not resolved.", MelonLogger.Lines);
        // Destroying the context and running a frame empties the status table, as leaving a run
        // does.
        Object.Destroy(context.gameObject);
        Host.Frame();
        Assert.Empty(SwarmKitRuntime.HookStatus);
    }

    [Fact]
    public void RuntimeRebindsWhenANewRunReplacesTheOldOneBetweenTwoFrames()
    {
        using var _ = new RunScope();
        var seen = new List<string>();
        var stop = Listen(seen);
        try
        {
            // A restart: the old run leaves and the new one loads before the next frame, as a scene load does.
            Host.LoadRun();
            // This single frame delivers both scene events, unload before load, then GameReady.
            // The wave that follows is heard, which shows the hooks now sit on the new run's
            // spawner.
            Host.Frame();
            Host.Spawner!.StartWave(new Wave());
            Assert.Equal(["SceneUnloaded Run", "SceneLoaded Run", "GameReady", "WaveStarted False"], seen);
        }
        finally
        {
            stop();
        }
    }

    [Fact]
    public void GameReadsNothingOutsideARunAndTheRunsServicesInside()
    {
        using var _ = new RunScope(run: false);
        // Outside a run each accessor returns its empty value and the active scene is "Init".
        Assert.Equal((false, null, null, null, false, 0f, "Init"),
            (Game.IsReady, Game.Resolve<TimerService>(), Game.LocalPlayer, Game.CurrentStage, Game.IsCoop, Game.ElapsedTime, Game.ActiveScene?.name));
        Host.LoadRun();
        Host.Frame();
        // Inside a run ElapsedTime reads 0.1 at this point, and Resolve returns null for a type
        // the container does not bind instead of throwing.
        Assert.Equal((true, Host.Timer, Host.Player, "Crater", 0.1f, "Run", null),
            (Game.IsReady, Game.Timer, Game.LocalPlayer, Game.CurrentStage?.stageName, Game.ElapsedTime, Game.ActiveScene?.name, Game.Resolve<string>()));
    }

    [Fact]
    public void SubscriptionIsListedUntilDisposedAndDisposingUnhooksOnce()
    {
        var timer = new TimerService();
        var (heard, removed) = (0, 0);
        Action handler = () => heard++;
        // Subscribe is given the handler plus add and remove delegates. The remove delegate counts
        // its calls so the test can check it runs only once.
        var subscription = Il2CppEvent.Subscribe(handler, h => timer.Paused += h, h => { removed++; timer.Paused -= h; });
        Assert.Contains(subscription, Il2CppEvent.ActiveSubscriptions);
        timer.Pause();
        subscription.Dispose();
        // A second Dispose does nothing: removed stays at 1, and the pause after disposal is not
        // heard.
        subscription.Dispose();
        timer.Pause();
        Assert.Equal((1, 1), (heard, removed));
        Assert.DoesNotContain(subscription, Il2CppEvent.ActiveSubscriptions);
    }

    [Fact]
    public void ExtensionsDestroySafelyAndWalkNameAndDumpAHierarchyDepthFirst()
    {
        using var _ = new RunScope(run: false);
        var root = new GameObject("Root").transform;
        Transform Child(Transform parent, string name)
        {
            var child = new GameObject(name).transform;
            child.SetParent(parent);
            return child;
        }

        try
        {
            // Builds Root/B/X/X and Root/X. The search returns Root/B/X because it goes
            // depth-first through B before reaching Root's own X.
            var deep = Child(Child(root, "B"), "X");
            Child(deep, "X");
            Child(root, "X");
            Assert.Same(deep, root.FindChildRecursive("X"));
            Assert.Null(root.FindChildRecursive("Nowhere"));
            Assert.Equal(("Root/B/X", "B,X"), (deep.HierarchyPath(), string.Join(",", root.Children().Select(c => c.name))));
            // Depth 2 shows two levels below the root, so the innermost X is left out. Each level
            // is indented by two spaces.
            Assert.Equal("Root\n  B\n    X\n  X\n", root.DumpHierarchy(2, false).Replace("\r", ""));
            // True appends each node's component types in parentheses.
            Assert.StartsWith("Root  (Transform)", root.DumpHierarchy(0, true));
            Assert.Contains(root.gameObject, UnityExtensions.SceneRoots());
            ((Object?)null).SafeDestroy();
            deep.gameObject.SafeDestroy();
            deep.gameObject.SafeDestroy();
            Assert.True(deep == null);
            // With B's X gone, even depth 5 shows B with no children.
            Assert.Equal("Root\n  B\n  X\n", root.DumpHierarchy(5, false).Replace("\r", ""));
        }
        finally
        {
            Object.Destroy(root.gameObject);
        }
    }

    [Fact]
    public void PngLoadsTheFirstEmbeddedNameAndIsNullWhenMissingOrNotAPng()
    {
        using var _ = new RunScope(run: false);
        var swarmKit = typeof(UiSkin).Assembly;
        // The names are tried in order and the first that exists is loaded: missing.png is skipped
        // and the 160-pixel-wide button image is returned.
        Assert.Equal(160, TextureHelper.LoadPng(swarmKit, ["missing.png", "SwarmKit.Assets.button.png"])?.width);
        Assert.Null(TextureHelper.LoadPng(swarmKit, ["missing.png"]));
        var core = typeof(object).Assembly;
        // The core library's first resource is not a PNG, so it loads as null with a warning
        // naming it.
        var notPng = core.GetManifestResourceNames()[0];
        Assert.Null(TextureHelper.LoadPng(core, [notPng]));
        Assert.Contains($"[Warning] {notPng} is not a PNG image.", MelonLogger.Lines);
    }
}
