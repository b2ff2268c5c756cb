/*
 * Stand-in for MelonLoader: the melon base with the callbacks SwarmKit and its example use, the registered
 * melons, the logger (lines are printed and kept, so the host can read them) and coroutines stepped with
 * the host's frames. In the game the real MelonLoader takes its place.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Reflection;
using UnityEngine;

namespace MelonLoader;

/// <summary>Names the melon class of an assembly.</summary>
[AttributeUsage(AttributeTargets.Assembly)]
public sealed class MelonInfoAttribute : Attribute
{
    public MelonInfoAttribute(Type type, string name, string version, string author) => SystemType = type;

    public Type SystemType { get; }
}

public sealed class MelonAssembly(Assembly assembly)
{
    public Assembly Assembly { get; } = assembly;
}

public abstract class MelonBase
{
    private static readonly List<MelonBase> Melons = [];

    public static ReadOnlyCollection<MelonBase> RegisteredMelons => Melons.AsReadOnly();

    public MelonAssembly MelonAssembly { get; private set; }

    public virtual void OnInitializeMelon()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnGUI()
    {
    }

    /// <summary>The host's load: creates the class the assembly's MelonInfo names, registers it and initialises it.</summary>
    internal static MelonBase Load(Assembly assembly)
    {
        var info = assembly.GetCustomAttribute<MelonInfoAttribute>()
            ?? throw new InvalidOperationException($"{assembly.GetName().Name} has no MelonInfo.");
        var melon = (MelonBase)Activator.CreateInstance(info.SystemType)!;
        melon.MelonAssembly = new MelonAssembly(assembly);
        Melons.Add(melon);
        melon.OnInitializeMelon();
        return melon;
    }
}

public abstract class MelonMod : MelonBase
{
}

public static class MelonLogger
{
    /// <summary>Every line logged, oldest first.</summary>
    public static readonly List<string> Lines = [];

    public static void Msg(string text) => Write(text);
    public static void Warning(string text) => Write("[Warning] " + text);
    public static void Error(string text) => Write("[Error] " + text);
    public static void Error(string text, Exception exception) => Write($"[Error] {text}: {exception}");

    internal static void Write(string line)
    {
        Lines.Add(line);
        Console.WriteLine(line);
    }
}

public static class MelonDebug
{
    /// <summary>Kept with the other lines but not printed, as outside MelonLoader's debug mode.</summary>
    public static void Msg(string text) => MelonLogger.Lines.Add("[Debug] " + text);
}

public static class MelonCoroutines
{
    public static object Start(IEnumerator routine) => new Coroutine(routine, null);
}
