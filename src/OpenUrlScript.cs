using UnityEngine;

/// <summary>
/// This is used to launch a web browser
/// </summary>
public class OpenUrlScript : MonoBehaviour
{
    public string url;          // URL to open

    /// <summary>
    /// Points to a native function to open the passed in URL
    /// </summary>
    public void OnClick()
    {
        // The inspector string is opened exactly as entered.
        Application.OpenURL(url);        
    }
}
