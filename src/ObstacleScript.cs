using UnityEngine;

/// <summary>
/// Used as the base class for all obstacles created.
/// </summary>
public class ObstacleScript : MonoBehaviour
{
    /// <summary>
    /// Set by subclasses in Awake, which runs before the first Update check.
    /// </summary>
    protected bool skipDestroy;       // Used for walls, they should NEVER be destroyed
    private float destroyDelay;       // Delay before the obstacle is destroyed

    /// <summary>
    /// Gets whether or not this obstacle is a wall
    /// </summary>
    public bool isWall
    {
        get
        {
            // Exact type match, so a class derived from WallObstacleScript would not count as a
            // wall.
            return GetType() == typeof(WallObstacleScript);
        }
    }

    /// <summary>
    /// Used to pass in the player collision point after a collision
    /// </summary>
    /// <param name="collisionPoint"> The absolute point of the collision point between player and obstacle </param>
    /// <param name="playerLeftEdge"> The absolute left edge of the player as of the collision </param>
    /// <param name="playerRightEdge"> The absolute right edge of the player as of the collision </param>
    public virtual void PlayerCollided(Vector2 collisionPoint, float playerLeftEdge, float playerRightEdge)
    {

    }

    /// <summary>
    /// Used to check whether or not to destroy the obstacle
    /// </summary>
    protected virtual void Update()
    {
        // Check if the obstacle is off screen
        if (!skipDestroy && BeyondObstacleDestroyEdge())
        {
            // Children grouped under an object named "Obstacle Parent" do not destroy themselves.
            // Only the child at sibling index 0 destroys the whole group, so renaming that parent
            // changes this behaviour.
            GameObject objectToDestroy = null;

            // Determine if the obstacle is a child of the PARENT object from a powerup
            if (gameObject.transform.parent != null && gameObject.transform.parent.gameObject.name == ObstacleCreationScript.OBSTACLE_PARENT_NAME)
            {
                // If this is the first child of the PARENT, destroy the PARENT
                if (gameObject.transform.GetSiblingIndex() == 0)
                {
                    objectToDestroy = gameObject.transform.parent.gameObject;
                }
            }
            // Otherwise just destroy this object
            else
            {
                objectToDestroy = gameObject;
            }

            // Write the death sentence
            if (objectToDestroy != null)
            {
                // Runs on every frame the object stays beyond the edge until the destroy takes
                // effect.
                Destroy(objectToDestroy, destroyDelay);
            }
        }
    }

    /// <summary>
    /// Used to determine if the obstacle position has gone off the destroy edge
    /// </summary>
    /// <returns></returns>
    private bool BeyondObstacleDestroyEdge()
    {
        // The destroy edge is decided by ObstacleCreationScript, not by this obstacle.
        return Singleton<ObstacleCreationScript>.Instance.objectHasGoneOffDestroyEdge(gameObject);
    }
}
