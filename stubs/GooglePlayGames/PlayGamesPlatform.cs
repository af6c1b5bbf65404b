// Stand-in for Google Play Games (no Google service here): signing in succeeds on a later frame;
// leaderboards are kept in PlayGames.json under persistentDataPath from one start to the next,
// each keeping the best score reported to it; showing a leaderboard prints which board and time
// span would be shown.
using System;
using System.Collections.Generic;
using System.IO;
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
                PlayGamesState.Current.SaveBestScores();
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

        // The board gives this player's best score on it, if any was ever reported.
        public void LoadScores(ILeaderboard board, Action<bool> callback)
        {
            long best;
            PlayGamesLeaderboard leaderboard = (PlayGamesLeaderboard)board;
            leaderboard.localUserScore = PlayGamesState.Current.bestScores.TryGetValue(board.id, out best) ? new PlayGamesScore { leaderboardID = board.id, value = best } : null;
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
            public IScore localUserScore { get; set; }
            public void LoadScores(Action<bool> callback) { Instance.LoadScores(this, callback); }
        }
    }

    // The run's sign-in, best scores and answers still to come, kept on a helper object "Play
    // Games" made on first use: they last as long as the scene (Engine.Shutdown ends them), the
    // best scores are read from PlayGames.json when first used, and its Update gives the answers
    // on a later frame than the call.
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
        private Dictionary<string, long> scores;
        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayGames.json");

        public Dictionary<string, long> bestScores
        {
            get
            {
                return scores ?? (scores = File.Exists(FilePath)
                    ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, long>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, long>());
            }
        }

        public void SaveBestScores()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(bestScores));
        }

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
