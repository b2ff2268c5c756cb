/*
 * Finds the game's menu and widget components in the loaded scenes, inactive ones included, and
 * turns them into readable text for debugging. Every finder catches its own exceptions: the list
 * finders log and return an empty list, and the single finders return null. DescribeScene writes
 * one line per object found, while Describe and Labels walk below one chosen component. Each read
 * of a game property goes through Safe or TypeName, which turn a throwing getter into "?" or a
 * fallback name, so one broken object does not abort the whole report.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Il2CppContent.UI.Menus;
using Il2CppContent.UI.Widgets;
using Il2CppI2.Loc;
using Il2CppTMPro;
using SwarmKit.Services;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SwarmKit.UI.Services;

/// <summary>What is actually in the scene right now: the game's menus and widgets, and what lies below them.</summary>
public static class UiInspector
{
    /// <summary>Every menu the game has created, shown or not.</summary>
    public static IReadOnlyList<TemTemMenu> Menus()
    {
        // Passing true includes inactive objects, so hidden menus are listed too; the array is
        // converted through ToManaged.
        try
        {
            return Object.FindObjectsOfType<TemTemMenu>(true).ToManaged();
        }
        catch (Exception exception)
        {
            // A failed lookup is logged at debug level only and reported as an empty list, not
            // thrown.
            SwarmKitLog.Debug($"UiInspector.Menus: {exception.Message}");
            return Array.Empty<TemTemMenu>();
        }
    }

    /// <summary>
    /// Same as Menus but for widgets: inactive ones count, and an empty list comes back when the
    /// lookup throws.
    /// </summary>
    public static IReadOnlyList<TemTemWidget> Widgets()
    {
        try
        {
            return Object.FindObjectsOfType<TemTemWidget>(true).ToManaged();
        }
        catch (Exception exception)
        {
            SwarmKitLog.Debug($"UiInspector.Widgets: {exception.Message}");
            return Array.Empty<TemTemWidget>();
        }
    }

    /// <summary>The one menu of this type, if it exists, active or not.</summary>
    public static T Menu<T>() where T : TemTemMenu
    {
        // Returns null both when none exists and when the lookup throws, so callers cannot tell
        // the two apart.
        try
        {
            return Object.FindObjectOfType<T>(true);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Widget counterpart of Menu: inactive objects count, and any exception becomes null.
    /// </summary>
    public static T Widget<T>() where T : TemTemWidget
    {
        try
        {
            return Object.FindObjectOfType<T>(true);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>Every menu and widget in the scene, with its type and hierarchy path, sorted by name.</summary>
    public static string DescribeScene()
    {
        var menus = Menus();
        var widgets = Widgets();
        var sb = new StringBuilder();
        sb.AppendLine(CultureInfo.InvariantCulture, $"--- {menus.Count} menus ---");
        // Sorted by GameObject name with ordinal comparison, so the order does not depend on
        // culture; the type name is padded to 32 columns and visibility to 5, the width of
        // "False".
        foreach (var menu in menus.OrderBy(static m => m.name, StringComparer.Ordinal))
            sb.AppendLine(CultureInfo.InvariantCulture, $"  {TypeName(menu),-32} visible={Safe(() => menu.IsVisible),-5} {menu.transform.HierarchyPath()}");
        sb.AppendLine(CultureInfo.InvariantCulture, $"--- {widgets.Count} widgets ---");
        foreach (var widget in widgets.OrderBy(static w => w.name, StringComparer.Ordinal))
            sb.AppendLine(CultureInfo.InvariantCulture, $"  {TypeName(widget),-32} {widget.transform.HierarchyPath()}");
        return sb.ToString();
    }

    /// <summary>One branch of the hierarchy below a component: names, labels, localization terms, and the
    /// other components on each entry.</summary>
    public static string Describe(Component root, int maxDepth = 5)
    {
        // A null root gives a placeholder line instead of an exception.
        if (root is null)
            return "(null)";
        var sb = new StringBuilder();

        // Recursive local function: each child gets its own line, indented two spaces per depth,
        // and its own children follow at once, so the output reads depth-first.
        void Walk(Transform node, int depth)
        {
            // Depth starts at 1 for the root's children, so with maxDepth 5 the levels 1 to 5 are
            // written and deeper ones are cut off.
            if (depth > maxDepth)
                return;
            foreach (var child in node.Children())
            {
                sb.Append(' ', depth * 2).Append(child.name);
                var label = child.GetComponent<TextMeshProUGUI>();
                if (label is not null)
                {
                    // Text is cut to 40 characters with newlines escaped; a label whose getter
                    // throws shows "?".
                    sb.Append("  \"").Append(Truncate(Safe(() => label.text))).Append('"');
                    // The localization term is only looked for on entries that carry a label.
                    var localize = child.GetComponent<Localize>();
                    if (localize is not null)
                        sb.Append("  [Localize:").Append(Safe(() => localize.Term)).Append(']');
                }
                // Transform and the label are left out because they are already shown; null
                // entries are skipped before their type is read.
                var others = child.GetComponents<Component>()
                    .Where(static m => m is not null && m is not Transform && m is not TextMeshProUGUI)
                    .Select(static t => t.GetIl2CppType().Name);
                var rest = string.Join(", ", others);
                if (rest.Length > 0)
                    sb.Append("  (").Append(rest).Append(')');
                sb.AppendLine();
                Walk(child, depth + 1);
            }
        }
        // The header line names the root itself; the walk then starts at depth 1 with its
        // children.
        sb.Append(TypeName(root)).Append("  ").AppendLine(root.transform.HierarchyPath());
        Walk(root.transform, 1);
        return sb.ToString();
    }

    /// <summary>Every TextMeshProUGUI under a root, as (path, text, localization term).</summary>
    public static IReadOnlyList<(string Path, string Text, string Term)> Labels(Component root)
    {
        // Never null: a null root gives an empty list, and a search that throws part way returns
        // what was gathered so far.
        var list = new List<(string, string, string)>();
        if (root is null)
            return list;
        try
        {
            // true includes labels on inactive objects; the search covers the root's own object as
            // well as everything below it.
            foreach (var label in root.GetComponentsInChildren<TextMeshProUGUI>(true))
            {
                var localize = label.GetComponent<Localize>();
                list.Add((
                    label.transform.HierarchyPath(),
                    Safe(() => label.text),
                    localize is null ? null : Safe(() => localize.Term)));
            }
        }
        catch (Exception exception)
        {
            SwarmKitLog.Debug($"UiInspector.Labels: {exception.Message}");
        }
        return list;
    }

    /// <summary>Class name for any component - works even when Il2Cpp will not cast it.</summary>
    private static string TypeName(Component component)
    {
        try
        {
            // GetIl2CppType gives the runtime class even where the managed wrapper is typed as a
            // base class; if it throws, the GameObject name stands in.
            return component.GetIl2CppType().Name;
        }
        catch
        {
            return component.name;
        }
    }

    /// <summary>
    /// Maps a throwing getter to "?" and a null result to "", so callers can always append or
    /// measure the result.
    /// </summary>
    private static string Safe(Func<string> f)
    {
        try
        {
            return f() ?? "";
        }
        catch
        {
            return "?";
        }
    }

    /// <summary>
    /// Used for visibility: gives "True" or "False", or "?" when the getter throws.
    /// </summary>
    private static string Safe(Func<bool> f)
    {
        try
        {
            return f().ToString();
        }
        catch
        {
            return "?";
        }
    }

    /// <summary>
    /// Example: a 50-character text becomes its first 40 characters plus "…". Newlines are replaced
    /// after cutting, each by two characters, so the result can run longer than max.
    /// </summary>
    private static string Truncate(string value, int max = 40) =>
        value.Length <= max ? value.Replace("\n", "\\n") : value[..max].Replace("\n", "\\n") + "…";
}
