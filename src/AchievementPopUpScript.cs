/*
 * Shows one achievement for a fixed time. UpdateWithAchievement fills the sibling cell, fades in
 * and starts a timer, and Update hides the pop-up after four seconds. When the fade-out completes,
 * the static hidden event announces the achievement, which the manager uses to free this slot.
 */
using System;
using UnityEngine;

public class AchievementPopUpScript : MonoBehaviour
{
  const float DISPLAY_TIME = 4f;
	public static Action<Achievement>  AchievementHiddenListeners;
  private bool useTimer;
  private float startTime;
  public Achievement currentAchievement { get; private set; }
  private AchievementCellScript achievementCellScript;
  private FadeCanvasGroupScript fadeCanvasGroupScript;

  // Use this for initialization
  void Start ()
  {
    achievementCellScript = GetComponent<AchievementCellScript> ();
    fadeCanvasGroupScript = gameObject.AddComponent<FadeCanvasGroupScript> ();
    fadeCanvasGroupScript.FadeCompleteListeners += FadeComplete;
  }
	
	// Update is called once per frame
	void Update () {
		if (useTimer && Time.time - startTime > DISPLAY_TIME) {
      Hide ();
    }
	}

  private void StartTimer ()
  {
    // A pop-up updated while its timer runs keeps the first start time, so the new achievement
    // gets only what is left of the four seconds; Hide clears the flag so the next show restarts
    // the clock.
    if (!useTimer) {
      useTimer = true;
      startTime = Time.time;
    }
  }

  private void StopTimer ()
  {
    useTimer = false;
  }

  public void UpdateWithAchievement (Achievement achievement)
  {
    StartTimer ();
    currentAchievement = achievement;
    achievementCellScript.UpdateWithAchievement (achievement, 0);
    fadeCanvasGroupScript.Show (true);
  }

  public void Hide ()
  {
    useTimer = false;
    fadeCanvasGroupScript.Show (false);
  }

  public void FadeComplete (bool show)
  {
    if (!show) {
			AchievementHiddenListeners(currentAchievement);
    }
  }
}
