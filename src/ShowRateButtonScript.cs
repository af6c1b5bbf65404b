using UnityEngine;

/// <summary>
/// If the settings indicate, show the rating button
/// </summary>
public class ShowRateButtonScript : MonoBehaviour
{
    private const int MIN_LAUNCH_COUNT = 15;

    void Start()
    {
        bool showRate = false;

        // Never ask twice or earlier than MIN_LAUNCH_COUNT
        showRate = !Singleton<GameManager>.Instance.TriedRating() && Singleton<GameManager>.Instance.LaunchCount() >= MIN_LAUNCH_COUNT;

        // Evaluated once at Start. The button hides itself until the object starts again.
        gameObject.SetActive(showRate);
    }
}
