using UnityEngine;

/// <summary>
/// Handles the visuals for the speed change obstacle.
/// This script is only used to change the color from red to green based on the type of speed change.
/// </summary>
public class SpeedChangeObstacleScript : MonoBehaviour
{
    public bool speedUp;        // Unity editor setting. Whether or not this obstacle speeds up the game

    private SpriteRenderer spriteRenderer;        // Set to the sprite renderer in the prefab

    #region Lifetime methods

    /// <summary>
    /// Set the color of the obstacle based on the value of SpeedUp
    /// </summary>
    void Awake()
    {
        // The first SpriteRenderer found on this object or its children is the one coloured.
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();

        // Read only once in Awake. Changing speedUp after spawn does not recolour the obstacle.
        if (speedUp)
        {
            spriteRenderer.color = Color.green;
        }
        else
        {
            spriteRenderer.color = Color.red;
        }
    }

    #endregion  // Lifetime methods
}
