using UnityEngine;

/// <summary>
/// This class is used to control the DarkCloud obstacle
/// </summary>
public class DarkCloudObstacleScript : ObstacleScript
{
    /// <summary>
    /// Z offset for the collision point and the lightning emitter, so the bolt sits in front of the
    /// 2D sprites.
    /// </summary>
    private const float depth = -3f; // The depth of the collision point. Only here so the particle effect works in 2D
    /// <summary>
    /// Seconds of particle lifetime per world unit from emitter to target. A 2-unit gap gives 2.2
    /// s.
    /// </summary>
    private const float LENGTH_TO_LIFETIME = 1.1f; // Used to determine the lifetime of the lightning effect
    private const float LIGHTNING_ANIMATION_TIME = 0.2f;  // How long the lightning effect lasts

    public Sprite angrySprite;          // The 'angry' frame
    private Sprite originalSprite;      // The original frame

    public AudioSource zapAudioSource;          // The audio source that makes the lightning noise
    public SpriteRenderer spriteRenderer;       // The sprite render. Used to flip the angry face
    public ParticleSystem particleSystem;       // The main particle system that creates the lightning effect
    private bool shocking;                      // Whether the cloud is going to zap the player
    private Vector3 collisionPoint;             // The point on the player that will be hit

    /// <summary>
    /// Randomly flip the sprite, set the volume, and stop the particle effect
    /// </summary>
    void Awake()
    {
        // The integer Random.Range excludes its max, so this yields 0 or 1 and flips half the
        // clouds.
        spriteRenderer.flipX = Random.Range(0, 2) > 0; // Randomly flip the sprite

        // Scaled once at spawn. A later change to sfxVolumeMultiplier does not affect clouds
        // already in the scene.
        zapAudioSource.volume *= Singleton<AudioManager>.Instance.sfxVolumeMultiplier;

        // Cached before any swap so HideLightning can restore the face after the angry frame.
        originalSprite = spriteRenderer.sprite;

        // Stop the zappoing
        particleSystem.Stop();
        particleSystem.Clear();
    }

    /// <summary>
    /// Set the particle system's lifetime to match the collision point based on
    /// LENGTH_TO_LIFETIME
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (!shocking)
        {
            return;
        }

        // Re-aimed and re-sized every frame while shocking, so the bolt keeps reaching the stored
        // collision point if the emitter moves.
        particleSystem.transform.LookAt(collisionPoint);
        float magnitude = (collisionPoint - particleSystem.transform.position).magnitude;
        var main = particleSystem.main;
        main.startLifetime = magnitude * LENGTH_TO_LIFETIME;
    }

    /// <summary>
    /// Used to tell the cloud that the player touched the cloud.
    /// Initializes a shock event to play
    /// </summary>
    /// <param name="aCollisionPoint"> The ABSOLUTE point the the player touched the cloud </param>
    public override void PlayerCollided(Vector2 aCollisionPoint, float playerLeftEdge, float playerRightEdge)
    {
        float minXPosition, maxXPosition;
        float leftPlayer = 0;

        // Determine the collision point
        collisionPoint = new Vector3(aCollisionPoint.x, aCollisionPoint.y, depth);

        bool collisionPointIsOnPlayer = playerLeftEdge <= collisionPoint.x && collisionPoint.x <= playerRightEdge;

        // The bolt starts from the half of the cloud's bottom edge nearest the cloud edge, on the
        // far side from the target. Example: centre 0, width 4, player left edge 1 gives a left
        // edge of -2, a midpoint of -0.5, and a start in [-2, -0.5].
        if (transform.position.x <= collisionPoint.x)
        {
            minXPosition = transform.position.x - transform.lossyScale.x / 2;
            leftPlayer = collisionPoint.x;

            if (collisionPointIsOnPlayer)
            {
                // When the point lies on the player, measure to the player's edge rather than the
                // point, so the bolt origin is never above the player.
                leftPlayer = playerLeftEdge;
            }

            leftPlayer = minXPosition + ((leftPlayer - minXPosition) / 2);
            maxXPosition = leftPlayer;
        }
        else
        {
            // Mirror of the branch above for a target left of the cloud centre: the range runs
            // from the midpoint to the cloud's right edge.
            minXPosition = collisionPoint.x;

            if (collisionPointIsOnPlayer)
            {
                minXPosition = playerRightEdge;
            }

            maxXPosition = transform.position.x + transform.lossyScale.x / 2;
            minXPosition = minXPosition + ((maxXPosition - minXPosition) / 2);
        }

        float xPosition = Random.Range(minXPosition, maxXPosition);
        // Assumes the cloud spans lossyScale in world units, so half the y scale is its bottom
        // edge.
        Vector3 bottomEdgePosition = new Vector3(xPosition, transform.position.y - transform.lossyScale.y / 2, depth);

        // Move the lightning particle effect to the bottom edge of the cloud
        particleSystem.transform.position = bottomEdgePosition;

        // Make the noises and change to the angry face
        zapAudioSource.Play();
        spriteRenderer.sprite = angrySprite;
        shocking = true;

        // Get the lifetime of the lightning effect and play it
        float magnitude = (collisionPoint - particleSystem.transform.position).magnitude;
        var main = particleSystem.main;
        main.startLifetime = magnitude * LENGTH_TO_LIFETIME;

        // A second collision within LIGHTNING_ANIMATION_TIME schedules another HideLightning, and
        // the earlier call ends the effect for both.
        particleSystem.Play();

        // Stop doing things after an arbitrary time
        Invoke("HideLightning", LIGHTNING_ANIMATION_TIME);

    }

    /// <summary>
    /// End the electrocution process
    /// </summary>
    private void HideLightning()
    {
        // Just a sanity check, because dealing with
        // currently dark clouds in a scene change when
        // switching from game to main menu is fun
        if (spriteRenderer == null || particleSystem == null)
        {
            return;
        }

        // Cleared before restoring visuals so Update stops re-aiming the stopped emitter.
        shocking = false;
        spriteRenderer.sprite = originalSprite;
        particleSystem.Stop();
        particleSystem.Clear();
    }
}
