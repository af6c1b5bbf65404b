/*
 * Rescales this element once at start so that, on each axis chosen by the flags, it keeps the same
 * share of the root canvas as it has of the scaler's reference resolution.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is actually just for the tutorial panel to scale based on screen dimensions
/// </summary>
public class PreserveScreenRatioScript : MonoBehaviour
{
    public bool preserveWidth = true;
    public bool preserveHeight = true;

	void Start()
    {
        RectTransform rectTransform = (RectTransform)transform;
        RectTransform rootTransform = (RectTransform)transform.root;
        CanvasScaler rootCanvasScaler = rootTransform.GetComponent<CanvasScaler>();
        Vector2 rootDimensions = rootTransform.sizeDelta;
        Vector2 referenceResolution = rootCanvasScaler.referenceResolution;
        Vector2 sizeDelta = rectTransform.sizeDelta;
        
        if (preserveWidth)
        {
            // For example, a width of 540 against a 1080 reference on a root 1200 wide becomes
            // 600.
            sizeDelta.x = (sizeDelta.x / referenceResolution.x) * rootDimensions.x;
        }

        if (preserveHeight)
        {
            sizeDelta.y = (sizeDelta.y / referenceResolution.y) * rootDimensions.y;
        }

        rectTransform.sizeDelta = sizeDelta;
    }
}
