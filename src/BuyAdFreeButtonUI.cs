/*
 * Purchase button panel that keeps its own shown flag rather than reading activation, plays
 * "BuyTheme_Show" on show, and deactivates only after "BuyTheme_Hide" stops playing.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class BuyAdFreeButtonUI : BaseUI
{
	public Animation anim;
	public TextMeshProUGUI priceText;
	private bool isShow;

	public void Init()
	{
		priceText.text = "$0.99";
	}

	public override bool IsShow
	{
		get
		{
			return isShow;
		}
	}

	public override void ShowAnim()
	{
		if (isShow) return;
		// A hide still running would switch the object off again.
		StopAllCoroutines();
		gameObject.SetActive(true);

		if (anim)
		{
			anim.Play("BuyTheme_Show");
		}
		isShow = true;
	}

	public override void HideAnim()
	{
		if (!isShow) return;
		// Cleared before the hide clip plays, so a ShowAnim during the hide is accepted and stops
		// the pending deactivation.
		isShow = false;

		if (anim)
		{
			StartCoroutine(HideAnimEnum());
		}
		else
		{
			gameObject.SetActive(false);
		}
	}


	IEnumerator HideAnimEnum()
	{
		anim.Play("BuyTheme_Hide");
		while (anim.IsPlaying("BuyTheme_Hide"))
		{
			yield return null;
		}
		gameObject.SetActive(false);
	}
}
