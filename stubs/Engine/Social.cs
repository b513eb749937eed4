// Stand-in for Unity's Social API (UnityEngine.Social, ISocialPlatform, ILocalUser): delegates to Social.Active; the default platform is "not signed in" and logs what it is asked.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void Authenticate(ILocalUser user, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    internal sealed class LocalUser : ILocalUser
    {
        public bool authenticated { get { return false; } }
        public string userName { get { return ""; } }
        public string id { get { return "0"; } }
        public void Authenticate(Action<bool> callback) { Social.Active.Authenticate(this, callback); }
        public void Authenticate(Action<bool, string> callback) { Social.Active.Authenticate(this, ok => callback?.Invoke(ok, ok ? null : "not signed in")); }
    }

    internal sealed class Local : ISocialPlatform
    {
        readonly LocalUser user = new LocalUser();
        public ILocalUser localUser { get { return user; } }
        /// <summary>
        /// Authentication always fails here, while Unity's built-in local platform signs in a
        /// placeholder user and accepts scores.
        /// </summary>
        public void Authenticate(ILocalUser u, Action<bool> callback) { Debug.Log("[Social] Authenticate: not signed in"); callback?.Invoke(false); }
        public void ReportScore(long score, string board, Action<bool> callback) { Debug.Log("[Social] ReportScore " + score + " " + board + ": not signed in"); callback?.Invoke(false); }
        public void ReportProgress(string id, double progress, Action<bool> callback) { Debug.Log("[Social] ReportProgress " + id + " " + progress + ": not signed in"); callback?.Invoke(false); }
        public void ShowAchievementsUI() { Debug.Log("[Social] ShowAchievementsUI: not signed in"); }
        public void ShowLeaderboardUI() { Debug.Log("[Social] ShowLeaderboardUI: not signed in"); }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;
        public static ISocialPlatform Active { get { return active ?? (active = new Local()); } set { active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
        internal static void Reset() { active = null; }
    }
}
