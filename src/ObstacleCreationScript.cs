using UnityEngine;
using System;

public class ObstacleCreationScript : Singleton<ObstacleCreationScript> {
    // Constants
    public const string OBSTACLE_PARENT_NAME = "Obstacle Parent";
    // References to prefabs
    public GameObject[] players;
    public GameObject cloudPrefab;
    public GameObject darkCloudPrefab;
    public GameObject firePrefab;
    public GameObject edgeObstaclePrefab;
    public GameObject centerWallPrefab;
    // Y position of cloud when it spawns
    private const float cloudObstacleDepth = 2f;
    // Y position of fire when it spawns
    private const float fireObstacleDepth = -2f;
    // distance that the player is always placed from their side of the screen
    private const float playerDistanceFromEdge = 7f;
    // minimum fraction of the player's width that an obstacle must overlap with when it's too narrow
    private const float minObstacleOverlapInPlayerWidth = 0.5f;
    // minimum fraction of the player's width that must be between an obstacle and a player when it's too narrow
    private const float minObstacleSpaceInPlayerWidth = 0.1f;
    // space that must be maintained between a player and an obstacle
    public const float colliderSpacing = 0.04f;
    // limits on cloud width
    private const float minCloudWidth = 5f;
    private const float maxCloudWidth = 20f;
    // maximum fraction a cloud can overlap the obstacle next to it
    private const float maxCloudOverlapFraction = 0.25f;

    // total playable width on the reference device
    private const float referenceTotalPlayableWidth = 43.797510f;

    // the total width of playable ground; the amount the player can move
    private float totalPlayableWidth;
    // the starting positions of players
    private float leftPlayerRestingPosition;
    private float rightPlayerRestingPosition;
    // limits on how much the obstacle x-position can be adjusted from its random position
    private float minObstacleOverlap;
    private float minObstacleSpace;
    // the Y position where obstacles begin to generate, where ground ends both above and below
    private float obstacleGenerationEdge;
    // the X positions representing the edges of lane 1
    private float leftEdge;
    // the X position representing the middle of the screen (where the players stand at the bottom)
    private float midPoint;
    // the X positions representing the edges of lane 2
    private float rightEdge;
    // the Y position where an obstacle is destroyed - after it's completely off of the screen when falling, below the player
    private float obstacleDestroyEdge;

    private float wiggleRoom = 4f;
    // the minimum width of an obstacle that can be generated
    private float minObstacleWidth = 10f;
    // the minimum width of an obstacle when split to go in two lanes by forcing to the edge or center
    private float minMultipleObstacleWidth = 6f;

    // the width of a player
    float playerWidth { get {return players[0].transform.lossyScale.x; } }
    // the height of a player
    float playerHeight { get {return players[0].transform.lossyScale.y; } }

    // the maximum possible width for an obstacle
    public float absoluteMaxObstacleWidth {get; private set;}
    
    public enum ObstacleLocation {
        Left, // obstacle that can be up to half of the screen width covers the left lane
        Right, // obstacle that can be up to half of the screen width and be in the right lane only
        VarietyCenter, // obstacle that covers the center of the ground, and, if it's not wider than the screen, will overlap into the lanes
        ForceOutCenter, // obstacle that is forced to be wider than the screen, always covering the middle of the ground
        LeftEdge, // skinny obstacle covering the left edge
        RightEdge, // skinny obstacle covering the right edge
        CenterAndEdge, // center obstacle plus one edge obstacle on the wider side
        CenterAndEdges, // center obstacle plus obstacles on both edges
        Size
    }

    void Awake() {
        float centerWallWidth = centerWallPrefab.transform.lossyScale.x;
        float edgeObstacleHalfWidth = edgeObstaclePrefab.transform.lossyScale.x / 2f;
        // play area is the screen width minus the width of the obstacles at the edge, minus the gap expected for the spacing between the obstacle and the edges of the lanes
        totalPlayableWidth = CameraEdges.size.x - 2 * (edgeObstacleHalfWidth + colliderSpacing) - centerWallWidth;
        // The ratio is taken before the minimum widths and wiggle room below are derived, so they
        // scale first; e.g. 21.9 playable width gives ratio 0.5 and wiggle room 2.
        AdjustToScreenResolution( totalPlayableWidth / referenceTotalPlayableWidth );
        minObstacleOverlap = minObstacleOverlapInPlayerWidth * playerWidth;
        minObstacleSpace = minObstacleSpaceInPlayerWidth * playerWidth;
        // Leaves room for one player plus spacing and wiggle room at both ends of the playable
        // width.
        absoluteMaxObstacleWidth = totalPlayableWidth - ( 2f * ( playerWidth + colliderSpacing + wiggleRoom) );

        // Fixed at 1, so obstacles always start at the bottom edge and are destroyed at the top.
        float directionMultiplier = 1f;
        // the y-position of the starting point for falling objects depends on whether hey are falling up or falling down
        obstacleGenerationEdge = directionMultiplier > 0 ? CameraEdges.bottom : CameraEdges.top;

        // Lane edges sit half an edge obstacle in from the screen sides.
        leftEdge = CameraEdges.left + edgeObstacleHalfWidth;
        midPoint = CameraEdges.center.x;
        rightEdge = CameraEdges.right - edgeObstacleHalfWidth;

        // if the direction is down, the destroy is at the top, if the direction is up, the destroy is at the bottom
        obstacleDestroyEdge = directionMultiplier > 0? CameraEdges.top : CameraEdges.bottom;
        // the player shouldn't be lower on the screen than at the destroy edge so that they can't catch obstacles that are travelling in the direction they are
        float yPosition = obstacleDestroyEdge + (directionMultiplier > 0 ? -playerHeight : playerHeight);

        // move the players to their y position
        Vector3 playerPosition = players[0].transform.parent.position;
        // Only the shared parent of the players is moved, so both players take the same height.
        playerPosition.y = yPosition;
        players[0].transform.parent.position = playerPosition;

        // calculate the resting position along the X-axis for left and right players for use in calculating minor position adjustments when generating obstacles
        leftPlayerRestingPosition = midPoint - (centerWallWidth / 2) - colliderSpacing - (playerWidth / 2);
        rightPlayerRestingPosition = midPoint + (centerWallWidth / 2) + colliderSpacing + (playerWidth / 2);
    }

    // checks if an object traveling toward the edge should be destoryed
    public bool objectHasGoneOffDestroyEdge(GameObject gameObject) {
        // Checks how far below the bottom of the screen the bottom of the object is
        // Positive numbers are higher than the destroy edge
        float distanceToDestroyEdge = (gameObject.transform.position.y - gameObject.transform.lossyScale.y) - obstacleDestroyEdge;
        // If the result is positive, the object is completely off of the screen in the direction the boundary is moving toward and needs to be destroyed
        return distanceToDestroyEdge > 0;
    }

    /// <summary>
    /// Distance from the generation edge to the lower face of the first player; every timing method
    /// below rests on it.
    /// </summary>
    public float obstacleTravelDistanceToPlayer() {
        return players[0].transform.position.y - playerHeight/2 - obstacleGenerationEdge;
    }

    /// <summary>
    /// A height of zero or less falls back to the fire prefab height. A velocity of zero makes the
    /// division infinite or NaN.
    /// </summary>
    public float obstacleTimeUntilFullyVisible(float obstacleVelocity, float obstacleHeight = -1) {
        if (obstacleHeight <= 0) {
            // Default to fire
            obstacleHeight = firePrefab.transform.lossyScale.y;
        }
        return obstacleHeight / obstacleVelocity;
    }

    public float obstacleTimeFromTopToPlayer(float obstacleVelocity) {
        return obstacleTravelDistanceToPlayer() / obstacleVelocity;
    }

    /// <summary>
    /// Inverse of obstacleTimeFromTopToPlayer; e.g. a distance of 20 and a time of 4 give velocity
    /// 5.
    /// </summary>
    public float velocityToCauseObstacleTimeToPlayer(float obstacleTimeToPlayer) {
        return obstacleTravelDistanceToPlayer() / obstacleTimeToPlayer;
    }

    /// <summary>
    /// The obstacle has fully passed once it travels its own height plus the player height.
    /// </summary>
    public float timeFromObstacleEnterToExit(float obstacleVelocity, float obstacleHeight = -1) {
        if (obstacleHeight <= 0) {
            // Default to fire
            obstacleHeight = firePrefab.transform.lossyScale.y;
        }
        float distanceToTravel = playerHeight + obstacleHeight;
        return distanceToTravel / obstacleVelocity;
    }

    public float timeFromObstacleEnterToDestroy(float obstacleVelocity, float obstacleHeight = -1) {
        if (obstacleHeight <= 0) {
            // Default to fire
            obstacleHeight = firePrefab.transform.lossyScale.y;
        }
        // Remaining screen height past the far face of the player, less the obstacle height.
        float distanceToTravel = CameraEdges.size.y - this.obstacleTravelDistanceToPlayer() - this.playerHeight - obstacleHeight;
        return distanceToTravel / obstacleVelocity;
    }

    public GameObject CreateObstacle(ObstacleGeneratorScript.ObstacleType obstacleType, ObstacleLocation obstacleLocation, float obstacleVelocity, bool forceInLane = false, bool includeWiggleRoom = true) {
        // Keeps one player width, plus wiggle room if asked, clear at the ends so a lane stays
        // open.
        float obstacleOffset = playerWidth; // the player gets a fixed width reduced from either end such that single-lane obstacles don't touch
        if (includeWiggleRoom) {
            obstacleOffset += wiggleRoom; // the player gets a little more wiggle room than the obstacle
        }
        float width;
        float xPosition = 0f;
        // Center and Edges obstacle - this is unique so the object is built differently to support both parts separately
        if (obstacleLocation == ObstacleLocation.CenterAndEdges || obstacleLocation == ObstacleLocation.CenterAndEdge) {
            // Floored to a whole number, and one split width is kept back for the edge piece;
            // CenterAndEdges keeps back a second one.
            float maxAvailableWidth = Mathf.FloorToInt(totalPlayableWidth - (obstacleOffset * 2f) - minMultipleObstacleWidth);
            if (obstacleLocation == ObstacleLocation.CenterAndEdges) {
                maxAvailableWidth -= minMultipleObstacleWidth;
            }
            // If the floored maximum falls below minObstacleWidth, Random.Range still returns a
            // value between the two bounds, so the width can drop below the minimum.
            width = UnityEngine.Random.Range(minObstacleWidth, maxAvailableWidth);

            float minAllowableXPosition = leftEdge + obstacleOffset + (width / 2f);
            float maxAllowableXPosition = rightEdge - obstacleOffset - (width / 2f);
            if (obstacleLocation == ObstacleLocation.CenterAndEdges) {
                // Pulls the center inward on both sides so each edge piece can reach its minimum
                // width.
                minAllowableXPosition += minMultipleObstacleWidth;
                maxAllowableXPosition -= minMultipleObstacleWidth;
            }
            xPosition = UnityEngine.Random.Range(minAllowableXPosition, maxAllowableXPosition);
            // The nudge runs after the center width is fixed, so the side widths below are
            // measured from the moved center.
            xPosition = AdjustXPositionIfNarrowOverlaps(xPosition, width);

            // Parent for the left+center and right+center obstacles
            GameObject obstacleParent = new GameObject();
            obstacleParent.name = OBSTACLE_PARENT_NAME;

            GameObject obstaclesCenter = CreateObstacleGameObject(obstacleType, xPosition, width, obstacleVelocity);
            obstaclesCenter.transform.SetParent(obstacleParent.transform, true);

            float obstacleLeftEnd = xPosition - (width / 2f);
            float obstacleRightEnd = xPosition + (width / 2f);
            float leftAvailableWidth = obstacleLeftEnd - obstacleOffset - leftEdge;
            float rightAvailableWidth = rightEdge - obstacleOffset - obstacleRightEnd;
            bool makeLeftObstacle = true;
            bool makeRightObstacle = true;
            // With a single edge piece, it goes on the side with more free space; a tie puts it on
            // the left.
            if (obstacleLocation == ObstacleLocation.CenterAndEdge) {
                if (leftAvailableWidth > rightAvailableWidth) {
                    makeRightObstacle = false;
                } else {
                    makeLeftObstacle = false;
                }
            }

            if (makeLeftObstacle) {
                // Each edge piece is flush with its screen edge and ends at most one offset short
                // of the center piece.
                width = UnityEngine.Random.Range(minMultipleObstacleWidth, leftAvailableWidth);

                xPosition = leftEdge + (width / 2f);
                GameObject obstaclesLeft = CreateObstacleGameObject(obstacleType, xPosition, width, obstacleVelocity);
                obstaclesLeft.transform.SetParent(obstacleParent.transform, true);
            }

            if (makeRightObstacle) {
                width = UnityEngine.Random.Range(minMultipleObstacleWidth, rightAvailableWidth);

                xPosition = rightEdge - (width / 2f);
                GameObject obstaclesRight = CreateObstacleGameObject(obstacleType, xPosition, width, obstacleVelocity);
                obstaclesRight.transform.SetParent(obstacleParent.transform, true);
            }

            return obstacleParent;
        } else if (obstacleLocation == ObstacleLocation.ForceOutCenter || obstacleLocation == ObstacleLocation.VarietyCenter) {
            // Center obstacle
            float maxAvailableWidth = 0f;
            if (obstacleLocation == ObstacleLocation.ForceOutCenter) {
                // Up to the full width less both offsets, so the obstacle can cross the center.
                maxAvailableWidth = Mathf.FloorToInt(totalPlayableWidth - (obstacleOffset * 2));
            } else {
                // Limited to half the playable width, so it never reaches both lanes at once.
                maxAvailableWidth = Mathf.FloorToInt((totalPlayableWidth / 2f) - obstacleOffset);
            }
            width = UnityEngine.Random.Range(minObstacleWidth, maxAvailableWidth);

            float minAllowableXPosition = leftEdge + obstacleOffset + (width / 2f);
            float maxAllowableXPosition = rightEdge - obstacleOffset - (width / 2f);
            xPosition = UnityEngine.Random.Range(minAllowableXPosition, maxAllowableXPosition);
        } else if (obstacleLocation == ObstacleLocation.LeftEdge || obstacleLocation == ObstacleLocation.RightEdge) {
            // Edge obstacle
            float maxAvailableWidth = Mathf.FloorToInt((totalPlayableWidth / 2f) - obstacleOffset);
            width = UnityEngine.Random.Range(minObstacleWidth, maxAvailableWidth);

            if (obstacleLocation == ObstacleLocation.LeftEdge) {
                xPosition = leftEdge + (width / 2f);
            } else if (obstacleLocation == ObstacleLocation.RightEdge) {
                xPosition = rightEdge - (width / 2f);
            }
        } else {
            // Either right or left case - can both be varied
            float maxAvailableWidth = Mathf.FloorToInt((totalPlayableWidth / 2f) - obstacleOffset);
            width = UnityEngine.Random.Range(minObstacleWidth, maxAvailableWidth);

            float minX = 0;
            float maxX = 0;

            // Left case
            if (obstacleLocation == ObstacleLocation.Left) {
                minX = leftEdge + (width / 2f);
                // forceInLane pulls the upper bound left by half the maximum width, keeping the
                // center further inside the lane.
                maxX = forceInLane ? midPoint - (maxAvailableWidth/2f) : midPoint;

                // Right case
            } else if (obstacleLocation == ObstacleLocation.Right) {
                minX = forceInLane? midPoint + (maxAvailableWidth/2f) : midPoint;
                // width / 2 is float division here, as width is a float.
                maxX = rightEdge - (width / 2);
            }

            xPosition = UnityEngine.Random.Range(minX, maxX);
        }

        // Every single-piece path is nudged here; the split path returned earlier after its own
        // nudge.
        xPosition = AdjustXPositionIfNarrowOverlaps(xPosition, width);
        return CreateObstacleGameObject(obstacleType, xPosition, width, obstacleVelocity);
    }

    public GameObject CreateForceToEdgeObstacle(float obstacleVelocity, ObstacleGeneratorScript.ObstacleType obstacleType = ObstacleGeneratorScript.ObstacleType.Fire, bool includeWiggleRoom = false) {
        // The obstacle fills the space from edge to edge, and the player cannot skip it without jumping
        float width = rightEdge - leftEdge - (2 * (playerWidth + colliderSpacing));
        if (includeWiggleRoom) {
            width -= (2 * wiggleRoom);
        }
        float xPosition = (rightEdge + leftEdge) / 2;
        return CreateObstacleGameObject(obstacleType, xPosition, width, obstacleVelocity);
    }

    public GameObject[] CreateForceToCenterObstacles(float obstacleVelocity, ObstacleGeneratorScript.ObstacleType obstacleType = ObstacleGeneratorScript.ObstacleType.Fire, bool includeWiggleRoom = false) {
        // The obstacles fill each lane from its outer edge, leaving only the space next to the center wall
        float halfWidth = (rightEdge - leftEdge - 2 * colliderSpacing) / 2;
        // Each piece leaves one player width beside the center wall, so the player can only stand
        // there.
        float width = halfWidth - playerWidth - ((centerWallPrefab.transform.lossyScale.x / 2) + colliderSpacing);
        if (includeWiggleRoom) {
            width -= wiggleRoom;
        }
        float[] leftRightXPositions = new float[] {leftEdge + (width / 2), rightEdge - (width / 2)};
        GameObject[] obstacles = new GameObject[2];
        for (int index = 0; index < obstacles.Length; ++index) {
            obstacles[index] = CreateObstacleGameObject(obstacleType, leftRightXPositions[index], width, obstacleVelocity);
        }
        return obstacles;
    }

    private GameObject CreateObstacleGameObject (ObstacleGeneratorScript.ObstacleType obstacleType, float xPosition, float width, float velocity) {
        GameObject obstaclePrefab;
        float height;
        float depth;
        if (obstacleType == ObstacleGeneratorScript.ObstacleType.Cloud || obstacleType == ObstacleGeneratorScript.ObstacleType.DarkCloud) {
            // Obstacle is too wide and needs to be split into two clouds, so generate a new parent and add children
            if (width > maxCloudWidth) {
                // Generate 2 or more Clouds
                float numberClouds = 2f;
                // Count is the smallest of at least 2 that keeps each share at or below
                // maxCloudWidth; e.g. width 45 gives 3.
                while(width/numberClouds > maxCloudWidth ) {
                    numberClouds += 1;
                }
                float overlap = UnityEngine.Random.Range(0f, maxCloudOverlapFraction); // The fraction of possible overlap that will be randomized

                // Children are widened so neighbours overlap, and spaced so the row spans exactly
                // the requested width; e.g. width 30, 2 clouds, overlap 0.2 gives 18.75 each, the
                // second 11.25 to the right of the first.
                float childWidth = width/( numberClouds * (1 - overlap) );
                float xSpawnPosition = xPosition - width/2 + childWidth/2;
                GameObject parent = new GameObject();
                parent.name = OBSTACLE_PARENT_NAME;

                // The loop runs while i < numberClouds, comparing an int with a float count that
                // only holds whole numbers.
                for(int i = 0; i < numberClouds; i++) {
                    GameObject childObstacle = CreateObstacleGameObject(obstacleType, xSpawnPosition, childWidth, velocity);
                    childObstacle.transform.SetParent(parent.transform, true);
                    xSpawnPosition += (width - childWidth) / (numberClouds - 1);
                }

                return parent;
            } else {
                Vector2 cloudScale = cloudPrefab.transform.lossyScale; // Cloud scale has been set in the inspector - each segment of the cloud is the same size
                float ratio = width/cloudScale.x;
                // Height follows the width, keeping the prefab aspect ratio so the cloud segments
                // stay in proportion.
                height = cloudScale.y * ratio;
                depth = cloudObstacleDepth;
                obstaclePrefab = (obstacleType == ObstacleGeneratorScript.ObstacleType.Cloud) ? cloudPrefab : darkCloudPrefab;
            }
        } else {
            height = firePrefab.transform.lossyScale.y;
            depth = fireObstacleDepth;
            obstaclePrefab = firePrefab;
        }
        // The obstacle is placed at the given X position and just beyond the generation edge on the Y-axis
        float yPosition = obstacleGenerationEdge + (height/2) * -1;
        Vector3 position = new Vector3(xPosition, yPosition, depth);
        // Set the cube to the X-size needed and the Y-size specified in the prefab
        Vector3 scale = new Vector3(width, height, 1);
        GameObject obstacle = Instantiate(obstaclePrefab, position, Quaternion.identity);
        obstacle.transform.localScale = scale;
        // Motion comes only from this velocity; a positive value moves the obstacle up.
        obstacle.GetComponent<Rigidbody2D>().velocity = new Vector2(0, velocity);
        return obstacle;
    }

    // players are square sprites so the obstacle won't touch the player without adjusting its position
    private float AdjustXPositionIfNarrowOverlaps(float xPos, float obstacleWidth) {
        // Right end of the obstacle, compared with each player's left face.
        float xPosAsWidthFromWall = xPos + (obstacleWidth / 2);
        // xPositions of where the left or right players would be with this obstacle width
        float leftPlayerXPos = leftPlayerRestingPosition - (playerWidth/2) - colliderSpacing;
        float rightPlayerXPos = rightPlayerRestingPosition - (playerWidth/2) - colliderSpacing;

        if (xPosAsWidthFromWall > leftPlayerXPos) {
            // A right end that only just covers a player's left face is pushed right, so it covers
            // at least minObstacleOverlap.
            if (xPosAsWidthFromWall < leftPlayerXPos + minObstacleOverlap) {
                xPos += minObstacleOverlap;
            }
        }

        if (xPosAsWidthFromWall > rightPlayerXPos) {
            if (xPosAsWidthFromWall < rightPlayerXPos + minObstacleOverlap) {
                xPos += minObstacleOverlap;
            }
        }

        // A right end that stops just short of a player is pushed left, so the gap is at least
        // minObstacleSpace.
        if (xPosAsWidthFromWall <= leftPlayerXPos) {
            if (xPosAsWidthFromWall > leftPlayerXPos - minObstacleSpace) {
                xPos -= minObstacleSpace;
            }
        }

        if (xPosAsWidthFromWall <= rightPlayerXPos) {
            if (xPosAsWidthFromWall > rightPlayerXPos - minObstacleSpace) {
                xPos -= minObstacleSpace;
            }
        }

        // Check left side as well
        float xPosAsWidthFromMid = xPos - (obstacleWidth / 2); // works because lanes are halved in the middle
        // Left and right resting positions are from the wall in the middle of the screen, so these need to be shifted to the middle of the left and right lane for this calculation
        float rightPlayerMiddleXPos = rightPlayerRestingPosition + (playerWidth/2) + colliderSpacing;
        float leftPlayerMiddleXPos = leftPlayerRestingPosition + (playerWidth/2) + colliderSpacing;

        if (xPosAsWidthFromMid < leftPlayerMiddleXPos) {
            if (xPosAsWidthFromMid > leftPlayerMiddleXPos - minObstacleOverlap) {
                xPos -= minObstacleOverlap;
            }
        }

        if (xPosAsWidthFromMid < rightPlayerMiddleXPos) {
            if (xPosAsWidthFromMid > rightPlayerMiddleXPos - minObstacleOverlap) {
                xPos -= minObstacleOverlap;
            }
        }

        if (xPosAsWidthFromMid >= leftPlayerMiddleXPos) {
            if (xPosAsWidthFromMid < leftPlayerMiddleXPos + minObstacleSpace) {
                xPos += minObstacleSpace;
            }
        }

        if (xPosAsWidthFromMid >= rightPlayerMiddleXPos) {
            if (xPosAsWidthFromMid < rightPlayerMiddleXPos + minObstacleSpace) {
                xPos += minObstacleSpace;
            }
        }
        return xPos;
    }

    private void AdjustToScreenResolution(float ratio) {
        // scale the size of the values with the screen size
        Singleton<GameManager>.Instance.AdjustToScreenResolution(ratio);
        for (int i = 0; i < players.Length; i++) {
            // Each player scales its own values by the same ratio.
            players[i].GetComponent<PlayerController>().AdjustToScreenResolution(ratio);
        }
        // These are field initial values, so the scaling must run only once, from Awake.
        wiggleRoom *= ratio;
        minObstacleWidth *= ratio;
        minMultipleObstacleWidth *= ratio;
    }
}
