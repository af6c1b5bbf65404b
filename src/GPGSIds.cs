/// <summary>
/// These are all the Google Play Games IDs needed by the game. They can be
/// found on the Google Play Developer Console.
/// </summary>
public static class GPGSIds
{
    /// <summary>
    /// Const values are copied into the calling code, so changing one needs that code rebuilt.
    /// </summary>
    public const string leaderboard_couples_team_high_scores = "YOUR_COUPLES_LEADERBOARD_ID";
    public const string leaderboard_overall_high_scores = "YOUR_OVERALL_LEADERBOARD_ID";
    public const string leaderboard_singles_team_high_scores = "YOUR_SINGLES_LEADERBOARD_ID";
}
