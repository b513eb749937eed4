using UnityEngine;
using TMPro;

/// <summary>
/// The bar at the top: the stage title with the list button, or the back button while a page
/// (stage list, options, store) or a stage is open.
/// </summary>
public class TitleUI : BaseUI
{
    public ButtonUI listButton;
    public ButtonUI backButton;
    public TextMeshProUGUI TitleText;

    public bool nowAnim
    {
        get { return listButton.buttonAnim.isPlaying || backButton.buttonAnim.isPlaying || (animation && animation.isPlaying); }
    }

    public void ToGame()
    {
        ShowBackButton();
    }

    public void FromGame()
    {
        ShowListbutton();
    }

    public void ShowBackButton()
    {
        listButton.HideAnim();
        backButton.ShowAnim();
    }

    public void HideBackButton()
    {
        backButton.HideAnim();
    }

    public void ShowListbutton()
    {
        backButton.HideAnim();
        listButton.ShowAnim();
    }

    public void SetTitle(string title)
    {
        TitleText.text = title;
    }
}
