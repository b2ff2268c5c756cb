/*
 * Finds game menus and widgets already in the scene, copies them onto the overlay canvas, and
 * reaches their text labels. Clone instantiates the source GameObject, renames it, runs
 * StripLocalization on the copy so its Localize components stop overwriting text, and then
 * activates it. SetText and Labels change or collect the copy's TextMeshProUGUI children by
 * GameObject name. Every method logs a failure and returns null, false, zero or a partial result
 * instead of throwing.
 */
using Il2CppContent.UI.Menus;
using Il2CppContent.UI.Widgets;
using Il2CppI2.Loc;
using Il2CppTMPro;
using SwarmKit.Services;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SwarmKit.UI.Services;

/// <summary>
/// Useful for cloning game menus: they come with their Canvas hierarchy,
/// fonts, events and bindings ready to go — changing content is much cheaper
/// than rebuilding UI from scratch.
///
/// A clone carries <c>I2.Loc.Localize</c> components, which re-apply their
/// key over whatever we set. <see cref="StripLocalization"/> removes them.
/// </summary>
public static class MenuCloner
{
    /// <summary>Locates a game widget already present in the scene.</summary>
    public static T? FindWidget<T>() where T : TemTemWidget
    {
        // Any exception from the scene search is logged at debug level and reported as null, the
        // same as when no instance exists.
        try
        {
            return Object.FindObjectOfType<T>();
        }
        catch (Exception ex)
        {
            SwarmKitLog.Debug($"FindWidget<{typeof(T).Name}> : {ex.Message}");
            return null;
        }
    }

    /// <summary>Locates a game menu already present in the scene.</summary>
    public static T? FindMenu<T>() where T : TemTemMenu
    {
        try
        {
            return Object.FindObjectOfType<T>();
        }
        catch (Exception ex)
        {
            SwarmKitLog.Debug($"FindMenu<{typeof(T).Name}> : {ex.Message}");
            return null;
        }
    }

    /// <summary>Clones any widget or menu (they're plain MonoBehaviours that
    /// respond to SetActive). Defaults to our own canvas so everything draws
    /// together.</summary>
    public static GameObject? Clone(Component source, Transform? parent = null, string? name = null)
    {
        if (source is null)
        {
            SwarmKitLog.Warn("MenuCloner.Clone: null source.");
            return null;
        }

        try
        {
            // Without a parent the copy goes under the overlay canvas, which creates that canvas
            // on first use; false keeps the source's local position, rotation and scale relative
            // to the new parent.
            var clone = Object.Instantiate(source.gameObject, parent ?? UiBuilder.Canvas.transform, false);
            clone.name = name ?? source.gameObject.name + " (SwarmKit)";
            StripLocalization(clone);
            clone.SetActive(true);
            return clone;
        }
        catch (Exception ex)
        {
            SwarmKitLog.Error($"Cloning '{source.gameObject.name}'", ex);
            return null;
        }
    }

    /// <summary>Removes the copied <see cref="Localize"/> components — without
    /// them the clone stops showing the source menu's strings again. Returns how many
    /// were removed.</summary>
    public static int StripLocalization(GameObject root)
    {
        var removed = 0;
        try
        {
            // An exception partway through ends the loop, but the count of components already
            // handled is still returned.
            foreach (var localize in root.GetComponentsInChildren<Localize>(true))
            {
                localize.SafeDestroy();
                removed++;
            }
        }
        catch (Exception ex)
        {
            SwarmKitLog.Debug($"StripLocalization: {ex.Message}");
        }

        if (removed > 0) SwarmKitLog.Debug($"{removed} Localize components removed from '{root.name}'.");
        return removed;
    }

    /// <summary>Swaps the text of a child GameObject's first
    /// <c>TextMeshProUGUI</c> (by GameObject name).</summary>
    public static bool SetText(GameObject root, string childName, string text)
    {
        // Only the named child's own component is used, not one on its descendants, so false means
        // either no child has that name or it carries no TextMeshProUGUI.
        var child = root.transform.FindChildRecursive(childName);
        var label = child?.GetComponent<TextMeshProUGUI>();
        if (label is null) return false;
        label.text = text;
        return true;
    }

    /// <summary>The root's text children by GameObject name.</summary>
    public static IReadOnlyDictionary<string, TextMeshProUGUI> Labels(GameObject root)
    {
        var labels = new Dictionary<string, TextMeshProUGUI>(StringComparer.Ordinal);
        try
        {
            // Inactive children are included; when several labels share a GameObject name, the one
            // found last replaces the earlier ones.
            foreach (var label in root.GetComponentsInChildren<TextMeshProUGUI>(true))
                labels[label.gameObject.name] = label;
        }
        catch (Exception ex)
        {
            SwarmKitLog.Debug($"Labels: {ex.Message}");
        }

        return labels;
    }
}
