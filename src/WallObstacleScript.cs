using UnityEngine;

/// <summary>
/// Used to determine that an obstacle is a wall and whether or not to trigger the game over state
/// </summary>
public class WallObstacleScript : ObstacleScript
{
    /// <summary>
    /// Ensure walls never get destroyed
    /// </summary>
    void Awake()
    {
        // Awake precedes the first Update, so the base off-screen check never destroys a wall.
        skipDestroy = true;
    }
}
