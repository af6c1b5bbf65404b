/*
 * Central event hub. Each public delegate field is a multicast listener list that other components
 * add handlers to and remove them from, and that publishers invoke directly.
 */
using UnityEngine;

public class Delegates : Singleton<Delegates>
{
    [SerializeField]
    public enum ScreenType
    {
        HOME,
        GAME,
        /// <summary>
        /// SIZE is a count, not a screen. Ads treats every value other than GAME as a menu.
        /// </summary>
        SIZE
    }
    public delegate void ScreenSelect(ScreenType screenType);
    public ScreenSelect ScreenSelectListeners;

    [SerializeField]
    public enum PopUpType
    {
        NONE,
        TUTORIAL,
        GAME_OVER,
        SHARE,
        SETTINGS,
        ACHIEVEMENTS,
        /// <summary>
        /// SIZE is a count. Of these values, only GAME_OVER can lead to an interstitial in Ads.
        /// </summary>
        SIZE
    }
    public delegate void PopUp(PopUpType popUpType);
    public PopUp PopUpListeners;

    /// <summary>
    /// A parameterless signature shared by the restart, purchase-loaded, ads-disabled and
    /// interval-changed lists.
    /// </summary>
    public delegate void Generic();
    public Generic RestartListeners;

    public delegate void BannerShown(bool top, Vector2 size); // size in pixels!
    public BannerShown BannerShownListeners;

    public delegate void FloatDelegate(float floatValue);
    public FloatDelegate NewScoreListeners;
    public FloatDelegate NewHighScoreListeners;

    public Generic IAPLoadedListeners;
    public Generic AdsDisabledListeners;
    public Generic SecondsBetweenInterstitialsChangedListeners;
    public FloatDelegate SfxVolumeMultiplierChangedListeners;

    public delegate void OverrideObstacleType(ObstacleGeneratorScript.ObstacleType obstacleType);
    public OverrideObstacleType OverrideObstacleTypeListeners;
}
