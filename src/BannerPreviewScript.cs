/*
 * Keeps a UI area the height of the ad banner, anchored full width at the top or bottom, and fills
 * it with a randomly chosen offline ad image and its URL. It subscribes to BannerShownListeners in
 * Awake and unsubscribes in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BannerPreviewScript : MonoBehaviour
{
    public Sprite[] offlineAds;
    public string[] offlineAdUrls;

    private void Awake()
    {
        offlineAdScript = GetComponentInChildren<OfflineAdScript>();
        image = GetComponentInChildren<Image>();
        image.type = Image.Type.Simple;
        image.preserveAspect = true;
        rectTransform = (RectTransform)transform;
        rootRectTransform = (RectTransform)transform.root;

        Singleton<Delegates>.Instance.BannerShownListeners += BannerShown;
    }

    private void OnDestroy()
    {
        if (Singleton<Delegates>.Instance != null && Singleton<Delegates>.Instance.BannerShownListeners != null)
        {
            Singleton<Delegates>.Instance.BannerShownListeners -= BannerShown;
        }
    }

    private void BannerShown(bool top, Vector2 size)
    {
        if (top)
        {
            rectTransform.pivot = new Vector2(0.5f, 1);
            rectTransform.anchorMin = new Vector2(0, 1);
            rectTransform.anchorMax = new Vector2(1, 1);
        }
        else
        {
            rectTransform.pivot = new Vector2(0.5f, 0);
            rectTransform.anchorMin = new Vector2(0, 0);
            rectTransform.anchorMax = new Vector2(1, 0);
        }

        // The banner size arrives in screen pixels, and this ratio converts it to canvas units.
        // Example: a canvas 960 tall on a 1920 px screen gives 0.5, so a 150 px banner becomes 75.
        // The zero size sent for a hidden banner collapses the area.
        float pixelToCanvas = rootRectTransform.sizeDelta.y / Screen.height;

        Vector2 canvasSize = rectTransform.sizeDelta;
        canvasSize.y = (size.y * pixelToCanvas);
        rectTransform.sizeDelta = canvasSize;

        if (offlineAds.Length > 0)
        {
            // The same index picks both the sprite and the URL, so offlineAdUrls needs at least as
            // many entries as offlineAds.
            int index = UnityEngine.Random.Range(0, offlineAds.Length);

            offlineAdScript.url = offlineAdUrls[index];
            image.sprite = offlineAds[index];
        }
    }


    OfflineAdScript offlineAdScript;
    Image image;
    RectTransform rectTransform;
    RectTransform rootRectTransform;
}
