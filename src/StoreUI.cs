using UnityEngine;
using TMPro;

/// <summary>
/// The store page: ad-free and all themes to buy (their buttons call MainUI's OnClickedBuy*
/// handlers), and the player's hints and undos.
/// </summary>
public class StoreUI : BaseUI
{
    public BuyAdFreeButtonUI AdFreeButton;
    public BuyAllThemeButtonUI AllThemeButton;
    public TextMeshProUGUI HintCountText;
    public TextMeshProUGUI UndoCountText;

    public bool IsAnim { get { return animation && animation.isPlaying; } }

    // What is bought is not offered again.
    void Update()
    {
        if (GameIAPManager.IsAdFree)
        {
            AdFreeButton.HideAnim();
        }
        if (GameIAPManager.IsAllTheme)
        {
            AllThemeButton.HideAnim();
        }
        HintCountText.text = GameIAPManager.IsHintFree ? "∞" : UserData.Instance.HintCount.ToString();
        UndoCountText.text = GameIAPManager.IsUndoFree ? "∞" : UserData.Instance.UndoCount.ToString();
    }

    public override void ShowAnim()
    {
        base.ShowAnim();
        AdFreeButton.Init();
        AllThemeButton.Init();
        AdFreeButton.ShowAnim();
        AllThemeButton.ShowAnim();
    }
}
