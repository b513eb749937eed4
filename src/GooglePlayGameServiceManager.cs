/*
 * Static wrapper around Google Play Games for sign-in, leaderboards, achievements and cloud saves.
 * Init must run first: it configures the platform with saved games enabled and activates it as the
 * Social implementation that the other methods rely on. Saved-game use follows an order:
 * OpenSavedGame yields metadata, which SaveGame or LoadGame then take.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class GooglePlayGameServiceManager
{
    public static bool isInit = false;
    public static bool isLogin = false;

    /// <summary>
    /// Guarded by isInit, so repeat calls do nothing.
    /// </summary>
    public static void Init()
    {
        if (isInit)
            return;

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        isInit = true;
    }

    public static void Login(Action<bool,string> callback)
    {
        // When the user is already authenticated, Authenticate is not called and the callback
        // never fires.
        if(!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate(callback);
        }
    }

    public static void Logout()
    {
        if (Social.localUser.authenticated)
        {
            (Social.Active as GooglePlayGames.PlayGamesPlatform).SignOut();
            isLogin = false;
        }
    }

    public static void ShowLeaderBoard()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
    }

    public static void SendLeaderBoard(int score, string board)
    {
        if (Social.localUser.authenticated)
        {
            // The report result is ignored.
            Social.ReportScore(score, board, success => { });
        }
    }

    public static void ShowAchievement()
    {
        if(Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
    }

    public static void SendAchievement()
    {

    }

    public static void OpenSavedGame(string filename, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        // Reads from the local cache or the network, and on a conflict keeps the original version.
        savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseOriginal, callback);
    }

    public static void SaveGame(ISavedGameMetadata game, byte[] savedData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        // The builder is built with no fields set, so only savedData is supplied as new content in
        // the commit.
        SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
        SavedGameMetadataUpdate updatedMetadata = builder.Build();
        savedGameClient.CommitUpdate(game, updatedMetadata, savedData, callback);
    }

    public static void LoadGame(ISavedGameMetadata game, Action<SavedGameRequestStatus, byte[]> callback)
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.ReadBinaryData(game, callback);
    }
}
