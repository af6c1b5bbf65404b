/*
 * Spawns falling obstacles on a countdown, taking their type from the current level stage or an
 * override event and their speed and spacing from how close the game is to its maximum speed.
 * Start loads a tuning row picked by the algorithm enum, turns its time-to-player range into a
 * velocity range, and subscribes to the restart, stage and override events, which OnDestroy
 * removes. Each Update lowers the timer; when it runs out, the velocity is lerped and the simple
 * or complex routine resets the timer and spawns obstacles under one shared parent so Reset can
 * destroy them together. The complex routine can queue a follow-up location, which the next spawn
 * uses before a new set is rolled.
 */
using UnityEngine;

public class ObstacleGeneratorScript : MonoBehaviour
{
    private enum ObstacleGeneratorAlgorithm
    {
        Simple,
        Complex,
        Size
    }

    private enum ObstacleSetType
    {
        Normal,
        StaggeredLeftAndRight,
        InAndOut,
        OutAndIn,
        ForceMid,
        Size
    }

    public enum ObstacleType
    {
        None,
        Cloud,
        DarkCloud,
        Fire,
        Size
    }

    public GameObject generatedObstaclesParent;
    /// <summary>
    /// Each row is indexed by ObstacleGeneratorAlgorithm and holds seven values in order: min and
    /// max time from top to player, min and max low-end delay, min and max high-end delay, and the
    /// easy-set delay scalar.
    /// </summary>
    private float[][] obstacleAlgorithmVariables =
        {
            new float[] { .75f, 2.25f, 2.0f, 2.5f, 1.0f, 1.5f, 0.5f },
            new float[] { .75f, 2.25f, 2.0f, 2.5f, 1.0f, 1.5f, 0.5f }
        };
    private const float MIN_POWER_UP_AFTER_OBSTACLE_TIME = 0.25f;
    private const float MIN_POWER_UP_BEFORE_OBSTACLE_TIME = 0.5f;
    private const float POWER_UP_PROBABILITY = 0.25f;
    private ObstacleGeneratorAlgorithm obstacleGeneratorAlgorithm = ObstacleGeneratorAlgorithm.Simple;
    private float minObstacleTimeFromTopToPlayer;
    private float maxObstacleTimeFromTopToPlayer;
    private float minLowEndTimeUntilNextObstacle;
    private float maxLowEndTimeUntilNextObstacle;
    private float minHighEndTimeUntilNextObstacle;
    private float maxHighEndTimeUntilNextObstacle;
    private float easyObstacleTimeScalar;
    private ObstacleType currentObstacleType = ObstacleType.Cloud;
    private float obstacleVelocity;
    private float minObstacleVelocity;
    private float maxObstacleVelocity;
    private float timeUntilNextObstacle;
    private bool forceNextObstacleInLane;
    /// <summary>
    /// Size means nothing is queued; the complex routine spawns at this location on its next turn
    /// and then sets it back to Size.
    /// </summary>
    private ObstacleCreationScript.ObstacleLocation nextObstacleLocation = ObstacleCreationScript.ObstacleLocation.Size;

    // Use this for initialization
    void Start()
    {
        // In test runs the component disables itself before subscribing to anything, so Update
        // never spawns.
        enabled = !GameManager.RUN_TEST;
        if (!enabled)
        {
            return;
        }

        UpdateFromObstacleAlgorithmVariables();

        // The bounds swap on purpose: the longest travel time (2.25 s) gives the slowest velocity
        // and the shortest (0.75 s) the fastest.
        minObstacleVelocity = ObstacleCreationScript.Instance.velocityToCauseObstacleTimeToPlayer(maxObstacleTimeFromTopToPlayer);
        maxObstacleVelocity = ObstacleCreationScript.Instance.velocityToCauseObstacleTimeToPlayer(minObstacleTimeFromTopToPlayer);

        Delegates.Instance.RestartListeners += Reset;
        BackgroundScript.LevelStageUpdated += LevelStageUpdate;
        Delegates.Instance.OverrideObstacleTypeListeners += OverrideObstacleType;
    }

    void OnDestroy()
    {
        // Unsubscribing is skipped entirely when the Delegates singleton is already null.
        if (Delegates.Instance != null)
        {
            if (Delegates.Instance.RestartListeners != null)
            {
                Delegates.Instance.RestartListeners -= Reset;
            }
            if (BackgroundScript.LevelStageUpdated != null)
            {
                BackgroundScript.LevelStageUpdated -= LevelStageUpdate;
            }
            if (Delegates.Instance.OverrideObstacleTypeListeners != null)
            {
                Delegates.Instance.OverrideObstacleTypeListeners -= OverrideObstacleType;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // A None type stops spawning and also freezes the countdown.
        if (GameManager.Instance.gameover || currentObstacleType == ObstacleType.None)
        {
            return;
        }

        timeUntilNextObstacle -= Time.deltaTime;
        if (timeUntilNextObstacle <= 0f)
        {
            float fractionOfMaxSpeed = GameManager.Instance.fractionOfMaxSpeed;
            // For example, with fractionOfMaxSpeed 0.5 the velocity lies midway between the
            // velocity for a 2.25 s trip and the one for a 0.75 s trip.
            obstacleVelocity = Mathf.Lerp(minObstacleVelocity, maxObstacleVelocity, fractionOfMaxSpeed);
            obstacleVelocity *= 1f;

            if (obstacleGeneratorAlgorithm == ObstacleGeneratorAlgorithm.Simple)
            {
                SimpleCreateObstacleAndUpdateDelay();
            }
            else if (obstacleGeneratorAlgorithm == ObstacleGeneratorAlgorithm.Complex)
            {
                ComplexCreateObstacleAndUpdateDelay();
            }
        }
    }

    private void SimpleCreateObstacleAndUpdateDelay()
    {
        ResetTimeUntilNextObstacle();
        // The int overload excludes its upper bound, so this draws 0, 1 or 2 and casts it to the
        // first three ObstacleLocation values.
        ObstacleCreationScript.ObstacleLocation randomLocation = (ObstacleCreationScript.ObstacleLocation)(Random.Range(0, 3));
        AddObstacleToSharedParent(
            ObstacleCreationScript.Instance.CreateObstacle(currentObstacleType, randomLocation, obstacleVelocity));
    }

    private void ComplexCreateObstacleAndUpdateDelay()
    {
        ResetTimeUntilNextObstacle();
        // A location queued by the previous set is used first, with no new set type rolled on this
        // turn.
        if (nextObstacleLocation != ObstacleCreationScript.ObstacleLocation.Size)
        {
            // A queued LeftEdge or RightEdge puts obstacles on both edges at once.
            if (nextObstacleLocation == ObstacleCreationScript.ObstacleLocation.LeftEdge ||
                nextObstacleLocation == ObstacleCreationScript.ObstacleLocation.RightEdge)
            {
                AddObstacleToSharedParent(ObstacleCreationScript.Instance.CreateObstacle(currentObstacleType, ObstacleCreationScript.ObstacleLocation.LeftEdge, obstacleVelocity, forceNextObstacleInLane, true));
                AddObstacleToSharedParent(ObstacleCreationScript.Instance.CreateObstacle(currentObstacleType, ObstacleCreationScript.ObstacleLocation.RightEdge, obstacleVelocity, forceNextObstacleInLane, true));
            }
            else
            {
                AddObstacleToSharedParent(ObstacleCreationScript.Instance.CreateObstacle(currentObstacleType, nextObstacleLocation,
                    obstacleVelocity, forceNextObstacleInLane, true));
            }
            nextObstacleLocation = ObstacleCreationScript.ObstacleLocation.Size;
            return;
        }

        // The int overload excludes Size, so each of the five set types is equally likely.
        ObstacleSetType setType = (ObstacleSetType)(Random.Range(0, (int)ObstacleSetType.Size));
        if (setType == ObstacleSetType.StaggeredLeftAndRight)
        {
            bool left = Random.Range(0, 2) > 0;
            ObstacleCreationScript.ObstacleLocation set1Obstacle = left ? ObstacleCreationScript.ObstacleLocation.LeftEdge : ObstacleCreationScript.ObstacleLocation.RightEdge;

            AddObstacleToSharedParent(ObstacleCreationScript.Instance.CreateObstacle(currentObstacleType, set1Obstacle, obstacleVelocity, true));

            nextObstacleLocation = left ? ObstacleCreationScript.ObstacleLocation.RightEdge : ObstacleCreationScript.ObstacleLocation.LeftEdge;
            forceNextObstacleInLane = true;
            // With the shown scalar of 0.5, a drawn gap of 2.2 s shrinks to 1.1 s before the
            // queued opposite-edge obstacle.
            timeUntilNextObstacle *= easyObstacleTimeScalar;
        }
        else if (setType == ObstacleSetType.InAndOut)
        {
            AddObstacleToSharedParent(ObstacleCreationScript.Instance.CreateObstacle(currentObstacleType, ObstacleCreationScript.ObstacleLocation.LeftEdge, obstacleVelocity));
            AddObstacleToSharedParent(ObstacleCreationScript.Instance.CreateObstacle(currentObstacleType, ObstacleCreationScript.ObstacleLocation.RightEdge, obstacleVelocity));

            // The centre obstacle follows on the next turn, after the two edge obstacles.
            nextObstacleLocation = ObstacleCreationScript.ObstacleLocation.ForceOutCenter;
        }
        else if (setType == ObstacleSetType.OutAndIn)
        {
            AddObstacleToSharedParent(ObstacleCreationScript.Instance.CreateObstacle(currentObstacleType, ObstacleCreationScript.ObstacleLocation.ForceOutCenter,
                obstacleVelocity));

            // Queuing LeftEdge makes the branch above spawn both edges on the next turn.
            nextObstacleLocation = ObstacleCreationScript.ObstacleLocation.LeftEdge;
        }
        else if (setType == ObstacleSetType.ForceMid)
        {
            bool left = Random.Range(0, 2) > 0;
            // When left is true, the obstacle goes on the right edge, and the other way round.
            ObstacleCreationScript.ObstacleLocation setObstacle = left ? ObstacleCreationScript.ObstacleLocation.RightEdge : ObstacleCreationScript.ObstacleLocation.LeftEdge;

            AddObstacleToSharedParent(ObstacleCreationScript.Instance.CreateObstacle(currentObstacleType, setObstacle, obstacleVelocity));
        }
        else if (setType == ObstacleSetType.Normal)
        {
            AddObstacleToSharedParent(ObstacleCreationScript.Instance.CreateObstacle(currentObstacleType, ObstacleCreationScript.ObstacleLocation.VarietyCenter,
                obstacleVelocity));
        }
    }

    private void UpdateFromObstacleAlgorithmVariables()
    {
        int index = (int)obstacleGeneratorAlgorithm;
        minObstacleTimeFromTopToPlayer = obstacleAlgorithmVariables[index][0];
        maxObstacleTimeFromTopToPlayer = obstacleAlgorithmVariables[index][1];
        minLowEndTimeUntilNextObstacle = obstacleAlgorithmVariables[index][2];
        maxLowEndTimeUntilNextObstacle = obstacleAlgorithmVariables[index][3];
        minHighEndTimeUntilNextObstacle = obstacleAlgorithmVariables[index][4];
        maxHighEndTimeUntilNextObstacle = obstacleAlgorithmVariables[index][5];
        easyObstacleTimeScalar = obstacleAlgorithmVariables[index][6];
    }

    private void Reset()
    {
        // In the tutorial there are no obstacles; otherwise DarkCloud is used until a stage event
        // changes it.
        currentObstacleType = GameManager.Instance.tutorialMode ? ObstacleType.None : ObstacleType.DarkCloud;
        ResetTimeUntilNextObstacle();
        ClearObstacles();
    }

    private void ResetTimeUntilNextObstacle()
    {
        float fractionOfMaxSpeed = GameManager.Instance.fractionOfMaxSpeed;
        // At fractionOfMaxSpeed 0 the shown rows give 2.0 and 1.0 s as the two bounds; at 1 they
        // give 2.5 and 1.5 s.
        float lowEndTimeUntilNextObstacle = Mathf.Lerp(minLowEndTimeUntilNextObstacle, maxLowEndTimeUntilNextObstacle, fractionOfMaxSpeed);
        float highEndTimeUntilNextObstacle = Mathf.Lerp(minHighEndTimeUntilNextObstacle, maxHighEndTimeUntilNextObstacle, fractionOfMaxSpeed);

        timeUntilNextObstacle = Random.Range(lowEndTimeUntilNextObstacle, highEndTimeUntilNextObstacle);
        if (GameManager.Instance.tutorialMode)
        {
            // The tutorial doubles whatever gap was drawn.
            timeUntilNextObstacle *= 2f;
        }
    }

    private void LevelStageUpdate(BackgroundScript.LevelStage levelStage)
    {
        // During the tutorial stage changes are ignored, so the type stays as Reset or an override
        // left it.
        if (GameManager.Instance.tutorialMode)
        {
            return;
        }

        if (levelStage == BackgroundScript.LevelStage.EarlySky)
        {
            currentObstacleType = ObstacleType.Cloud;
        }
        else if (levelStage == BackgroundScript.LevelStage.LateSky)
        {
            currentObstacleType = ObstacleType.DarkCloud;
        }
        else if (levelStage == BackgroundScript.LevelStage.Grass)
        {
            currentObstacleType = ObstacleType.Fire;
        }
        else if (levelStage == BackgroundScript.LevelStage.Earth)
        {
            currentObstacleType = ObstacleType.Fire;
        }
        else if (levelStage == BackgroundScript.LevelStage.Mantle)
        {
            currentObstacleType = ObstacleType.Fire;
        }
        else if (levelStage == BackgroundScript.LevelStage.Magma)
        {
            currentObstacleType = ObstacleType.Fire;
        }
        else if (levelStage == BackgroundScript.LevelStage.Sun)
        {
            currentObstacleType = ObstacleType.Cloud;
        }
        else
        {
            // Any stage not listed here turns spawning off.
            currentObstacleType = ObstacleType.None;
        }
    }

    private void OverrideObstacleType(ObstacleType obstacleType)
    {
        float fractionOfMaxSpeed = GameManager.Instance.fractionOfMaxSpeed;
        float lowEndTimeUntilNextObstacle = Mathf.Lerp(minLowEndTimeUntilNextObstacle, maxLowEndTimeUntilNextObstacle, fractionOfMaxSpeed);

        // Avoid an obstacle in the beginning
        if (currentObstacleType == ObstacleType.None && obstacleType != ObstacleType.None)
        {
            // When switching from None to an active type, the countdown restarts at the low-end
            // delay (for example 2.0 s at fraction 0) instead of the value it held when it froze.
            timeUntilNextObstacle = lowEndTimeUntilNextObstacle;
        }

        currentObstacleType = obstacleType;
    }

    private void AddObstacleToSharedParent(GameObject obstacle)
    {
        // Passing true keeps each obstacle at the world position where it was created.
        obstacle.transform.SetParent(generatedObstaclesParent.transform, true);
    }

    private void ClearObstacles()
    {
        // Destroy takes effect at the end of the frame, so the children are still there while this
        // loop walks them.
        foreach (Transform child in generatedObstaclesParent.transform)
        {
            Destroy(child.gameObject);
        }
    }
}
