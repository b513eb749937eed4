using UnityEngine;

public static class PluginManager
{
    public static bool isInit = false;
    /// <summary>
    /// Safe to call more than once, because the flag is set before any of the init steps run. A
    /// step that throws is still never retried.
    /// </summary>
    public static void Init()
    {
        if(isInit == true) return;

        isInit = true;

        //TimeManager 초기화
        TimeManager.Instance.Init();

        //Daily Puzzle 초기화
        DailyPuzzleManager.Init();

        //Google Play Game Service 초기화
        PlatformDependent.Init();
        // Login comes after PlatformDependent.Init, which sets up the service manager it depends
        // on.
        PlatformDependent.Login();

        GameIAPManager.Init();
    }
}
