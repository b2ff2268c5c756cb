/*
 * Stand-in for the game's own Il2Cpp assemblies: the menus and widgets that SwarmKit reads, the run's
 * Zenject context and the services resolved from it, and the game's events that SwarmKit's runtime hooks.
 * Each holds only the fields SwarmKit reads; the host sets them up. The boss banner's Show and Hide walk
 * its states over frames. In the game the real assemblies take its place.
 */
using System.Collections;
using Il2Cpp;
using Il2CppContent.Scripts.IngameCanvas.Players;
using Il2CppContent.UI.Menus;
using Il2CppContent.UI.Widgets;
using Il2CppContent.UI.Widgets.BossAlert.Scripts;
using Il2CppContent.UI.Widgets.BossInfo.Scripts;
using Il2CppContent.UI.Widgets.CycleAlert.Scripts;
using Il2CppContent.UI.Widgets.DifficultyAlert.Scripts;
using Il2CppContent.UI.Widgets.IngameBuildDisplayer.Scripts;
using Il2CppContent.UI.Widgets.IngameBuildDisplayer.Scripts.Elements;
using Il2CppContent.UI.Widgets.SmoothSlider.Scripts;
using Il2CppContent.UI.Widgets.Spots.Scripts;
using Il2CppContent.UI.Widgets.Timer.Scripts;
using Il2CppI2.Loc;
using Il2CppThirdPartyAssets.Zenject.Scripts.Modules.UI.Controllers.Menus;
using Il2CppTMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Il2Cpp
{
    public enum NotificationView { Normal, Important }

    public sealed class Player : MonoBehaviour
    {
        public PlayerCanvas? playerCanvas;
    }

    public sealed class Stage
    {
        public string stageName = "";
    }

    public sealed class Wave
    {
        public bool IsBoss { get; init; }
    }

    public sealed class StageSystem
    {
        public Stage? CurrentStage;
        public event Action? RunStarted;
        public event Action? RunEnded;
        public event Action<int>? EndlessCycleStarted;
        public void StartRun() => RunStarted?.Invoke();
        public void EndRun() => RunEnded?.Invoke();
        public void StartEndlessCycle(int cycle) => EndlessCycleStarted?.Invoke(cycle);
    }

    public sealed class TimerService
    {
        public float ElapsedTime;
        public bool IsPaused;
        public event Action? Paused;
        public event Action? Resumed;

        public void Pause()
        {
            IsPaused = true;
            Paused?.Invoke();
        }

        public void Resume()
        {
            IsPaused = false;
            Resumed?.Invoke();
        }
    }

    public sealed class SceneSystem
    {
        public bool IsCoop;
    }

    public sealed class SpawnerService
    {
        public Player? LocalPlayer;
        public event Action<Player>? PlayerSpawned;
        public event Action<Player>? PlayerDespawned;
        public event Action<Player>? PlayerDied;
        public event Action<Wave>? WaveStarted;
        public event Action<Wave>? WaveEnded;
        public void Spawn(Player player) => PlayerSpawned?.Invoke(player);
        public void Despawn(Player player) => PlayerDespawned?.Invoke(player);
        public void Kill(Player player) => PlayerDied?.Invoke(player);
        public void StartWave(Wave wave) => WaveStarted?.Invoke(wave);
        public void EndWave(Wave wave) => WaveEnded?.Invoke(wave);
    }

    public sealed class PerkSystem
    {
    }

    public sealed class RunStatsService
    {
    }
}

namespace Il2CppZenject
{
    /// <summary>The run's context: present while a run is loaded.</summary>
    public sealed class SceneContext : MonoBehaviour
    {
        public DiContainer Container { get; } = new();
    }

    public sealed class DiContainer
    {
        private readonly List<object> _instances = [];
        public void BindInstance(object instance) => _instances.Add(instance);
        /// <summary>
        /// This stub returns the first bound instance assignable to T, in binding order, and
        /// ignores contract types. Zenject resolves by the contract type an instance was bound
        /// under, so a base type or interface that was never bound resolves to null there.
        /// </summary>
        public T? TryResolve<T>() where T : class => _instances.OfType<T>().FirstOrDefault();
    }
}

namespace Il2CppThirdPartyAssets.Zenject.Scripts.Modules.UI.Controllers.Menus
{
    public class MenuController : MonoBehaviour
    {
        public bool IsVisible => gameObject.activeSelf;
    }
}

namespace Il2CppContent.UI.Menus
{
    public class TemTemMenu : MenuController
    {
    }
}

namespace Il2CppContent.UI.Widgets
{
    public class TemTemWidget : MonoBehaviour
    {
    }
}

namespace Il2CppContent.UI.Menus.HUD.Scripts
{
    public sealed class HUDMenu : TemTemMenu
    {
        public BossAlertWidget? bossAlertWidget;
        public CycleAlertWidget? cycleAlertWidget;
        public DifficultyAlertWidget? difficultyAlertWidget;
        public BossHealthBarWidget? bossHealthBarWidget;
        public SpotWidgetHandler? spotWidgetHandler;
        public ExperienceSlider? experienceBarWidget;
        public TimerWidget? timerWidget;
        public TextMeshProUGUI? currencyText;
        public TextMeshProUGUI? deathText;
        public IngameBuildDisplayerWidget? ingameBuildDisplayerWidget;
    }
}

namespace Il2CppContent.UI.Widgets.BossAlert.Scripts
{
    public sealed class BossAlertWidget : TemTemWidget
    {
        public enum DisplayStatus { Idle, Showing, Displaying, Hiding }

        public Localize? bossNameLocalize;
        public float AlertDuration = 2f;
        public DisplayStatus Status { get; private set; }

        /// <summary>Enters for half a second, displays for AlertDuration, then hides.</summary>
        public IEnumerator Show()
        {
            Status = DisplayStatus.Showing;
            yield return Wait(0.5f);
            Status = DisplayStatus.Displaying;
            yield return Wait(AlertDuration);
            if (Status == DisplayStatus.Displaying) yield return Hide(false);
        }

        /// <summary>Leaves over half a second (at once when instant), then rests hidden.</summary>
        public IEnumerator Hide(bool instant)
        {
            Status = DisplayStatus.Hiding;
            if (!instant) yield return Wait(0.5f);
            Status = DisplayStatus.Idle;
            gameObject.SetActive(false);
        }

        private static IEnumerator Wait(float seconds)
        {
            for (var waited = 0f; waited < seconds; waited += Time.deltaTime)
                yield return null;
        }
    }
}

namespace Il2CppContent.UI.Widgets.BossInfo.Scripts
{
    public sealed class BossHealthBarWidget : TemTemWidget
    {
    }
}

namespace Il2CppContent.UI.Widgets.CycleAlert.Scripts
{
    public sealed class CycleAlertWidget : TemTemWidget
    {
    }
}

namespace Il2CppContent.UI.Widgets.DifficultyAlert.Scripts
{
    public sealed class DifficultyAlertWidget : TemTemWidget
    {
    }
}

namespace Il2CppContent.UI.Widgets.IngameBuildDisplayer.Scripts.Elements
{
    public sealed class IngamePerkElement : MonoBehaviour
    {
    }
}

namespace Il2CppContent.UI.Widgets.IngameBuildDisplayer.Scripts
{
    public sealed class IngameBuildDisplayerWidget : TemTemWidget
    {
        public Il2CppSystem.Collections.Generic.List<IngamePerkElement>? TechElementList;
        public Il2CppSystem.Collections.Generic.List<IngamePerkElement>? GearElementList;
        public IngamePerkElement? ActiveElement;
    }
}

namespace Il2CppContent.UI.Widgets.SmoothSlider.Scripts
{
    public sealed class ExperienceSlider : TemTemWidget
    {
    }
}

namespace Il2CppContent.UI.Widgets.Spots.Scripts
{
    public sealed class SpotWidget : TemTemWidget
    {
    }

    public sealed class SpotWidgetHandler : MonoBehaviour
    {
        public SpotWidget? spotA;
        public SpotWidget? spotB;
        public SpotWidget? spotC;
    }
}

namespace Il2CppContent.UI.Widgets.Timer.Scripts
{
    public sealed class TimerWidget : TemTemWidget
    {
    }
}

namespace Il2CppContent.Scripts.IngameCanvas.Players
{
    public sealed class DashBar : MonoBehaviour
    {
    }

    public sealed class PlayerCanvas : MonoBehaviour
    {
        public Image? healthFill;
        public DashBar? dashBar;
        public Transform? dashDisplayer;
        public Image? activeFill;
        public Image? activeIcon;
    }
}

namespace Il2CppContent.Scripts.Zenject.Services.NotificationIngame.Scripts
{
    public sealed class NotificationIngameService
    {
        /// <summary>Every message the game was asked to show, oldest first.</summary>
        public readonly List<string> Shown = [];

        public void ShowMessage(string text, NotificationView view, float duration, bool important) => Shown.Add(text);
    }
}
