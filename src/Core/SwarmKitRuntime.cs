/*
 * SwarmKit's own mod, the class MelonLoader starts. It turns Unity's scene callbacks into SwarmEvents,
 * watches each frame for the run's context to come or go, and while it is there keeps one hook on each of
 * the game's events, recording in HookStatus whether each one bound.
 */
using Il2Cpp;
using Il2CppZenject;
using MelonLoader;
using SwarmKit.Services;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

[assembly: MelonInfo(typeof(SwarmKitRuntime), "SwarmKit", "1.0.0", "SwarmKit")]

namespace SwarmKit.Services;

public sealed class SwarmKitRuntime : MelonMod
{
    private static readonly Dictionary<string, bool> Hooks = new(StringComparer.Ordinal);
    private static readonly List<IEventSubscription> Subscriptions = [];
    private SceneContext? _context;

    /// <summary>Each hook on the game's events by name, with whether it bound.</summary>
    public static IReadOnlyDictionary<string, bool> HookStatus => Hooks;

    /// <summary>The other loaded mods whose assembly references SwarmKit.</summary>
    public static int UserCount => MelonBase.RegisteredMelons.Count(melon =>
        melon is not SwarmKitRuntime && melon.MelonAssembly.Assembly.GetReferencedAssemblies()
            .Any(reference => reference.Name == typeof(SwarmKitRuntime).Assembly.GetName().Name));

    public override void OnInitializeMelon()
    {
        SceneManager.sceneLoaded += (UnityAction<Scene, LoadSceneMode>)new Action<Scene, LoadSceneMode>((scene, _) => SwarmEvents.OnSceneLoaded(scene));
        SceneManager.sceneUnloaded += (UnityAction<Scene>)new Action<Scene>(SwarmEvents.OnSceneUnloaded);
    }

    /// <summary>Binds the hooks and raises GameReady when a run's context comes; releases them when it goes,
    /// or when another run's context has taken its place since the last frame.</summary>
    public override void OnUpdate()
    {
        var context = Game.Context;
        // By reference: a destroyed context equals null under Unity's ==, and must still be released.
        if (ReferenceEquals(context, _context)) return;
        if (_context is not null) Release();
        _context = context;
        if (context is null) return;

        Bind();
        SwarmEvents.OnGameReady();
    }

    private static void Bind()
    {
        var spawner = Game.Spawner;
        var stages = Game.Stages;
        var timer = Game.Timer;
        Hook<Action<Player>>("PlayerSpawned", spawner, h => spawner!.PlayerSpawned += h, h => spawner!.PlayerSpawned -= h, SwarmEvents.OnPlayerSpawned);
        Hook<Action<Player>>("PlayerDespawned", spawner, h => spawner!.PlayerDespawned += h, h => spawner!.PlayerDespawned -= h, SwarmEvents.OnPlayerDespawned);
        Hook<Action<Player>>("PlayerDied", spawner, h => spawner!.PlayerDied += h, h => spawner!.PlayerDied -= h, SwarmEvents.OnPlayerDied);
        Hook<Action<Wave>>("WaveStarted", spawner, h => spawner!.WaveStarted += h, h => spawner!.WaveStarted -= h, SwarmEvents.OnWaveStarted);
        Hook<Action<Wave>>("WaveEnded", spawner, h => spawner!.WaveEnded += h, h => spawner!.WaveEnded -= h, SwarmEvents.OnWaveEnded);
        Hook<Action>("RunStarted", stages, h => stages!.RunStarted += h, h => stages!.RunStarted -= h, SwarmEvents.OnRunStarted);
        Hook<Action>("RunEnded", stages, h => stages!.RunEnded += h, h => stages!.RunEnded -= h, SwarmEvents.OnRunEnded);
        Hook<Action<int>>("EndlessCycleStarted", stages, h => stages!.EndlessCycleStarted += h, h => stages!.EndlessCycleStarted -= h, SwarmEvents.OnEndlessCycleStarted);
        Hook<Action>("GamePaused", timer, h => timer!.Paused += h, h => timer!.Paused -= h, SwarmEvents.OnGamePaused);
        Hook<Action>("GameResumed", timer, h => timer!.Resumed += h, h => timer!.Resumed -= h, SwarmEvents.OnGameResumed);
    }

    /// <summary>Hooks one of the game's events on <paramref name="source"/>; a missing source or a failing
    /// hook is recorded as not bound.</summary>
    private static void Hook<T>(string name, object? source, Action<T> add, Action<T> remove, T handler) where T : Delegate
    {
        var bound = source is not null;
        if (bound)
        {
            try
            {
                Subscriptions.Add(Il2CppEvent.Subscribe(handler, add, remove));
            }
            catch (Exception ex)
            {
                SwarmKitLog.Error($"Hooking {name}", ex);
                bound = false;
            }
        }
        else
        {
            SwarmKitLog.Warn($"Hooking {name}: its service is not resolved.");
        }

        Hooks[name] = bound;
    }

    private static void Release()
    {
        foreach (var subscription in Subscriptions)
            subscription.Dispose();
        Subscriptions.Clear();
        Hooks.Clear();
    }
}
