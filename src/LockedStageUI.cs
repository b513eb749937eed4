using UnityEngine;

/// <summary>
/// The lock over a main stage that needs an ad, with the button that plays the ad to open the
/// stage's row.
/// </summary>
public class LockedStageUI : BaseUI
{
    public ButtonUI PlayAdButton;

    void Start()
    {
        PlayAdButton.SetDel(MainUI.Instance.OnClickedLockedStagePlayAdButton);
    }

    public void SetInfo(StageInfo info)
    {
        if (StageManager.Instance.GetStageState(info) == StageManager.StageState.Ad)
        {
            ShowAnim();
            PlayAdButton.button.gameObject.SetActive(true);
        }
        else
        {
            HideAnim();
        }
    }
}
