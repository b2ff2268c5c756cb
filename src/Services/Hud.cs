/*
 * Gives mods direct access to widgets already present on the game's HUDMenu and on the local
 * player's canvas, and plays messages and banners through them. Menu finds the HUDMenu once,
 * inactive objects included, and caches it; every widget property reads a field from it, so each
 * one yields null outside a run. ShowMessage hands text to the game's notification service, while
 * ShowAlert starts a coroutine that borrows the boss banner: it switches off the label's
 * localisation, writes the text, runs the widget's own show animation and waits through its states
 * with time limits, then puts back the subtitle and the localisation. The _alertBusy flag lets
 * only one banner run at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Il2Cpp;
using Il2CppContent.UI.Menus.HUD.Scripts;
using Il2CppContent.UI.Widgets.BossAlert.Scripts;
using Il2CppContent.UI.Widgets.BossInfo.Scripts;
using Il2CppContent.UI.Widgets.CycleAlert.Scripts;
using Il2CppContent.UI.Widgets.DifficultyAlert.Scripts;
using Il2CppContent.UI.Widgets.IngameBuildDisplayer.Scripts;
using Il2CppContent.UI.Widgets.IngameBuildDisplayer.Scripts.Elements;
using Il2CppContent.UI.Widgets.SmoothSlider.Scripts;
using Il2CppContent.UI.Widgets.Spots.Scripts;
using Il2CppContent.UI.Widgets.Timer.Scripts;
using Il2CppContent.Scripts.IngameCanvas.Players;
using Il2CppContent.Scripts.Zenject.Services.NotificationIngame.Scripts;
using Il2CppTMPro;
using MelonLoader;
using SwarmKit.Services;
using UnityEngine;
using UnityEngine.UI;

namespace SwarmKit.UI.Services;

/// <summary>
/// Le HUD — les panneaux que le jeu connaît déjà, prêts à servir.
/// </summary>
/// <remarks>
/// Résolus depuis le <see cref="HUDMenu"/> de la scène.
/// <see cref="ShowAlert"/> joue la bannière avec sous-titre, <see cref="ShowMessage"/>
/// affiche la notification éphémère.
/// </remarks>
public static class Hud
{
    /// <summary>
    /// Compared with != so that a destroyed Unity object counts as missing and triggers a new
    /// search.
    /// </summary>
    private static HUDMenu? _menu;
    /// <summary>
    /// Set when RunAlert begins and cleared only by EndAlert; ShowAlert refuses new banners in
    /// between.
    /// </summary>
    private static bool _alertBusy;

    /// <summary>Le menu HUD de la scène, ou <c>null</c> hors partie.</summary>
    public static HUDMenu? Menu
    {
        get
        {
            if (_menu != null)
            {
                return _menu;
            }

            try
            {
                // The true argument includes inactive objects, so a hidden HUD is still found.
                _menu = UnityEngine.Object.FindObjectOfType<HUDMenu>(true);
            }
            catch (Exception error)
            {
                // A failed search is logged at debug level and leaves the cache empty, so the next
                // read tries again.
                SwarmKitLog.Debug("Hud.Menu: " + error.Message);
            }

            return _menu;
        }
    }

    /// <summary>Bannière centrale de boss.</summary>
    public static BossAlertWidget? BossAlert => Menu?.bossAlertWidget;

    /// <summary>Bannière de fin de cycle.</summary>
    public static CycleAlertWidget? CycleAlert => Menu?.cycleAlertWidget;

    /// <summary>Bannière de difficulté croissante.</summary>
    public static DifficultyAlertWidget? DifficultyAlert => Menu?.difficultyAlertWidget;

    /// <summary>Barre de vie du boss.</summary>
    public static BossHealthBarWidget? BossHealth => Menu?.bossHealthBarWidget;

    /// <summary>Les trois emplacements de spot, sans les absents.</summary>
    public static IReadOnlyList<SpotWidget> Spots =>
        Menu?.spotWidgetHandler is { } spots && spots != null
            ? new[] { spots.spotA, spots.spotB, spots.spotC }
                .Where(s => s != null).ToArray()
            : Array.Empty<SpotWidget>();

    /// <summary>La barre d'expérience.</summary>
    public static ExperienceSlider? Experience => Menu?.experienceBarWidget;

    /// <summary>Le chronomètre.</summary>
    public static TimerWidget? Timer => Menu?.timerWidget;

    /// <summary>Montant de monnaie affiché.</summary>
    public static TextMeshProUGUI? Currency => Menu?.currencyText;

    /// <summary>Compteur de morts de la partie.</summary>
    public static TextMeshProUGUI? Deaths => Menu?.deathText;

    /// <summary>
    /// L'affichage de la build en partie — les emplacements <b>TECH</b> et <b>EQUIP</b>.
    /// </summary>
    public static IngameBuildDisplayerWidget? Build => Menu?.ingameBuildDisplayerWidget;

    /// <summary>Les éléments du rail des passifs (TECH).</summary>
    public static IReadOnlyList<IngamePerkElement> Techs => Elements(Build?.TechElementList);

    /// <summary>Les éléments du rail des trouvailles (EQUIP).</summary>
    public static IReadOnlyList<IngamePerkElement> Gears => Elements(Build?.GearElementList);

    /// <summary>
    /// L'emplacement de l'ultime.
    /// </summary>
    public static IngamePerkElement? UltimateSlot => Build?.ActiveElement;

    /// <summary>
    /// Le canvas du joueur local — barre de vie, dash, jauge d'ultime.
    /// </summary>
    public static PlayerCanvas? PlayerCanvas => Game.LocalPlayer?.playerCanvas;

    /// <summary>
    /// Player-canvas shortcuts; each is null when there is no local player.
    /// </summary>
    public static Image? HealthFill => PlayerCanvas?.healthFill;
    public static DashBar? DashBar => PlayerCanvas?.dashBar;
    public static Transform? Dashes => PlayerCanvas?.dashDisplayer;
    public static Image? UltimateFill => PlayerCanvas?.activeFill;
    public static Image? UltimateIcon => PlayerCanvas?.activeIcon;

    /// <summary>
    /// Montre un message éphémère — <c>NotificationIngameService.ShowMessage</c>.
    /// Hors partie, le service n'est pas résoluble et l'appel renvoie <c>false</c>.
    /// </summary>
    public static bool ShowMessage(string text, float duration = 3f)
    {
        // Looked up on every call rather than cached here.
        var service = Game.Resolve<NotificationIngameService>();

        if (service is null)
        {
            return false;
        }

        try
        {
            // The view and the trailing false are fixed; only the text and the duration come from
            // the caller.
            service.ShowMessage(text, NotificationView.Normal, duration, false);
            return true;
        }
        catch (Exception error)
        {
            // Failures are logged and reported as false instead of reaching the caller.
            SwarmKitLog.Error("Hud.ShowMessage", error);
            return false;
        }
    }

    /// <summary>
    /// Joue la bannière centrale du boss avec un libellé choisi.
    /// </summary>
    /// <param name="text">Le libellé affiché.</param>
    /// <param name="subtitle">
    /// Ligne secondaire — remplacée le temps de l'affichage, puis restaurée.
    /// </param>
    /// <remarks>
    /// La localisation du libellé est coupée le temps de l'affichage pour que le texte choisi reste.
    /// </remarks>
    /// <returns>
    /// <c>false</c> si le widget est introuvable ou si une bannière est déjà en
    /// cours d'affichage.
    /// </returns>
    public static bool ShowAlert(string text, string? subtitle = null)
    {
        // Checked before the widget lookup, so a call made while a banner is running returns false
        // at once.
        if (_alertBusy)
        {
            return false;
        }

        var widget = BossAlert;

        if (widget == null)
        {
            SwarmKitLog.Warn("Hud.ShowAlert: boss panel not found.");
            return false;
        }

        // Returns true as soon as the coroutine is started; later failures inside it are only
        // logged.
        MelonCoroutines.Start(RunAlert(widget, text, subtitle));
        return true;
    }

    private static IEnumerator RunAlert(BossAlertWidget widget, string text, string? subtitle)
    {
        _alertBusy = true;
        // Localisation would otherwise rewrite the label, so its TextMeshProUGUI is the preferred
        // target, with the first label under the widget, inactive ones included, as the fallback.
        var localize = widget.bossNameLocalize;
        var label = localize != null
            ? localize.GetComponent<TextMeshProUGUI>()
            : null;
        label ??= widget.GetComponentInChildren<TextMeshProUGUI>(true);
        // Holds the replaced subtitle so that every exit path can restore it.
        HudSubtitle? sub = null;

        try
        {
            if (localize != null)
            {
                // Disabled so the chosen text is not overwritten while the banner is showing.
                localize.enabled = false;
            }

            // Le widget reste désactivé une fois caché : on le réveille.
            widget.gameObject.SetActive(true);

            if (label != null)
            {
                label.text = text;
            }

            if (subtitle != null)
            {
                // Replace takes the label along with the widget; Restore later puts the previous
                // line back.
                sub = HudSubtitle.Replace(widget, label, subtitle);
            }

            // The widget's own Show coroutine plays the animation, started on the widget so it
            // runs with that object.
            widget.StartCoroutine(widget.Show());
        }
        catch (Exception error)
        {
            // On failure the subtitle, the localisation and the busy flag are all reset before
            // stopping, so the next ShowAlert can still run.
            SwarmKitLog.Error("Hud.ShowAlert", error);
            sub?.Restore();
            EndAlert(localize);
            yield break;
        }

        // Attend la fin de l'entrée, puis celle du maintien.
        float waited = 0f;

        // First phase: wait while the banner enters, for at most 3 seconds of frame time; the
        // "widget &&" test ends the wait if the object is destroyed.
        while (widget && widget.Status == BossAlertWidget.DisplayStatus.Showing && waited < 3f)
        {
            yield return null;
            waited += Time.deltaTime;
        }

        waited = 0f;

        // Second phase: hold while displaying, for up to AlertDuration plus half a second, for
        // example 4 seconds when AlertDuration is 3.5.
        while (widget && widget.Status == BossAlertWidget.DisplayStatus.Displaying && waited < widget.AlertDuration + 0.5f)
        {
            yield return null;
            waited += Time.deltaTime;
        }

        // A banner still displaying after that limit has not left by itself, so its Hide coroutine
        // is started from here.
        if (widget && widget.Status == BossAlertWidget.DisplayStatus.Displaying)
        {
            // Maintien dépassé : on force la sortie.
            widget.StartCoroutine(widget.Hide(false));
        }

        // Attend le retour au repos.
        waited = 0f;

        // Third phase: wait for Idle, again capped at 3 seconds, so the coroutine always ends even
        // if the status never settles.
        while (widget && widget.Status != BossAlertWidget.DisplayStatus.Idle && waited < 3f)
        {
            yield return null;
            waited += Time.deltaTime;
        }

        // Reached on every normal path, timeouts included, so the subtitle and the localisation
        // are always handed back.
        sub?.Restore();
        EndAlert(localize);
    }

    /// <summary>
    /// Shared final step for both success and failure: re-enables localisation when there is any
    /// and frees the single banner slot.
    /// </summary>
    private static void EndAlert(Il2CppI2.Loc.Localize? localize)
    {
        if (localize != null)
        {
            localize.enabled = true;
        }

        _alertBusy = false;
    }

    /// <summary>La liste IL2CPP, à plat dans un tableau géré sans éléments vides.</summary>
    private static IReadOnlyList<IngamePerkElement> Elements(
        Il2CppSystem.Collections.Generic.List<IngamePerkElement>? list)
    {
        // A missing list yields an empty array rather than null, so callers can iterate without
        // checks.
        if (list == null)
        {
            return Array.Empty<IngamePerkElement>();
        }

        // Sized for the full count; null or destroyed entries are skipped, so the result may be
        // shorter.
        var result = new List<IngamePerkElement>(list.Count);

        foreach (var element in list)
        {
            if (element != null)
            {
                result.Add(element);
            }
        }

        return result;
    }
}
