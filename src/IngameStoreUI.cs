using UnityEngine;

/// <summary>
/// The small store that opens over the game when the hint (MainUI.HintStore) or undo
/// (MainUI.UndoStore) count is 0. It shows and hides with the panel's Show/Hide clips.
/// </summary>
public class IngameStoreUI : BaseUI
{
	public ButtonUI CloseButton;

	void Start()
	{
		CloseButton.SetDel(HideAnim);
	}

	public override void ShowAnim()
	{
		if (IsShow) return;
		base.ShowAnim();
		// The close button plays its own show clip, as the popup's buttons do.
		CloseButton.ShowAnim();
	}
}
