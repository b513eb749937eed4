/*
 * Reports a loading screen event, waits one frame, then loads the Game scene asynchronously,
 * replacing the current scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour
{
    private IEnumerator Start()
    {
        AnalyticsManager.Instance.ScreenEvent("loading");

        yield return null;

        // 로드 
        yield return SceneManager.LoadSceneAsync("Game");
    }
}
