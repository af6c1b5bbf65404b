using UnityEngine;

/// <summary>
/// Scales the height by the ratio of canvas height to screen height
/// </summary>
public class KeepHeightInPixelsScript : MonoBehaviour
{
    void Start()
    {
        // The root must be the canvas RectTransform, or the cast throws.
        RectTransform canvasTransform = (RectTransform)transform.root;
        Vector2 canvasDimension = canvasTransform.sizeDelta;
        RectTransform rectTransform = (RectTransform)transform;

        // Canvas units per screen pixel, which makes the stored height a pixel height. A 1920-unit
        // canvas on a 960-pixel screen gives a ratio of 2, so 100 becomes 200 units.
        float ratio = canvasDimension.y / Screen.height;

        Vector2 v = rectTransform.sizeDelta;
        v.y *= ratio;
        rectTransform.sizeDelta = v;
    }
}
