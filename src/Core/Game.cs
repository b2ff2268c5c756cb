/*
 * The game's state as mods read it: services resolved from the run's Zenject context, and the values
 * SwarmKit's panels show. Outside a run there is no context, so every service and value reads null, false
 * or zero; nothing here throws.
 */
using Il2Cpp;
using Il2CppZenject;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace SwarmKit.Services;

public static class Game
{
    /// <summary>Compared with != so that a destroyed context counts as gone and triggers a new search.</summary>
    private static SceneContext? _context;

    /// <summary>The run's context, or null outside a run.</summary>
    internal static SceneContext? Context => _context != null ? _context : _context = Object.FindObjectOfType<SceneContext>();

    /// <summary>True while a run's context is loaded.</summary>
    public static bool IsReady => Context != null;

    /// <summary>A service from the run's context; null outside a run or when it is not bound.</summary>
    public static T? Resolve<T>() where T : class
    {
        try
        {
            var context = Context;
            return context == null ? null : context.Container.TryResolve<T>();
        }
        catch (Exception ex)
        {
            SwarmKitLog.Debug($"Game.Resolve<{typeof(T).Name}>: {ex.Message}");
            return null;
        }
    }

    public static StageSystem? Stages => Resolve<StageSystem>();
    public static TimerService? Timer => Resolve<TimerService>();
    public static SceneSystem? Scenes => Resolve<SceneSystem>();
    public static SpawnerService? Spawner => Resolve<SpawnerService>();
    public static PerkSystem? Perks => Resolve<PerkSystem>();
    public static RunStatsService? RunStats => Resolve<RunStatsService>();

    /// <summary>The active scene, or null when none is loaded.</summary>
    public static Scene? ActiveScene => SceneManager.GetActiveScene() is { isLoaded: true } scene ? scene : null;

    public static bool IsCoop => Scenes?.IsCoop ?? false;
    public static Player? LocalPlayer => Spawner?.LocalPlayer;
    public static Stage? CurrentStage => Stages?.CurrentStage;

    /// <summary>The run's clock in seconds; 0 outside a run.</summary>
    public static float ElapsedTime => Timer?.ElapsedTime ?? 0f;
}
