using UnityEngine;
using TMPro;

/// <summary>
/// The busy indicator with its text, shown while the hint solver runs.
/// </summary>
public class IndicatorUI : MonoBehaviour
{
	public TextMeshProUGUI DescText;

	public void SetDesc(string desc)
	{
		DescText.text = desc;
	}

	public void ShowUI()
	{
		gameObject.SetActive(true);
	}

	public void HideUI()
	{
		gameObject.SetActive(false);
	}
}
