using UnityEngine;

/// <summary>
/// Used to automatically test the game.
/// With the speed of new obstacle creation
/// and the durations of each new velocity, the game
/// creates obstacles at speeds and at times humans
/// would not normally make moves.
/// This script is meant to determine whether or not
/// players are given enough reaction time to respond
/// to obstacles.
/// </summary>

public class HumanTestingScript : MonoBehaviour
{
    /// <summary>
    /// Smaller means faster: 0.77 is below 0.9 and 1, so these read as times in seconds.
    /// </summary>
    float maxSpeed = 0.77f;
    float averageSpeed = 0.9f;
    float beginnerSpeed = 1f;

    //Fastest reaction time is about 0.8 seconds and most average is about 0.9 seconds.
    float minTopToPlayerTime = 0.9f;
    float timeCalculationError = 0.2f;

    /// <summary>
    /// Gap between created obstacles, in seconds, between 1 and 1.5.
    /// </summary>
    float minTimeBetweenObstacles = 1f;
    float maxTimeBetweenObstacles = 1.5f;

    enum TestingStage
    {
        WAITING_TO_CREATE_OBSTACLE,
        DEPLOY_OBSTACLE,
        SIZE
    }

    bool forcedToEdges;
    float obstacleCreationDelay;
    float reactionTime;
    GameObject currentObstacle;
    /// <summary>
    /// SIZE as the start value means no stage is active until one is assigned.
    /// </summary>
    TestingStage currentTestingStage = TestingStage.SIZE;
}
