// Stand-in for Google Play Games (no Google service here): signing in succeeds on a later frame;
// leaderboards live in memory for this run (until Engine.Shutdown), each keeping the best score
// reported to it; showing a leaderboard prints which board and time span would be shown.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;
        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        public static bool DebugLogEnabled { get; set; }

        // Makes Google Play Games the platform behind UnityEngine.Social.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        public ILocalUser localUser { get { return user; } }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            long best;
            Dictionary<string, long> bestScores = PlayGamesState.Current.bestScores;
            if (!bestScores.TryGetValue(board, out best) || score > best)
            {
                bestScores[board] = score;
            }
            callback?.Invoke(true);
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("Play Games shows all leaderboards");
        }

        public void ShowLeaderboardUI(string leaderboardId, LeaderboardTimeSpan span, Action<bool> callback)
        {
            Console.WriteLine("Play Games shows leaderboard " + leaderboardId + " (" + span + ")");
            callback?.Invoke(true);
        }

        public ILeaderboard CreateLeaderboard() { return new PlayGamesLeaderboard(); }

        // The board's scores become this player's best score on it, if any was reported this run.
        public void LoadScores(ILeaderboard board, Action<bool> callback)
        {
            long best;
            PlayGamesLeaderboard leaderboard = (PlayGamesLeaderboard)board;
            leaderboard.localUserScore = PlayGamesState.Current.bestScores.TryGetValue(board.id, out best) ? new PlayGamesScore { leaderboardID = board.id, value = best } : null;
            leaderboard.scores = leaderboard.localUserScore == null ? new IScore[0] : new IScore[] { leaderboard.localUserScore };
            callback?.Invoke(true);
        }

        private class PlayGamesLocalUser : ILocalUser
        {
            public bool authenticated { get { return PlayGamesState.Current.authenticated; } }

            public void Authenticate(Action<bool> callback)
            {
                PlayGamesState state = PlayGamesState.Current;
                state.Later(() =>
                {
                    state.authenticated = true;
                    callback?.Invoke(true);
                });
            }
        }

        private class PlayGamesScore : IScore
        {
            public string leaderboardID { get; set; }
            public long value { get; set; }
        }

        private class PlayGamesLeaderboard : ILeaderboard
        {
            public string id { get; set; }
            public IScore[] scores { get; set; } = new IScore[0];
            public IScore localUserScore { get; set; }
            public void LoadScores(Action<bool> callback) { Instance.LoadScores(this, callback); }
        }
    }

    // The run's sign-in, best scores and answers still to come, kept on a helper object "Play
    // Games" made on first use: they last as long as the scene (Engine.Shutdown ends them), and
    // its Update gives the answers on a later frame than the call.
    internal class PlayGamesState : MonoBehaviour
    {
        private static PlayGamesState current;

        public static PlayGamesState Current
        {
            get
            {
                if (current == null)
                {
                    current = new GameObject("Play Games").AddComponent<PlayGamesState>();
                }
                return current;
            }
        }

        public bool authenticated;
        public readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        private readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

        public void Later(Action action)
        {
            pending.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        private void Update()
        {
            foreach (KeyValuePair<int, Action> item in pending.ToArray())
            {
                if (item.Key < Time.frameCount)
                {
                    pending.Remove(item);
                    item.Value();
                }
            }
        }
    }
}
