using UnityEngine;

/// <summary>
/// The line between the common buttons and the main screen; MainUI shows and hides it with them.
/// </summary>
public class SeparatorUI : BaseUI
{
}
