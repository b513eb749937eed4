/*
 * Groups the shop, option, ranking, star and present buttons of the main screen and shows or hides
 * all five together, either animated or at once, recording the result in isShow. Start wires the
 * click handlers and finds MainUI. Shop and option clicks are dropped while MainUI reports buttons
 * unavailable, and ranking and star open the platform leaderboard and achievement screens.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class CommonButtonsUI : BaseUI
{
    public ButtonUI ShopButton;
    public ButtonUI OptionButton;
    public ButtonUI RankingButton;
    public ButtonUI StarButton;
    public PresentButtonUI PresentButton;
    public GameObject Separator;

    MainUI mainUI;

    bool isShow = false;

    void Start()
    {
        ShopButton.SetDel(OnClickedShopButton);
        OptionButton.SetDel(OnClickedOptionButton);
        RankingButton.SetDel(OnClickedRankingButton);
        StarButton.SetDel(OnClickedStarButton);
        mainUI = FindObjectOfType<MainUI>();
    }

    /// <summary>
    /// mainUI is assigned in Start, so these handlers rely on Start having run first.
    /// </summary>
    void OnClickedShopButton()
    {
        if (!mainUI.IsButtonPossible)
            return;

        mainUI.ShowStore();
    }
    void OnClickedOptionButton()
    {
        if (!mainUI.IsButtonPossible)
            return;

        mainUI.ShowOption();
    }
    /// <summary>
    /// Unlike shop and option, ranking and star skip the IsButtonPossible check.
    /// </summary>
    void OnClickedRankingButton()
    {
        PlatformDependent.ShowLeaderBoard();
    }
    void OnClickedStarButton()
    {
        PlatformDependent.ShowAchievement();
    }

    public override bool IsShow { get { return isShow; } }

    public override void ShowAnim()
    {
        ShopButton.ShowAnim();
        OptionButton.ShowAnim();
        RankingButton.ShowAnim();
        StarButton.ShowAnim();
        PresentButton.ShowAnim();
        isShow = true;
    }

    public override void HideAnim()
    {
        ShopButton.HideAnim();
        OptionButton.HideAnim();
        RankingButton.HideAnim();
        StarButton.HideAnim();
        PresentButton.HideAnim();
        isShow = false;
    }

    public override void ShowImmediatly()
    {
        ShopButton.ShowImmediatly();
        OptionButton.ShowImmediatly();
        RankingButton.ShowImmediatly();
        StarButton.ShowImmediatly();
        PresentButton.ShowImmediatly();
        isShow = true;
    }

    public override void HideImmediatly()
    {
        ShopButton.HideImmediatly();
        OptionButton.HideImmediatly();
        RankingButton.HideImmediatly();
        StarButton.HideImmediatly();
        PresentButton.HideImmediatly();
        isShow = false;
    }
}
