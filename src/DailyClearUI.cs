/*
 * Daily clear panel that holds a Text reference for the time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class DailyClearUI : BaseUI
{
    public Text TimeText;

    public void SetTime(float clearTime)
    {
    }
}
