using System;
using UnityEngine;

/// <summary>
/// Burns one heart piece. The fire runs in the piece's local space from a start point to an end
/// point over BURN_TIME, counted from the start time FireAnimationScriptManager hands out, so
/// pieces given the same time burn in step. The flame sits at the fire front while it burns.
/// </summary>
public class FireAnimationScript : MonoBehaviour
{
    private const float BURN_TIME = 1f;     // Seconds for the fire to reach its end point

    public SpriteRenderer flame;            // Shown at the fire front, a child of this piece

    private Color burntColor = new Color(0.3f, 0.3f, 0.3f, 1f);
    private Vector2 localStart;
    private Vector2 localEnd;
    private float startTime;

    public bool onFire { get; private set; }
    public bool burnt { get; private set; }

    /// <summary>
    /// Not on fire, not burnt, flame hidden.
    /// </summary>
    public void Reset()
    {
        onFire = false;
        burnt = false;
        flame.enabled = false;
        GetComponent<SpriteRenderer>().color = Color.white;
    }

    /// <summary>
    /// Lights the piece from localStart to localEnd. firstFire starts a fresh fire and clears
    /// burnt; any other call, such as a fire spreading to the halves (secondFire), takes over the
    /// fire already under way on its new path and leaves burnt as it is.
    /// </summary>
    public void StartFire(Vector2 localStart, Vector2 localEnd, float originalStartTime, bool firstFire = false, bool secondFire = false)
    {
        if (firstFire)
        {
            burnt = false;
            GetComponent<SpriteRenderer>().color = Color.white;
        }
        this.localStart = localStart;
        this.localEnd = localEnd;
        startTime = originalStartTime;
        onFire = true;
        MoveFlame();
    }

    private void Update()
    {
        if (onFire)
        {
            MoveFlame();
        }
    }

    // Places the flame at the fire front; once the front reaches the end, the piece is burnt.
    private void MoveFlame()
    {
        float progress = Math.Min((Time.time - startTime) / BURN_TIME, 1f);
        Vector3 position = flame.transform.localPosition;
        position.x = Mathf.Lerp(localStart.x, localEnd.x, progress);
        position.y = Mathf.Lerp(localStart.y, localEnd.y, progress);
        flame.transform.localPosition = position;
        flame.enabled = progress < 1f;

        if (progress >= 1f)
        {
            onFire = false;
            burnt = true;
            GetComponent<SpriteRenderer>().color = burntColor;
        }
    }
}
