using UnityEngine;

/// <summary>
/// Used to determine 5 things.
/// 1.) Whether or not the player has enough reaction time to dodge an obstacle that appears near the bottom of the screen
/// 2.) Whether or not the player has enough reaction time to dodge an obstacle that appears near the top of the screen
/// 3.) Whether or not the play can dodge obstacles moving towards the left/right screen edges
/// 4.) Whether or not the player can dodge obstacles moving towards the center of the screen
/// 5.) Whether or not all of the above can happen during their expand and shrink cycle.
/// </summary>
public class GameIsPossibleTestScript : MonoBehaviour {

    // Used to organize & manage the various stages of testing. Before any obstacles are created,
    // the player controller must first be in the center to determine time taken to reach edge and return to center.
    // Then it starts checking obstacles.
    enum TestingStage
    {
        /// <summary>
        /// Ordered as the comment above describes: reach centre, time the edge run, time the
        /// return, then the two obstacle checks.
        /// </summary>
        WAITING_TO_HIT_CENTER,
        TIMING_EXPAND_TO_EDGE,
        TIMING_RETURN_TO_CENTER,
        FORCE_TO_EDGE_OBSTACLE,
        FORCE_TO_CENTER_OBSTACLES,
        TEST_OVER
    }

    // Setting to use to introduce error when doing the calculations
    float obstacleVelocityUnderTest = 70f;

    // Used to scroll players to a given side.
    AIController[] playerInputControllers = new AIController[GameManager.PLAYER_COUNT];

    // Easily scroll through all the player controllers
    public PlayerController[] playerControllers;

    // Results of the test
    float timeUntilEdge;
    /// <summary>
    /// The return-leg counterpart of timeUntilEdge, timed in TIMING_RETURN_TO_CENTER.
    /// </summary>
    float timeUntilCenter;
    float timeToEdgeReactionTime;
    float timeToCenterReactionTime;

    // Current stage of the test
    TestingStage currentTestingStage;

    // The obstacle currently under test
    GameObject currentObstacle;

}
