/*
 * Button wrapper that shows and hides through named clips on buttonAnim instead of switching its
 * own object, and judges visibility by whether the child Button's object is active. A second
 * Animation, effectAnim, carries click, shine and hint effects, each call replacing the one
 * before. A click runs the registered callback, then the click effect, then the sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonUI : BaseUI
{
	public Button button;
	public Animation buttonAnim;
	public Animation effectAnim;
	public ButtonSound sound;
	public override bool IsShow
	{
		get { return button.gameObject.activeSelf; }
	}

	private static readonly string ButtonShowAnimName = "Button_Show";
	private static readonly string ButtonHideAnimName = "Button_Hide";
	private static readonly string ButtonClickAnimName = "ButtonEffect_Click";
	private static readonly string ButtonEffectShineAnimName = "ButtonEffect_Shine";
	private static readonly string ButtonEffectHideAnimName = "ButtonEffect_Hide";
	private static readonly string HintShineAnimName = "ButtonEffect_HintShine";


	/// <summary>
	/// Without a Button among its children the whole object is destroyed; buttonAnim falls back to
	/// an Animation on this object.
	/// </summary>
	public void Start()
	{
		if (button == null)
		{
			button = GetComponentInChildren<Button>();
			if (button == null)
			{
				Destroy(this.gameObject);
			}
		}
		
		if (buttonAnim == null)
		{
			buttonAnim = GetComponent<Animation>();
		}
	}

    public delegate void OnButtonDelegate();
    /// <summary>
    /// Holds a single callback; SetDel replaces it rather than adding another.
    /// </summary>
    private OnButtonDelegate del;
    public void OnButtonClicked()
    {
        if (del != null) del();
        if (effectAnim != null)
		{
			effectAnim.Play(ButtonClickAnimName);
		}
		AudioManager.Instance.PlayButtonSound(sound);
    }

    public void SetButtonEnable(bool enable)
    {
        button.interactable = enable;
    }

    public override void ShowAnim()
	{
		if (!IsShow)
		{
			buttonAnim.Play(ButtonShowAnimName);
			if (effectAnim)
				effectAnim.Play(ButtonEffectHideAnimName);
		}
	}

	public void SetShine(bool shine)
	{
		// The else pairs with the inner if, so without effectAnim nothing plays.
		if (effectAnim)
			if (shine) effectAnim.Play(ButtonEffectShineAnimName);
			else effectAnim.Play(ButtonEffectHideAnimName);
	}

	public void SetHintShine(bool shine)
	{
		if (effectAnim)
			if (shine)
			{ 
				effectAnim.Play(HintShineAnimName);
			}
			else
			{
				// While the click effect runs, the hide pose is applied and stopped, then the
				// click clip is started again.
				if (effectAnim.IsPlaying(ButtonClickAnimName))
				{ 
					effectAnim.Play(ButtonEffectHideAnimName);
					effectAnim.Sample();
					effectAnim.Stop();

					effectAnim.Play(ButtonClickAnimName);
				}
				else
					effectAnim.Play(ButtonEffectHideAnimName);
			}
	}

    public override void HideAnim()
	{
		// Also hides while the show clip is still running, even if IsShow is still false.
		if (IsShow || buttonAnim.IsPlaying(ButtonShowAnimName))
		{
			buttonAnim.Play(ButtonHideAnimName);
		}
    }

    public override void HideImmediatly()
	{
		if (effectAnim)
			effectAnim.Play(ButtonEffectHideAnimName);
		// HideAwake runs this from Awake, before Start looks the button up.
		if (button == null)
			button = GetComponentInChildren<Button>();
		button.gameObject.SetActive(false);
	}

    public override void ShowImmediatly()
    {
        // Puts the show clip at its end and samples that frame, applying the fully shown pose at
        // once without playback.
        buttonAnim[ButtonShowAnimName].time = buttonAnim[ButtonShowAnimName].length;
        buttonAnim.Play(ButtonShowAnimName);
        buttonAnim.Sample();
        buttonAnim.Stop();
    }
	public void SetDel(OnButtonDelegate del)
	{
		this.del = del;
	}

	public void HideEffectAnim()
	{
		if (effectAnim)
			effectAnim.Play(ButtonEffectHideAnimName);
	}

}
