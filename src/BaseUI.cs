/*
 * Base for UI panels that show and hide by switching their GameObject on and off, optionally
 * playing an Animation clip whose name ends in "Show" or "Hide". Clips are looked up once, on the
 * first animated show or hide, and a hide with a clip leaves deactivation to a coroutine that
 * waits for playback to stop. With HideAwake set, the panel starts hidden.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class BaseUI : MonoBehaviour
{
	public bool HideAwake = false;
    
    protected Animation animation;
	protected string showAnimName;
	protected string hideAnimName;

    bool isInit = false;
    void Awake()
    {
        if (HideAwake)
        {
            HideImmediatly();
        }
    }

    /// <summary>
    /// Runs only once; if several clips share a suffix, the last one enumerated is used.
    /// </summary>
    protected void InitAnim()
    {
        if (isInit) return;
        isInit = true;
        animation = GetComponent<Animation>();

		showAnimName = string.Empty;
		hideAnimName = string.Empty;

        if (animation)
        {
            foreach (AnimationState anim in animation)
            {
				if (anim.name.EndsWith("Show")) showAnimName = anim.name;
				if (anim.name.EndsWith("Hide")) hideAnimName = anim.name;
            }   
        }
    }

	public virtual bool IsShow
	{
		get { return gameObject.activeSelf; }
	}

    public virtual void ShowAnim()
    {
        if (IsShow) return;
        // Activation comes before the lookup and Play so the clip runs on an active object.
        gameObject.SetActive(true);
        InitAnim();

        if (animation && !string.IsNullOrEmpty(showAnimName))
        {
            animation.Play(showAnimName);
        }
    }

    public virtual void ShowImmediatly()
    {
        gameObject.SetActive(true);
    }
    public virtual void HideAnim()
    {
        if (!IsShow) return;
        InitAnim();
        
        if (animation && !string.IsNullOrEmpty(hideAnimName))
        {
            animation.Play(hideAnimName);
            StartCoroutine(HideAfterAnim());
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    IEnumerator HideAfterAnim()
    {
        // Waits until no clip on the component is playing, not just the hide clip; a destroyed
        // Animation ends the wait at once.
        while (animation && animation.isPlaying)
        {
            yield return null;
        }
        gameObject.SetActive(false);
    }

    public virtual void HideImmediatly()
    {
        gameObject.SetActive(false);
    }

}
