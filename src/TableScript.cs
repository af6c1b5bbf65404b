/*
 * Keeps a vertical list of row cells under a ScrollRect's content, built from one prefab per
 * CellType. UpdateCount grows or shrinks the list to a count. It parks removed cells inactive in a
 * pool, reuses them before instantiating new ones, and returns a copy of the live list so callers
 * cannot change it. Switching cell type loads the new prefab and destroys every cell, pooled ones
 * included.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TableScript : MonoBehaviour
{
  public enum CellType
  {
    CLASSIC,
    IAP_ITEM,
    IAP_ITEM_WITH_DESCRIPTION,
    ACHIEVEMENT_CELL,
    LEADERBOARD_CELL,
    SIZE
  }

  public ScrollRect scrollRect;
  private bool setUp;
  /// <summary>
  /// Indexed by CellType, so this order must match the enum; SIZE has no prefab and serves only as
  /// the initial no-type value.
  /// </summary>
  private string[] cellPrefabNames = new string[] { 
    "ContinueSelectCell", "Item Select Cell", "Item Extra Content Select Cell", "Achievement Cell", "Leaderboard Cell"
  };
  private GameObject currentCellPrefab;
  private RectTransform contentRectTransform;
  private VerticalLayoutGroup vertLayoutGroup;
  /// <summary>
  /// Starting at SIZE makes the first UpdateCount with a real type load a prefab and create both
  /// lists.
  /// </summary>
  private CellType cellType = CellType.SIZE;
  private List<CellScript> cellScripts;
  private List<CellScript> unusedCellScripts;


  private void SetUp ()
  {
    setUp = true;
    contentRectTransform = scrollRect.content;
    vertLayoutGroup = scrollRect.content.GetComponent<VerticalLayoutGroup> ();
  }

  public void SetTable ()
  {
    if (!setUp) {
      SetUp ();
    }
    ClearTable ();
  }

  public void ClearTable ()
  {
    // Clear Cells
    if (cellScripts != null) {
      foreach (CellScript cellScript in cellScripts) {
        // Pooled cells are destroyed too, since deactivating them left them as children of the
        // content.
        Destroy (cellScript.gameObject);
      }
      foreach (CellScript cellScript in unusedCellScripts) {
        Destroy (cellScript.gameObject);
      }
    }

    //Clear All Instance Variable
    cellScripts = new List<CellScript> ();
    unusedCellScripts = new List<CellScript> ();
  }

  public List<CellScript> UpdateCount (int newCount, CellType aCellType)
  {
    //Update Cell Type if needed
    if (cellType != aCellType) {
      cellType = aCellType;
      currentCellPrefab = Resources.Load<GameObject> ("Prefabs/Cells/" + cellPrefabNames [(int)cellType]);
      ClearTable ();
    }
    //Do nothing if no cells need to change
    if (newCount == cellScripts.Count) {
      return new List<CellScript> (cellScripts);
    }

    List<CellScript> resultingCellScripts = null;
    //Add Cells
    if (newCount > cellScripts.Count) {
      resultingCellScripts = addCells (newCount);
    } else { //Remove Cells
      resultingCellScripts = removeCells (newCount);
    }
    return new List<CellScript> (resultingCellScripts);
  }

  private List<CellScript> addCells (int newCount)
  {
    for (int i = cellScripts.Count; i < newCount; i++) {
      GameObject currentCell;
      // Reuses pooled cells before instantiating new ones, the last removed first, so rows keep
      // their order.
      if (unusedCellScripts.Count > 0) {
        // For example, shrinking five rows to three pools the fifth, then the fourth; growing back
        // to five takes the fourth first, then the fifth.
        CellScript cellScript = unusedCellScripts [unusedCellScripts.Count - 1];
        unusedCellScripts.RemoveAt (unusedCellScripts.Count - 1);
        currentCell = cellScript.gameObject;
        currentCell.SetActive (true);
        cellScripts.Add (cellScript);
      } else {
        currentCell = Instantiate (currentCellPrefab);
        cellScripts.Add (currentCell.GetComponent<CellScript> ());
      }
      // Passing false keeps the prefab's local layout values instead of preserving its world
      // position.
      currentCell.transform.SetParent (scrollRect.content, false);
    }
    return cellScripts;
  }

  private List<CellScript> removeCells (int newCount)
  {
    while (newCount < cellScripts.Count) {
      int lastIndex = cellScripts.Count - 1;
      CellScript lastCell = cellScripts [lastIndex];
      cellScripts.RemoveAt (lastIndex);
      unusedCellScripts.Add (lastCell);
      lastCell.gameObject.SetActive (false);
    }
    return cellScripts;
  }
}
