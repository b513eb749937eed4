/*
 * Shows challenge stars. SetStar turns on exactly the first star objects below the count, so a
 * count of 2 lights indices 0 and 1. GetStar turns one star on, plays its get clip (the final
 * variant for index 2) and plays its sound when a clip exists for it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChallengeUI : BaseUI
{
    public GameObject[] Stars;
    public AudioClip[] StarClips;
    
    public void SetStar(int star)
    {
        for (int i = 0; i < Stars.Length; ++i)
        {
            if (i < star)
                Stars[i].SetActive(true);
            else
                Stars[i].SetActive(false);
        }
    }

    public void GetStar(int idx)
    {
        if (idx < 0 || idx >= Stars.Length)
            return;

        Stars[idx].SetActive(true);

        Animation anim = Stars[idx].GetComponent<Animation>();

        if (anim)
        {
            if(idx == 2)
                anim.Play("Challenge_Star_GetFinal");
            else
                anim.Play("Challenge_Star_Get");
        }

        if (idx < StarClips.Length)
            AudioManager.Instance.PlaySE(StarClips[idx], Vector3.zero, AudioManager.SEVolume, 1f, false);
    }
}
