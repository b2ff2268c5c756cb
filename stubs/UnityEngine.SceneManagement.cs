/*
 * Stand-in for Unity's scene management (UnityEngine.SceneManagement): named scenes that hold root objects,
 * with the loaded and unloaded callbacks. The host loads and unloads them. In the game the real UnityEngine
 * assembly takes its place.
 */
using UnityEngine.Events;

namespace UnityEngine.SceneManagement;

public enum LoadSceneMode { Single, Additive }

public readonly record struct Scene(string name, int handle)
{
    public bool isLoaded => SceneManager.Loaded.Contains(this);

    public GameObject[] GetRootGameObjects()
    {
        var scene = this;
        return GameObject.Live.Where(g => g.transform.parent is null && g.home == scene).ToArray();
    }
}

public static class SceneManager
{
    internal static readonly Scene DontDestroyOnLoadScene = new("DontDestroyOnLoad", -1);
    internal static readonly List<Scene> Loaded = [new("Init", 0)];
    private static Scene _active = Loaded[0];

    public static UnityAction<Scene, LoadSceneMode>? sceneLoaded;
    public static UnityAction<Scene>? sceneUnloaded;

    public static int sceneCount => Loaded.Count;
    public static Scene GetSceneAt(int index) => Loaded[index];
    public static Scene GetActiveScene() => _active;

    /// <summary>The host's load: opens the scene, lets <paramref name="build"/> fill it, then raises sceneLoaded.</summary>
    internal static Scene Load(string name, Action build)
    {
        var scene = new Scene(name, Loaded.Max(s => s.handle) + 1);
        Loaded.Add(scene);
        _active = scene;
        build();
        sceneLoaded?.Invoke(scene, LoadSceneMode.Additive);
        return scene;
    }

    /// <summary>The host's unload: destroys the scene's roots, then raises sceneUnloaded.</summary>
    internal static void Unload(Scene scene)
    {
        foreach (var root in scene.GetRootGameObjects())
            Object.Destroy(root);
        Loaded.Remove(scene);
        _active = Loaded[0];
        sceneUnloaded?.Invoke(scene);
    }
}
