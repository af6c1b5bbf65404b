/*
 * Routes each newly received achievement to a free pop-up slot, and once every slot is busy, only
 * counts the rest in an overflow pop-up. Slots report back through the static hidden event. The
 * overflow pop-up and its counter reset only when every visible achievement has hidden. Start
 * subscribes to both static events and OnDestroy unsubscribes, so a destroyed manager is no longer
 * called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementManager : MonoBehaviour
{
  const float VERTICAL_SPACING = 5;
  public AchievementPopUpScript[] achievementPopUps;
  public FadeCanvasGroupScript extraAchievementsPopUp;
  public Text extraAchivementsText;
  private int extraAchievementCount = 0;
  private const string extraAchievementDesc = "And {0} More! (See them all from the main menu!)";

  /// <summary>
  /// The achievements now on screen; its count equals the number of busy slots and never exceeds
  /// the slot count.
  /// </summary>
  private List<Achievement> visibleAchievements;

	// Use this for initialization
	void Start ()
  {
    visibleAchievements = new List<Achievement> ();
    Achievement.ReceivedListeners += UpdateWithAchievement;
    AchievementPopUpScript.AchievementHiddenListeners += AchievementHidden;
	}

  private void OnDestroy ()
  {
    if (Achievement.ReceivedListeners != null) {
      Achievement.ReceivedListeners -= UpdateWithAchievement;
    }
    if (AchievementPopUpScript.AchievementHiddenListeners != null) {
      AchievementPopUpScript.AchievementHiddenListeners -= AchievementHidden;
    }
  }
	
  private void UpdateWithAchievement (Achievement achievement)
  {
    if (visibleAchievements.Count < achievementPopUps.Length) {
      // The first slot whose achievement has hidden is free; slots may free in any order.
      System.Array.Find (achievementPopUps, popUp => !visibleAchievements.Contains (popUp.currentAchievement)).UpdateWithAchievement (achievement);
      visibleAchievements.Add (achievement);
    } else {
      extraAchievementCount++;
      extraAchivementsText.text = string.Format (extraAchievementDesc, extraAchievementCount);
      // Here every slot is busy, so the overflow pop-up shows, and its text counts up with each
      // extra, e.g. the second reads "And 2 More!".
      if (visibleAchievements.Count == achievementPopUps.Length) {
        extraAchievementsPopUp.Show (true);
      }
    }
  }

  private void AchievementHidden (Achievement achievement)
  {
    visibleAchievements.Remove (achievement);
    if (visibleAchievements.Count == 0) {
      extraAchievementsPopUp.Show (false);
      extraAchievementCount = 0;
    }
  }
}
