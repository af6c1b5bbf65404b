using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Simple script meant to act on only the visuals of the game over panel.
/// </summary>
public class GameOverPanelScript : MonoBehaviour
{
    const float FLASH_TIME = 0.85f;
    const float TOTAL_SCORE_INCREASE_TIME = 0.5f;

    public Text scoreText;          // The GameObject reference to the current score text
    public Text highScoreText;      // The GameObject reference to the high score text
    public Text ratingRequestText;      // The GameObject reference to the rating request text
    public Button ratingRequestButton;      // The GameObject reference to the rating request button

    int minFontSize = 30;           // Based on the settings of shouldFitContent inside the Text object
    int maxFontSize = 50;           // Based on the settings of shouldFitContent inside the Text object
    /// <summary>
    /// Stops a repeated GAME_OVER broadcast from restarting the count-up.
    /// </summary>
    bool shown;                     // Whether the game over panel has already been set up for this showing
    bool loadingScore;              // Used to determine if the score should increment upwards at the beginning
    float currentScore;             // Used to determine the current score
    float scoreIncreaseRate;        // Used to determine how many points should be added to the current score per frame

    bool isHighScore;               // Used to determine if the high score should flash
    bool flashHighScore;            // The flash/no-flash
    bool showRatingRequest;         // Whether to show the rating request
    float startTime = -1;           // Used to calculate the lerp

    Color fullWhite = Color.white;  // The flash/no-flash is actually a color lerp, how fun
    /// <summary>
    /// White at zero alpha, the invisible end of the high-score flash.
    /// </summary>
    Color fullAlpha = new Color(1f, 1f, 1f, 0f);
    Color startColor;
    Color endColor;

    /// <summary>
    /// Use delegates to listen for the panel being shown and new high scores
    /// </summary>
    private void Start()
    {
        // Listen for a delegate callback about showing the panel
        Singleton<Delegates>.Instance.PopUpListeners += OnShow;

        // Listen for a delegate callback on new score and highscore
        Singleton<Delegates>.Instance.NewHighScoreListeners += OnNewHighScore;
    }

    // Grabs the score and increments until we've made it all the way up
    void Update()
    {
        if (loadingScore)
        {
            scoreText.text = Singleton<GameManager>.Instance.ScoreText(currentScore);
            // Exact equality holds because the clamp below sets currentScore to score exactly. The
            // full score is drawn on one frame before stopping.
            if (currentScore == Singleton<GameManager>.Instance.score)
            {
                loadingScore = false;
            }

            currentScore += scoreIncreaseRate;
            if (currentScore > Singleton<GameManager>.Instance.score)
            {
                currentScore = Singleton<GameManager>.Instance.score;
            }
        }

        // If we've achieved a high score, lerp one way, then lerp back to 0, then lerp back to one, etc
        if (flashHighScore)
        {
            // Color.Lerp clamps, so a long frame past FLASH_TIME shows the end colour before the
            // swap.
            float lerpValue = (Time.time - startTime) / FLASH_TIME;
            highScoreText.color = Color.Lerp(startColor, endColor, lerpValue);

            // Switch the color
            if (lerpValue >= 1f)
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

    private void OnDestroy()
    {
        if (Singleton<Delegates>.Instance != null)
        {
            if (Singleton<Delegates>.Instance.PopUpListeners != null)
            {
                Singleton<Delegates>.Instance.PopUpListeners -= OnShow;
            }

            if (Singleton<Delegates>.Instance.NewHighScoreListeners != null)
            {
                Singleton<Delegates>.Instance.NewHighScoreListeners -= OnNewHighScore;
            }
        }
    }

    /// <summary>
    /// A delegate callback just calling a display function in this class
    /// </summary>
    /// <param name="newHighScore"> The new high score, not actually used, but initiated through a bit by bit callback chain</param>
    private void OnNewHighScore(float newHighScore)
    {
        // Decided when the high score arrives but shown only on the next GAME_OVER pop-up. The
        // request is recorded now even if the panel never appears.
        showRatingRequest = !Singleton<GameManager>.Instance.TriedRating() && Singleton<GameManager>.Instance.SufficientGapBetweenRatingRequests();
        if (showRatingRequest)
        {
            Singleton<GameManager>.Instance.SetRateRequested();
        }

        startTime = Time.time;
        // Carried to the next OnShow, so this must fire before the GAME_OVER pop-up for that
        // showing to flash.
        isHighScore = true;
    }

    /// <summary>
    /// A delegate listener for showing the PopUp.
    /// Determines if the gameover panel is the current panel.
    /// Setups/initializes various elements of the score UI for animations and score calculations
    /// based on a small amount of incrementation over time.
    /// Also sets the high score up for animation
    /// </summary>
    /// <param name="popUpType"></param>
    private void OnShow(Delegates.PopUpType popUpType)
    {
        if (popUpType != Delegates.PopUpType.GAME_OVER)
        {
            // Any other pop-up re-arms the panel, so the next GAME_OVER sets it up again.
            shown = false;
            return;
        }

        if (shown)
        {
            return;
        }
        shown = true;

        flashHighScore = isHighScore;
        ratingRequestText.gameObject.SetActive(showRatingRequest);
        ratingRequestButton.gameObject.SetActive(showRatingRequest);
        // Cleared after use so a later game without a high score neither flashes nor asks for a
        // rating.
        isHighScore = false;
        showRatingRequest = false;

        currentScore = 0f;
        loadingScore = true;
        startTime = Time.time;
        startColor = fullWhite;
        endColor = fullAlpha;
        highScoreText.color = startColor;
        highScoreText.text = Singleton<GameManager>.Instance.HighScoreText();

        // Total score loading is intended to take 0.5s seconds. Assuming the default frame rate is being used, then increment by the get score in 0.5 seconds needs to occur
        float numFrames = TOTAL_SCORE_INCREASE_TIME / Time.deltaTime;       // If the game is running at 0.025 seconds/frame, then it'll take 20 frames to get to 0.5 seconds
        scoreIncreaseRate = Singleton<GameManager>.Instance.score / numFrames;  // If the game is running at 0.025 seconds/frame, the score needs to be incremented by score/20 to get to the real score in 0.5s
    }
}
