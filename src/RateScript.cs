/*
 * Records that a rating was tried, then opens the app's store page.
 */
using UnityEngine;

public class RateScript : MonoBehaviour
{
    public void RequestRating()
    {
        Singleton<GameManager>.Instance.SetTriedRating();

        Application.OpenURL("market://details?id=com.example.abrokenheart/"); // Android
    }
}
