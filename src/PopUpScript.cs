using UnityEngine;

/// <summary>
/// Hides/shows a pop-up screen based on the passed in type
/// </summary>
public class PopUpScript : MonoBehaviour
{
    public Delegates.PopUpType activateType;                    // Which type of pop-up this is

    FadeCanvasGroupScript fadeCanvasGroupScript;                // Crossfade this in and out

    /// <summary>
    /// Sets up a listener to be notified by the Delegates class
    /// </summary>
    private void Awake()
    {
        // Subscribed in Awake so the pop-up hears broadcasts sent from any Start.
        fadeCanvasGroupScript = gameObject.transform.GetOrAddComponent<FadeCanvasGroupScript>();
        Singleton<Delegates>.Instance.PopUpListeners += Display;
    }

    private void OnDestroy()
    {
        if (Singleton<Delegates>.Instance != null && Singleton<Delegates>.Instance.PopUpListeners != null)
        {
            Singleton<Delegates>.Instance.PopUpListeners -= Display;
        }
    }

    /// <summary>
    /// Determines if this type should be shown or hidden
    /// </summary>
    /// <param name="popUpType"> The type of PopUp</param>
    public void Display(Delegates.PopUpType popUpType)
    {
        // Every pop-up receives every broadcast and all non-matching ones hide, so at most one
        // pop-up type is shown.
        fadeCanvasGroupScript.Show(popUpType == activateType);
    }
}
