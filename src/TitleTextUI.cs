using UnityEngine;

/// <summary>
/// The game's name over the main screen; MainUI shows and hides it with the other panels.
/// </summary>
public class TitleTextUI : BaseUI
{
}
