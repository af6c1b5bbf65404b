/*
 * Handles a cloud obstacle: when the player first touches it, it plays a puff sound and a particle
 * burst, then fades its sprite to transparent over 0.2 s in Update. The fadingOut flag links the
 * two methods: the collision handler sets it and Update clears it once the fade ends. That flag,
 * together with a zero-alpha check, stops further collisions from starting the effect again.
 */
using UnityEngine;

public class CloudObstacleScript : ObstacleScript
{
    private const float SPRITE_FADE_OUT_TIME = 0.2f;

    public AudioSource puffAudioSource;
    public SpriteRenderer spriteRenderer;
    public new ParticleSystem particleSystem;
    private bool fadingOut;
    private float startTime;
    private Color startColor = Color.white;
    private Color endColor = new Color(1f, 1f, 1f, 0f);

    private void Awake()
    {
        spriteRenderer.flipX = Random.Range(0, 2) > 0;

        puffAudioSource.volume *= AudioManager.Instance.sfxVolumeMultiplier;

        // The particles are stopped and cleared so nothing shows until PlayerCollided plays them.
        particleSystem.Stop();
        particleSystem.Clear();
    }

    public override void PlayerCollided(Vector2 aCollisionPoint, float playerLeftEdge, float playerRightEdge)
    {
        if (fadingOut || spriteRenderer.color.a <= 0f)
        {
            return;
        }

        startTime = Time.time;

        puffAudioSource.Play();

        particleSystem.Play();

        fadingOut = true;
    }

    override protected void Update()
    {
        base.Update();

        if (!fadingOut)
        {
            return;
        }

        // For example, 0.1 s after the hit lerpAmount is 0.5 and alpha is 0.5; Color.Lerp clamps
        // anything past 1.
        float lerpAmount = (Time.time - startTime) / SPRITE_FADE_OUT_TIME;

        spriteRenderer.color = Color.Lerp(startColor, endColor, lerpAmount);

        if (lerpAmount >= 1f)
        {
            fadingOut = false;
        }
    }
}
