/*
 * Screen positions for windows, and the debug view's tabs.
 */
namespace SwarmKit.UI.Models;

/// <summary>Where a SwarmKit window sits on the screen.</summary>
public enum PanelAnchor
{
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight,
    Center,
}

internal enum DebugTab
{
    Status,
    Events,
    Hierarchy,
}
