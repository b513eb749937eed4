/*
 * Drives the menu and in-game screens of one scene. It holds the panel references, publishes
 * itself as a static Instance, and turns button clicks and the Escape key into moves between the
 * title, stage list, option, store, gift, daily puzzle and in-game views. Most show and hide
 * requests go through AddUIAnimation, which queues a BaseUI with a delay and a target state;
 * Update runs UpdateUiAnimation every frame to count the delays down and show or hide each panel
 * when its delay is used up. Click handlers refuse to act while a TitleUI change is queued or
 * while other panels are open or animating. Play is also blocked for a short playLockTime after
 * ShowUIs. Game state comes from a GamePlayer that is looked up lazily, and stage data comes from
 * StageManager and UserData.
 */
using UnityEngine;
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine.UI;

public class MainUI : MonoBehaviour
{
	public ButtonUI RestartButton;
	public CenterButtonsUI CenterButtons;
	public CommonButtonsUI CommonButtons;
	public SelectPuzzleUI SelectPuzzleUI;
	public TitleUI TitleUI;
	public TitleTextUI TitleText;
	public DailyPuzzleUI DailyPuzzleUI;
	public GameUI GameUI;
	public ChallengeUI ChallengeUI;
	public CommonPopupUI CommonPopupUI;
	public OptionUI OptionUI;
	public LanguageUI LanguageUI;
	public StoreUI StoreUI;
	public GiftUI GiftUI;
	public ResultUI resultUI;
	public DailyResultUI dailyResultUI;
	public SeparatorUI Separator;
	public TutorialUI TutorialUI;
	public LeftRightUI LeftRightUI;
	public IndicatorUI IndicatorUI;
	public LockedStageUI LockedStageUI;
	/// <summary>
	/// HintStore and UndoStore are two instances of the same in-game store panel; the back handler
	/// closes whichever one is open before it leaves the game.
	/// </summary>
	public IngameStoreUI HintStore;
	public IngameStoreUI UndoStore;
	public BuyAllThemeButtonUI BuyAllThemeButtonStageList;
	public BuyThemeButtonUI BuyThemeButton;
	public BuyAllThemeButtonUI BuyAllThemeButtonGame;
	public DailyUnlockPopupUI DailyUnlockPopupUI;
	
/// <summary>
/// Negative means unlocked. ShowUIs sets it to 0.1, UpdateUiAnimation subtracts the frame time
/// while it is at least zero, and Play refuses while it is above zero. At 60 fps, for example, 0.1
/// keeps Play blocked for about six frames.
/// </summary>
private float playLockTime = -1.0f; // 무조건 버튼클릭했을때.
	
/// <summary>
/// Assigned in Awake and cleared in OnDestroy, so other code should check for null after this
/// object is destroyed.
/// </summary>
public static MainUI Instance;
/// <summary>
/// Sets each panel's GameObject active before any Start runs, so the panels' own scripts
/// initialise. DailyPuzzleUI and IndicatorUI start inactive instead.
/// </summary>
void Awake()
{
	Instance = this;
	CommonButtons.gameObject.SetActive(true);
	TitleText.gameObject.SetActive(true);
	CenterButtons.gameObject.SetActive(true);
	RestartButton.gameObject.SetActive(true);
	GameUI.gameObject.SetActive(true);
	resultUI.gameObject.SetActive(true);
	dailyResultUI.gameObject.SetActive(true);
	DailyPuzzleUI.gameObject.SetActive(false);
	TutorialUI.gameObject.SetActive(true);
	LeftRightUI.gameObject.SetActive(true);
	IndicatorUI.gameObject.SetActive(false);
}
void OnDestroy()
{
	Instance = null;
}

	/// <summary>
	/// The pending show and hide queue. AddUIAnimation keeps at most one entry for each BaseUI.
	/// </summary>
	private List<UiAnimation> uiAnims = new List<UiAnimation>();
	/// <summary>
	/// One queued change: the panel, the seconds left before it fires, whether to show or hide it,
	/// and whether to animate it or switch it immediately.
	/// </summary>
	private class UiAnimation
	{
		public BaseUI ui;
		public float delay;
		public bool isShow;
		public bool isAnim;
		public UiAnimation(BaseUI ui, float delay, bool isShow, bool isAnim)
		{
			this.ui = ui;
			this.delay = delay;
			this.isShow = isShow;
			this.isAnim = isAnim;
		}
	}
	/// <summary>
	/// False while TitleUI has a pending entry in the queue. This keeps clicks from starting a new
	/// transition while the title bar is still changing.
	/// </summary>
	public bool IsButtonPossible	
	{
		get
		{
			for(int i=0; i<uiAnims.Count; i++)
			{
				if (uiAnims[i].ui == TitleUI)
				{
					return false;
				}
			}
			return true;
		}
	}
	
	private GamePlayer game;
	
	/// <summary>
	/// The cached value is null until the first lookup. Unity's overloaded null check also makes a
	/// destroyed GamePlayer count as null, so it is looked up again.
	/// </summary>
	public GamePlayer Game
	{
		get
		{
			if(game == null)
			{
				game = FindObjectOfType<GamePlayer>();
			}
			return game;
		}
	}
	
	/// <summary>
	/// Connects the restart, list, back and daily back buttons to this class's handlers, then
	/// initialises both all-theme buy buttons.
	/// </summary>
	void Start()
	{
		RestartButton.SetDel(OnClickedRestartButton);
		TitleUI.listButton.SetDel(OnClickedStageListButton);
		TitleUI.backButton.SetDel(OnClickedStageBackButton);
		GameUI.DailyPuzzleBackButton.SetDel(OnClickedDailyBackButton);
		
		
		BuyAllThemeButtonGame.Init();
		BuyAllThemeButtonStageList.Init();
	}

	/// <summary>
	/// Daily data may be reset only on the main menu, which means CenterButtons is shown while
	/// neither the daily panel nor the in-game UI is showing.
	/// </summary>
	public bool IsPossibleResetDaily()
	{
		if (DailyPuzzleUI.IsShow == false && GameUI.IsShow == false && CenterButtons.IsShow == true)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Queues hides with zero delay, so they fire on the next UpdateUiAnimation. LockedStageUI is
	/// hidden directly, without the queue.
	/// </summary>
	public void ClearMainUIs()
	{
		AddUIAnimation(CenterButtons, 0, false, true);
		LockedStageUI.HideAnim();
		AddUIAnimation(BuyAllThemeButtonGame, 0, false, true);
		AddUIAnimation(TitleText, 0, false, true);
	}
	public void HideCommonButtons()
	{
		AddUIAnimation(CommonButtons, 0, false, true);
		AddUIAnimation(Separator, 0, false, true);
	}

	
	/// <summary>
	/// The stage starts only when its state is Free. Ad-locked stages are left to
	/// OnClickedLockedStagePlayAdButton, and other states do nothing.
	/// </summary>
	public void Play()
	{
		// 대기열에 있는 에니메이션 다 실행되었을때만 실행
		if (IsButtonPossible == false)
		{
			return;
		}
		// 다른 Ui 열려있으면 다른버튼누르기 불가
		if (OptionUI.IsShow || StoreUI.IsShow || SelectPuzzleUI.IsShow || DailyUnlockPopupUI.IsShow || GiftUI.IsShow || LanguageUI.IsShow)
		{
			return;
		}
		if (playLockTime > 0)
		{
			return;
		}

		// Uses Unity's bool conversion on the object, which is false when no GamePlayer exists.
		if(Game)
		{
			StageManager.StageState state = StageManager.Instance.GetStageState(Game.StageInfo);
			if (state == StageManager.StageState.Free)
			{
				// The menu is torn down only when Game.Play reports success. On failure every
				// panel stays as it was.
				bool result = Game.Play();
				if (result)
				{
					ClearMainUIs();
					AddUIAnimation(CommonButtons, 0, false, true);
					AddUIAnimation(Separator, 0, false, true);
					AddUIAnimation(LeftRightUI, 0, false, true);
					// Tutorial stages get no restart button.
					if (Game.StageInfo.mode != GameMode.Tutorial)
					{
						RestartButton.ShowAnim();
					}
					TitleUI.ToGame();
				}
			}
			else if (state == StageManager.StageState.Ad)
			{
				return;
			}			
		}
	}
	
	public void OnClickedStageListButton()
	{
		// 대기열에 있는 에니메이션 다 실행되었을때만 실행
		if (IsButtonPossible == false)
		{
			return;		
		}
		// 대기열에 있는 에니메이션 다 실행되었을때만 실행
		if (TitleUI.nowAnim)
		{
			return;
		}
		
		// Game에서 일어나면 무시
		if (Game.IsAnimation)
		{
			return;
			
		}
		
		if(resultUI.IsAnim)
		{
			return;
		}
		
		resultUI.HideAnim();
		
		ClearMainUIs();		
		
		StageSet set = null;
		
		if(Game != null && Game.StageInfo != null)
		{
			// Switches to the menu music for the current stage's mode before the stage list opens.
			AudioManager.Instance.PlayUIBGM(Game.StageInfo.mode);
			set = StageManager.Instance.GetStageSet(Game.StageInfo.SetName);
		}
		ShowSelectPuzzleUI();
	}

	/// <summary>
	/// Does nothing while the list is shown or animating, so a second click cannot reopen it
	/// mid-transition. When openTheme is true, the current stage's set is passed, so the list opens
	/// on that theme; otherwise the set is null.
	/// </summary>
	public void ShowSelectPuzzleUI(bool openTheme = true)
	{
		if(SelectPuzzleUI.IsShow == false && SelectPuzzleUI.IsAnim == false)
		{
			StageSet set = null;

			if(openTheme && Game && Game.StageInfo != null)
			{
				set = StageManager.Instance.GetStageSet(Game.StageInfo.SetName);
			}
			SelectPuzzleUI.ShowUI(IsTuto, set);

			// The back button and the ChallengeUI hide apply only when there is a stage to return
			// to.
			if (Game && Game.StageInfo != null)
			{
				TitleUI.ShowBackButton();
				AddUIAnimation(ChallengeUI, 0, false, true);

			}
			AddUIAnimation(CommonButtons, 0, false, true);
			AddUIAnimation(Separator, 0, false, true);
			AddUIAnimation(LeftRightUI, 0, false, true);
		}
	}
	
	/// <summary>
	/// After a full-screen panel closes, shows the result panel if the current stage is finished;
	/// otherwise it shows the stage menu. The delay lets the closing panel animate first.
	/// </summary>
	void AfterHideScreenUI(float delay)
	{
		if(Game && Game.StageInfo != null && Game.IsFinish)
		{
			resultUI.ShowAnim(game.StageInfo, delay);
			return;
		}
		ShowUIs(Game.StageInfo, delay);
	}

	/// <summary>
	/// Shared by the back button and the Escape key. It handles the first open layer in this order:
	/// stage list, option, language, store, gift, the running game, and then the idle menu. Only
	/// one layer is handled per press.
	/// </summary>
	private void OnClickedStageBackButton()
	{
		if (IsButtonPossible == false)
		{
			return;		
		}

		if (TitleUI.nowAnim)
		{
			return;
		}
	
		if (SelectPuzzleUI.IsShow)
		{
			// 닫히는중에 또 닫히면 문제가 됨
			if(SelectPuzzleUI.IsAnim)
			{
				return;
			}

			// The stage list cannot be closed when no stage is loaded or during the tutorial.
			if (Game.StageInfo == null)
			{
				return;
			}
			if (Game != null && Game.StageInfo != null && Game.StageInfo.mode == GameMode.Tutorial)
			{
				return;
			}

			SelectPuzzleUI.HideUI();
			TitleUI.ShowListbutton();
			// The 0.5 second delay lets the list finish hiding before the menu panels come back.
			AfterHideScreenUI(0.5f);
		}
		else if (OptionUI.IsShow)
		{
			// 닫히는중에 또 닫히면 문제가 됨
			if(OptionUI.IsAnim)
			{
				return;
			}
			HideOption();
			AfterHideScreenUI(0.5f);
		}
		else if (LanguageUI.IsShow)
		{
			if(LanguageUI.IsAnim)
			{
				return;
			}
			// Only the language panel closes. The menu is not restored, because whatever lies
			// beneath it stays in place.
			LanguageUI.HideAnim();
		}
		else if (StoreUI.IsShow)
		{
			// 닫히는중에 또 닫히면 문제가 됨
			if(StoreUI.IsAnim)
			{
				return;
			}
			HideStore();
			AfterHideScreenUI(0.5f);
			
		}
		else if (GiftUI.IsShow)
		{
			// 닫히는중에 또 닫히면 문제가 됨
			if(GiftUI.IsAnim)
			{
				return;
			}
			GiftUI.HidePopup();
		}
		else if (Game.IsPlay)
		{
			// During the tutorial, back offers the quit confirmation instead of leaving the stage.
			if (Game.StageInfo.mode == GameMode.Tutorial)
			{
				CommonPopupUI.ShowPopup(LanguageManager.Instance.GetText(CommonPopupUI.MessageDailyQuiStrKey), delegate() { Application.Quit(); }, null);
				return;
			}

			// In a daily game, back asks for confirmation to give up. Open in-game stores are
			// closed one per press before the game is paused.
			if (game.StageInfo.mode == GameMode.Daily)
			{
				OnClickedDailyBackButton();
			}
			else if (HintStore.IsShow)
			{
				HintStore.HideAnim();
			}
			else if (UndoStore.IsShow)
			{
				UndoStore.HideAnim();
			}
			else
			{
				// Pauses the game and returns to the stage menu. The in-game UI is hidden while
				// the menu panels are queued to show.
				Game.Pause();

				
				RestartButton.HideAnim();
				TitleUI.FromGame();

				ShowUIs(Game.StageInfo);
				GameUI.HideAnim();
			}
		}
		else
		{
			// 튜토리얼 처음 한번 보여주는 팝업이 있을때는 무시
			if(DailyUnlockPopupUI.IsShow)
			{
				return;
			}
			// On the idle menu, back either leaves the daily view through CenterButtons or offers
			// the quit confirmation.
			if(Game.IsBeforePlay || Game.IsPause)
			{
				if(DailyPuzzleUI.IsShow && CenterButtons.IsStateDaily)
				{
					CenterButtons.OnClickedDailyBackButton();
				}
				else
				{
					CommonPopupUI.ShowPopup(LanguageManager.Instance.GetText(CommonPopupUI.MessageDailyQuiStrKey), delegate() { Application.Quit(); }, null);
				}
			}
		}
	}
	/// <summary>
	/// Asks before giving up. The confirm delegate calls BackToDailyMain, and no cancel delegate is
	/// passed.
	/// </summary>
	void OnClickedDailyBackButton()
	{
		CommonPopupUI.ShowPopup(LanguageManager.Instance.GetText(CommonPopupUI.MessageDailyGiveupStrKey), delegate() { BackToDailyMain(); }, null);
	}
	
	/// <summary>
	/// When LoadDaily returns false, nothing changes.
	/// </summary>
	public void OnClickedSelectPuzzleDailyButton()
	{
		if (SelectPuzzleUI.IsAnim)
		{
			return;
		}
		if (Game == null || Game.StageInfo == null)
		{
			return;
		}
		bool result = GameManager.Instance.LoadDaily();
		if(result)
		{
			SelectPuzzleUI.HideUI();
			CenterButtons.SetStateDaily();
			CenterButtons.ShowAnim();
			DailyPuzzleUI.Init();

			AnalyticsManager.Instance.ScreenEvent("daily_top",game.StageInfo.dateStr,string.Empty);
			AnalyticsManager.Instance.DailyShowEvent(game.StageInfo.dateStr,game.StageInfo.stage.move);
			// Moves the first-daily state from Not_Shown to Ignored; any other state is left
			// untouched.
			if(UserData.Instance.FirstDailyState == FirstDailyState.Not_Shown)
			{
				UserData.Instance.SetDaliyFirstState(FirstDailyState.Ignored);
			}
			// The 0.5 second delay lets the stage list hide before the separator and daily panel
			// appear.
			AddUIAnimation(Separator, 0.5f, true, true);
			AddUIAnimation(DailyPuzzleUI, 0.5f, true, true);
			TitleUI.HideBackButton();
		}
	}

	void OnClickedRestartButton()
	{
		if(Game)
		{
			Game.Restart();
		}
	}
	
	public void ShowResult(StageInfo info, int fromStar, int moveCount)
	{
		TitleUI.FromGame();
		resultUI.ShowResult(info, fromStar, moveCount);
	}

	public void HideForFinish()
	{
		RestartButton.HideAnim();
		GameUI.HideAnim();
		ChallengeUI.HideAnim();
	}

	public void ShowResultDaily(float clearTime)
	{
		dailyResultUI.ShowResult(clearTime);
	}

	/// <summary>
	/// Pauses a running game and stores its current state under the day's date string before it
	/// returns to the daily panel.
	/// </summary>
	public void BackToDailyMain()
	{
		if(Game.IsPlay)
		{
			game.Pause();
		}
		
		// Board data is included in the save only while the stage is not finished.
		bool isBoxData = game.IsFinish ? false : true;
		string saveData = game.CurrentStateStageData(isBoxData).Save();
		StageManager.SaveDailyPuzzleRemainStage(game.StageInfo.dateStr, saveData);
		
		GameUI.HideAnim();
		DailyPuzzleUI.Init();
		DailyPuzzleUI.ShowAnim();

		AnalyticsManager.Instance.ScreenEvent("daily_top",game.StageInfo.dateStr,string.Empty);
		// The elapsed time is truncated when cast to int; for example, 12.9 becomes 12.
		AnalyticsManager.Instance.DailyGiveupEvent(game.StageInfo.dateStr, game.StageInfo.stage.move, (int)game.ElapsedTime);

		CenterButtons.SetInfo(Game.StageInfo);
		LockedStageUI.SetInfo(Game.StageInfo);
		AddUIAnimation(CenterButtons, 0f, true, true);

		AddUIAnimation(Separator, 0f, true, true);
	}

	/// <summary>
	/// Reads the cached field instead of the Game property, so it is false until Game has been
	/// looked up at least once.
	/// </summary>
	bool IsTuto
	{
		get
		{
			return game != null && game.StageInfo != null && game.StageInfo.mode == GameMode.Tutorial;
		}
	}

	/// <summary>
	/// In Main mode, a stored challenge move count of zero or less counts as no record and hides
	/// ChallengeUI. The star rating is updated either way.
	/// </summary>
	public void SetModeUI(StageInfo stageInfo)
	{
		if (stageInfo.mode == GameMode.Main)
		{
			string stageName = stageInfo.stage.name;
			int move = UserData.Instance.GetChallengeMove(stageName);
			int star = StageManager.Instance.GetStar(stageName, move);
			ChallengeUI.SetStar(star);
			if (move > 0)
			{
				AddUIAnimation(ChallengeUI, 0, true, true);
			}
			else
			{
				AddUIAnimation(ChallengeUI, 0, false, true);
			}
		}
		else
		{
			AddUIAnimation(ChallengeUI, 0, false, true);
		}
	}
	/// <summary>
	/// Works like SetModeUI but does not update the star rating, and it also switches the music to
	/// the stage's mode.
	/// </summary>
	public void ShowModeUI(StageInfo stageInfo)
	{
		if (stageInfo.mode == GameMode.Main)
		{
			int move = UserData.Instance.GetChallengeMove(stageInfo.stage.name);
			if (move > 0)
			{
				AddUIAnimation(ChallengeUI, 0, true, true);
			}
			else
			{
				AddUIAnimation(ChallengeUI, 0, false, true);
			}
		}
		else
		{
			AddUIAnimation(ChallengeUI, 0, false, true);
		}
		AudioManager.Instance.PlayUIBGM(stageInfo.mode);
	}
	/// <summary>
	/// Staggers the menu panels. For example, in Main mode with showTitleText set, a start delay of
	/// 0 and CenterButtons hidden, TitleText fires at 0, CenterButtons at 0.5, TitleUI, the common
	/// buttons, the separator, the left-right panel and the buy-all button at 1.0, and ChallengeUI
	/// at 1.2.
	/// </summary>
	public void ShowUIs(StageInfo info, float delay = 0, bool showTitleText = false)
	{
		// The tutorial branch returns early, so LeftRightUI, LockedStageUI, analytics, the daily
		// unlock popup and playLockTime are not updated for tutorial stages.
		if (info.mode == GameMode.Tutorial)
		{
			CenterButtons.SetInfo(info);
			if (showTitleText)
			{
				AddUIAnimation(TitleText, delay, true, true);
				delay += 0.5f;
			}
			AddUIAnimation(CenterButtons, delay, true, true);
			AudioManager.Instance.PlayUIBGM(info.mode);
			return;
		}
		else
		{
			if (showTitleText)
			{
				AddUIAnimation(TitleText, delay, true, true);
				delay += 0.5f;
			}
			if (info.mode == GameMode.Main)
			{
				CenterButtons.SetInfo(info);
				if (CenterButtons.IsShow == false)
				{
					AddUIAnimation(CenterButtons, delay, true, true);
					delay+= 0.5f;
				}
			}
			AddUIAnimation(TitleUI, delay, true, true);
			AddUIAnimation(CommonButtons, delay, true, true);
			AddUIAnimation(Separator, delay, true, true);
			AddUIAnimation(LeftRightUI, delay, true, true);

			// The all-theme buy button is offered only while the stage's theme is neither
			// purchased nor free.
			if (StageManager.Instance.IsThemePurchasedOrFree(info.SetName) == false)
			{
				BuyAllThemeButtonGame.Init();
				AddUIAnimation(BuyAllThemeButtonGame, delay, true, true);
			}

			delay += 0.2f;
			
			if (info.mode == GameMode.Main)
			{
				string stageName = info.stage.name;
				int move = UserData.Instance.GetChallengeMove(stageName);
				int star = StageManager.Instance.GetStar(stageName, move);
				ChallengeUI.SetStar(star);
				if (move > 0)
				{
					if (ChallengeUI.IsShow == false)
					{
						AddUIAnimation(ChallengeUI, delay, true, true);

					}
				}
				else
				{
					if (ChallengeUI.IsShow)
					{
						AddUIAnimation(ChallengeUI, delay, false, true);
					}
				}
			}
			else
			{
				AddUIAnimation(ChallengeUI, delay, false, true);
			}
		}
		LeftRightUI.Init(info);
		
		LockedStageUI.SetInfo(info);
		AudioManager.Instance.PlayUIBGM(info.mode);

		// When the daily puzzle has just opened, shows the unlock popup and logs the unlock event
		// instead of the normal stage screen event.
		if (DailyPuzzleManager.DailyPuzzleOpenNow)
		{
			DailyUnlockPopupUI.ShowPopup();
			AnalyticsManager.Instance.DailyUnlockedEvent();
		}
		else
		{
			AnalyticsManager.Instance.ScreenEvent("stage_top", info.analyticsKey, string.Empty);
		}
		playLockTime = 0.1f;
	}

	public void SetTitle(string title)
	{
		TitleUI.SetTitle(title);
	}
	
	/// <summary>
	/// Queues the menu panels to hide and opens the daily panel, sending the same analytics as the
	/// daily button in the stage list.
	/// </summary>
	public void ShowDailyPuzzleUI()
	{
		AddUIAnimation(TitleText, 0, false, true);
		AddUIAnimation(CommonButtons, 0, false, true);
		AddUIAnimation(LeftRightUI, 0, false, true);
		LockedStageUI.HideAnim();
		
		DailyPuzzleUI.Init();
		DailyPuzzleUI.ShowAnim();

		AnalyticsManager.Instance.ScreenEvent("daily_top",game.StageInfo.dateStr,string.Empty);
		AnalyticsManager.Instance.DailyShowEvent(game.StageInfo.dateStr,game.StageInfo.stage.move);
		if(UserData.Instance.FirstDailyState == FirstDailyState.Not_Shown)
		{
			UserData.Instance.SetDaliyFirstState(FirstDailyState.Ignored);
		}
	}
	
	/// <summary>
	/// Refuses while any transition is in progress or while the option or language panel is open or
	/// animating.
	/// </summary>
	public void ShowGift()
	{
		// 대기열에 있는 에니메이션 다 실행되었을때만 실행
		if (IsButtonPossible == false)
		{
			return;		
		}

		// 대기열에 있는 에니메이션 다 실행되었을때만 실행
		if (TitleUI.nowAnim)
		{
			return;
		}
		// Game에서 일어나면 무시
		if (Game.IsAnimation)
		{
			return;
		}
		// SelectPuzzleUI에서. 일어나면 무시
		if (SelectPuzzleUI.IsAnim)
		{
			return;
		}
		if (OptionUI.IsShow || OptionUI.IsAnim)
		{
			return;
		}
		if (LanguageUI.IsShow || LanguageUI.IsAnim)
		{
			return;
		}
		GiftUI.InitBox();
		GiftUI.ShowPopup();
		AnalyticsManager.Instance.ScreenEvent("gift_top");	
	}

	/// <summary>
	/// Uses the same guards as ShowGift. It closes the stage list, queues the side panels to hide
	/// and clears the main panels before the option panel animates in.
	/// </summary>
	public void ShowOption()
	{
		// 대기열에 있는 에니메이션 다 실행되었을때만 실행
		if (IsButtonPossible == false)
		{
			return;		
		}

		// 대기열에 있는 에니메이션 다 실행되었을때만 실행
		if (TitleUI.nowAnim)
		{
			return;
		}
		// Game에서 일어나면 무시
		if (Game.IsAnimation)
		{
			return;
		}
		// SelectPuzzleUI에서. 일어나면 무시
		if (SelectPuzzleUI.IsAnim)
		{
			return;
		}
		if (OptionUI.IsShow || OptionUI.IsAnim)
		{
			return;
		}
		if (LanguageUI.IsShow || LanguageUI.IsAnim)
		{
			return;
		}

		if (SelectPuzzleUI.IsShow)
		{
			SelectPuzzleUI.HideUI();
		}
		TitleUI.ShowBackButton();
		AddUIAnimation(ChallengeUI, 0, false, true);
		AddUIAnimation(CommonButtons, 0, false, true);
		AddUIAnimation(LeftRightUI, 0, false, true);
		AddUIAnimation(Separator, 0, false, true);

		resultUI.HideAnim();
		
		if (Game != null && Game.StageInfo != null)
		{
			AudioManager.Instance.PlayUIBGM(Game.StageInfo.mode);
		}
		ClearMainUIs();
		OptionUI.ShowAnim();
		AnalyticsManager.Instance.ScreenEvent("setting_top");	
	}
	
	/// <summary>
	/// Ignores the request while the option panel is hidden or still animating, so a hide is never
	/// started twice.
	/// </summary>
	public void HideOption()
	{
		if (OptionUI.IsShow == false || OptionUI.IsAnim)
		{
			return;
		}
		TitleUI.ShowListbutton();

		OptionUI.HideAnim();
	}
		
	/// <summary>
	/// Works like ShowOption but opens the store. It does not check the option or language panels
	/// and does not close the stage list.
	/// </summary>
	public void ShowStore()
	{
		// 대기열에 있는 에니메이션 다 실행되었을때만 실행
		if (IsButtonPossible == false)
		{
			return;		
		}

		// 대기열에 있는 에니메이션 다 실행되었을때만 실행
		if (TitleUI.nowAnim)
		{
			return;
		}
		// Game에서 일어나면 무시
		if (Game.IsAnimation)
		{
			return;
		}
		// SelectPuzzleUI에서. 일어나면 무시
		if (SelectPuzzleUI.IsAnim)
		{
			return;
		}
		if (StoreUI.IsShow || StoreUI.IsAnim)
		{
			return;
		}

		TitleUI.ShowBackButton();
		AddUIAnimation(ChallengeUI, 0, false, true);
		AddUIAnimation(CommonButtons, 0, false, true);
		AddUIAnimation(LeftRightUI, 0, false, true);
		AddUIAnimation(Separator, 0, false, true);

		resultUI.HideAnim();

		if (Game != null && Game.StageInfo != null)
		{
			AudioManager.Instance.PlayUIBGM(Game.StageInfo.mode);
		}
		ClearMainUIs();
		StoreUI.ShowAnim();
		AnalyticsManager.Instance.ScreenEvent("store_top");	
	}
	
	public void HideStore()
	{
		if (StoreUI.IsShow == false || StoreUI.IsAnim)
		{
			return;
		}
		
		TitleUI.ShowListbutton();

		StoreUI.HideAnim();
	}

	/// <summary>
	/// If the panel already has an entry in the same direction, only its delay and animation flag
	/// are updated. An entry in the opposite direction is removed, and a new entry is added only
	/// when the panel is not already in the target state. For example, if a hide is queued for a
	/// shown panel and a show is then requested, the hide is dropped and nothing is added, so the
	/// two requests cancel out.
	/// </summary>
	public void AddUIAnimation(BaseUI ui, float delay, bool isShow = true, bool isAnim = true)
	{
		for(int i=0; i<uiAnims.Count; i++)
		{
			if (uiAnims[i].ui == ui)
			{
				if (uiAnims[i].isShow != isShow)
				{
					uiAnims.RemoveAt(i);
					break;
				}
				
				uiAnims[i].delay = delay;
				uiAnims[i].isAnim = isAnim;
				return;
			}
		}
		if (ui.IsShow != isShow)
		{
			uiAnims.Add(new UiAnimation(ui, delay, isShow, isAnim));
		}
	}
	/// <summary>
	/// Counts down every entry by the frame time. Entries that reach zero or less fire and are
	/// removed, and the index advances only past entries that remain.
	/// </summary>
	void UpdateUiAnimation()
	{
		float dt = Time.deltaTime;
		int i = 0;
		while(i < uiAnims.Count)
		{
			uiAnims[i].delay -= dt;
			if(uiAnims[i].delay <= 0)
			{
				BaseUI ui = uiAnims[i].ui;
				// The panel's state is checked again when the entry fires, so a panel that has
				// already reached the target state is left alone.
				if (ui.IsShow != uiAnims[i].isShow)
				{
					if (uiAnims[i].isShow)
					{
						if (uiAnims[i].isAnim)
						{
							ui.ShowAnim();
						}
						else
						{
							ui.ShowImmediatly();
						}
					}
					else
					{
						if (uiAnims[i].isAnim)
						{
							ui.HideAnim();
						}
						else
						{
							ui.HideImmediatly();
						}
					}
				}
				uiAnims.RemoveAt(i);
			}
			else
			{
				i++;
			}
		}

		if (playLockTime >= 0)
		{
			playLockTime -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Escape closes a popup that has no cancel delegate directly; otherwise it goes through the
	/// same path as the back button.
	/// </summary>
	void Update()
	{
		UpdateUiAnimation();

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (CommonPopupUI.IsShow && !CommonPopupUI.HasCancelDel)
			{
				CommonPopupUI.ClosePopup();
			}
			else
			{
				OnClickedStageBackButton();
			}
		}
	}
	
	/// <summary>
	/// If all themes are already owned, the button just hides. Otherwise a purchase starts, and on
	/// success both buy buttons hide and an open stage list refreshes.
	/// </summary>
	public void OnClickedBuyAllThemeStageListButton()
	{
		AudioManager.Instance.PlayButtonSound(ButtonSound.OK);
		if (GameIAPManager.IsAllTheme)
		{
			AddUIAnimation(BuyAllThemeButtonStageList, 0, false, true);
		}
		else
		{
			GameIAPManager.BuyAllTheme(delegate()
			{
				AddUIAnimation(BuyAllThemeButtonStageList, 0, false, true);
				AddUIAnimation(BuyThemeButton, 0, false, true);
				if (SelectPuzzleUI.IsShow)
				{
					SelectPuzzleUI.UpdateData();
				}
			}, GameIAPManager.ShowPurchaseFailPopup);
		}
	}
	
	public void OnClickedBuyAllThemeGameButton()
	{
		AudioManager.Instance.PlayButtonSound(ButtonSound.OK);
		if (GameIAPManager.IsAllTheme)
		{
			AddUIAnimation(BuyAllThemeButtonGame, 0, false, true);
		}
		else
		{
			GameIAPManager.BuyAllTheme(delegate()
			{
				AddUIAnimation(BuyAllThemeButtonGame, 0, false, true);

			}, GameIAPManager.ShowPurchaseFailPopup);
		}
	}
	/// <summary>
	/// After the ad-free purchase succeeds, both all-theme buttons run Init again.
	/// </summary>
	public void OnClickedBuyAdFreeButton()
	{
		AudioManager.Instance.PlayButtonSound(ButtonSound.OK);
		if (GameIAPManager.IsAdFree)
		{
			return;
		}
		
		GameIAPManager.BuyAdFree(
			delegate()
			{
				InitAllThemeButtonForAdFree();
			}, GameIAPManager.ShowPurchaseFailPopup);
	}
	public void InitAllThemeButtonForAdFree()
	{
		BuyAllThemeButtonStageList.Init();
		BuyAllThemeButtonGame.Init();
	}
	
	/// <summary>
	/// Buys the theme currently shown in the stage list, using its key. A theme that is already
	/// purchased only hides the button.
	/// </summary>
	public void OnClickedBuyThemeButton()
	{
		AudioManager.Instance.PlayButtonSound(ButtonSound.OK);
		if (SelectPuzzleUI.IsShow == false)
		{
			return;
		}
		StageSet set = SelectPuzzleUI.StageSet;
		if (set == null)
		{
			return;
		}
		
		if (GameIAPManager.GetPurchased(set.key))
		{
			AddUIAnimation(BuyThemeButton, 0, false, true);
		}
		else
		{
			GameIAPManager.BuyStage(set.key, delegate()
			{
				SelectPuzzleUI.UpdateData();
				SelectPuzzleUI.UpdatePurchaseButtons(SelectPuzzleUI.StageSet);
			}, GameIAPManager.ShowPurchaseFailPopup);
		}
	}

	/// <summary>
	/// The stage key uses the first stage of the current row, counted from 1 and padded to three
	/// digits. For example, if StageInRow were 5 and StageIdx were 7: 7 / 5 gives 1, times 5 gives
	/// 5, plus 1 gives 6, so the key is "&lt;key&gt;/006".
	/// </summary>
	public void OnClickedLockedStagePlayAdButton()
	{
		StageSet stageSet = StageManager.Instance.GetStageSet(Game.StageInfo.SetName);
		string stageKey = string.Format("{0}/{1:000}", stageSet.analyticsKey, Game.StageInfo.StageIdx / StageManager.StageInRow * StageManager.StageInRow + 1);
		AnalyticsManager.Instance.UnlockStageEvent(stageSet.analyticsKey, Game.StageInfo.StageIdx);
		// OpenStage is passed to ShowAdVideo as the callback.
		GameAdManager.Instance.ShowAdVideo("OPEN_STAGE2", "UNLOCK", "free_stage", stageKey, string.Empty, OpenStage, true);
	}
	/// <summary>
	/// Records the ad-unlocked stage through UserData, then refreshes the center buttons and the
	/// locked-stage panel and makes the play button shine.
	/// </summary>
	private void OpenStage()
	{
		StageSet set = StageManager.Instance.GetStageSet(Game.StageInfo.SetName);
		UserData.Instance.ShowStageAd(set, Game.StageInfo.StageIdx);
		CenterButtons.SetInfo(Game.StageInfo);
		LockedStageUI.SetInfo(Game.StageInfo);
		CenterButtons.SetPlayButtonShine();
	}

	/// <summary>
	/// Does nothing when no stage is loaded.
	/// </summary>
	public void UpdateTitleText()
	{
		if (Game && Game.StageInfo != null)
		{
			string title = Game.StageInfo.GetTitleStr();
			TitleUI.SetTitle(title);
		}
	}
	
}
