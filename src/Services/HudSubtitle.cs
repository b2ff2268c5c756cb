/*
 * Temporarily replaces one text line of an alert widget and remembers how to undo it. Replace
 * records the chosen label, its Localize component and its original text, disables that Localize
 * so it cannot re-apply its key over the new text, and returns the record. Restore on the record
 * writes the text back and re-enables the Localize, so each successful Replace should be paired
 * with one Restore.
 */
using Il2CppContent.UI.Widgets.BossAlert.Scripts;
using Il2CppI2.Loc;
using Il2CppTMPro;
using SwarmKit.Services;

namespace SwarmKit.UI.Services;

/// <summary>The captured bottom line of the vanilla alert panel, plus what it
/// takes to put it back.</summary>
internal sealed record HudSubtitle(TextMeshProUGUI Label, Localize Localize, string Original)
{
    private static bool _logged;

    /// <summary>Swaps <paramref name="text"/> into the panel's bottom line (the
    /// first non-blank text other than <paramref name="name"/>), or does nothing (null).</summary>
    internal static HudSubtitle? Replace(BossAlertWidget widget, TextMeshProUGUI? name, string text)
    {
        var texts = widget.GetComponentsInChildren<TextMeshProUGUI>(true)
            .Where(t => t != name)
            .ToList();
        // Logs every candidate text only once per process, because the static flag is never reset.
        if (!_logged)
        {
            _logged = true;
            SwarmKitLog.Info("Hud.ShowAlert: panel texts — " +
                             string.Join(", ", texts.Select(t => t.gameObject.name + " \"" + t.text + "\"")));
        }

        // Falls back to the first text even when every one is blank, so null means the widget has
        // no other text at all.
        var body = texts.FirstOrDefault(t => !string.IsNullOrWhiteSpace(t.text)) ?? texts.FirstOrDefault();
        if (body is null)
        {
            SwarmKitLog.Warn("Hud.ShowAlert: no bottom line in the panel.");
            return null;
        }

        var localize = body.GetComponent<Localize>();
        var captured = new HudSubtitle(body, localize, body.text);
        if (localize != null) localize.enabled = false;
        body.text = text;
        return captured;
    }

    internal void Restore()
    {
        if (Label) Label.text = Original;
        if (Localize != null) Localize.enabled = true;
    }
}
