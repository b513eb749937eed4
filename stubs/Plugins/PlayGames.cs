// Stand-in for the Google Play Games plug-in (GooglePlayGames, .BasicApi, .BasicApi.SavedGame): sign-in succeeds at once
// as a local player (id and name "local-player"); scores and achievement progress are kept in memory
// and written to the log; saved games are files in EngineHost.CloudFolder, so two data folders that share a cloud folder
// are two devices of one player. Callbacks are called at once, inside the call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>
    /// PlayGamesPlatform hands sign-in to its PlayGamesLocalUser and keeps, per board, the highest
    /// score and, per achievement, the highest progress in its own dictionaries; unlike the
    /// plug-in, nothing reaches Google Play, and the leaderboard and achievement screens only list
    /// those dictionaries to the log.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
        readonly SavedGameFiles savedGame = new SavedGameFiles();
        readonly Dictionary<string, long> leaderboards = new Dictionary<string, long>();
        readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        /// <summary>
        /// The configuration is ignored here, where the plug-in keeps it for the client it builds.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Debug.Log("[PlayGames] initialized");
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            Debug.Log("[PlayGames] activated");
            return Instance;
        }

        public ISavedGameClient SavedGame { get { return savedGame; } }

        public ILocalUser localUser { get { return user; } }

        /// <summary>
        /// Only the local flag is cleared; no account is signed out.
        /// </summary>
        public void SignOut()
        {
            user.authenticated = false;
            Debug.Log("[PlayGames] signed out");
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            long best;
            if (!leaderboards.TryGetValue(board, out best) || score > best)
                leaderboards[board] = score;
            Debug.Log("[PlayGames] score " + score + " to " + board + " (best " + leaderboards[board] + ")");
            callback?.Invoke(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            double before;
            if (!achievements.TryGetValue(achievementID, out before) || progress > before)
                achievements[achievementID] = progress;
            Debug.Log("[PlayGames] achievement " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture) + "%"
                + (achievements[achievementID] >= 100.0 ? " (unlocked)" : ""));
            callback?.Invoke(true);
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("[PlayGames] leaderboards: " + (leaderboards.Count == 0 ? "none"
                : string.Join(", ", leaderboards.Select(kv => kv.Key + "=" + kv.Value))));
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("[PlayGames] achievements: " + (achievements.Count == 0 ? "none"
                : string.Join(", ", achievements.Select(kv => kv.Key + "=" + kv.Value.ToString(CultureInfo.InvariantCulture) + "%"))));
        }

        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            user.Authenticate(callback);
        }
    }

    /// <summary>The signed-in player: always signs in at once.</summary>
    public class PlayGamesLocalUser : ILocalUser
    {
        public string id { get { return "local-player"; } }
        public string userName { get { return id; } }
        public bool authenticated { get; internal set; }

        public void Authenticate(Action<bool> callback)
        {
            Authenticate((success, message) => callback?.Invoke(success));
        }

        public void Authenticate(Action<bool, string> callback)
        {
            authenticated = true;
            Debug.Log("[PlayGames] signed in as " + userName);
            callback?.Invoke(true, userName);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork
    }

    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum ConflictResolutionStrategy
    {
        UseOriginal
    }

    public enum SavedGameRequestStatus
    {
        Success
    }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public struct Builder
        {
            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate();
            }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
    }

    internal class SavedGameFile : ISavedGameMetadata
    {
        public string Filename { get; set; }
    }

    /// <summary>Saved games as files: EngineHost.CloudFolder/&lt;filename&gt;.</summary>
    internal class SavedGameFiles : ISavedGameClient
    {
        static string PathOf(ISavedGameMetadata metadata)
        {
            return Path.Combine(EngineHost.CloudFolder, metadata.Filename);
        }

        /// <summary>
        /// The data source and conflict strategy are ignored: with one file per name there is no
        /// conflict to resolve.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            var metadata = new SavedGameFile { Filename = filename };
            Debug.Log("[PlayGames] saved game opened " + PathOf(metadata));
            callback(SavedGameRequestStatus.Success, metadata);
        }

        /// <summary>
        /// The metadata update is ignored here; only the bytes are written.
        /// </summary>
        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            string path = PathOf(metadata);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllBytes(path, updatedBinaryData);
            Debug.Log("[PlayGames] saved game written " + path + " (" + updatedBinaryData.Length + " bytes)");
            callback(SavedGameRequestStatus.Success, metadata);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            string path = PathOf(metadata);
            byte[] data = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
            Debug.Log("[PlayGames] saved game read " + path + " (" + data.Length + " bytes)");
            completedCallback(SavedGameRequestStatus.Success, data);
        }
    }
}
