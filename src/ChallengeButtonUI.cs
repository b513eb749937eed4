/*
 * A button that can also show or hide its star marker.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChallengeButtonUI : ButtonUI
{
    public GameObject starObj;

    public void ShowStarObj(bool show)
    {
        starObj.SetActive(show);
    }
}
