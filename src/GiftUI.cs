using System;
using UnityEngine;
using TMPro;

/// <summary>
/// The gift popup. A full box opens for RewardBox's hints and undos and starts its period again;
/// after an open, one more reward is offered for a video ad.
/// </summary>
public class GiftUI : BaseUI
{
    public ButtonUI BoxButton;
    public ButtonUI OneMoreButton;
    public ButtonUI CloseButton;
    public GameObject BoxFull;
    public GameObject BoxEmpty;
    public TextMeshProUGUI TimeText;
    public TextMeshProUGUI RewardText;

    // What the popup has given since it opened, the one-more reward included.
    int givenHint;
    int givenUndo;

    public bool IsAnim { get { return animation && animation.isPlaying; } }

    void Start()
    {
        BoxButton.SetDel(OnClickedBoxButton);
        OneMoreButton.SetDel(OnClickedOneMoreButton);
        CloseButton.SetDel(HidePopup);
    }

    void Update()
    {
        TimeSpan remain = UserData.Instance.RewardBox.RemainRewardTime;
        TimeText.text = remain <= TimeSpan.Zero ? LanguageManager.Instance.GetText("PRESENT_BUTTON_GET")
            : string.Format("{0:0}:{1:00}:{2:00}", remain.Hours, remain.Minutes, remain.Seconds);
    }

    public void InitBox()
    {
        bool isFull = UserData.Instance.RewardBox.IsFull;
        BoxFull.SetActive(isFull);
        BoxEmpty.SetActive(!isFull);
        BoxButton.button.gameObject.SetActive(true);
        CloseButton.button.gameObject.SetActive(true);
        OneMoreButton.HideImmediatly();
        RewardText.text = string.Empty;
        givenHint = 0;
        givenUndo = 0;
    }

    public void ShowPopup()
    {
        ShowAnim();
    }

    public void HidePopup()
    {
        HideAnim();
    }

    // A box that is not full gives nothing: the click is only reported.
    void OnClickedBoxButton()
    {
        RewardBox box = UserData.Instance.RewardBox;
        AnalyticsManager.Instance.GiftClickEvent(box.IsFull);
        int hint, undo;
        if (box.Open(out hint, out undo))
        {
            AnalyticsManager.Instance.GiftOpenEvent(false, hint, undo, RewardStr(hint, undo));
            LocalPushManager.OpenBox();
            BoxFull.SetActive(false);
            BoxEmpty.SetActive(true);
            ShowReward(hint, undo);
            OneMoreButton.ShowAnim();
        }
    }

    // The offer goes at the click; the reward comes when the video reports it.
    void OnClickedOneMoreButton()
    {
        OneMoreButton.HideAnim();
        AnalyticsManager.Instance.GiftMoreEvent();
        GameAdManager.Instance.ShowAdVideo("GIFT_MORE", "GIFT", "gift_more", string.Empty, string.Empty, OpenMore, true);
    }

    void OpenMore()
    {
        int hint, undo;
        UserData.Instance.RewardBox.OpenMore(out hint, out undo);
        AnalyticsManager.Instance.GiftOpenEvent(true, hint, undo, RewardStr(hint, undo));
        ShowReward(hint, undo);
    }

    void ShowReward(int hint, int undo)
    {
        givenHint += hint;
        givenUndo += undo;
        RewardText.text = string.Format(LanguageManager.Instance.GetText("GIFT_REWARD"), givenHint, givenUndo);
    }

    static string RewardStr(int hint, int undo)
    {
        return string.Format("hint{0}_undo{1}", hint, undo);
    }
}
