using System.Collections.Generic;

/// <summary>
/// The texts the game shows, in English, by key. Callers join some of them into sentences: the
/// ad timer reads "An ad roughly every 5 minutes" and the share text puts the score between
/// scoreIntro and scoreOutro.
/// </summary>
public static class Translator
{
    private static readonly Dictionary<string, string> english = new Dictionary<string, string>
    {
        { "decimalSeparator", "." },
        { "highScore", "High Score:" },
        { "returnToCenter", "Return to the center to score!" },
        { "adsDisabled", "Ads disabled" },
        { "adEveryGame", "An ad after every game" },
        { "roughlyEvery", "An ad roughly every" },
        { "minuteSingular", "minute" },
        { "minutePlural", "minutes" },
        { "maxWithoutAdsRemoved", "(the most without removing ads)" },
        { "onlyAfterGame", "(only after a game ends)" },
        { "scoreIntro", "We scored " },
        { "scoreOutro", " together! Can you beat that?" },
        { "teamCouples", "Team Couples" },
        { "teamSingles", "Team Singles" }
    };

    /// <summary>
    /// The text of the key; an unknown key comes back as itself.
    /// </summary>
    public static string LocalizeKey(string key)
    {
        string text;
        return english.TryGetValue(key, out text) ? text : key;
    }
}
