/// <summary>
/// Defines the ten survival achievements from parallel static arrays: index i gives the title, time
/// threshold, sprite pair and frame rate, and all are built once into allAchievements. Each
/// Achievement loads its saved received flag keyed by its title when built, so titles must stay
/// unique and unchanged. CheckForAchievement takes a score in seconds and marks every still-locked
/// achievement whose threshold it meets, which fires the received event for each.
/// </summary>
public static class Achievements
{
  private static string[] ACHIEVEMENT_TITLES = new string[] { "Well You Tried", "Have You Two Met?", "Acquaintances", "It's a Date", "Something Serious",
                      "Keeping It Together", "Working Things Out", "Mostly Fine", "Promising Couple", "Soul Mates!"
                    };
  static string ACHIEVEMENT_DESCRIPTION = "Survive A Broken Heart for {0} seconds";
  /// <summary>
  /// Each entry is a two-frame animation. Index 0 gives
  /// "AchievementSprites/Separated/Separated_Heart0" and ".../Separated_Heart1", and from index 5
  /// on the Heart{0} names are used, still under the Separated folder, e.g.
  /// "AchievementSprites/Separated/Heart0". The constants below are compile-time values, so using
  /// them before their declaration works.
  /// </summary>
  private static string[][] ACHIEVEMENT_SPRITE_PATHS
    = new string[][] {
      new string[] { ACHIEVEMENT_SPRITES_FOLDER + "/" + SEPARATED_HEARTS_FOLDER + "/" + string.Format (SEPARATED_HEARTS_IMAGE, 0), ACHIEVEMENT_SPRITES_FOLDER + "/" + SEPARATED_HEARTS_FOLDER + "/" + string.Format (SEPARATED_HEARTS_IMAGE, 1) },
      new string[] { ACHIEVEMENT_SPRITES_FOLDER + "/" + SEPARATED_HEARTS_FOLDER + "/" + string.Format (SEPARATED_HEARTS_IMAGE, 2), ACHIEVEMENT_SPRITES_FOLDER + "/" + SEPARATED_HEARTS_FOLDER + "/" + string.Format (SEPARATED_HEARTS_IMAGE, 3) },
      new string[] { ACHIEVEMENT_SPRITES_FOLDER + "/" + SEPARATED_HEARTS_FOLDER + "/" + string.Format (SEPARATED_HEARTS_IMAGE, 4), ACHIEVEMENT_SPRITES_FOLDER + "/" + SEPARATED_HEARTS_FOLDER + "/" + string.Format (SEPARATED_HEARTS_IMAGE, 5) },
      new string[] { ACHIEVEMENT_SPRITES_FOLDER + "/" + SEPARATED_HEARTS_FOLDER + "/" + string.Format (SEPARATED_HEARTS_IMAGE, 6), ACHIEVEMENT_SPRITES_FOLDER + "/" + SEPARATED_HEARTS_FOLDER + "/" + string.Format (SEPARATED_HEARTS_IMAGE, 7) },
      new string[] { ACHIEVEMENT_SPRITES_FOLDER + "/" + SEPARATED_HEARTS_FOLDER + "/" + string.Format (SEPARATED_HEARTS_IMAGE, 8), ACHIEVEMENT_SPRITES_FOLDER + "/" + SEPARATED_HEARTS_FOLDER + "/" + string.Format (SEPARATED_HEARTS_IMAGE, 9) },
      new string[] { ACHIEVEMENT_SPRITES_FOLDER + "/" + SEPARATED_HEARTS_FOLDER + "/" + string.Format (HEARTS_IMAGE, 0), ACHIEVEMENT_SPRITES_FOLDER + "/" + SEPARATED_HEARTS_FOLDER + "/" + string.Format (HEARTS_IMAGE, 1) },
      new string[] { ACHIEVEMENT_SPRITES_FOLDER + "/" + SEPARATED_HEARTS_FOLDER + "/" + string.Format (HEARTS_IMAGE, 2), ACHIEVEMENT_SPRITES_FOLDER + "/" + SEPARATED_HEARTS_FOLDER + "/" + string.Format (HEARTS_IMAGE, 3) },
      new string[] { ACHIEVEMENT_SPRITES_FOLDER + "/" + SEPARATED_HEARTS_FOLDER + "/" + string.Format (HEARTS_IMAGE, 4), ACHIEVEMENT_SPRITES_FOLDER + "/" + SEPARATED_HEARTS_FOLDER + "/" + string.Format (HEARTS_IMAGE, 5) },
      new string[] { ACHIEVEMENT_SPRITES_FOLDER + "/" + SEPARATED_HEARTS_FOLDER + "/" + string.Format (HEARTS_IMAGE, 6), ACHIEVEMENT_SPRITES_FOLDER + "/" + SEPARATED_HEARTS_FOLDER + "/" + string.Format (HEARTS_IMAGE, 7) },
      new string[] { ACHIEVEMENT_SPRITES_FOLDER + "/" + SEPARATED_HEARTS_FOLDER + "/" + string.Format (HEARTS_IMAGE, 8), ACHIEVEMENT_SPRITES_FOLDER + "/" + SEPARATED_HEARTS_FOLDER + "/" + string.Format (HEARTS_IMAGE, 9) }
    };

  private static float[] ACHIEVEMENT_FPS = new float[] {
    5, 5, 5, 5, 5,
    5, 5, 5, 5, 5
  };

  /// <summary>
  /// Thresholds in seconds, ascending and met inclusively; they also fill the description, e.g.
  /// index 4 reads "Survive A Broken Heart for 30 seconds".
  /// </summary>
  private static float[] ACHIEVEMENT_SCORES = new float[] {
    0, 5, 10, 15, 30,
    45, 60, 90, 120, 180
  };

  const string ACHIEVEMENT_SPRITES_FOLDER = "AchievementSprites";
  const string SEPARATED_HEARTS_FOLDER = "Separated";
  const string SEPARATED_HEARTS_IMAGE = "Separated_Heart{0}";
  const string HEARTS_IMAGE = "Heart{0}";


  /// <summary>
  /// Must stay below the arrays it reads: static initializers run in textual order, so moving this
  /// line up would build from null arrays.
  /// </summary>
  public static Achievement[] allAchievements = AllAchievements ();


  private static Achievement[] AllAchievements ()
  {
    Achievement[] achievements = new Achievement[ACHIEVEMENT_TITLES.Length];
    for (int i = 0; i < achievements.Length; i++) {
      string title = ACHIEVEMENT_TITLES [i];
      string description = string.Format (ACHIEVEMENT_DESCRIPTION, ACHIEVEMENT_SCORES[i]);
      string[] paths = ACHIEVEMENT_SPRITE_PATHS [i];
      float framesPerSecond = ACHIEVEMENT_FPS [i];
      achievements [i] = new Achievement (title, description, paths, framesPerSecond);
    }
    return achievements;
  }

  public static void CheckForAchievement (float score)
  {
    // Runs from the highest threshold down, so listeners hear the biggest unlock first: a score of
    // 47 skips 180 through 60, then unlocks 45, 30, 15, 10, 5 and 0 in that order, passing over
    // any already received.
    for (int i = (allAchievements.Length - 1); i >= 0; i--) {
      Achievement achievement = allAchievements [i];
      if (!achievement.received && score >= ACHIEVEMENT_SCORES [i]) {
        achievement.SetReceived (true);
      }
    }
  }
}
