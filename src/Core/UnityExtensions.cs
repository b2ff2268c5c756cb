/*
 * Small helpers over Unity's objects: safe destruction, walking and naming a hierarchy, the loaded scenes'
 * roots, a text dump of a branch, and arrays from Il2Cpp as managed lists.
 */
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace SwarmKit.Services;

public static class UnityExtensions
{
    /// <summary>Destroys a live object; a null or already destroyed one is left alone. Never throws.</summary>
    public static void SafeDestroy(this Object? target)
    {
        if (target == null) return;
        try
        {
            Object.Destroy(target);
        }
        catch (Exception ex)
        {
            SwarmKitLog.Debug($"SafeDestroy: {ex.Message}");
        }
    }

    /// <summary>The direct children, in order.</summary>
    public static IEnumerable<Transform> Children(this Transform parent)
    {
        for (var i = 0; i < parent.childCount; i++)
            yield return parent.GetChild(i);
    }

    /// <summary>The first descendant of that name, depth first, or null.</summary>
    public static Transform? FindChildRecursive(this Transform parent, string name)
    {
        foreach (var child in parent.Children())
        {
            if (child.name == name) return child;
            var found = child.FindChildRecursive(name);
            if (found is not null) return found;
        }

        return null;
    }

    /// <summary>"Root/Child/Leaf".</summary>
    public static string HierarchyPath(this Transform transform) =>
        transform.parent is null ? transform.name : transform.parent.HierarchyPath() + "/" + transform.name;

    /// <summary>The root objects of every loaded scene.</summary>
    public static IEnumerable<GameObject> SceneRoots()
    {
        for (var i = 0; i < SceneManager.sceneCount; i++)
            foreach (var root in SceneManager.GetSceneAt(i).GetRootGameObjects())
                yield return root;
    }

    /// <summary>An indented tree, two spaces a level, down to <paramref name="maxDepth"/> levels below the
    /// root; with <paramref name="withComponents"/> each line also names its components.</summary>
    public static string DumpHierarchy(this Transform root, int maxDepth, bool withComponents)
    {
        var sb = new StringBuilder();

        void Walk(Transform node, int depth)
        {
            sb.Append(' ', depth * 2).Append(node.name);
            if (withComponents)
                sb.Append("  (").Append(string.Join(", ", node.GetComponents<Component>().Select(c => c.GetIl2CppType().Name))).Append(')');
            sb.AppendLine();
            if (depth < maxDepth)
                foreach (var child in node.Children())
                    Walk(child, depth + 1);
        }

        Walk(root, 0);
        return sb.ToString();
    }

    /// <summary>An array from Il2Cpp as a managed list.</summary>
    public static List<T> ToManaged<T>(this IEnumerable<T> items) => items.ToList();
}
