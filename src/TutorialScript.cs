/*
 * Drives the tutorial stages while GameManager is in tutorial mode. Once either player has ever
 * pressed jump, it tells Delegates listeners to force cloud obstacles. Once both players have
 * pressed jump, it shows the start prompt and makes its text pulse between transparent and white
 * every FLASH_TIME seconds. On start it sizes the two side panels from the parent's width and
 * subscribes Reset to restart events, which return the flow to its first stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialScript : MonoBehaviour
{
    private const float PADDING = 4.0f;
    private const float BORDER_WIDTH = 1.0f;
    private const float FLASH_TIME = 1.0f;

    private Color fullWhite = Color.white;
    private Color fullAlpha = new Color(1.0f, 1.0f, 1.0f, 0.0f);

    public RectTransform leftPanel;
    public RectTransform rightPanel;

    public PlayerController leftPlayerController;
    public PlayerController rightPlayerController;

    public FadeCanvasGroupScript startFadeCanvasGroupScript;
    public Text pressStartText;

    private bool showStart;
    private bool cloudsShowing;
    /// <summary>
    /// A value of -1 means no flash cycle has started yet.
    /// </summary>
    private float startTime = -1.0f;
    private Color startColor;
    private Color endColor;

    // Use this for initialization
    void Start()
    {
        showStart = false;
        AlignPanelsToCenter();
        startFadeCanvasGroupScript.Show(showStart);
        startColor = fullAlpha;
        endColor = fullWhite;
        Singleton<Delegates>.Instance.RestartListeners += Reset;
    }

    private void OnDestroy()
    {
        // Unsubscribing is skipped when the Delegates instance is null or has no restart
        // listeners.
        if (Singleton<Delegates>.Instance != null && Singleton<Delegates>.Instance.RestartListeners != null)
        {
            Singleton<Delegates>.Instance.RestartListeners -= Reset;
        }
    }

    private void Reset()
    {
        showStart = false;
        cloudsShowing = false;
        startFadeCanvasGroupScript.Show(showStart);
        startTime = -1.0f;
        startColor = fullAlpha;
        endColor = fullWhite;
    }

    // Update is called once per frame
    private void Update()
    {
        if (Singleton<GameManager>.Instance.tutorialMode)
        {
            if (!cloudsShowing)
            {
                bool jump = leftPlayerController.jumpHasEverBeenPressed || rightPlayerController.jumpHasEverBeenPressed;
                if (jump)
                {
                    Singleton<Delegates>.Instance.OverrideObstacleTypeListeners(ObstacleGeneratorScript.ObstacleType.Cloud);
                    cloudsShowing = true;
                }
            }
            else
            {
                if (!showStart)
                {
                    showStart = leftPlayerController.jumpHasEverBeenPressed && rightPlayerController.jumpHasEverBeenPressed;
                    // Until both players have pressed jump, this runs every frame and keeps
                    // resetting startTime, so the first flash begins on the frame showStart
                    // becomes true.
                    startFadeCanvasGroupScript.Show(showStart);
                    startTime = Time.time;
                }
                else
                {
                    // Color.Lerp clamps the fraction to the 0 to 1 range, so 0.5 seconds into a
                    // cycle gives a text colour halfway between the two ends.
                    float lerpTime = (Time.time - startTime) / FLASH_TIME;
                    pressStartText.color = Color.Lerp(startColor, endColor, lerpTime);
                    // When a cycle completes, the endpoints swap and the timer restarts, so the
                    // text alternately fades in and fades out.
                    if (lerpTime >= 1.0f)
                    {
                        if (startColor == fullAlpha)
                        {
                            startColor = fullWhite;
                            endColor = fullAlpha;
                        }
                        else
                        {
                            startColor = fullAlpha;
                            endColor = fullWhite;
                        }
                        startTime = Time.time;
                    }
                }
            }
        }
    }

    private void AlignPanelsToCenter()
    {
        float parentWidth = ((RectTransform)transform.parent).rect.width;
        // For example, a parent 400 units wide gives each panel a width of 200 - 4 + 1 = 197.
        float adjustedDeltaWidth = (parentWidth / 2) - PADDING + BORDER_WIDTH;
        leftPanel.sizeDelta = new Vector2(adjustedDeltaWidth, leftPanel.sizeDelta.y);
        rightPanel.sizeDelta = new Vector2(adjustedDeltaWidth, rightPanel.sizeDelta.y);
    }
}
