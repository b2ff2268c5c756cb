/*
 * The host's part, played here in place of the game under MelonLoader: it loads SwarmKit and the example
 * mod, loads the run scene, runs frames, plays a few of a run's moments, presses F8, clicks the overlay's
 * tabs and the panel's button, and prints what came back.
 */
using Il2Cpp;
using Il2CppTMPro;
using SwarmKit.Example;
using SwarmKit.Services;
using SwarmKit.UI.Services;
using Stubs;
using UnityEngine;
using UnityEngine.UI;

Host.Load(typeof(SwarmKitRuntime).Assembly);
Host.Load(typeof(ExampleMod).Assembly);
Host.LoadRun();
Host.Frame();

Host.Stages!.StartRun();
Host.Spawner!.StartWave(new Wave { IsBoss = true });
Host.Stages.StartEndlessCycle(2);
Host.Timer!.Pause();
Host.Timer.Resume();
Host.Frame();

Print("Panel", ExampleMod.Panel!.Root.GetComponentsInChildren<TextMeshProUGUI>().Select(t => $"{t.gameObject.name}: {t.text}"));
Print("Overlay: Status", Host.Frame(new Event { type = EventType.KeyDown, keyCode = KeyCode.F8 }));
GUILayout.Click = "Journal";
Print("Overlay: Journal", Host.Frame());
GUILayout.Click = "Hierarchy";
Print("Overlay: Hierarchy", Host.Frame());
Print("Notifications", Host.Notifications!.Shown);

var banner = Host.Hud!.bossAlertWidget!;
string Banner() => string.Join(" / ", banner.GetComponentsInChildren<TextMeshProUGUI>(true).Select(t => t.text));
ExampleMod.Panel.Root.GetComponentInChildren<Button>()!.onClick.Invoke();
Host.Frame();
Print("Banner while it shows", [Banner()]);
for (var i = 0; i < 40; i++) Host.Frame();
Print("Banner after", [Banner()]);
Print("Scene", UiInspector.DescribeScene().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));

static void Print(string title, IEnumerable<string> lines)
{
    Console.WriteLine($"== {title}");
    foreach (var line in lines) Console.WriteLine("   " + line);
}
