using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;

/// <summary>
/// Simple script to manage the game's settings slider. Used to
/// save the value of minutes between interstitial ads
/// in Game Manager
/// </summary>
public class AdTimerSliderScript : MonoBehaviour
{
    public Text valueText;                          // Shows the current value
    private const int MINUTES_TO_SECONDS = 60;      // Simple conversion
    /// <summary>
    /// Above this many minutes the slider snaps back unless ads are removed. MAX_MINUTES + 1 (16)
    /// is the position meaning ads off, so the slider range must reach it.
    /// </summary>
    private const int MAX_MINUTES_WITHOUT_ADS_DISABLED = 10;  // The maximum minutes the slider can be set to without disabling ads
    private const int MAX_MINUTES = 15;

    Slider slider;                                  // The slider
    int initialValue;                               // The loaded in value to determine if it gets changed and needs to be saved

    /// <summary>
    /// Grab the slider and set the listener for value changes
    /// </summary>
    void Start()
    {
        slider = GetComponent<Slider>();
        // The passed value is ignored and slider.value is read instead. The clamp inside
        // SliderValueChanged sets slider.value, which fires this listener once more with the
        // clamped value.
        slider.onValueChanged.AddListener((float a) => { SliderValueChanged(); });

        // Listen for whether or not ads removal has been unlocked (via IAP or Mail-in Tokens) so the slider has unlimited range
        Singleton<Delegates>.Instance.AdsDisabledListeners += LoadSliderValue;

        LoadSliderValue();
    }

    private void OnDestroy()
    {
        if (Singleton<Delegates>.Instance != null && Singleton<Delegates>.Instance.AdsDisabledListeners != null)
        {
            Singleton<Delegates>.Instance.AdsDisabledListeners -= LoadSliderValue;
        }
    }

    /// <summary>
    /// Called when the config panel that houses the slider is shown. Grabs the value
    /// of the minutes between interstitial from the game manager and sets the value
    /// of the slider.
    /// Also sets the initial value for checking against a new value later.
    /// </summary>
    public void LoadSliderValue()
    {
        int secondsBetweenInterstitials = Singleton<GameManager>.Instance.SecondsBetweenInterstitials();
        // Integer division drops seconds: 90 s shows as 1 minute.
        int minutes = secondsBetweenInterstitials / MINUTES_TO_SECONDS;

        // If set to -1, the ads have been disabled
        if (secondsBetweenInterstitials < 0)
        {
            // Any negative stored value maps to 16, the ads-off position.
            minutes = MAX_MINUTES + 1; // Ads disabled
        }

        initialValue = minutes;

        // The loaded value is kept in initialValue before the clamp runs. If ads are not removed
        // and the stored value is above 10, the slider shows 10 and a later Save stores 600
        // seconds.
        slider.value = initialValue;
        // Called explicitly because assigning an unchanged value does not raise onValueChanged,
        // and the text must still be filled.
        SliderValueChanged();
    }

    /// <summary>
    /// Called every time the slider value changes. Changes
    /// the value text accordingly and sets the advertising rate
    /// in the game manager
    /// </summary>
    public void SliderValueChanged()
    {
        // Truncated, so the slider is expected to move in whole minutes.
        int value = (int)slider.value;

        bool adsDisabled = Singleton<GameManager>.Instance.AdsDisabled();
        if (value > MAX_MINUTES_WITHOUT_ADS_DISABLED && !adsDisabled)
        {
            slider.value = MAX_MINUTES_WITHOUT_ADS_DISABLED;
            value = MAX_MINUTES_WITHOUT_ADS_DISABLED;
        }

        string rateText;

        // Disable ads
        if (value == MAX_MINUTES + 1)
        {
            rateText = Translator.LocalizeKey("adsDisabled");
        }
        // Just show an ad every game
        else if (value == 0)
        {
            rateText = Translator.LocalizeKey("adEveryGame");
        }
        else
        {
            // Roughly every xx minutes
            rateText = Translator.LocalizeKey("roughlyEvery") + " " + value + " ";

            // Singular if the value is 1
            if (value == 1)
            {
                rateText += Translator.LocalizeKey("minuteSingular");
            }
            else
            {
                rateText += Translator.LocalizeKey("minutePlural");
            }

            // new Line
            rateText += "\n";

            // The "max without ads removed" note appears only at exactly 10 minutes with ads still
            // on.
            if (value == MAX_MINUTES_WITHOUT_ADS_DISABLED && !adsDisabled)
            {
                // (are max without removed ads)
                rateText += Translator.LocalizeKey("maxWithoutAdsRemoved");
            }
            else
            {
                // (only after game)
                rateText += Translator.LocalizeKey("onlyAfterGame");
            }
        }

        valueText.text = rateText;
    }

    /// <summary>
    /// Stores the latest slider value in the GameManager
    /// if it has changed.
    /// </summary>
    public void Save()
    {
        int value = (int)slider.value;
        // If there are no changes, get out of here
        if (value == initialValue)
        {
            return;
        }

        // 5 minutes becomes 300 s, and 0 stays 0, meaning an ad every game.
        int timeBetweenInterstitials = value * MINUTES_TO_SECONDS;

        // Disable ads
        if (value == MAX_MINUTES + 1)
        {
            timeBetweenInterstitials = -1;
        }

        Singleton<GameManager>.Instance.SetSecondsBetweenInterstitials(timeBetweenInterstitials);

        string eventName = "setMinutesBetweenInterstitials";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("minutesBetweenInterstitials", value);
        // Analytics records the slider minutes, so ads off is logged as 16, not -1.
        Analytics.CustomEvent(eventName, parameters);
    }
}
