/*
 * Fills the table with one row per achievement. SetTable clears the old rows, UpdateCount builds
 * cells from the achievement prefab, and each cell is cast to AchievementCellScript and given its
 * achievement and row index.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementsScrollViewScript : MonoBehaviour
{
  public TableScript tableScript;


  public void SetUpAchievementCells ()
  {
    tableScript.SetTable ();
    Achievement[] allAchievements = Achievements.allAchievements;
    List<CellScript> achievementTableCells = tableScript.UpdateCount (allAchievements.Length, TableScript.CellType.ACHIEVEMENT_CELL);
    for (int i = 0; i < allAchievements.Length; i++) {
      ((AchievementCellScript)achievementTableCells [i]).UpdateWithAchievement (allAchievements [i], i);
    }
  }
}
