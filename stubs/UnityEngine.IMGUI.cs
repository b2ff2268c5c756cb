/*
 * Stand-in for Unity's immediate-mode GUI (IMGUI): Event.current as the host sets it, and GUI and GUILayout
 * drawing nothing but keeping what was drawn, so the host can read it. Toggle and Button answer the click
 * that the host makes on a control by its text; a window moves by the drag the host makes when it calls
 * DragWindow. In the game the real UnityEngine IMGUI module takes its place.
 */
namespace UnityEngine;

public enum EventType { MouseDown, MouseUp, KeyDown, KeyUp, Repaint, Layout }

public enum KeyCode { None = 0, Escape = 27, F8 = 289 }

public sealed class Event
{
    public static Event current { get; set; } = new();

    public EventType type { get; set; } = EventType.Repaint;
    public KeyCode keyCode { get; set; }
}

public sealed class GUIStyle
{
}

public sealed class GUISkin
{
    public GUIStyle button { get; } = new();
}

public static class GUI
{
    public sealed class WindowFunction
    {
        private readonly Action<int> _function;
        private WindowFunction(Action<int> function) => _function = function;
        public static implicit operator WindowFunction(Action<int> function) => new(function);
        public void Invoke(int id) => _function(id);
    }

    private static bool _dragged;

    public static GUISkin skin { get; } = new();

    /// <summary>The pointer's drag since the last frame, set by the host.</summary>
    public static Vector2 DragDelta { get; set; }

    public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
    {
        _dragged = false;
        GUILayout.Drawn.Add(text);
        func.Invoke(id);
        var moved = _dragged ? clientRect with { x = clientRect.x + DragDelta.x, y = clientRect.y + DragDelta.y } : clientRect;
        DragDelta = Vector2.zero;
        return moved;
    }

    public static void DragWindow(Rect position) => _dragged = true;
}

public static class GUILayout
{
    /// <summary>The texts drawn since the host last cleared it.</summary>
    public static readonly List<string> Drawn = [];

    /// <summary>The text of the control that the host clicks next.</summary>
    public static string? Click { get; set; }

    public static void Label(string text) => Drawn.Add(text);

    public static bool Toggle(bool value, string text, GUIStyle style) => Clicked(text) ? !value : value;

    public static bool Button(string text) => Clicked(text);

    public static void Space(float pixels)
    {
    }

    public static void BeginHorizontal()
    {
    }

    public static void EndHorizontal()
    {
    }

    public static Vector2 BeginScrollView(Vector2 scrollPosition) => scrollPosition;

    public static void EndScrollView()
    {
    }

    private static bool Clicked(string text)
    {
        Drawn.Add(text);
        if (Click != text) return false;
        Click = null;
        return true;
    }
}
