/*
 * Works out where fire starts and ends on a heart that is shown either whole or as left and right
 * halves, and drives the three matching FireAnimationScript components. StartFire picks a
 * world-space start point from the collision geometry and passes it to the obstacle; for a deadly
 * hit it lights the colliding half or the whole heart, converting points into that script's local
 * space. WholeHeartVisible then hands an existing fire to the whole-heart script or to the halves
 * when visibility changes. The three flags and originalStartTime are shared across these calls,
 * and Reset, hooked to the Delegates restart event, clears them.
 */
using UnityEngine;

public class FireAnimationScriptManager : Singleton<FireAnimationScriptManager>
{
    /// <summary>
    /// StartFire decides which half was hit by comparing the player's FireAnimationScript reference
    /// with this field.
    /// </summary>
    public FireAnimationScript leftPlayerFireAnimationScript;
    public FireAnimationScript rightPlayerFireAnimationScript;
    public FireAnimationScript wholeHeartFireAnimationScript;

    /// <summary>
    /// Set once a deadly fire begins; until then WholeHeartVisible does nothing.
    /// </summary>
    private bool fireStarted = false;
    /// <summary>
    /// True when the first fire was lit on a single half while split; BurnSplitHeart clears it and
    /// restarts the clock the first time spreading is requested.
    /// </summary>
    private bool fireIsIsolated = false;
    /// <summary>
    /// Once set, BurnSplitHeart lights both halves even if neither is burning yet.
    /// </summary>
    private bool fireShouldSpread = false;

    /// <summary>
    /// -1 means no fire has started; every StartFire call receives this value.
    /// </summary>
    [System.NonSerialized, HideInInspector]
    public float originalStartTime = -1.0f;

    /// <summary>
    /// These read each script's onFire flag; BurnSplitHeart uses them to decide which halves to
    /// relight.
    /// </summary>
    private bool leftPlayerOnFire
    {
        get { return leftPlayerFireAnimationScript.onFire; }
    }

    private bool rightPlayerOnFire
    {
        get { return rightPlayerFireAnimationScript.onFire; }
    }

    private bool wholeHeartOnFire
    {
        get { return wholeHeartFireAnimationScript.onFire; }
    }

    void Awake()
    {
        Singleton<Delegates>.Instance.RestartListeners += Reset;
    }

    private void OnDestroy()
    {
        // Unsubscribes only when the Delegates instance and its event are non-null, so no null
        // instance is dereferenced here.
        if(Singleton<Delegates>.Instance != null && Singleton<Delegates>.Instance.RestartListeners != null)
        {
            Singleton<Delegates>.Instance.RestartListeners -= Reset;
        }
    }

    private void Reset()
    {
        originalStartTime = -1.0f;
        fireStarted = false;
        fireIsIsolated = false;
        fireShouldSpread = false;

        // Each object is activated just for its Reset call and then returned to its previous
        // activeSelf state, so hidden scripts are reset without changing what is shown.
        var scripts = new FireAnimationScript[]{ leftPlayerFireAnimationScript, rightPlayerFireAnimationScript, wholeHeartFireAnimationScript };
        foreach(var script in scripts)
        {
            var wasActive = script.gameObject.activeSelf;
            script.gameObject.SetActive(true);
            script.Reset();
            script.gameObject.SetActive(wasActive);
        }
    }

    /// <summary>
    /// Always notifies the obstacle; only when deadly does it record the start time and light a
    /// fire, ending at the bottom of the chosen shape.
    /// </summary>
    public void StartFire(GameObject player, GameObject obstacle, bool deadly)
    {
        var playerPos = (Vector2)player.transform.position;
        var playerScale = (Vector2)player.transform.lossyScale;
        var playerFireAnimationScript = player.GetComponentInChildren<FireAnimationScript>();

        var obstaclePos = (Vector2)obstacle.transform.position;
        var obstacleScale = (Vector2)obstacle.transform.lossyScale;
        var obstacleScript = obstacle.GetComponentInChildren<ObstacleScript>();

        // Captured before fireStarted is set below, so the isolation check can tell whether this
        // is the first fire.
        var fireAlreadyStarted = fireStarted;
        var wholeHeart = Singleton<GameManager>.Instance.bothPlayersInCenter;

        // With the whole heart shown after game over, even the obstacle is not notified.
        if(wholeHeart && Singleton<GameManager>.Instance.gameover)
        {
            return;
        }

        var leftHalf = playerFireAnimationScript == leftPlayerFireAnimationScript;

        if(wholeHeart)
        {
            // The whole heart's geometry replaces the colliding half's, while leftHalf still feeds
            // the wall case.
            playerPos = wholeHeartFireAnimationScript.transform.position;
            playerScale = wholeHeartFireAnimationScript.transform.lossyScale;
        }

        // lossyScale is used as the world-space size of the shape, so these are bounding-box half
        // extents.
        var playerHalfSize = playerScale / 2.0f;
        var obstacleHalfSize = obstacleScale / 2.0f;

        Vector2 fireGlobalStartPoint;
        if(obstacleScript.isWall)
        {
            fireGlobalStartPoint = EdgeObstacleFireGlobalStartPoint(leftHalf, playerPos, playerHalfSize);
        }
        else
        {
            fireGlobalStartPoint = FireGlobalStartPoint(wholeHeart, leftHalf, playerPos, playerHalfSize, obstaclePos, obstacleHalfSize);
        }

        // The obstacle gets the start point and the player's horizontal span, whether or not the
        // hit is deadly.
        obstacleScript.PlayerCollided(fireGlobalStartPoint, playerPos.x - playerHalfSize.x, playerPos.x + playerHalfSize.x);

        if(!deadly)
        {
            return;
        }

        var fireGlobalEndPoint = FireGlobalEndPoint(playerPos, playerHalfSize);

        fireStarted = true;
        originalStartTime = Time.time;

        if(wholeHeart)
        {
            fireShouldSpread = true;
            BurnWholeHeart(fireGlobalStartPoint, fireGlobalEndPoint, firstFire: true);
        }
        else
        {
            // Only a fire on a half with no earlier fire counts as isolated.
            fireIsIsolated = !fireAlreadyStarted;
            var fireLocalStartPoint = (Vector2)playerFireAnimationScript.transform.InverseTransformPoint(fireGlobalStartPoint);
            var fireLocalEndPoint = (Vector2)playerFireAnimationScript.transform.InverseTransformPoint(fireGlobalEndPoint);
            playerFireAnimationScript.StartFire(fireLocalStartPoint, fireLocalEndPoint, originalStartTime, firstFire: true);
        }
    }

    public void WholeHeartVisible(bool visible, bool piecesTogether)
    {
        if(!fireStarted)
        {
            return;
        }

        //From now on fire should spread when the heart splits apart
        fireShouldSpread |= piecesTogether;

        // A visible whole heart burns from its centre down to its bottom vertex.
        if(visible)
        {
            var playerTransform = wholeHeartFireAnimationScript.transform;
            var fireGlobalStartPoint = (Vector2)playerTransform.position;
            var fireGlobalEndPoint = FireGlobalEndPoint(playerTransform);
            BurnWholeHeart(fireGlobalStartPoint, fireGlobalEndPoint);
        }
        else
        {
            BurnSplitHeart();
        }
    }

    /// <summary>
    /// Only StartFire passes firstFire as true; calls from WholeHeartVisible relight an existing
    /// fire.
    /// </summary>
    public void BurnWholeHeart(Vector2 fireGlobalStartPoint, Vector2 fireGlobalEndPoint, bool firstFire=false)
    {
        var fireLocalStartPoint = (Vector2)wholeHeartFireAnimationScript.transform.InverseTransformPoint(fireGlobalStartPoint);
        var fireLocalEndPoint = (Vector2)wholeHeartFireAnimationScript.transform.InverseTransformPoint(fireGlobalEndPoint);
        wholeHeartFireAnimationScript.StartFire(fireLocalStartPoint, fireLocalEndPoint, originalStartTime, firstFire: firstFire);
    }

    public void BurnSplitHeart()
    {
        // Example: a half caught fire while split, then the pieces came together; on the next
        // split the clock restarts here and this block cannot run again until Reset.
        if(fireIsIsolated && fireShouldSpread)
        {
            originalStartTime = Time.time;
            fireIsIsolated = false;
        }

        Vector2 fireGlobalStartPoint;
        Vector2 fireLocalStartPoint;
        Vector2 fireGlobalEndPoint;
        Vector2 fireLocalEndPoint;

        // The halves receive the negation, so their secondFire argument is true only when the
        // whole heart is neither on fire nor burnt.
        bool secondFire = wholeHeartOnFire || wholeHeartFireAnimationScript.burnt;

        if(leftPlayerOnFire || fireShouldSpread)
        {
            var playerTransform = leftPlayerFireAnimationScript.transform;
            // Left half starts at its right edge at mid-height; e.g. position (2,1), scale (1,2)
            // gives start (2.5,1) and end (2,0).
            fireGlobalStartPoint = new Vector2(playerTransform.position.x + playerTransform.lossyScale.x / 2.0f, playerTransform.position.y);
            fireLocalStartPoint = leftPlayerFireAnimationScript.transform.InverseTransformPoint(fireGlobalStartPoint);
            fireGlobalEndPoint = FireGlobalEndPoint(playerTransform);
            fireLocalEndPoint = leftPlayerFireAnimationScript.transform.InverseTransformPoint(fireGlobalEndPoint);
            leftPlayerFireAnimationScript.StartFire(fireLocalStartPoint, fireLocalEndPoint, originalStartTime, secondFire: !secondFire);
        }

        if(rightPlayerOnFire || fireShouldSpread)
        {
            var playerTransform = rightPlayerFireAnimationScript.transform;
            // Mirror of the left half: the start is at its left edge at mid-height.
            fireGlobalStartPoint = new Vector2(playerTransform.position.x - playerTransform.lossyScale.x / 2.0f, playerTransform.position.y);
            fireLocalStartPoint = rightPlayerFireAnimationScript.transform.InverseTransformPoint(fireGlobalStartPoint);
            fireGlobalEndPoint = FireGlobalEndPoint(playerTransform);
            fireLocalEndPoint = rightPlayerFireAnimationScript.transform.InverseTransformPoint(fireGlobalEndPoint);
            rightPlayerFireAnimationScript.StartFire(fireLocalStartPoint, fireLocalEndPoint, originalStartTime, secondFire: !secondFire);
        }
    }

    /// <summary>
    /// Cases are checked in order: obstacle above, player counted as inside the obstacle, then
    /// overhanging an edge.
    /// </summary>
    private Vector2 FireGlobalStartPoint(bool wholeHeartShown, bool leftHalf, Vector2 playerPos, Vector2 playerHalfSize, Vector2 obstaclePos, Vector2 obstacleHalfSize)
    {
        float edge1 = obstaclePos.x - obstacleHalfSize.x;
        float edge2 = obstaclePos.x + obstacleHalfSize.x;

        //platform is above the heart piece, start at the top
        if(obstaclePos.y > playerPos.y)
        {
            return TopOfHeart(playerPos, playerHalfSize);
        }

        bool insideObstacle = false;

        if(wholeHeartShown)
        {
            // Whole heart counts as inside when the obstacle's span covers its centre x.
            insideObstacle = (edge1 <= playerPos.x && edge2 >= playerPos.x);
        }
        else if(leftHalf)
        {
            // Example: left half at x 0 with half width 0.5 on an obstacle centred at -1 with half
            // width 1 gives edge2 0, so neither test holds and the overhang case is used.
            insideObstacle = (obstaclePos.x > playerPos.x || edge2 > playerPos.x + playerHalfSize.x);
        }
        else
        {
            // Mirror test for the right half, using the obstacle's left edge and the half's left
            // boundary.
            insideObstacle = (obstaclePos.x < playerPos.x || edge1 < playerPos.x - playerHalfSize.x);
        }

        //player is inside obstacle, start at the very bottom
        if(insideObstacle)
        {
            return BottomOfHeart(wholeHeartShown, leftHalf, playerPos, playerHalfSize);
        }

        //player is partially off the edge of platform
        if(wholeHeartShown)
        {
            return WholeHeartBottomEdge(playerPos, playerHalfSize, edge1, edge2);
        }
        else
        {
            return HalfHeartBottomEdge(leftHalf, playerPos, playerHalfSize, edge1, edge2);
        }
    }

    /// <summary>
    /// A wall hit starts the fire at the half's outer side, centre height: left edge for the left
    /// half, right edge otherwise.
    /// </summary>
    private Vector2 EdgeObstacleFireGlobalStartPoint(bool left, Vector2 playerPos, Vector2 playerHalfSize)
    {
        if(left)
        {
            return new Vector2(playerPos.x - playerHalfSize.x, playerPos.y);
        }
        else
        {
            return new Vector2(playerPos.x + playerHalfSize.x, playerPos.y);
        }
    }

    private Vector2 TopOfHeart(Vector2 playerPos, Vector2 playerHalfSize)
    {
        // Top centre of the bounding box.
        var y = playerPos.y + playerHalfSize.y;
        return new Vector2(playerPos.x, y);
    }

    private Vector2 BottomOfHeart(bool wholeHeart, bool leftHalf, Vector2 playerPos, Vector2 playerHalfSize)
    {
        // Both halves put their bottom vertex on the seam side: the left half's at its right edge,
        // the right half's at its left.
        var y = playerPos.y - playerHalfSize.y;

        if(wholeHeart)
        {
            //bottom vertex
            return new Vector2(playerPos.x, y);
        }
        else if(leftHalf)
        {
            //right half bottom vertex
            return new Vector2(playerPos.x + playerHalfSize.x, y);
        }
        else
        {
            //left half bottom vertex
            return new Vector2(playerPos.x - playerHalfSize.x, y);
        }
    }

    /// <summary>
    /// Places the start on the obstacle edge, with y interpolated along the heart's lower side
    /// between centre height and the bottom vertex.
    /// </summary>
    private Vector2 WholeHeartBottomEdge(Vector2 playerPos, Vector2 playerHalfSize, float obstacleLeftEdge, float obstacleRightEdge)
    {
        float x = 0.0f;
        float y = 0.0f;

        //right edge, we're inbetween the top vertex and the right half bottom vertex
        if(obstacleRightEdge <= playerPos.x)
        {
            // Example: centre x 0, half size (1,1), right edge -0.5 gives percent 0.5 and y -0.5;
            // an edge at -1 gives y 0, an edge at 0 gives y -1.
            float percentInsideEdge = (obstacleRightEdge - (playerPos.x - playerHalfSize.x)) / playerHalfSize.x;
            x = obstacleRightEdge;
            y = playerPos.y - playerHalfSize.y * percentInsideEdge;
        }
        //left edge, we're inbetween the top vertex and the left half bottom vertex
        else
        {
            // Example: centre 0, half size (1,1), left edge 0.5 gives percent 0.5 and y -0.5; an
            // edge at 1 gives y 0.
            float percentInsideEdge = (obstacleLeftEdge - playerPos.x) / playerHalfSize.x;
            x = obstacleLeftEdge;
            y = playerPos.y - playerHalfSize.y + playerHalfSize.y * percentInsideEdge;
        }

        return new Vector2(x, y);
    }

    private Vector2 HalfHeartBottomEdge(bool left, Vector2 playerPos, Vector2 playerHalfSize, float obstacleLeftEdge, float obstacleRightEdge)
    {
        float x = 0.0f;
        float y = 0.0f;

        if(left)
        {
            // The fraction is over the half's full width; e.g. centre 0, half size (0.5,1), right
            // edge 0 gives percent 0.5 and y -0.5.
            float percentInsideEdge = (obstacleRightEdge - (playerPos.x - playerHalfSize.x)) / (playerHalfSize.x * 2.0f);
            x = obstacleRightEdge;
            y = playerPos.y - playerHalfSize.y * percentInsideEdge;
        }
        else
        {
            // Same fraction for the right half, but y rises from the bottom: left edge 0 gives
            // percent 0.5 and y -0.5.
            float percentInsideEdge = (obstacleLeftEdge - (playerPos.x - playerHalfSize.x)) / (playerHalfSize.x * 2.0f);
            x = obstacleLeftEdge;
            y = playerPos.y - playerHalfSize.y + playerHalfSize.y * percentInsideEdge;
        }

        return new Vector2(x, y);
    }

    private Vector2 FireGlobalEndPoint(Transform player)
    {
        var playerPos = (Vector2)player.position;
        // Halves the transform's lossyScale the same way StartFire does, so both overloads agree.
        var playerHalfSize = (Vector2)(player.lossyScale / 2.0f);
        return FireGlobalEndPoint(playerPos, playerHalfSize);
    }

    /// <summary>
    /// Bottom centre of the bounding box, the end point of every fire.
    /// </summary>
    private Vector2 FireGlobalEndPoint(Vector2 playerPos, Vector2 playerHalfSize)
    {
        //bottom vertex
        return new Vector2(playerPos.x, playerPos.y - playerHalfSize.y);
    }
}
