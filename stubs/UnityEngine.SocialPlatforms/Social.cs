// Stand-in for Unity's Social API (no game service here): every call goes to Social.Active. Until
// a platform is activated (PlayGamesPlatform.Activate), Active is an offline platform on which
// sign-in and score reports fail, no leaderboard can be shown and no scores load.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new OfflinePlatform();

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }

        public static ILeaderboard CreateLeaderboard() { return Active.CreateLeaderboard(); }

        private class OfflinePlatform : ISocialPlatform, ILocalUser, ILeaderboard
        {
            public ILocalUser localUser { get { return this; } }
            public bool authenticated { get { return false; } }
            public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
            public void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
            public void ShowLeaderboardUI() { Console.WriteLine("No social platform: no leaderboard to show"); }
            public ILeaderboard CreateLeaderboard() { return new OfflinePlatform(); }
            public void LoadScores(ILeaderboard board, Action<bool> callback) { callback?.Invoke(false); }

            public string id { get; set; }
            public IScore localUserScore { get { return null; } }
            public void LoadScores(Action<bool> callback) { callback?.Invoke(false); }
        }
    }
}
