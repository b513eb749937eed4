// Stand-in for the Mobile Native Popups plug-in (MNPopup, MNRateUsPopup): no dialog is drawn; the popup is written to
// the log and stays open until the host answers it through NativePopupHost.Answer (the host's `popup` command).
using UnityEngine;

public abstract class MNPopup
{
    public delegate void MNPopupAction();

    protected string title;
    protected string message;

    /// <summary>Calls the listener of that button and closes the popup; false when the popup has no such button.</summary>
    internal abstract bool Answer(string button);
}

public class MNRateUsPopup : MNPopup
{
    readonly string rateUs;
    readonly string declined;
    readonly string remind;
    string appUrl;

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
        appUrl = url;
    }

    public void AddDeclineListener(MNPopupAction callback) { onDecline += callback; }
    public void AddRemindListener(MNPopupAction callback) { onRemind += callback; }
    public void AddRateUsListener(MNPopupAction callback) { onRateUs += callback; }
    public void AddDismissListener(MNPopupAction callback) { onDismiss += callback; }

    public void Show()
    {
        Debug.Log("[NativePopup] " + title + ": " + message + " [rate|no|later] (rate='" + rateUs + "' no='" + declined + "' later='" + remind + "')");
        NativePopupHost.SetOpen(this);
    }

    internal override bool Answer(string button)
    {
        MNPopupAction action;
        switch (button)
        {
            case "ok":
            case "rate":
                action = onRateUs;
                Debug.Log("[NativePopup] answered rate");
                break;
            case "no":
            case "decline":
                action = onDecline;
                Debug.Log("[NativePopup] answered no");
                break;
            case "later":
            case "remind":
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
        NativePopupHost.SetOpen(null);
        action?.Invoke();
        return true;
    }
}

/// <summary>The host's hook: the native popup that is open, and answering it.</summary>
public static class NativePopupHost
{
    public static MNPopup Open { get; private set; }

    internal static void SetOpen(MNPopup popup)
    {
        Open = popup;
    }

    /// <summary>
    /// Answers the open popup with "ok"/"rate", "no"/"decline", "later"/"remind" or "dismiss": calls that button's
    /// listener and closes the popup. False when no popup is open or it has no such button.
    /// </summary>
    public static bool Answer(string button)
    {
        if (Open == null)
        {
            Debug.Log("[NativePopup] no popup is open");
            return false;
        }
        if (!Open.Answer(button.Trim().ToLowerInvariant()))
        {
            Debug.Log("[NativePopup] no button '" + button + "' (rate|no|later|dismiss)");
            return false;
        }
        return true;
    }
}
