// Stand-in for the Mobile Native Popups plug-in (MNPopup, MNRateUsPopup): no dialog is drawn; the popup is written to
// the log and stays open until the host answers it through NativePopupHost.Answer (the host's `popup` command).
using UnityEngine;

public abstract class MNPopup
{
    public delegate void MNPopupAction();
}

public class MNRateUsPopup : MNPopup
{
    readonly string title;
    readonly string message;
    readonly string rateUs;
    readonly string declined;
    readonly string remind;

    MNPopupAction onRateUs;
    MNPopupAction onDecline;
    MNPopupAction onRemind;
    MNPopupAction onDismiss;

    public MNRateUsPopup(string title, string message, string rateUs, string declined, string remind)
    {
        this.title = title;
        this.message = message;
        this.rateUs = rateUs;
        this.declined = declined;
        this.remind = remind;
    }

    public void SetAndroidAppUrl(string url)
    {
    }

    public void AddDeclineListener(MNPopupAction callback) { onDecline += callback; }
    public void AddRemindListener(MNPopupAction callback) { onRemind += callback; }
    public void AddRateUsListener(MNPopupAction callback) { onRateUs += callback; }
    public void AddDismissListener(MNPopupAction callback) { onDismiss += callback; }

    public void Show()
    {
        Debug.Log("[NativePopup] " + title + ": " + message + " [ok|no|later|dismiss] (ok='" + rateUs + "' no='" + declined + "' later='" + remind + "')");
        NativePopupHost.Open = this;
    }

    /// <summary>Calls the listener of that button and closes the popup; false when the popup has no such button.</summary>
    internal bool Answer(string button)
    {
        MNPopupAction action;
        switch (button)
        {
            case "ok":
                action = onRateUs;
                Debug.Log("[NativePopup] answered ok");
                break;
            case "no":
                action = onDecline;
                Debug.Log("[NativePopup] answered no");
                break;
            case "later":
                action = onRemind;
                Debug.Log("[NativePopup] answered later");
                break;
            case "dismiss":
                action = onDismiss;
                Debug.Log("[NativePopup] dismissed");
                break;
            default:
                return false;
        }
        NativePopupHost.Open = null;
        action?.Invoke();
        return true;
    }
}

/// <summary>The host's hook: answering the native popup that is open.</summary>
public static class NativePopupHost
{
    internal static MNRateUsPopup Open;

    /// <summary>
    /// Answers the open popup with "ok", "no", "later" or "dismiss": calls that button's listener and closes the
    /// popup. False when no popup is open or it has no such button.
    /// </summary>
    public static bool Answer(string button)
    {
        if (Open == null)
        {
            Debug.Log("[NativePopup] no popup is open");
            return false;
        }
        if (!Open.Answer(button))
        {
            Debug.Log("[NativePopup] no button '" + button + "' (ok|no|later|dismiss)");
            return false;
        }
        return true;
    }
}
