/*
 * When the shared banner event fires, resizes this panel to the screen space the banner leaves
 * free. It pins the panel to the edge opposite the banner and sets its height to the screen height
 * minus the banner's.
 */
using UnityEngine;

public class AdjustToBannerScript : MonoBehaviour {
  private RectTransform rectTransform;
  private RectTransform rootRectTransform;

  void Awake () {
    rectTransform = (RectTransform)transform;
    rootRectTransform = (RectTransform)transform.root;
    Singleton<Delegates>.Instance.BannerShownListeners += BannerShown;
  }

  void OnDestroy () {
    if (Singleton<Delegates>.Instance != null 
      && Singleton<Delegates>.Instance.BannerShownListeners != null) {
      Singleton<Delegates>.Instance.BannerShownListeners -= BannerShown;
    }
  }

  private void BannerShown(bool top, Vector2 size) {
    if (top) {
      rectTransform.pivot = new Vector2 (0.5f, 0);
      rectTransform.anchorMin = new Vector2 (0, 0);
      rectTransform.anchorMax = new Vector2 (1, 0);
    } else {
      rectTransform.pivot = new Vector2 (0.5f, 1);
      rectTransform.anchorMin = new Vector2 (0, 1);
      rectTransform.anchorMax = new Vector2 (1, 1);
    }
    // Converts pixels to canvas units: with a root 1920 tall on a 960-pixel screen and a 100-pixel
    // banner, the height becomes (960 - 100) * 2 = 1720.
    float multiplier = (rootRectTransform.sizeDelta.y/Screen.height);
    Vector2 sizeDelta = rectTransform.sizeDelta;
    sizeDelta.y = (Screen.height - size.y) * multiplier;
    rectTransform.sizeDelta = sizeDelta;
  }
}
