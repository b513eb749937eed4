/*
 * Wraps the Google Play Games calls in GooglePlayGameServiceManager, plus local notifications from
 * NotificationManager, behind static methods that the rest of the game calls. PluginManager calls
 * Init and then Login. After a successful sign-in, Login opens the saved game stored under
 * UserDataSaveLoad.UserDataKey, decodes its bytes as UTF-8 and hands the text to
 * UserData.MergeData. Save goes the other way under the same key, so cloud data makes a round trip
 * through one slot. The public string fields are the ids that the leaderboard and achievement
 * calls take.
 */
using System;
using System.Text;

using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;

using Assets.SimpleAndroidNotifications;

public class PlatformDependent
{
    /// <summary>
    /// Leaderboard ids of the kind that SendLeaderBoard forwards as its board argument.
    /// </summary>
    public static string BASIC_CLEAR_BOARD = "BASIC_CLEAR_BOARD_ID";
    public static string CHALLENGE_STAR_BOARD = "CHALLENGE_STAR_BOARD_ID";

    /// <summary>
    /// Achievement ids. Of these, only ACHIEVEMENT_TUTORIAL_CLEAR is reported from this class,
    /// inside Login.
    /// </summary>
    public static string ACHIEVEMENT_TUTORIAL_CLEAR = "ACHIEVEMENT_TUTORIAL_CLEAR_ID";
    public static string ACHIEVEMENT_THE_EARTH_CLEAR = "ACHIEVEMENT_THE_EARTH_CLEAR_ID";
    public static string ACHIEVEMENT_MARS_CLEAR = "ACHIEVEMENT_MARS_CLEAR_ID";
    public static string ACHIEVEMENT_SATURN_CLEAR = "ACHIEVEMENT_SATURN_CLEAR_ID";
    public static string ACHIEVEMENT_MERCURY_CLEAR = "ACHIEVEMENT_MERCURY_CLEAR_ID";
    public static string ACHIEVEMENT_PLUTO_CLEAR = "ACHIEVEMENT_PLUTO_CLEAR_ID";
    public static string ACHIEVEMENT_LUNAR_CLEAR = "ACHIEVEMENT_LUNAR_CLEAR_ID";
    public static string ACHIEVEMENT_SOLAR_CLEAR = "ACHIEVEMENT_SOLAR_CLEAR_ID";
    public static string ACHIEVEMENT_ORION_CLEAR = "ACHIEVEMENT_ORION_CLEAR_ID";
    public static string ACHIEVEMENT_CASSIOPEIA_CLEAR = "ACHIEVEMENT_CASSIOPEIA_CLEAR_ID";
    public static string ACHIEVEMENT_NEBULA_CLEAR = "ACHIEVEMENT_NEBULA_CLEAR_ID";
    public static string ACHIEVEMENT_ANDROMEDA_CLEAR = "ACHIEVEMENT_ANDROMEDA_CLEAR_ID";
    public static string ACHIEVEMENT_BLACK_HOLE_CLEAR = "ACHIEVEMENT_BLACK_HOLE_CLEAR_ID";
    public static string ACHIEVEMENT_BIG_BANG_CLEAR = "ACHIEVEMENT_BIG_BANG_CLEAR_ID";
    public static string ACHIEVEMENT_SUPERNOVA_CLEAR = "ACHIEVEMENT_SUPERNOVA_CLEAR_ID";

    public static string ACHIEVEMENT_THE_EARTH_PERFECT = "ACHIEVEMENT_THE_EARTH_PERFECT_ID";
    public static string ACHIEVEMENT_MARS_PERFECT = "ACHIEVEMENT_MARS_PERFECT_ID";
    public static string ACHIEVEMENT_SATURN_PERFECT = "ACHIEVEMENT_SATURN_PERFECT_ID";
    public static string ACHIEVEMENT_MERCURY_PERFECT = "ACHIEVEMENT_MERCURY_PERFECT_ID";
    public static string ACHIEVEMENT_PLUTO_PERFECT = "ACHIEVEMENT_PLUTO_PERFECT_ID";
    public static string ACHIEVEMENT_LUNAR_PERFECT = "ACHIEVEMENT_LUNAR_PERFECT_ID";
    public static string ACHIEVEMENT_SOLAR_PERFECT = "ACHIEVEMENT_SOLAR_PERFECT_ID";
    public static string ACHIEVEMENT_ORION_PERFECT = "ACHIEVEMENT_ORION_PERFECT_ID";
    public static string ACHIEVEMENT_CASSIOPEIA_PERFECT = "ACHIEVEMENT_CASSIOPEIA_PERFECT_ID";
    public static string ACHIEVEMENT_NEBULA_PERFECT = "ACHIEVEMENT_NEBULA_PERFECT_ID";
    public static string ACHIEVEMENT_ANDROMEDA_PERFECT = "ACHIEVEMENT_ANDROMEDA_PERFECT_ID";
    public static string ACHIEVEMENT_BLACK_HOLE_PERFECT = "ACHIEVEMENT_BLACK_HOLE_PERFECT_ID";
    public static string ACHIEVEMENT_BIG_BANG_PERFECT = "ACHIEVEMENT_BIG_BANG_PERFECT_ID";
    public static string ACHIEVEMENT_SUPERNOVA_PERFECT = "ACHIEVEMENT_SUPERNOVA_PERFECT_ID";

    public static string ACHIEVEMENT_DAILY_CLEAR_FIRST = "ACHIEVEMENT_DAILY_CLEAR_FIRST_ID";
    public static string ACHIEVEMENT_DAILY_CLAER_5TH = "ACHIEVEMENT_DAILY_CLEAR_5TH_ID";
    public static string ACHIEVEMENT_DAILY_CLEAR_10TH = "ACHIEVEMENT_DAILY_CLEAR_10TH_ID";
    public static string ACHIEVEMENT_DAILY_SHARE = "ACHIEVEMENT_DAILY_SHARE_ID";
    public static string ACHIEVEMENT_DAILY_1ST = "ACHIEVEMENT_DAILY_1ST_ID";
    public static string ACHIEVEMENT_DAILY_5PERCENT = "ACHIEVEMENT_DAILY_5PERCENT_ID";
    public static string ACHIEVEMENT_DAILY_10PERCENT = "ACHIEVEMENT_DAILY_10PERCENT_ID";
    
    #region callbacks
    private static Action<bool, string> OnLoginFinished = null;
    private static Action<SavedGameRequestStatus, ISavedGameMetadata> OnSavedGameOpenFinished = null;
    #endregion

    /// <summary>
    /// Forwards to GooglePlayGameServiceManager.Init. PluginManager runs it before Login.
    /// </summary>
    public static void Init()
    {
        GooglePlayGameServiceManager.Init();
    }

    #region Cloud Save
    #region iOS Callback

    /// <summary>
    /// Handles the iCloud setup result by showing a native iOS popup titled "iCloud" that reports
    /// success or failure.
    /// </summary>
    private static void OnCloundInitAction(SA.Common.Models.Result result) {
        if (result.IsSucceeded)
        {
            IOSNativePopUpManager.showMessage("iCloud", "Initiasenlization Success!");
        }
        else
        {
            IOSNativePopUpManager.showMessage("iCloud", "Initialization Failed!");
        }
    }

    /// <summary>
    /// Shows a native popup titled with the entry's key. The body is the stored string, or a notice
    /// when the entry is empty.
    /// </summary>
    private static void OnCloudDataReceivedAction(iCloudData data)
    {
        if (data.IsEmpty)
        {
            IOSNativePopUpManager.showMessage(data.key, "data is empty");
        }
        else
        {
            IOSNativePopUpManager.showMessage(data.key, data.stringValue);
        }
    } 
    #endregion

    #region Game Login

    /// <summary>
    /// Sign-in has two outcomes. On failure, only the message is logged. On success, a chain of
    /// open, then load, then merge runs, and each failed step logs its status and stops the chain.
    /// </summary>
    public static void Login()
    {
        Debug.Log("Login");
        GooglePlayGameServiceManager.Login((success, msg) =>
        {
            Debug.Log("Login End");
            if(success == true)
            {
                Debug.Log("Google Play Game Service Login Success : " + msg);
                //LOAD
                GooglePlayGameServiceManager.OpenSavedGame(UserDataSaveLoad.UserDataKey, (status, game) =>
                {
                    if(status == SavedGameRequestStatus.Success)
                    {
                        GooglePlayGameServiceManager.LoadGame(game, (load_status, data) =>
                        {
                            if(load_status == SavedGameRequestStatus.Success)
                            {
                                // Decodes as UTF-8, the same encoding Save uses to write, so the
                                // text MergeData receives is the string that Save was given.
                                string userdata_string = System.Text.Encoding.UTF8.GetString(data);
                                UserData.Instance.MergeData(userdata_string);
                            }
                            else
                            {
                                Debug.Log("User Data Load Error : " + load_status.ToString());
                            }
                        });
                    }
                    else
                    {
                        Debug.Log("Open Error : " + status.ToString());
                    }
                });

                // This check sits outside the open and load callbacks. It reads TutorialStep as it
                // stands when the open request is issued, and at step 2 or above it reports the
                // tutorial achievement with a progress value of 100f.
                if(UserData.Instance.TutorialStep >= 2)
                {
                    GameAchievementManager.SendAchievement(ACHIEVEMENT_TUTORIAL_CLEAR, 100f);
                }
            }
            else
            {
                Debug.Log("Google Play Game Service Login Failed : " + msg);
            }
        });
    }

    #endregion

    #region Leader Board

    public static void ShowLeaderBoard()
    {
        GooglePlayGameServiceManager.ShowLeaderBoard();
    }

    #endregion

    #region Achievement

    /// <summary>
    /// Does nothing unless a user is signed in through Unity's Social API.
    /// </summary>
    public static void ShowAchievement()
    {
        if(Social.localUser.authenticated == true)
        {
            Social.ShowAchievementsUI();
        }
    }

    #endregion

    /// <summary>
    /// Passes the score and board id straight through, with no sign-in check at this level.
    /// </summary>
    public static void SendLeaderBoard(int score, string board)
    {
        GooglePlayGameServiceManager.SendLeaderBoard(score, board);
    }

    #region Save

    /// <summary>
    /// Returns silently when no user is signed in. The string is encoded to bytes before the open
    /// request, so the callbacks capture a finished byte array. Open and save failures are logged
    /// and not retried.
    /// </summary>
    public static void Save(string data)
    {
        if(Social.localUser.authenticated == true)
        {
            byte[] saveData = Encoding.UTF8.GetBytes(data);
            GooglePlayGameServiceManager.OpenSavedGame(UserDataSaveLoad.UserDataKey, (status, game) =>
            {
                if (status == SavedGameRequestStatus.Success)
                {
                    GooglePlayGameServiceManager.SaveGame(game, saveData, (save_status, save_game) =>
                    {
                        if (save_status == SavedGameRequestStatus.Success)
                        {

                        }
                        else
                        {
                            Debug.Log("Save Error : " + save_status.ToString());
                        }
                    });
                }
                else
                {
                    Debug.Log("Open Error : " + status.ToString());
                }
            });
        }
    }

    #endregion

    #endregion

    #region Local Notification
    public static void CancelAllNotification()
    {
        NotificationManager.CancelAll();
    }

    public static void RegisterLocalNotification(string title, string body, int delay_sec)
    {
        // Converts the delay in seconds to a TimeSpan, so a delay_sec of 3600 fires one hour
        // later. Every notification uses a black colour, the bell icon and false for the final
        // flag.
        NotificationManager.Send(TimeSpan.FromSeconds(delay_sec), title, body, new Color(0,0,0), NotificationIcon.Bell, false);
    }
    #endregion
}
