using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Used to call the PopUpListeners method in the Delegates class with a passed in type
/// </summary>
public class ShowPopUpScript : MonoBehaviour
{
    public Delegates.PopUpType popUpType;   // Which popUpType to activate through a button click

    /// <summary>
    /// Called by a unity button click event
    /// </summary>
    public void ShowPopUp()
    {
        // Invokes the delegate directly, so this throws if nothing has subscribed.
        Singleton<Delegates>.Instance.PopUpListeners(popUpType);
    }
}
