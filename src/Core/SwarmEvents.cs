/*
 * SwarmKit's events, raised by SwarmKitRuntime from Unity's scene callbacks and from its hooks on the
 * game's own events; mods subscribe here instead of hooking the game themselves.
 */
using Il2Cpp;
using UnityEngine.SceneManagement;

namespace SwarmKit.Services;

public static class SwarmEvents
{
    /// <summary>A run's context became available: its services resolve from here on.</summary>
    public static event Action? GameReady;
    public static event Action<Scene>? SceneLoaded;
    public static event Action<Scene>? SceneUnloaded;
    public static event Action<Player>? PlayerSpawned;
    public static event Action<Player>? PlayerDespawned;
    public static event Action<Player>? PlayerDied;
    public static event Action? RunStarted;
    public static event Action? RunEnded;
    public static event Action<Wave>? WaveStarted;
    public static event Action<Wave>? WaveEnded;
    /// <summary>The number of the endless cycle that began.</summary>
    public static event Action<int>? EndlessCycleStarted;
    public static event Action? GamePaused;
    public static event Action? GameResumed;

    internal static void OnGameReady() => GameReady?.Invoke();
    internal static void OnSceneLoaded(Scene scene) => SceneLoaded?.Invoke(scene);
    internal static void OnSceneUnloaded(Scene scene) => SceneUnloaded?.Invoke(scene);
    internal static void OnPlayerSpawned(Player player) => PlayerSpawned?.Invoke(player);
    internal static void OnPlayerDespawned(Player player) => PlayerDespawned?.Invoke(player);
    internal static void OnPlayerDied(Player player) => PlayerDied?.Invoke(player);
    internal static void OnRunStarted() => RunStarted?.Invoke();
    internal static void OnRunEnded() => RunEnded?.Invoke();
    internal static void OnWaveStarted(Wave wave) => WaveStarted?.Invoke(wave);
    internal static void OnWaveEnded(Wave wave) => WaveEnded?.Invoke(wave);
    internal static void OnEndlessCycleStarted(int cycle) => EndlessCycleStarted?.Invoke(cycle);
    internal static void OnGamePaused() => GamePaused?.Invoke();
    internal static void OnGameResumed() => GameResumed?.Invoke();
}
