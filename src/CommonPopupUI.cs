/*
 * A popup with two modes: a confirm dialog whose OK and Cancel buttons run stored callbacks, and a
 * message with a single OK button that only closes it. Showing either mode hides MainUI's
 * left-right panel if it is up and remembers doing so. ClosePopup clears the text and callbacks,
 * deactivates the popup and shows that panel again. The static keys name localized messages that
 * other code passes in.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class CommonPopupUI : MonoBehaviour
{
    public static readonly string MessageDailyGiveupStrKey   = "MESSAGE_DAILY_GIVEUP";
    public static readonly string MessageDailyQuiStrKey      = "MESSAGE_QUIT";
    public static readonly string ErrorTimeSyncStrKey        = "ERROR_FAIL_SYNC_TIME";
    public static readonly string ErrorFailPurchaseStrKey    = "ERROR_FAIL_PURCHASE";
    public static readonly string ErrorFailSendRecordStrKey  = "ERROR_FAIL_SEND_RECORD";
    public static readonly string ErrorFailSendUpdaterankStrKey  = "ERROR_FAIL_SEND_UPDATERANK";
    public static readonly string ErrorDailyPlayedStrKey         = "ERROR_DAILY_PLAYED";

    public ButtonUI OKButton;
    public ButtonUI CancelButton;
    public ButtonUI SingleOKButton;
    public TextMeshProUGUI DescText;

    public delegate void voidDelNoArg();
    /// <summary>
    /// Kept only until the popup closes; ClosePopup nulls both, so a later popup never runs an
    /// earlier popup's callbacks.
    /// </summary>
    voidDelNoArg okDel;
    voidDelNoArg cancelDel;
    /// <summary>
    /// Set only when this popup hid the left-right panel, so ClosePopup restores only what it hid.
    /// </summary>
    bool leftRightShow = false;

    void Start()
    {
        OKButton.SetDel(OnClickedOkButton);
        CancelButton.SetDel(OnClickedCancelButton);
        SingleOKButton.SetDel(ClosePopup);
    }

    public bool IsShow { get { return gameObject.activeSelf; } }
    /// <summary>
    /// True only for a confirm popup that was opened with a cancel callback.
    /// </summary>
    public bool HasCancelDel { get { return cancelDel != null; } }

    public void ShowPopup(string desc, voidDelNoArg okDel, voidDelNoArg cancelDel = null)
    {
        DescText.text = desc;
        this.okDel = okDel;
        this.cancelDel = cancelDel;

        gameObject.SetActive(true);

        OKButton.gameObject.SetActive(true);
        CancelButton.gameObject.SetActive(true);
        SingleOKButton.gameObject.SetActive(false);

        if (MainUI.Instance.LeftRightUI.IsShow)
        {
            leftRightShow = true;
            MainUI.Instance.LeftRightUI.HideAnim();
        }
    }
    public void ShowPopup(string desc)
    {
        DescText.text = desc;
        SingleOKButton.ShowAnim();

        okDel = null;
        cancelDel = null;

        gameObject.SetActive(true);

        OKButton.gameObject.SetActive(false);
        CancelButton.gameObject.SetActive(false);
        SingleOKButton.gameObject.SetActive(true);

        if (MainUI.Instance.LeftRightUI.IsShow)
        {
            leftRightShow = true;
            MainUI.Instance.LeftRightUI.HideAnim();
        }
    }

    public void ClosePopup()
    {
        DescText.text = string.Empty;
        okDel = null;
        cancelDel = null;

        gameObject.SetActive(false);

        if (leftRightShow)
        {
            leftRightShow = false;
            MainUI.Instance.LeftRightUI.ShowAnim();
        }
    }

    public void OnClickedOkButton()
    {
        // The callback runs before ClosePopup, so a new ShowPopup called from inside it would be
        // closed straight afterwards.
        if (okDel != null)
            okDel();

        ClosePopup();
    }
    public void OnClickedCancelButton()
    {
        if (cancelDel != null)
            cancelDel();

        ClosePopup();
    }

}
