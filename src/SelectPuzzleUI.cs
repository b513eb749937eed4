using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// The stage list: a button per stage set with its progress, and a page of the chosen set's
/// stages with their stars and locks. Picking a stage loads it and closes the list.
/// </summary>
public class SelectPuzzleUI : BaseUI
{
    public ButtonUI DailyButton;
    // One entry per set of StageManager.Sets, in that order.
    public ButtonUI[] SetButtons;
    public TextMeshProUGUI[] SetNameTexts;
    public TextMeshProUGUI[] SetProgressTexts;
    public TextMeshProUGUI SetTitleText;
    // The stage slots of one page.
    public ChallengeButtonUI[] StageButtons;
    public TextMeshProUGUI[] StageNumberTexts;
    public TextMeshProUGUI[] StageStarTexts;
    public GameObject[] StageLockIcons;
    public ButtonUI PrevPageButton;
    public ButtonUI NextPageButton;

    bool isTuto = false;
    StageSet stageSet;
    int page = 0;

    public bool IsAnim { get { return animation && animation.isPlaying; } }
    public StageSet StageSet { get { return stageSet; } }

    void Start()
    {
        DailyButton.SetDel(MainUI.Instance.OnClickedSelectPuzzleDailyButton);
        for (int i = 0; i < SetButtons.Length; i++)
        {
            int idx = i;
            SetButtons[i].SetDel(() => SelectSet(StageManager.Instance.Sets[idx]));
        }
        for (int i = 0; i < StageButtons.Length; i++)
        {
            int slot = i;
            StageButtons[i].SetDel(() => OnClickedStageButton(slot));
        }
        PrevPageButton.SetDel(() => ChangePage(-1));
        NextPageButton.SetDel(() => ChangePage(1));
    }

    /// <summary>
    /// A null set shows the sets alone until one is picked.
    /// </summary>
    public void ShowUI(bool isTuto, StageSet set)
    {
        this.isTuto = isTuto;
        ShowAnim();
        SelectSet(set);
    }

    public void HideUI()
    {
        MainUI.Instance.AddUIAnimation(MainUI.Instance.BuyThemeButton, 0, false, true);
        MainUI.Instance.AddUIAnimation(MainUI.Instance.BuyAllThemeButtonStageList, 0, false, true);
        HideAnim();
    }

    // The set of the loaded stage opens at the page that holds it.
    void SelectSet(StageSet set)
    {
        stageSet = set;
        StageInfo info = MainUI.Instance.Game.StageInfo;
        page = set != null && info != null && info.mode == GameMode.Main && info.SetName == set.shownName ? info.StageIdx / StageButtons.Length : 0;
        UpdateData();
        UpdatePurchaseButtons(set);
    }

    void ChangePage(int delta)
    {
        page += delta;
        UpdateData();
    }

    public void UpdateData()
    {
        StageManager manager = StageManager.Instance;
        List<StageSet> sets = manager.Sets;

        // The tutorial's list offers no daily puzzle.
        SetButtonActive(DailyButton, !isTuto && DailyPuzzleManager.IsDailyPuzzleOpen);

        for (int i = 0; i < SetButtons.Length; i++)
        {
            bool exist = i < sets.Count;
            SetButtonActive(SetButtons[i], exist);
            SetNameTexts[i].gameObject.SetActive(exist);
            SetProgressTexts[i].gameObject.SetActive(exist);
            if (!exist)
            {
                continue;
            }
            StageSet set = sets[i];
            SetNameTexts[i].text = LanguageManager.Instance.GetText(set.languageKey);
            // Clears and stars in percent; a paid set not bought also shows how much of it is open.
            string progress = string.Format("{0:0}% ★{1:0}%", manager.GetBasicProgress(set) * 100f, manager.GetChallengeProgress(set) * 100f);
            if (!manager.IsThemePurchasedOrFree(set.shownName))
            {
                progress += string.Format(" {0}{1:0}%", LanguageManager.Instance.GetText("SELECT_PUZZLE_OPEN"), manager.GetOpenedRatio(set) * 100f);
            }
            SetProgressTexts[i].text = progress;
        }

        int stageCount = stageSet != null ? manager.GetStageCount(stageSet.shownName) : 0;
        SetTitleText.text = stageSet != null ? LanguageManager.Instance.GetText(stageSet.languageKey) : string.Empty;

        for (int i = 0; i < StageButtons.Length; i++)
        {
            int idx = page * StageButtons.Length + i;
            bool exist = idx < stageCount;
            SetButtonActive(StageButtons[i], exist);
            StageNumberTexts[i].gameObject.SetActive(exist);
            StageStarTexts[i].gameObject.SetActive(exist);
            StageLockIcons[i].SetActive(exist && manager.GetStageState(stageSet, idx) == StageManager.StageState.Ad);
            if (!exist)
            {
                continue;
            }
            StageAsset stage = stageSet.stages[idx];
            int star = StageManager.ChallengeStar(stage.move, UserData.Instance.GetChallengeMove(stage.name));
            StageNumberTexts[i].text = (idx + 1).ToString();
            StageStarTexts[i].text = new string('★', star) + new string('☆', 3 - star);
            StageButtons[i].ShowStarObj(star > 0);
        }

        SetButtonActive(PrevPageButton, page > 0);
        SetButtonActive(NextPageButton, (page + 1) * StageButtons.Length < stageCount);
    }

    static void SetButtonActive(ButtonUI button, bool active)
    {
        button.gameObject.SetActive(active);
        button.button.gameObject.SetActive(active);
    }

    /// <summary>
    /// A paid set not bought offers itself and all themes; otherwise both offers go.
    /// </summary>
    public void UpdatePurchaseButtons(StageSet set)
    {
        MainUI mainUI = MainUI.Instance;
        bool offer = set != null && !StageManager.Instance.IsThemePurchasedOrFree(set.shownName);
        if (offer)
        {
            mainUI.BuyThemeButton.Init(set);
            mainUI.BuyAllThemeButtonStageList.Init();
        }
        mainUI.AddUIAnimation(mainUI.BuyThemeButton, 0, offer, true);
        mainUI.AddUIAnimation(mainUI.BuyAllThemeButtonStageList, 0, offer, true);
    }

    // A locked stage is loaded too: the main screen then shows its lock and ad button.
    void OnClickedStageButton(int slot)
    {
        if (IsAnim)
        {
            return;
        }
        StageInfo info = StageInfo.CreateStageInfo(stageSet, page * StageButtons.Length + slot);
        MainUI mainUI = MainUI.Instance;
        HideUI();
        mainUI.TitleUI.ShowListbutton();
        mainUI.Game.ChangeStage(info, null);
        mainUI.SetTitle(info.GetTitleStr());
        mainUI.ShowUIs(info, 0.5f);
    }
}
