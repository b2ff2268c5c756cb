/*
 * Keeps a bounded in-memory journal of SwarmEvents notifications and draws a draggable IMGUI
 * window with three tabs over it. Enable attaches the event handlers once, and each handler only
 * turns its event into a text line through Append, which timestamps it and drops the oldest lines
 * past the cap. Draw must run from OnGUI every frame: it reads the toggle key from the current
 * IMGUI event, then hands the window body to DrawWindow, which picks the tab drawer from the
 * static _tab. Disable empties the journal, clears the wired flag and hides the window, which lets
 * a later Enable run its wiring again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Il2Cpp;
using SwarmKit.Services;
using SwarmKit.UI.Models;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SwarmKit.UI.Services;

/// <summary>
/// Panneau de diagnostic intégré.
/// </summary>
/// <remarks>
/// Touche par défaut : <c>F8</c> (modifiable). Trois volets :
/// <list type="bullet">
///   <item>l'<b>état</b> — la scène, le joueur, le timer, la présence des systèmes ;</item>
///   <item>le <b>journal</b> — un défilé des événements de <see cref="SwarmEvents"/> ;</item>
///   <item>la <b>hiérarchie</b> — un dump vers le log.</item>
/// </list>
/// </remarks>
public static class DebugOverlay
{
    /// <summary>
    /// Cap on journal lines; Append trims back to it after every insertion, so the 201st line
    /// evicts the oldest one.
    /// </summary>
    private const int MaxLogLines = 200;

    /// <summary>
    /// FIFO order matches display order: DrawLog walks the queue oldest first, and Dequeue removes
    /// from that same end.
    /// </summary>
    private static readonly Queue<string> Log = new();
    /// <summary>
    /// Disposed and emptied by Disable.
    /// </summary>
    private static readonly List<IEventSubscription> Subscriptions = new();

    /// <summary>
    /// Window position and size in screen pixels; GUI.Window returns the dragged rectangle and Draw
    /// stores it back, which is how a move persists across frames.
    /// </summary>
    private static Rect _window = new(24f, 24f, 460f, 520f);
    private static Vector2 _scroll;
    private static DebugTab _tab = DebugTab.Status;
    /// <summary>
    /// Guards Enable so the handlers are attached once per Enable/Disable cycle.
    /// </summary>
    private static bool _wired;

    /// <summary>Touche qui bascule le panneau. <see cref="KeyCode.F8"/> par défaut.</summary>
    public static KeyCode ToggleKey { get; set; } = KeyCode.F8;

    /// <summary>État d'ouverture du panneau.</summary>
    public static bool IsVisible { get; set; }

    /// <summary>
    /// S'abonne aux événements d'UI pour alimenter le journal. Idempotent.
    /// </summary>
    public static void Enable()
    {
        if (_wired)
        {
            return;
        }

        _wired = true;

        // Each lambda reduces its payload to a name or a flag; a boss wave, for example, logs
        // "WaveStarted boss=True".
        Subscriptions.Add(Il2CppEvent.Subscribe<Action>(() => Append("GameReady"), h => SwarmEvents.GameReady += h, h => SwarmEvents.GameReady -= h));
        Subscriptions.Add(Il2CppEvent.Subscribe<Action<Scene>>(s => Append($"SceneLoaded {s.name}"), h => SwarmEvents.SceneLoaded += h, h => SwarmEvents.SceneLoaded -= h));
        Subscriptions.Add(Il2CppEvent.Subscribe<Action<Scene>>(s => Append($"SceneUnloaded {s.name}"), h => SwarmEvents.SceneUnloaded += h, h => SwarmEvents.SceneUnloaded -= h));
        Subscriptions.Add(Il2CppEvent.Subscribe<Action<Player>>(_ => Append("PlayerSpawned"), h => SwarmEvents.PlayerSpawned += h, h => SwarmEvents.PlayerSpawned -= h));
        Subscriptions.Add(Il2CppEvent.Subscribe<Action<Player>>(_ => Append("PlayerDespawned"), h => SwarmEvents.PlayerDespawned += h, h => SwarmEvents.PlayerDespawned -= h));
        Subscriptions.Add(Il2CppEvent.Subscribe<Action>(() => Append("RunStarted"), h => SwarmEvents.RunStarted += h, h => SwarmEvents.RunStarted -= h));
        Subscriptions.Add(Il2CppEvent.Subscribe<Action>(() => Append("RunEnded"), h => SwarmEvents.RunEnded += h, h => SwarmEvents.RunEnded -= h));
        Subscriptions.Add(Il2CppEvent.Subscribe<Action<Wave>>(w => Append($"WaveStarted boss={w.IsBoss}"), h => SwarmEvents.WaveStarted += h, h => SwarmEvents.WaveStarted -= h));
        Subscriptions.Add(Il2CppEvent.Subscribe<Action<Wave>>(w => Append($"WaveEnded boss={w.IsBoss}"), h => SwarmEvents.WaveEnded += h, h => SwarmEvents.WaveEnded -= h));
        Subscriptions.Add(Il2CppEvent.Subscribe<Action<int>>(c => Append($"EndlessCycleStarted {c}"), h => SwarmEvents.EndlessCycleStarted += h, h => SwarmEvents.EndlessCycleStarted -= h));
        Subscriptions.Add(Il2CppEvent.Subscribe<Action>(() => Append("GamePaused"), h => SwarmEvents.GamePaused += h, h => SwarmEvents.GamePaused -= h));
        Subscriptions.Add(Il2CppEvent.Subscribe<Action>(() => Append("GameResumed"), h => SwarmEvents.GameResumed += h, h => SwarmEvents.GameResumed -= h));
        Subscriptions.Add(Il2CppEvent.Subscribe<Action<Player>>(_ => Append("PlayerDied"), h => SwarmEvents.PlayerDied += h, h => SwarmEvents.PlayerDied -= h));

        Append("overlay enabled");
    }

    /// <remarks>
    /// À appeler dans <c>OnGUI</c> — c'est là que passent les événements d'entrée.
    /// </remarks>
    public static void Draw()
    {
        // Tested on the current IMGUI event because Draw runs inside OnGUI, where key presses
        // arrive as events; each KeyDown of the key flips visibility once.
        if (Event.current.type == EventType.KeyDown && Event.current.keyCode == ToggleKey)
        {
            IsVisible = !IsVisible;
        }

        if (!IsVisible)
        {
            return;
        }

        // The fixed id lets IMGUI match this window from frame to frame; the double cast turns the
        // method group into the delegate type GUI.Window expects.
        _window = GUI.Window(23_115, _window, (GUI.WindowFunction)(Action<int>)DrawWindow, "SwarmKit — debug");
    }

    /// <summary>Ajoute une ligne au journal affiché. À appeler aussi hors des événements.</summary>
    /// <param name="message">Le message, préfixé automatiquement du temps écoulé.</param>
    public static void Append(string message)
    {
        // Elapsed seconds, right-aligned in 8 characters with two decimals: 12.3456 gives "[
        // 12.35] GameReady".
        Log.Enqueue($"[{Time.realtimeSinceStartup,8:F2}] {message}");

        while (Log.Count > MaxLogLines)
        {
            Log.Dequeue();
        }
    }

    private static void DrawWindow(int id)
    {
        GUILayout.BeginHorizontal();

        // Toggles drawn as buttons act as radio tabs: the one matching _tab shows pressed,
        // clicking another returns true and selects it, and clicking the active one returns false
        // and leaves _tab unchanged.
        if (GUILayout.Toggle(_tab == DebugTab.Status, "Status", GUI.skin.button))
        {
            _tab = DebugTab.Status;
        }

        if (GUILayout.Toggle(_tab == DebugTab.Events, "Journal", GUI.skin.button))
        {
            _tab = DebugTab.Events;
        }

        if (GUILayout.Toggle(_tab == DebugTab.Hierarchy, "Hierarchy", GUI.skin.button))
        {
            _tab = DebugTab.Hierarchy;
        }

        GUILayout.EndHorizontal();
        // One scroll position is shared by all three tabs.
        _scroll = GUILayout.BeginScrollView(_scroll);

        switch (_tab)
        {
            case DebugTab.Status:
                DrawStatus();
                break;
            case DebugTab.Events:
                DrawLog();
                break;
            case DebugTab.Hierarchy:
                DrawHierarchy();
                break;
        }

        GUILayout.EndScrollView();
        // Only a 20-pixel strip along the top starts a drag; the width is large enough to span any
        // window size.
        GUI.DragWindow(new Rect(0f, 0f, 10_000f, 20f));
    }

    /// <summary>
    /// Rebuilt on every repaint from live Game properties, so nothing shown here is cached.
    /// </summary>
    private static void DrawStatus()
    {
        GUILayout.Label($"Game.IsReady : {Game.IsReady}");
        GUILayout.Label($"Scene: {Game.ActiveScene?.name ?? "—"}  (coop = {Game.IsCoop})");
        GUILayout.Label("Player: " + (Game.LocalPlayer is null ? "—" : "present"));
        GUILayout.Label("Stage : " + (Game.CurrentStage is null ? "—" : Game.CurrentStage.stageName.ToString()));
        GUILayout.Label($"Game time: {Game.ElapsedTime:F1}s");
        GUILayout.Label($"Mods pilotant SwarmKit : {SwarmKitRuntime.UserCount}");
        GUILayout.Label($"Abonnements ouverts : {Il2CppEvent.ActiveSubscriptions.Count}");

        GUILayout.Space(8f);
        GUILayout.Label("— Resolved systems —");
        Line("StageSystem", Game.Stages is not null);
        Line("TimerService", Game.Timer is not null);
        Line("SceneSystem", Game.Scenes is not null);
        Line("SpawnerService", Game.Spawner is not null);
        Line("PerkSystem", Game.Perks is not null);
        Line("RunStatsService", Game.RunStats is not null);

        GUILayout.Space(8f);
        GUILayout.Label("— Accroches —");
        // Sorted by hook name so the lines keep a stable order between frames.
        foreach (var (hook, bound) in SwarmKitRuntime.HookStatus.OrderBy(h => h.Key))
        {
            Line(hook, bound);
        }

        GUILayout.Space(8f);
        // Reading GameStyle.Font here runs its scene search on each repaint until a font has been
        // found.
        GUILayout.Label("Game font: " + (GameStyle.Font?.name ?? "not found"));
    }

    /// <summary>
    /// "OK" is padded to five characters, the width of the failure marker, so the labels line up.
    /// </summary>
    private static void Line(string label, bool ok) =>
        GUILayout.Label("  " + (ok ? "OK   " : "ÉCHEC") + " " + label);

    private static void DrawLog()
    {
        foreach (var line in Log)
        {
            GUILayout.Label(line);
        }

        if (Log.Count == 0)
        {
            GUILayout.Label("(no event)");
        }
    }

    private static void DrawHierarchy()
    {
        if (GUILayout.Button("Dump the scene hierarchy to the log"))
        {
            // The full dump goes to the log, not the window; each scene root is passed to
            // DumpHierarchy with depth 3 and the flag true.
            var builder = new System.Text.StringBuilder();

            foreach (var root in UnityExtensions.SceneRoots())
            {
                builder.Append(UnityExtensions.DumpHierarchy(root.transform, 3, true));
            }

            SwarmKitLog.Info("\n" + builder);
            Append("hierarchy dumped to the MelonLoader log");
        }

        GUILayout.Space(8f);

        // Only root names are listed, at most 40, which bounds the layout work done per frame.
        foreach (var root in UnityExtensions.SceneRoots().Take(40))
        {
            GUILayout.Label(root.name);
        }
    }

    /// <summary>Libère les abonnements. À appeler à la désactivation du mod.</summary>
    public static void Disable()
    {
        foreach (var subscription in Subscriptions)
        {
            subscription.Dispose();
        }

        Subscriptions.Clear();
        Log.Clear();
        // Resetting the flag allows Enable to wire the handlers again on a later call.
        _wired = false;
        IsVisible = false;
    }
}
