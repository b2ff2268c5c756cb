using MelonLoader;
using Stubs;
using SwarmKit.Services;
using SwarmKit.UI.Services;

[assembly: MelonInfo(typeof(SwarmKit.Tests.TestMod), "SwarmKit tests", "1.0.0", "SwarmKit")]

namespace SwarmKit.Tests;

/// <summary>The tests' mod: it uses SwarmKit and draws the debug overlay from OnGUI, as a mod author's does.</summary>
public sealed class TestMod : MelonMod
{
    public override void OnGUI() => DebugOverlay.Draw();
}

/// <summary>A test's setup: SwarmKit's runtime and the test mod registered once, no run, no overlay canvas and an
/// empty log to start from, then a run loaded unless <c>run</c> is false; disposing leaves it all clean again.
/// A frame runs between leaving a run and loading the next, so the runtime sees the run go.</summary>
internal sealed class RunScope : IDisposable
{
    private static bool _registered;

    public RunScope(bool run = true)
    {
        if (!_registered)
        {
            _registered = true;
            Host.Load(typeof(SwarmKitRuntime).Assembly);
            Host.Load(typeof(TestMod).Assembly);
        }

        Dispose();
        MelonLogger.Lines.Clear();
        if (!run) return;
        Host.LoadRun();
        Host.Frame();
    }

    public void Dispose()
    {
        Host.LeaveRun();
        Host.Frame();
        UiBuilder.Shutdown();
    }
}
