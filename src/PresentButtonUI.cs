/*
 * Drives the reward gift button. Every frame it compares the time left on the reward box with the
 * full reward period. Before the reward is ready, it shows a grey gift with a white overlay that
 * fills up and an h:mm:ss countdown. Once the time runs out, it switches to a yellow gift, a
 * localized "get" label and a notice icon. ShowAnim and HideAnim play the button clips only when
 * isShow actually changes. The Immediatly variants jump straight to a clip's final pose. A click
 * plays a sound and opens the gift screen.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Runtime.CompilerServices;


public class PresentButtonUI : MonoBehaviour
{
    public Animation buttonAnim;
    public Animation effectAnim;

    public GameObject GiftGrey;
    public Image GiftWhite;
    public GameObject GiftYellow;
    public GameObject noticeIcon;

    public TextMeshProUGUI TimeText;

    private static readonly string ButtonShowAnimName = "Button_Show";
    private static readonly string ButtonHideAnimName = "Button_Hide";
    private static readonly string ClickMeAnimName = "GiftButton_ClickMe";

    private bool isShow = false;

    public bool IsShow { get { return isShow; } }

    public void Init()
    {
    }

    public void Update()
    {
        TimeSpan totalSpan = RewardBox.RewardPeriod;
        TimeSpan remainSpan = UserData.Instance.RewardBox.RemainRewardTime;

        // Zero or negative remaining time means the reward can be collected.
        if(remainSpan <= TimeSpan.Zero)
        {
            GiftGrey.gameObject.SetActive(false);
            GiftWhite.gameObject.SetActive(false);

            GiftYellow.gameObject.SetActive(true);

            TimeText.text = LanguageManager.Instance.GetText("PRESENT_BUTTON_GET");

            noticeIcon.SetActive(true);
        }
        else
        {
            // Fill is the share of the period already elapsed. With a 4 h period and 1 h left,
            // this is 1 - 0.25 = 0.75.
            float percent = 1.0f - (float)(remainSpan.TotalSeconds / totalSpan.TotalSeconds);

            GiftGrey.gameObject.SetActive(true);
            GiftWhite.gameObject.SetActive(true);

            GiftWhite.fillAmount = percent;

            GiftYellow.gameObject.SetActive(false);

            noticeIcon.SetActive(false);

            int hour = remainSpan.Hours;
            int minute = remainSpan.Minutes;
            int second = remainSpan.Seconds;

            // Hours are not padded; minutes and seconds always have two digits. For example, 1 h 5
            // min 9 s shows as "1:05:09".
            TimeText.text = string.Format("{0:0}:{1:00}:{2:00}", hour, minute, second);
        }
    }

    public void ShowAnim()
    {
        if(IsShow)
        {
            return;
        }

        isShow = true;

        buttonAnim.Play(ButtonShowAnimName);
    }

    public void HideAnim()
    {
        if(!IsShow)
        {
            return;
        }

        isShow = false;

        buttonAnim.Play(ButtonHideAnimName);
    }

    public void ShowImmediatly()
    {
        // Setting the time to the clip length before Play, Sample and Stop snaps the button to the
        // last frame without animating. isShow is left unchanged.
        buttonAnim[ButtonShowAnimName].time = buttonAnim[ButtonShowAnimName].length;
        buttonAnim.Play(ButtonShowAnimName);
        buttonAnim.Sample();
        buttonAnim.Stop();
    }

    public void HideImmediatly()
    {
        buttonAnim[ButtonHideAnimName].time = buttonAnim[ButtonHideAnimName].length;
        buttonAnim.Play(ButtonHideAnimName);
        buttonAnim.Sample();
        buttonAnim.Stop();
    }

    public void OnButtonClicked()
    {
        AudioManager.Instance.PlayButtonSound(ButtonSound.OK);

        MainUI.Instance.ShowGift();
    }

}
