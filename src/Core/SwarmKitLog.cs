/*
 * SwarmKit's log: every line goes to MelonLoader's log, debug lines at MelonLoader's debug level.
 */
using MelonLoader;

namespace SwarmKit.Services;

/// <summary>SwarmKit's lines in the MelonLoader log.</summary>
public static class SwarmKitLog
{
    public static void Debug(string message) => MelonDebug.Msg(message);

    public static void Info(string message) => MelonLogger.Msg(message);

    public static void Warn(string message) => MelonLogger.Warning(message);

    public static void Error(string message, Exception exception) => MelonLogger.Error(message, exception);
}
