using System;
using UnityEngine;

/// <summary>
/// One half of the heart. Its key, or a touch that begins on its half of the screen, makes it jump
/// outward; a pull brings it back to its rest beside the centre wall. It moves between that rest
/// and the edge beside its edge wall, each ObstacleCreationScript.colliderSpacing from the wall.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public bool isLeft;                 // Which half this is; the left one jumps to the left
    public KeyCode jumpKey;             // The key that makes this half jump
    public GameObject centerWall;       // The wall it rests beside
    public GameObject edgeWall;         // The wall that stops it at the edge (the bumper)

    [NonSerialized, HideInInspector]
    public bool jumpHasEverBeenPressed = false;

    // On the reference screen the edge is about 19.9 units out: a jump reaches it in about half a
    // second and the pull brings the half back in about half a second more.
    private float jumpSpeed = 80f;          // Outward speed a jump gives, units per second
    private float pullAcceleration = 160f;  // Pull toward the centre, units per second squared

    private float distance;             // How far out from the centre rest
    private float velocity;             // Outward speed
    private bool atCenter;
    private bool atEdge;

    private float outward
    {
        get { return isLeft ? -1f : 1f; }
    }

    private void Awake()
    {
        Singleton<Delegates>.Instance.RestartListeners += Reset;
    }

    private void OnDestroy()
    {
        if (Singleton<Delegates>.Instance != null && Singleton<Delegates>.Instance.RestartListeners != null)
        {
            Singleton<Delegates>.Instance.RestartListeners -= Reset;
        }
    }

    // Starts at rest in the centre, counted there once.
    private void Start()
    {
        Reset();
    }

    /// <summary>
    /// Called by ObstacleCreationScript.Awake, possibly before this Awake; the speeds are field
    /// values, so nothing here resets them.
    /// </summary>
    public void AdjustToScreenResolution(float ratio)
    {
        transform.localScale *= ratio;
        jumpSpeed *= ratio;
        pullAcceleration *= ratio;
    }

    private void Reset()
    {
        distance = 0f;
        velocity = 0f;
        jumpHasEverBeenPressed = false;
        SetAtEdge(false);
        SetAtCenter(true);
        MoveTo(distance);
    }

    private void Update()
    {
        // Input only counts while a game or the tutorial runs, not in the menu or after a death.
        if (!Singleton<GameManager>.Instance.gameover && JumpPressed())
        {
            jumpHasEverBeenPressed = true;
            velocity = jumpSpeed;
        }

        // Moves in game time, so a pause freezes the half where it is.
        float deltaTime = Time.deltaTime;
        distance += velocity * deltaTime - pullAcceleration * deltaTime * deltaTime / 2f;
        velocity -= pullAcceleration * deltaTime;

        float maxDistance = Math.Abs(EdgeRestingX() - CenterRestingX());
        if (distance >= maxDistance)
        {
            // The bumper stops it going further out; the pull then brings it back.
            distance = maxDistance;
            velocity = Math.Min(velocity, 0f);
        }
        else if (distance <= 0f)
        {
            distance = 0f;
            velocity = 0f;
        }

        SetAtEdge(distance >= maxDistance);
        SetAtCenter(distance <= 0f);
        MoveTo(distance);
    }

    private bool JumpPressed()
    {
        if (Input.GetKeyDown(jumpKey))
        {
            return true;
        }
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            bool onLeftHalf = touch.position.x < Screen.width / 2f;
            if (touch.phase == TouchPhase.Began && onLeftHalf == isLeft)
            {
                return true;
            }
        }
        return false;
    }

    // Rest positions as ObstacleCreationScript works them out: beside the wall, colliderSpacing away.
    private float CenterRestingX()
    {
        return centerWall.transform.position.x + outward * (centerWall.transform.lossyScale.x / 2f + ObstacleCreationScript.colliderSpacing + transform.lossyScale.x / 2f);
    }

    private float EdgeRestingX()
    {
        return edgeWall.transform.position.x - outward * (edgeWall.transform.lossyScale.x / 2f + ObstacleCreationScript.colliderSpacing + transform.lossyScale.x / 2f);
    }

    private void MoveTo(float distanceOut)
    {
        Vector3 position = transform.position;
        position.x = CenterRestingX() + outward * distanceOut;
        transform.position = position;
    }

    // Each hit is matched by one leave, as GameManager's counts need.
    private void SetAtCenter(bool value)
    {
        if (value == atCenter)
        {
            return;
        }
        atCenter = value;
        if (atCenter)
        {
            Singleton<GameManager>.Instance.PlayerHitCenter();
        }
        else
        {
            Singleton<GameManager>.Instance.PlayerLeftCenter();
        }
    }

    private void SetAtEdge(bool value)
    {
        if (value == atEdge)
        {
            return;
        }
        atEdge = value;
        if (atEdge)
        {
            Singleton<GameManager>.Instance.PlayerHitBumper();
        }
        else
        {
            Singleton<GameManager>.Instance.PlayerLeftBumper();
        }
    }

    /// <summary>
    /// Fire and dark clouds are deadly; clouds only puff and walls only stop the half. Anything
    /// that is not an obstacle, such as the other half, is ignored.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        ObstacleScript obstacleScript = other.GetComponent<ObstacleScript>();
        if (obstacleScript == null)
        {
            return;
        }
        bool deadly = obstacleScript is FireObstacleScript || obstacleScript is DarkCloudObstacleScript;
        Singleton<GameManager>.Instance.PlayerHitObstacle(gameObject, other.gameObject, deadly);
    }
}
