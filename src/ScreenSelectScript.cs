using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Simple script to set up listeners to fade out and fade in canvas groups
/// </summary>
public class ScreenSelectScript : MonoBehaviour
{
    public Delegates.ScreenType activateType;       // Which type of screen group this is

    FadeCanvasGroupScript fadeCanvasGroupScript;    // The class we're going to actually show/hide through

    /// <summary>
    /// Use delegates to communicate from one class to another
    /// </summary>
	void Start()
    {
        // Subscribed in Start, unlike PopUpScript, so a screen broadcast sent before this Start
        // runs is missed.
        fadeCanvasGroupScript = gameObject.transform.GetOrAddComponent<FadeCanvasGroupScript>();
        Singleton<Delegates>.Instance.ScreenSelectListeners += Display;
    }

    private void OnDestroy()
    {
        if (Singleton<Delegates>.Instance != null && Singleton<Delegates>.Instance.ScreenSelectListeners != null)
        {
            Singleton<Delegates>.Instance.ScreenSelectListeners -= Display;
        }
    }

    /// <summary>
    /// Determines whether or not to show this group based on the type
    /// </summary>
    /// <param name="screenType"></param>
    public void Display(Delegates.ScreenType screenType)
    {
        // Every group receives every broadcast and non-matching ones hide, leaving one screen type
        // visible.
        fadeCanvasGroupScript.Show(screenType == activateType);
    }
}
