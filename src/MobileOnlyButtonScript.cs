using UnityEngine;

/// <summary>
/// An unused script meant for mobile-only buttons
/// </summary>
public class MobileOnlyButtonScript : MonoBehaviour {

    /// <summary>
    /// Empty Start, so the script has no effect when attached.
    /// </summary>
    void Start()
    {
    }
}
