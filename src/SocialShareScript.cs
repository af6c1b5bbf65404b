using UnityEngine;
using System;

/// <summary>
/// Used to format and launch a native social app with prepopulated text
/// </summary>
public class SocialShareScript : MonoBehaviour
{
    private const string GAME_URL = "https://www.game-studio.example/games/a-broken-heart";

    public enum SocialPlatform
    {
        Twitter = 0,
        Facebook = 1
    }

    public SocialPlatform socialPlatForm;    // Modified in the editor to determine which platform to launch

    /// <summary>
    /// Create the share URL from the current score and the platform selection
    /// </summary>
    public void Share()
    {
        // The score arrives already formatted as display text.
        string score = Singleton<GameManager>.Instance.CurrentScoreText();

        string shareUrl = String.Empty;
        if (socialPlatForm == SocialPlatform.Twitter)
        {
            shareUrl = ConstructTwitterShareUrl(score);
        }
        else if (socialPlatForm == SocialPlatform.Facebook)
        {
            shareUrl = ConstructFacebookShareUrl(score);
        }

        // Launch web browser if the app doesn't exist on the device
        Application.OpenURL(shareUrl);
    }

    /// <summary>
    /// Constructs a Twitter share URL from the score
    /// </summary>
    /// <param name="score"> The passed in score </param>
    /// <returns></returns>
    private string ConstructTwitterShareUrl(string score)
    {
        string teamString = (Singleton<GameManager>.Instance.CurrentTeam() == GameManager.Team.Couples) ? "teamCouples" : "teamSingles";

        string shareUrl = "https://twitter.com/intent/tweet?";
        // Only the text and URL are escaped. The hashtags are appended raw, so they must stay
        // comma-separated with no spaces or URL-reserved characters.
        shareUrl += "text=" + WWW.EscapeURL(Translator.LocalizeKey("scoreIntro") + score + Translator.LocalizeKey("scoreOutro"));
        shareUrl += "&url=" + WWW.EscapeURL(GAME_URL);
        shareUrl += "&hashtags=abrokenheart," + teamString + ",ios,android,games";

        return shareUrl;
    }

    /// <summary>
    /// Constructs a Facebook share URL from the score
    /// </summary>
    /// <param name="score"> The passed in score <param>
    /// <returns></returns>
    private string ConstructFacebookShareUrl(string score)
    {
        string shareUrl = "https://www.facebook.com/dialog/share?";
        shareUrl += "app_id=" + "YOUR_FACEBOOK_APP_ID";    // Hard coded because it's required

        // The share dialog takes the message in quote and the shared link in href.
        shareUrl += "&quote=" + WWW.EscapeURL(Translator.LocalizeKey("scoreIntro") + score + Translator.LocalizeKey("scoreOutro"));
        shareUrl += "&href=" + WWW.EscapeURL(GAME_URL);

        return shareUrl;
    }
}
