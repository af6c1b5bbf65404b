// One test for each job the game does, through the start as a player uses it: typed commands, then
// what the start printed. Unless a test says otherwise, RANDOM_SEED is 1 (Player's default), and a
// game where nobody moves ends on the first deadly obstacle some 3.5 seconds in, scoring 0.3 to 0.5.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class JobTests
{
    // Into a game through the tutorial: both halves jump, then Start.
    static readonly string[] IntoGame = { "click Tutorial", "tap left", "tap right", "wait 1", "click Start" };

    static string[] Then(string[] first, params string[] rest)
    {
        return first.Concat(rest).ToArray();
    }

    static string[] Repeat(int times, params string[] commands)
    {
        return Enumerable.Repeat(commands, times).SelectMany(c => c).ToArray();
    }

    // The output cut at each `show`: part k begins with the k-th screen and runs to the next one.
    static string[] Shows(string output)
    {
        return output.Split("Screen: ");
    }

    [Fact]
    public void LaunchShowsHomeAndCountsLaunchesFromStartToStart()
    {
        Player player = new Player();
        // Coming back from the background counts a launch too: 1 + 13 = 14 in this start.
        string first = player.Run(Then(new[] { "show" }, Repeat(13, "app pause", "app resume")));
        Assert.StartsWith("Screen: Home\nPop-ups: none\n", first);
        Assert.Contains("Button Stolen\n", first);
        Assert.DoesNotContain("Button Rate\n", first);

        // The 15th launch shows the Rate button.
        Assert.Contains("Button Rate\n", player.Run("show"));
    }

    [Fact]
    public void AGameScoresOnlyWhileBothHalvesAreCentredAndEndsOnADeadlyHitSavingTheBest()
    {
        Player player = new Player();
        // Seed 1: the first game scores 0.3 and the second 0.9; the next start's game scores 0.5.
        string[] shows = Shows(player.Run(Then(IntoGame, "wait 1.5", "show", "tap left", "wait 0.8", "show", "wait 1", "show",
            "wait 5", "show", "click PlayAgain", "wait 7")));
        Assert.Contains("Text Score: \"0.1\"", shows[1]);
        // The left half is out: no score (it would be 0.2 by now)
        Assert.Contains("Text Score: \"0.1\"", shows[2]);
        Assert.Contains("Whole Heart: hidden", shows[2]);
        Assert.Contains("Text Score: \"0.3\"", shows[3]);
        Assert.Contains("Pop-ups: Game Over", shows[4]);
        Assert.Contains("Text Final Score: \"0.3\"", shows[4]);
        Assert.Contains("Whole Heart: shown, x 0.00, burnt", shows[4]);

        string next = player.Run("click Play", "wait 6", "show");
        Assert.Contains("Text Final Score: \"0.5\"", next);
        Assert.Contains("Text Best Score: \"High Score: 0.9\"", next);
    }

    [Fact]
    public void FirstPlayShowsTheTutorialUntilBothHalvesJumpedAndStartIsPressed()
    {
        string[] shows = Shows(new Player().Run("click Play", "wait 2", "show", "tap left", "wait 2.5", "show",
            "tap right", "wait 0.5", "show", "click Start", "wait 0.5", "show"));
        Assert.Contains("Pop-ups: Tutorial\n", shows[1]);
        Assert.Contains("Text Score: \"\"", shows[1]);
        Assert.DoesNotContain("Obstacle", shows[1]);
        // After the first jump: clouds, and only clouds
        Assert.Contains("Obstacle Cloud", shows[2]);
        Assert.DoesNotContain("Obstacle Dark Cloud", shows[2]);
        Assert.DoesNotContain("Button Start", shows[2]);
        // Both have jumped: the start prompt; still no score
        Assert.Contains("Button Start\n", shows[3]);
        Assert.Contains("Text Score: \"\"", shows[3]);
        // Start begins a game: the tutorial's clouds are gone, and it scores.
        Assert.Contains("Pop-ups: none\n", shows[4]);
        Assert.DoesNotContain("Obstacle", shows[4]);
        Assert.Contains("Text Score: \"0.0\"\nText High Score: \"Return to the center to score!\"", shows[4]);
    }

    [Fact]
    public void PauseFreezesTheGameMenuAndBackReturnHomeAndBackAtHomeQuits()
    {
        string[] shows = Shows(new Player().Run(Then(IntoGame, "wait 2", "click Pause", "show", "wait 2", "show",
            "click Pause", "wait 0.5", "show", "click Pause", "click Menu", "wait 1", "show",
            "click Play", "wait 3", "show", "key Escape", "wait 1", "show", "key Escape", "show")));
        Assert.Contains("Time scale: 0.00\n", shows[1]);
        Assert.Contains("Obstacle Dark Cloud", shows[1]);
        // Nothing moves while paused
        Assert.Equal(shows[1], shows[2]);
        Assert.DoesNotContain("Time scale", shows[3]);
        Assert.Contains("Text Score: \"0.2\"", shows[3]);
        Assert.StartsWith("Home\n", shows[4]);
        // Menu ended the pause: the next game runs.
        Assert.DoesNotContain("Time scale", shows[5]);
        Assert.Contains("Text Score: \"0.4\"", shows[5]);
        Assert.Contains("Obstacle Dark Cloud", shows[5]);
        Assert.StartsWith("Home\n", shows[6]);
        // Back on the home screen ends the start: the last `show` prints nothing.
        Assert.Equal(7, shows.Length);
    }

    [Fact]
    public void AGameEarnsAnAchievementPopUpAndAchievementsListsAllTen()
    {
        string[] shows = Shows(new Player().Run(Then(IntoGame, "wait 6", "show", "click GameOverMenu", "wait 1",
            "click Achievements", "wait 1", "show")));
        Assert.Contains("Pop-ups: Game Over, Achievement Pop-Up 1\n", shows[1]);
        Assert.Contains("Text Achievement Title: \"Well You Tried\"\n", shows[1]);

        Assert.Contains("Pop-ups: Achievements", shows[2]);
        foreach (string title in new[] { "Well You Tried", "Have You Two Met?", "Acquaintances", "It's a Date", "Something Serious",
            "Keeping It Together", "Working Things Out", "Mostly Fine", "Promising Couple", "Soul Mates!" })
        {
            Assert.Contains("Text Achievement Title: \"" + title + "\"", shows[2]);
        }
        // The earned one is drawn in full, the next one dimmed.
        Assert.Contains("Text Achievement Title: \"Well You Tried\"\nText Achievement Description: \"Survive A Broken Heart for 0 seconds\"\n"
            + "Text Achievement Title: \"Have You Two Met?\" (alpha", shows[2]);
    }

    [Fact]
    public void LeaderboardsShowAndGetTheScoreOfEachGame()
    {
        string output = new Player().Run(Then(new[] { "click Leaderboards", "click TeamLeaderboard", "toggle Team", "click TeamLeaderboard" },
            Then(IntoGame, "wait 6")));
        Assert.Contains("Play Games shows all leaderboards\n"
            + "Play Games shows leaderboard YOUR_SINGLES_LEADERBOARD_ID (Daily)\n"
            + "Play Games shows leaderboard YOUR_COUPLES_LEADERBOARD_ID (Daily)\n", output);
        Assert.Contains("Reported score successfully to overall leaderboard\nReported score successfully to team leaderboard\n", output);
    }

    [Fact]
    public void LeaderboardsKeepTheBestFromStartToStartAndGiveItAtSignIn()
    {
        Player player = new Player { seed = 7 };
        // Seed 7: a game where nobody moves scores 0.4.
        player.Run("click Play", "tap left", "tap right", "wait 1", "click Start", "wait 6");
        // A fresh install signed in to the same account gets the best from the board.
        File.Delete(Path.Combine(player.dataPath, "PlayerPrefs.json"));
        player.Run("wait 1");
        // This game scores only 0.2.
        string output = player.Run(Then(new[] { "click Play", "tap left", "tap right", "wait 1", "click Start", "wait 0.3" },
            Then(Repeat(4, "tap left", "wait 0.5"), "wait 6", "show")));
        Assert.Contains("Text Final Score: \"0.2\"", output);
        Assert.Contains("Text Best Score: \"High Score: 0.4\"", output);
    }

    [Fact]
    public void AdsShowTheBannerOnlyInPlayAndAnInterstitialAfterAGameOnceTheIntervalPassed()
    {
        // Seed 1: the games score 0.4, 0.9 (best scores), 0.6 and 0.5.
        string[] parts = Shows(new Player().Run(Then(new[] { "show", "click Settings", "wait 0.5", "slide AdTimer 0", "click SaveSettings" },
            Then(IntoGame, "wait 7", "show", "click PlayAgain", "wait 7", "show", "click PlayAgain", "wait 7", "show",
            "click GameOverMenu", "wait 1", "show", "click Settings", "wait 0.5", "slide AdTimer 1", "click SaveSettings",
            "click Play", "wait 7", "show"))));
        Assert.Contains("Banner: height 0.00\n", parts[1]);
        Assert.Contains("Banner ad YOUR_ADMOB_BANNER_ID (smart banner) shown at the Bottom\n", parts[1]);
        Assert.Contains("Banner: height 150.00\n", parts[2]);
        // A best score: no interstitial, however short the interval
        Assert.DoesNotContain("Interstitial ad", parts[1] + parts[2]);
        // Not a best score, and the interval (0 minutes) has passed
        Assert.Contains("Interstitial ad YOUR_ADMOB_INTERSTITIAL_ID shown\n", parts[3]);
        Assert.Contains("Banner ad removed\n", parts[4]);
        Assert.Contains("Banner: height 0.00\n", parts[5]);
        // A minute has not passed since
        Assert.DoesNotContain("Interstitial ad", parts[4] + parts[5]);
    }

    [Fact]
    public void SettingsSetTheAdTimerSoundVolumeAndTeamAndKeepThem()
    {
        Player player = new Player();
        string[] shows = Shows(player.Run("click Settings", "wait 0.5", "show", "slide AdTimer 1", "slide SfxVolume 0.5", "show",
            "click SaveSettings", "toggle Team", "wait 0.5", "show"));
        Assert.Contains("Slider AdTimer: 5\nText AdTimer Value: \"An ad roughly every 5 minutes\\n(only after a game ends)\"\n", shows[1]);
        Assert.Contains("Text AdTimer Value: \"An ad roughly every 1 minute\\n(only after a game ends)\"\n", shows[2]);
        // The preview plays a copy at the new volume; the game's sounds wait for the save.
        Assert.Contains("Sound Test Sound(Clone): volume 0.50, played 1\n", shows[2]);
        Assert.Contains("Sound Heart Break: volume 1.00", shows[2]);
        Assert.Contains("Sound Heart Break: volume 0.50", shows[3]);
        Assert.Contains("Text Team Label: \"Team Couples\"\n", shows[3]);

        // The saved volume holds from the start; a muted one still leaves the preview a volume to scale.
        string next = player.Run("click Settings", "wait 0.5", "show", "slide SfxVolume 0", "click SaveSettings");
        Assert.Contains("Slider AdTimer: 1\n", next);
        Assert.Contains("Slider SfxVolume: 0.50\n", next);
        Assert.Contains("Sound Heart Break: volume 0.50", next);
        Assert.Contains("Sound Test Sound(Clone): volume 0.50, played 1\n", player.Run("click Settings", "wait 0.5", "slide SfxVolume 0.5", "show"));
    }

    [Fact]
    public void ARatingRequestFollowsABestScoreOnceEnoughLaunchesPassedAndOpensTheStore()
    {
        Player player = new Player();
        // At the first launch a best score asks for nothing.
        string first = player.Run(Then(IntoGame, Then(new[] { "wait 6", "show" }, Repeat(10, "app pause", "app resume"))));
        Assert.Contains("Pop-ups: Game Over", first);
        Assert.DoesNotContain("RateRequest", first);

        // Launch 12, seed 3: 0.7 beats the first start's 0.4.
        player.seed = 3;
        string next = player.Run("click Play", "wait 6", "show", "click RateRequest");
        Assert.Contains("Text Rating Request", next);
        Assert.Contains("Opened URL: market://details?id=com.example.abrokenheart/\n", next);
    }

    [Fact]
    public void SharingOpensTwitterAndFacebookWithTheScore()
    {
        string output = new Player().Run(Then(IntoGame, "wait 6", "click Share", "wait 0.5", "click Twitter", "click Facebook"));
        // The text up to the score's "together", as the escaping of "!" differs between escapers
        const string text = "text=We+scored+0.4+together";
        const string page = "https%3A%2F%2Fwww.game-studio.example%2Fgames%2Fa-broken-heart";
        Assert.Contains("Opened URL: https://twitter.com/intent/tweet?" + text, output);
        Assert.Contains("&url=" + page + "&hashtags=abrokenheart,teamSingles,ios,android,games\n", output);
        Assert.Contains("Opened URL: https://www.facebook.com/dialog/share?app_id=YOUR_FACEBOOK_APP_ID&quote=" + text.Substring(5), output);
        Assert.Contains("&href=" + page + "\n", output);
    }

    [Collection("scene in process")]
    public class InScene
    {
        // The start run in this process on a fresh data folder, for what only a test's own call can set up.
        static string Start(params string[] commands)
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("heart-test-").FullName);
            Engine.Errors.Clear();
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Program.Run(new StringReader(string.Join("\n", commands)));
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Empty(Engine.Errors);
            return output.ToString();
        }

        [Fact]
        public void RemoveAdsTurnsAdsOffOnlyOnceBought()
        {
            string[] commands = { "wait 0.5", "click Settings", "wait 0.5", "slide AdTimer 16", "show", "click SaveSettings",
                "wait 0.5", "click Play", "wait 1", "show" };
            string unpaid = Start(commands);
            Assert.Contains("Slider AdTimer: 10\n", unpaid);
            Assert.Contains("Banner ad YOUR_ADMOB_BANNER_ID (smart banner) shown", unpaid);

            StoreStandIn.MarkBought("remove_ads");
            string paid;
            try
            {
                paid = Start(commands);
            }
            finally
            {
                StoreStandIn.Reset();
            }
            Assert.Contains("Slider AdTimer: 16\nText AdTimer Value: \"Ads disabled\"\n", paid);
            string[] shows = Shows(paid);
            Assert.StartsWith("Game\n", shows[2]);
            Assert.Contains("Banner: height 0.00\n", shows[2]);
            Assert.DoesNotContain("Banner ad", paid);
        }
    }
}
