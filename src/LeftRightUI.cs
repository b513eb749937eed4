using UnityEngine;

/// <summary>
/// The arrows beside a main stage: each shows only where the set has a stage on that side, and
/// moves the main screen to it.
/// </summary>
public class LeftRightUI : BaseUI
{
    public ButtonUI LeftButton;
    public ButtonUI RightButton;

    StageInfo leftInfo;
    StageInfo rightInfo;

    void Start()
    {
        LeftButton.SetDel(() => MoveTo(leftInfo, false));
        RightButton.SetDel(() => MoveTo(rightInfo, true));
    }

    public void Init(StageInfo info)
    {
        leftInfo = StageManager.Instance.LeftStage(info);
        rightInfo = StageManager.Instance.RightStage(info);
        LeftButton.button.gameObject.SetActive(leftInfo != null);
        RightButton.button.gameObject.SetActive(rightInfo != null);
    }

    // Ignored while the main screen is rebuilt or a stage is still coming in.
    void MoveTo(StageInfo info, bool next)
    {
        MainUI mainUI = MainUI.Instance;
        if (info == null || !mainUI.IsButtonPossible || mainUI.Game.IsAnimation || mainUI.Game.IsPlay)
        {
            return;
        }
        if (next)
        {
            mainUI.Game.LoadNext(info, null);
        }
        else
        {
            mainUI.Game.LoadPrev(info, null);
        }
        mainUI.SetTitle(info.GetTitleStr());
        mainUI.ShowUIs(info);
    }
}
