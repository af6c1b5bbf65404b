/*
 * Connects to Google Play Games at start, reports each new score to the overall board and to the
 * current team's board, and opens leaderboard screens. Scores are sent as longs holding ten times
 * the float value, so one decimal place survives. After a successful sign-in, the player's stored
 * overall score is read back, divided by ten and saved locally. The score listener added in Start
 * is removed again in OnDestroy.
 */
using System;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.Analytics;

public class Leaderboard : MonoBehaviour
{
    private const string OVERALL_LEADERBOARD_ID = "YOUR_OVERALL_LEADERBOARD_ID";
    private const string SINGLES_LEADERBOARD_ID = "YOUR_SINGLES_LEADERBOARD_ID";
    private const string COUPLES_LEADERBOARD_ID = "YOUR_COUPLES_LEADERBOARD_ID";

    private static Action<bool> firstPassOverall;
    private static Action<bool> firstPassTeam;

    /// <summary>
    /// ShowLeaderboard maps these values to the Play Games spans.
    /// </summary>
    public enum TimeSpan
    {
        Daily = 0,
        Weekly = 1,
        AllTime = 2,
        Size = 3
    }

    void Start()
    {
        // enables debugging
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate comes before Authenticate so that the Social calls go through the Play Games
        // platform.
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(ProcessAuthentication);

        Singleton<Delegates>.Instance.NewScoreListeners += UpdateHighScore;
    }

    private void OnDestroy()
    {
        if (Singleton<Delegates>.Instance != null && Singleton<Delegates>.Instance.NewScoreListeners != null)
        {
            Singleton<Delegates>.Instance.NewScoreListeners -= UpdateHighScore;
        }
    }

    private void ProcessAuthentication(bool success)
    {
        if (success)
        {
            LoadHighScoreFromServer();

            // Load achievements
            LoadAchievementsFromServer();
        }
    }

    private void UpdateHighScore(float score)
    {
        // For example, a score of 12.34 becomes 123, because digits past the first decimal are cut
        // off, not rounded.
        long longifiedScore = (long)(score * 10);

        Social.ReportScore(longifiedScore, OVERALL_LEADERBOARD_ID, (success) =>
        {
            Debug.Log(success ? "Reported score successfully to overall leaderboard" : "Failed to report score");
        });

        // Both reports run for every new score. Couples goes to its own board, and any other team
        // goes to the singles board.
        string teamLeaderboard = Singleton<GameManager>.Instance.CurrentTeam() == GameManager.Team.Couples ? COUPLES_LEADERBOARD_ID : SINGLES_LEADERBOARD_ID;

        Social.ReportScore(longifiedScore, teamLeaderboard, (success) =>
        {
            Debug.Log(success ? "Reported score successfully to team leaderboard" : "Failed to report score");
        });
    }

    /// <summary>
    /// Passing true opens the current team's board at the saved time span. Passing false opens the
    /// platform's list of all boards.
    /// </summary>
    public void ShowLeaderboard(bool specific)
    {
        if (specific)
        {
            string teamLeaderboard = Singleton<GameManager>.Instance.CurrentTeam() == GameManager.Team.Couples ? COUPLES_LEADERBOARD_ID : SINGLES_LEADERBOARD_ID;

            TimeSpan leaderboardTimeSpan = Singleton<GameManager>.Instance.LeaderboardTimeSpan();

            // Daily is the starting choice, so both Daily and Size open the daily board.
            GooglePlayGames.BasicApi.LeaderboardTimeSpan timeSpan = GooglePlayGames.BasicApi.LeaderboardTimeSpan.Daily;
            if (leaderboardTimeSpan == TimeSpan.Weekly)
            {
                timeSpan = GooglePlayGames.BasicApi.LeaderboardTimeSpan.Weekly;
            }
            else if (leaderboardTimeSpan == TimeSpan.AllTime)
            {
                timeSpan = GooglePlayGames.BasicApi.LeaderboardTimeSpan.AllTime;
            }

            PlayGamesPlatform.Instance.ShowLeaderboardUI(teamLeaderboard, timeSpan, null);
        }
        else
        {
            Social.ShowLeaderboardUI();
        }
    }

    private void LoadHighScoreFromServer()
    {
        ILeaderboard leaderboard = Social.CreateLeaderboard();
        leaderboard.id = OVERALL_LEADERBOARD_ID;

        leaderboard.LoadScores(success =>
        {
            // The local high score is left untouched unless the load succeeds and the board holds
            // a score of this player's.
            if (success && leaderboard.localUserScore != null)
            {
                // Dividing by 10.0f undoes the factor used when reporting, so 123 becomes 12.3.
                float score = leaderboard.localUserScore.value / 10.0f;
                Singleton<GameManager>.Instance.SaveHighScore(score, false);
                Achievements.CheckForAchievement(score);
            }
        });
    }

    // Currently no achievements so not needed
    private void UpdateAchievement(Achievement achievement)
    {
    }

    // Show achievement UI
    private void ShowAchievements()
    {
    }

    // Load achievements from server
    private void LoadAchievementsFromServer()
    {
    }
}
