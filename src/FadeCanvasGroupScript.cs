using System;
using UnityEngine;

/// <summary>
/// Fades its object's CanvasGroup in (alpha 1, interactable, blocking raycasts) or out (alpha 0,
/// neither). The fade runs in unscaled time, so pop-ups still work while the game is paused.
/// </summary>
public class FadeCanvasGroupScript : MonoBehaviour
{
    private const float FADE_TIME = 0.25f;     // Seconds for a full fade

    public Action<bool> FadeCompleteListeners;  // Told whether the group ended shown or hidden

    private CanvasGroup canvasGroup;
    private bool shown;                         // The state shown, or being faded to
    private bool fading;

    /// <summary>
    /// Set up on first use rather than in Start, so Show works before this script has started. The
    /// starting state is the one the CanvasGroup's alpha shows.
    /// </summary>
    private void SetUp()
    {
        if (canvasGroup == null)
        {
            canvasGroup = transform.GetOrAddComponent<CanvasGroup>();
            shown = canvasGroup.alpha > 0f;
        }
    }

    /// <summary>
    /// Fades in or out; showing the state it is in or already fading to does nothing.
    /// </summary>
    public void Show(bool show)
    {
        SetUp();
        if (show == shown)
        {
            return;
        }
        shown = show;
        fading = true;
        // Clicks follow the target state at once; only the alpha takes time.
        canvasGroup.interactable = show;
        canvasGroup.blocksRaycasts = show;
    }

    private void Update()
    {
        if (!fading)
        {
            return;
        }

        float step = Time.unscaledDeltaTime / FADE_TIME;
        float alpha = shown ? Math.Min(canvasGroup.alpha + step, 1f) : Math.Max(canvasGroup.alpha - step, 0f);
        canvasGroup.alpha = alpha;

        if (alpha == (shown ? 1f : 0f))
        {
            fading = false;
            if (FadeCompleteListeners != null)
            {
                FadeCompleteListeners(shown);
            }
        }
    }
}
