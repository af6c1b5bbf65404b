// The rules the jobs rest on, each group through the game's own code as the start's scene joins it:
// in this process where a closer look than `show` is needed, through the start where a restart or
// the game's static state matters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// One Player carries all three runs, so each run starts from whatever the previous one saved.
    /// The order matters: the second run relies on the launch count and best score from the first,
    /// and the third run relies on the file edited in between.
    /// </summary>
    [Fact]
    public void SavedValuesSurviveARestartAndEditedOnesCountAsMissing()
    {
        // Player.Run returns the text the game printed, which the assertions search.
        // player.dataPath is the folder whose PlayerPrefs.json is rewritten below.
        var player = new Player();
        // The first game (after the tutorial) dies with 0.3; thirteen returns from the background
        // bring the launches to 14.
        var firstRun = new List<string> { "click Play", "tap left", "wait 1", "tap right", "wait 1", "click Start", "wait 5", "show" };
        // The count of 13 is what makes the second run launch 15. Changing it moves that run off
        // the launch its Rate assertion depends on.
        for (int i = 0; i < 13; i++)
        {
            firstRun.Add("app pause");
            firstRun.Add("app resume");
        }
        string first = player.Run(firstRun.ToArray());
        Assert.Contains("Text Final Score: \"0.3\"", first);
        // Through launch 14 the Rate button is not yet offered.
        Assert.DoesNotContain("Button Rate", first);

        // Launch 15 shows the Rate button; the tutorial stays seen; a lower score keeps the saved best.
        string second = player.Run("show", "click Play", "wait 0.5", "show", "tap left", "wait 0.5", "tap right", "wait 0.5",
            "tap left", "wait 0.5", "tap right", "wait 3", "show");
        Assert.Contains("Button Rate", second);
        Assert.DoesNotContain("Pop-ups: Tutorial", second);
        Assert.Contains("Pop-ups: Game Over", second);
        // The second run's final score differs from 0.3 and is lower, which is what makes the next
        // line a test that a lower score leaves the best alone.
        Assert.DoesNotContain("Text Final Score: \"0.3\"", second);
        Assert.Contains("Text Best Score: \"High Score: 0.3\"", second);

        // Every saved value edited in the file: a string ("s:", stubs/UnityEngine/Statics.cs) that
        // EncryptedPlayerPrefs writes as "<masked value in base64>.<check>". Flipping bit 2 of the
        // first masked byte would, unchecked, read as other valid values: launches 35, tutorial seen
        // 3, best score 2.3. Checked, each counts as missing.
        string file = Path.Combine(player.dataPath, "PlayerPrefs.json");
        // The file is read as a flat JSON object mapping each key to a string value, so every
        // saved value is reached by one loop over its keys.
        var prefs = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
        // The keys are copied to a list because the loop assigns into the same dictionary it
        // walks.
        foreach (string key in prefs.Keys.ToList())
        {
            // Dropping the first two characters removes the "s:" type prefix. This presumes every
            // value is saved as a string.
            string stored = prefs[key].Substring(2);
            // The part after the last dot is the check. Base64 never contains a dot, so the masked
            // value before it comes through whole.
            int dot = stored.LastIndexOf('.');
            byte[] bytes = Convert.FromBase64String(stored.Substring(0, dot));
            // Only one bit changes, so the value still decodes and is only caught by its check.
            bytes[0] ^= 2;
            // The check is put back unchanged, along with its leading dot. Only the value then
            // disagrees with it.
            prefs[key] = "s:" + Convert.ToBase64String(bytes) + stored.Substring(dot);
        }
        // The file must be rewritten before the third run starts, since that run reads the saved
        // values on launch.
        File.WriteAllText(file, JsonSerializer.Serialize(prefs));

        string third = player.Run("show", "click Play", "wait 0.5", "show", "tap left", "wait 1", "tap right", "wait 1", "click Start",
            "wait 5", "show");
        // With the launch count unreadable, counting starts over, so launch 15 no longer shows
        // Rate.
        Assert.DoesNotContain("Button Rate", third);
        Assert.Contains("Pop-ups: Tutorial", third);
        // The best score counts as missing too, so this run's 0.3 is saved as a new best and shown
        // on the next line.
        Assert.Contains("Text Final Score: \"0.3\"", third);
        Assert.Contains("Text Best Score: \"High Score: 0.3\"", third);
    }

    /// <summary>
    /// xUnit runs the tests of one collection one after another, never in parallel. These tests
    /// share the game's scene and its static instances.
    /// </summary>
    [Collection("scene in process")]
    public class InScene
    {
        /// <summary>
        /// The getter reads GameManager.Instance on every use rather than caching it, so each
        /// scene's test sees that scene's manager.
        /// </summary>
        static GameManager Game
        {
            get { return GameManager.Instance; }
        }

        // No obstacles rise, so nothing but the test's own calls ends the game.
        static void StopObstacles()
        {
            InProcess.Find("Game Manager").GetComponent<ObstacleGeneratorScript>().enabled = false;
        }

        /// <summary>
        /// The steps run in this order: obstacles stop before the game starts, the tutorial is
        /// marked seen, then a tenth of a second of frames runs so the started game has updated
        /// before the caller looks.
        /// </summary>
        static void StartRealGame()
        {
            StopObstacles();
            Game.SetTutorialSeen();
            Game.StartGame(false);
            InProcess.Frames(0.1f);
        }

        /// <summary>
        /// The score text truncates rather than rounds. For 3.78 that gives 3.7, not 3.8, and 12.99
        /// stays 12.9 instead of becoming 13.0. Whole numbers keep their one decimal. Listeners
        /// hear only a strictly higher score that is saved with the default flag. Traced: 5 is
        /// told; 5 again is equal; 3 and 4 are below 5; 7 is saved silently; 6 is below 7; 8 is
        /// told. That leaves [5, 8].
        /// </summary>
        [Fact]
        public void ScoreTextTruncatesToOneDecimalAndOnlyAHigherBestIsSaved()
        {
            InProcess.Scene(() =>
            {
                Assert.Equal("3.7", Game.ScoreText(3.78f));
                Assert.Equal("12.9", Game.ScoreText(12.99f));
                Assert.Equal("0.0", Game.ScoreText(0.09f));
                Assert.Equal("5.0", Game.ScoreText(5f));

                // told collects, in order, every score passed to the new-high-score listeners.
                var told = new List<float>();
                Delegates.Instance.NewHighScoreListeners += score => told.Add(score);
                Game.SaveHighScore(5f);
                Game.SaveHighScore(5f);     // equal: neither saved nor told
                Game.SaveHighScore(3f);     // lower: not saved, so 4 below is still not a best
                Game.SaveHighScore(4f);
                Game.SaveHighScore(7f, false);
                Game.SaveHighScore(6f);     // below the silently saved 7
                Game.SaveHighScore(8f);
                Assert.Equal(new[] { 5f, 8f }, told);
            });
        }

        /// <summary>
        /// A fresh scene starts at launch 1 with a gap of 10. A request is allowed only when more
        /// launches than the gap have passed. At launch 10 that is not yet true; at launch 11 it
        /// is. Requesting at 11 doubles the gap to 20. Launch 31 is exactly 20 after 11, so it is
        /// still refused; 32 is 21 after, so it is allowed. The next request doubles the gap again,
        /// to 40.
        /// </summary>
        [Fact]
        public void RatingRequestsNeedMoreThanTheGapOfLaunchesWhichDoubles()
        {
            InProcess.Scene(() =>
            {
                Assert.Equal(1, Game.LaunchCount());
                Assert.Equal(10, Game.LaunchesBetweenRatingsRequests());
                // Nine increments take the count from 1 to 10.
                for (int launch = 2; launch <= 10; launch++)
                {
                    Game.IncrementLaunchCount();
                }
                Assert.Equal(10, Game.LaunchCount());
                Assert.False(Game.SufficientGapBetweenRatingRequests());
                Game.IncrementLaunchCount();
                Assert.True(Game.SufficientGapBetweenRatingRequests());

                Game.SetRateRequested();    // at launch 11
                Assert.Equal(20, Game.LaunchesBetweenRatingsRequests());
                Assert.False(Game.SufficientGapBetweenRatingRequests());
                // Twenty increments take the count from 11 to 31.
                for (int launch = 12; launch <= 31; launch++)
                {
                    Game.IncrementLaunchCount();
                }
                Assert.False(Game.SufficientGapBetweenRatingRequests());
                Game.IncrementLaunchCount();
                Assert.True(Game.SufficientGapBetweenRatingRequests());
                Game.SetRateRequested();
                Assert.Equal(40, Game.LaunchesBetweenRatingsRequests());
            });
        }

        /// <summary>
        /// The slider counts minutes and the save stores seconds, so 10 saves as 600. Values above
        /// 10 clamp back to 10 until ads are disabled. After that, 16 stands for no ads and saves
        /// as -1. That stays true after the slider reloads from a saved 600.
        /// </summary>
        [Fact]
        public void AdTimerClampsToTenUnlessAdsAreDisabledAndSavesSeconds()
        {
            InProcess.Scene(() =>
            {
                GameObject adTimer = InProcess.Find("AdTimer");
                Slider slider = adTimer.GetComponent<Slider>();
                AdTimerSliderScript script = adTimer.GetComponent<AdTimerSliderScript>();
                Text text = script.valueText;
                const string onlyAfterGame = "\n(only after a game ends)";

                // The default 300 seconds reads back as 5 minutes on the slider.
                Assert.Equal(5f, slider.value);     // the default 300 seconds
                Assert.Equal("An ad roughly every 5 minutes" + onlyAfterGame, text.text);
                // At 0 the text drops the "only after a game ends" note.
                slider.value = 0;
                Assert.Equal("An ad after every game", text.text);
                // At 1 the text uses the singular "minute".
                slider.value = 1;
                Assert.Equal("An ad roughly every 1 minute" + onlyAfterGame, text.text);
                // Setting 16 before ads are disabled is clamped straight back to 10.
                slider.value = 16;
                Assert.Equal(10f, slider.value);
                Assert.Equal("An ad roughly every 10 minutes\n(the most without removing ads)", text.text);
                script.Save();
                Assert.Equal(600, Game.SecondsBetweenInterstitials());

                Game.SetAdsDisabled();              // reloads the slider at the ads-off position
                Assert.Equal(16f, slider.value);
                Assert.Equal("Ads disabled", text.text);
                slider.value = 10;
                Assert.Equal("An ad roughly every 10 minutes" + onlyAfterGame, text.text);
                script.Save();
                Assert.Equal(600, Game.SecondsBetweenInterstitials());
                // The slider reloads from the saved 600, yet the next line can still reach 16,
                // because ads stay disabled.
                script.LoadSliderValue();
                slider.value = 16;
                Assert.Equal(16f, slider.value);
                script.Save();
                Assert.Equal(-1, Game.SecondsBetweenInterstitials());
            });
        }

        /// <summary>
        /// Each lane edge is the inner face of a wall: the wall's x plus or minus half its world
        /// width. e absorbs float error at the edges.
        /// </summary>
        [Fact]
        public void ObstaclesStayBetweenTheLaneEdgesAndWideCloudsSplit()
        {
            InProcess.Scene(() =>
            {
                const float e = 0.001f;
                ObstacleCreationScript creation = ObstacleCreationScript.Instance;
                Transform leftWall = InProcess.Find("Left Wall").transform;
                Transform rightWall = InProcess.Find("Right Wall").transform;
                float leftEdge = leftWall.position.x + leftWall.lossyScale.x / 2;
                float rightEdge = rightWall.position.x - rightWall.lossyScale.x / 2;
                var fire = ObstacleGeneratorScript.ObstacleType.Fire;
                var cloud = ObstacleGeneratorScript.ObstacleType.Cloud;

                // Every location before Size is tried, each 25 times, so any variation between
                // calls is sampled.
                for (var location = (ObstacleCreationScript.ObstacleLocation)0; location < ObstacleCreationScript.ObstacleLocation.Size; location++)
                {
                    for (int draw = 0; draw < 25; draw++)
                    {
                        GameObject obstacle = creation.CreateObstacle(fire, location, 0f);
                        Transform[] pieces = Pieces(obstacle);
                        // The expected piece count is 3 for CenterAndEdges, 2 for CenterAndEdge
                        // and 1 for any other location.
                        int expected = location == ObstacleCreationScript.ObstacleLocation.CenterAndEdges ? 3
                            : location == ObstacleCreationScript.ObstacleLocation.CenterAndEdge ? 2 : 1;
                        Assert.Equal(expected, pieces.Length);
                        foreach (Transform piece in pieces)
                        {
                            // A piece may reach e past an edge, but no further.
                            Assert.InRange(Left(piece), leftEdge - e, rightEdge);
                            Assert.InRange(Right(piece), leftEdge, rightEdge + e);
                        }
                        switch (location)
                        {
                            case ObstacleCreationScript.ObstacleLocation.Left:
                                // The lane's middle is taken as x = 0, so Left must put its piece
                                // at or left of it.
                                Assert.True(pieces[0].position.x <= 0, location + " at " + pieces[0].position.x);
                                break;
                            case ObstacleCreationScript.ObstacleLocation.Right:
                                Assert.True(pieces[0].position.x >= 0, location + " at " + pieces[0].position.x);
                                break;
                            case ObstacleCreationScript.ObstacleLocation.LeftEdge:
                                Assert.Equal(leftEdge, Left(pieces[0]), 3);
                                break;
                            case ObstacleCreationScript.ObstacleLocation.RightEdge:
                                Assert.Equal(rightEdge, Right(pieces[0]), 3);
                                break;
                            case ObstacleCreationScript.ObstacleLocation.CenterAndEdges:
                                // Children come in creation order, so pieces[0] is the centre and
                                // pieces[1] and pieces[2] are the left and right edge pieces.
                                Assert.Equal(leftEdge, Left(pieces[1]), 3);
                                Assert.Equal(rightEdge, Right(pieces[2]), 3);
                                break;
                            case ObstacleCreationScript.ObstacleLocation.CenterAndEdge:
                                // The second piece may be flush with either wall, so either edge
                                // is accepted.
                                Assert.True(Math.Abs(Left(pieces[1]) - leftEdge) < e || Math.Abs(Right(pieces[1]) - rightEdge) < e);
                                break;
                        }
                        // Destroying each obstacle keeps the scene from filling up over 25 draws
                        // per location.
                        UnityEngine.Object.Destroy(obstacle);
                    }
                }

                // Narrower than 20: one cloud a side, no parent, flush with the walls, with the cloud's
                // 2:1 shape. The same pair with wiggle room tells how much room that is.
                GameObject[] sides = creation.CreateForceToCenterObstacles(0f, cloud);
                // sides[0] is the left cloud and sides[1] the right. Their widths are assumed
                // equal.
                float sideWidth = sides[0].transform.lossyScale.x;
                Assert.True(sideWidth <= 20);
                Assert.NotEqual(ObstacleCreationScript.OBSTACLE_PARENT_NAME, sides[0].name);
                Assert.Equal(sideWidth / 2, sides[0].transform.lossyScale.y, 3);
                Assert.Equal(leftEdge, Left(sides[0].transform), 3);
                Assert.Equal(rightEdge, Right(sides[1].transform), 3);
                float wiggleRoom = sideWidth - creation.CreateForceToCenterObstacles(0f, cloud, true)[0].transform.lossyScale.x;

                // The edge-to-edge cloud (known width, centred) is wider than 20: it splits into the
                // fewest shares, at least two, of at most 20, each widened by up to a third, in a row
                // of overlapping shares that spans just that width. A widened share above 20 splits
                // again within its own width, so every cloud is at most 20 wide, with the 2:1 shape.
                float playerWidth = InProcess.Find("Left Player").transform.lossyScale.x;
                // The centred cloud fills the lane minus, on each side, a player's width, the
                // collider spacing and the wiggle room. For instance, a lane of 50 with 3, 1 and 2
                // leaves 50 - 2 × 6 = 38.
                float width = rightEdge - leftEdge - 2 * (playerWidth + ObstacleCreationScript.colliderSpacing + wiggleRoom);
                // Above 20 the cloud must split. Below 40, two shares of at most 20 are enough, so
                // exactly two are expected.
                Assert.InRange(width, 21f, 39f);
                for (int draw = 0; draw < 10; draw++)
                {
                    GameObject row = creation.CreateForceToEdgeObstacle(0f, cloud, true);
                    Assert.Equal(ObstacleCreationScript.OBSTACLE_PARENT_NAME, row.name);
                    Transform[] shares = Pieces(row);
                    Assert.Equal(2, shares.Length);
                    // The row's first cloud starts half the width left of the lane's centre, and
                    // its last cloud ends half the width right of it.
                    Assert.Equal((leftEdge + rightEdge) / 2 - width / 2, Left(Clouds(shares[0]).First()), 3);
                    Assert.Equal((leftEdge + rightEdge) / 2 + width / 2, Right(Clouds(shares[1]).Last()), 3);
                    // Neighbouring shares touch or overlap, within e, so the row leaves no gap.
                    Assert.True(Right(Clouds(shares[0]).Last()) >= Left(Clouds(shares[1]).First()) - e);
                    foreach (Transform share in shares)
                    {
                        // Each share spans from half the width up to half the width widened by a
                        // third, which is width / 1.5. With a width of 30, each share is between
                        // 15 and 20.
                        Assert.InRange(Right(Clouds(share).Last()) - Left(Clouds(share).First()), width / 2 - e, width / 1.5f + e);
                        foreach (Transform piece in Clouds(share))
                        {
                            Assert.NotNull(piece.GetComponent<CloudObstacleScript>());
                            // Every single cloud, even inside a share split again, is at most 20
                            // wide.
                            Assert.InRange(piece.lossyScale.x, 0, 20);
                            Assert.Equal(piece.lossyScale.x / 2, piece.lossyScale.y, 3);
                        }
                    }
                    UnityEngine.Object.Destroy(row);
                }
            });
        }

        /// <summary>
        /// A lone obstacle is returned as itself. A parent yields its direct children in transform
        /// order, one level only.
        /// </summary>
        static Transform[] Pieces(GameObject obstacle)
        {
            if (obstacle.name != ObstacleCreationScript.OBSTACLE_PARENT_NAME)
            {
                return new[] { obstacle.transform };
            }
            var pieces = new List<Transform>();
            foreach (Transform child in obstacle.transform)
            {
                pieces.Add(child);
            }
            return pieces.ToArray();
        }

        // The clouds of a share or a split row, in order, through any row split again.
        static IEnumerable<Transform> Clouds(Transform share)
        {
            foreach (Transform piece in Pieces(share.gameObject))
            {
                if (piece.name == ObstacleCreationScript.OBSTACLE_PARENT_NAME)
                {
                    foreach (Transform inner in Clouds(piece))
                    {
                        yield return inner;
                    }
                }
                else
                {
                    yield return piece;
                }
            }
        }

        /// <summary>
        /// The world scale on x is treated as the piece's width, centred on its position.
        /// </summary>
        static float Left(Transform piece)
        {
            return piece.position.x - piece.lossyScale.x / 2;
        }

        static float Right(Transform piece)
        {
            return piece.position.x + piece.lossyScale.x / 2;
        }

        /// <summary>
        /// The stages arrive in fixed order, and each one sets the fire material's tint at once.
        /// The handler is added to a static event, so it is removed in finally. If it stayed, later
        /// tests would keep appending to these lists.
        /// </summary>
        [Fact]
        public void BackgroundStagesComeInOrderWithTheirFireColours()
        {
            var stages = new List<BackgroundScript.LevelStage>();
            var colours = new List<Color>();
            Material fireMaterial = null;
            // Reading the colour as each stage arrives pairs colours with stages index by index.
            Action<BackgroundScript.LevelStage> record = stage =>
            {
                stages.Add(stage);
                colours.Add(fireMaterial.color);
            };
            BackgroundScript.LevelStageUpdated += record;
            try
            {
                InProcess.Scene(() =>
                {
                    fireMaterial = InProcess.Find("Background").GetComponent<BackgroundScript>().fireBackgroundMaterial;
                    StartRealGame();
                    // Frames run a second at a time, up to 60 seconds, stopping as soon as the Sun
                    // has been seen.
                    for (int second = 0; second < 60 && !stages.Contains(BackgroundScript.LevelStage.Sun); second++)
                    {
                        InProcess.Frames(1);
                    }
                    Assert.Equal(new[]
                    {
                        BackgroundScript.LevelStage.LateSky, BackgroundScript.LevelStage.Grass, BackgroundScript.LevelStage.Earth,
                        BackgroundScript.LevelStage.Mantle, BackgroundScript.LevelStage.Magma, BackgroundScript.LevelStage.Sun
                    }, stages);
                    // The magma tint is black with alpha 100/255.
                    Color magma = new Color(0, 0, 0, 100f / 255);
                    Assert.Equal(new[]
                    {
                        Color.clear, new Color(1, 0, 0, 60f / 255), new Color(227f / 255, 227f / 255, 0, 60f / 255),
                        new Color(227f / 255, 227f / 255, 0, 20f / 255), magma, magma    // the Sun keeps the tint
                    }, colours);

                    // A restart goes back to the early sky; the tutorial stops scrolling at the grass.
                    stages.Clear();
                    // The lists are cleared first, so only the stages after this restart are
                    // compared.
                    Game.StartGame(true);
                    InProcess.Frames(30);
                    Assert.Equal(new[]
                    {
                        BackgroundScript.LevelStage.EarlySky, BackgroundScript.LevelStage.LateSky, BackgroundScript.LevelStage.Grass
                    }, stages);
                });
            }
            finally
            {
                BackgroundScript.LevelStageUpdated -= record;
            }
        }

        /// <summary>
        /// The fire starts at a point on the hit piece chosen from where the obstacle is. It burns
        /// for a second, then marks the piece burnt, and a restart clears both flags.
        /// </summary>
        [Fact]
        public void FireStartsWhereThePieceWasHitThenBurnsAndResets()
        {
            InProcess.Scene(() =>
            {
                StartRealGame();
                FireAnimationScriptManager fires = FireAnimationScriptManager.Instance;
                GameObject leftPlayer = InProcess.Find("Left Player");
                GameObject rightPlayer = InProcess.Find("Right Player");
                FireAnimationScript whole = fires.wholeHeartFireAnimationScript;
                Vector3 centre = whole.transform.position;
                Vector3 half = whole.transform.lossyScale / 2;
                Assert.True(Game.bothPlayersInCenter);

                // An obstacle from above lights the top (a harmless touch lights nothing); one from
                // below covering the centre lights the bottom vertex. The fire burns for a second.
                GameObject obstacle = ObstacleCreationScript.Instance.CreateObstacle(ObstacleGeneratorScript.ObstacleType.Fire,
                    ObstacleCreationScript.ObstacleLocation.RightEdge, 0f);
                // The obstacle sits 0.5 to the right of centre, yet the fire is expected at
                // centre.x, the vertex rather than the contact point.
                obstacle.transform.position = new Vector3(centre.x + 0.5f, centre.y + 3, 0);
                fires.StartFire(rightPlayer, obstacle, false);
                Assert.False(whole.onFire);
                fires.StartFire(rightPlayer, obstacle, true);
                AssertFireStartsAt(whole, new Vector3(centre.x, centre.y + half.y, 0));
                Assert.True(whole.onFire);
                // At 0.9 seconds it still burns. By 1.1 it has stopped and the piece is burnt.
                InProcess.Frames(0.9f);
                Assert.True(whole.onFire);
                Assert.False(whole.burnt);
                InProcess.Frames(0.2f);
                Assert.False(whole.onFire);
                Assert.True(whole.burnt);
                // Restart clears onFire and burnt, so the same heart can be lit again from below.
                Game.Restart();
                Assert.False(whole.onFire);
                Assert.False(whole.burnt);
                obstacle.transform.position = new Vector3(centre.x + 0.5f, centre.y - 3, 0);
                fires.StartFire(leftPlayer, obstacle, true);
                AssertFireStartsAt(whole, new Vector3(centre.x, centre.y - half.y, 0));
                Game.Restart();

                // A half out at its wall burns alone, from its outer side edge at centre height.
                foreach (GameObject player in new[] { leftPlayer, rightPlayer })
                {
                    bool isLeft = player == leftPlayer;
                    Input.PressKey(isLeft ? KeyCode.LeftArrow : KeyCode.RightArrow);
                    InProcess.Frames(0.1f);
                    Assert.False(Game.bothPlayersInCenter);
                    FireAnimationScript piece = isLeft ? fires.leftPlayerFireAnimationScript : fires.rightPlayerFireAnimationScript;
                    FireAnimationScript other = isLeft ? fires.rightPlayerFireAnimationScript : fires.leftPlayerFireAnimationScript;
                    Vector3 position = player.transform.position;
                    // side is minus or plus half the player's world width, the outer edge away
                    // from the centre.
                    float side = (isLeft ? -1 : 1) * player.transform.lossyScale.x / 2;
                    fires.StartFire(player, InProcess.Find(isLeft ? "Left Wall" : "Right Wall"), true);
                    AssertFireStartsAt(piece, new Vector3(position.x + side, position.y, 0));
                    Assert.True(piece.onFire);
                    Assert.False(other.onFire);
                    Assert.False(whole.onFire);
                    Game.Restart();
                }

                // The right half partly off a platform below lights its bottom edge where the
                // platform ends, a quarter of the way up from its bottom vertex at its left edge.
                Input.PressKey(KeyCode.RightArrow);
                InProcess.Frames(0.1f);
                Vector3 right = rightPlayer.transform.position;
                Vector3 rightHalf = rightPlayer.transform.lossyScale / 2;
                // The obstacle's centre is half its own width right of right.x - rightHalf.x/2.
                // That puts its left end exactly at that x, a quarter of the full width left of
                // the half's centre.
                obstacle.transform.position = new Vector3(right.x - rightHalf.x / 2 + obstacle.transform.lossyScale.x / 2, right.y - 3, 0);
                fires.StartFire(rightPlayer, obstacle, true);
                AssertFireStartsAt(fires.rightPlayerFireAnimationScript, new Vector3(right.x - rightHalf.x / 2, right.y - rightHalf.y * 0.75f, 0));
            });
        }

        // The flame sits at the fire's start point on the frame the fire starts.
        static void AssertFireStartsAt(FireAnimationScript piece, Vector3 worldPoint)
        {
            // The expected point is converted into the piece's local space and compared with the
            // flame's local position. This matches only when the flame's parent is the piece. z is
            // not checked.
            Vector3 expected = piece.transform.InverseTransformPoint(worldPoint);
            Vector3 flame = piece.flame.transform.localPosition;
            Assert.Equal(expected.x, flame.x, 3);
            Assert.Equal(expected.y, flame.y, 3);
        }

        /// <summary>
        /// A score of 60 meets seven achievements. Two get pop-ups, hardest first, and the other
        /// five are counted in one line.
        /// </summary>
        [Fact]
        public void AchievementsArriveHardestFirstAndTheRestAsAndNMore()
        {
            // Achievements are built once per copy of the game, so the start runs on its own copy
            // of the game's assemblies, as in a new process, with a fresh data folder.
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("heart-test-").FullName);
            var copy = new FreshGame();
            // The copy's types are distinct from this process's types of the same names, so they
            // are reached through reflection.
            MethodInfo checkForAchievement = copy.LoadFromAssemblyName(new AssemblyName("Game")).GetType("Achievements").GetMethod("CheckForAchievement");
            MethodInfo run = copy.LoadFromAssemblyName(new AssemblyName("Start")).GetType("Program").GetMethod("Run");
            // After 0.1 seconds of frames, the copy's static CheckForAchievement runs with 60,
            // between two commands.
            var commands = new Commands("wait 0.1", (Action)(() => checkForAchievement.Invoke(null, new object[] { 60f })), "wait 0.5", "show");
            // Console is process-wide, so it is captured only around the run and restored in
            // finally, even if the run throws.
            TextWriter stdout = Console.Out, stderr = Console.Error;
            var output = new StringWriter();
            var errors = new StringWriter();
            try
            {
                Console.SetOut(output);
                Console.SetError(errors);
                run.Invoke(null, new object[] { commands });
            }
            finally
            {
                Console.SetOut(stdout);
                Console.SetError(stderr);
            }
            Assert.Equal("", errors.ToString());
            string shown = output.ToString();
            Assert.Contains("Pop-ups: Achievement Pop-Up 1, Achievement Pop-Up 2, Extra Achievements", shown);
            int first = shown.IndexOf("Text Achievement Title: \"Working Things Out\"");
            int second = shown.IndexOf("Text Achievement Title: \"Keeping It Together\"");
            Assert.True(first >= 0 && second > first, shown);
            // Five more beyond the two pop-ups: seven achievements in all at this score.
            Assert.Contains("Text Extra Achievements: \"And 5 More! (See them all from the main menu!)\"", shown);
        }

        // The game, the stand-ins and the start loaded again, with static state of their own.
        sealed class FreshGame : AssemblyLoadContext
        {
            /// <summary>
            /// Only these three are loaded again. Any other name returns null, which lets the
            /// default context resolve it, so those assemblies are shared with this process.
            /// </summary>
            protected override Assembly Load(AssemblyName name)
            {
                if (name.Name == "Game" || name.Name == "Stubs" || name.Name == "Start")
                {
                    return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
                }
                return null;
            }
        }

        // The start's input: each command in turn; an Action among them runs between commands.
        sealed class Commands : TextReader
        {
            /// <summary>
            /// The queue holds strings and Actions in the order given.
            /// </summary>
            readonly Queue<object> items;

            public Commands(params object[] items)
            {
                this.items = new Queue<object>(items);
            }

            /// <summary>
            /// Actions run in place until the next string is reached. Returning null at the end
            /// tells the reader that the input is over. An item that is neither a string nor an
            /// Action fails the cast.
            /// </summary>
            public override string ReadLine()
            {
                while (items.Count > 0)
                {
                    object item = items.Dequeue();
                    if (item is string command)
                    {
                        return command;
                    }
                    ((Action)item)();
                }
                return null;
            }
        }
    }
}
