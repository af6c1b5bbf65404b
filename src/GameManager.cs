/*
 * Runs rounds of a two-player game and stores its settings. While a round is live, each frame adds
 * score only when both players touch the center. That score is scaled by a multiplier that climbs
 * from 0.01 to 1 over the first 12 seconds. Player contact callbacks adjust counters that drive
 * the heart visuals and sounds, and a deadly obstacle ends the round, broadcasts the score and
 * persists a record. StartGame, EndTutorial, Restart and ReturnToMenu move between menu, tutorial
 * and play and notify listeners through Delegates. The rest reads and writes EncryptedPlayerPrefs
 * values, each getter falling back to a default when its key is absent.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.Analytics;

/*
 *
 * The 'brains' of the game! 
 * Keeps track of player score, high score, game speed
 *
 */


public class GameManager : Singleton<GameManager>
{

	public RectTransform textTransform;
	public Text scoreText;
	public Text highScoreText;
	public GameObject wholeHeartAnimator;
	public GameObject leftPlayerAnimator;
	public GameObject rightPlayerAnimator;
	public AudioSource heartBreakAudioSource;
	public AudioSource heartHealAudioSource;

	/// <summary>
	/// Size is the last member, so its value 2 equals the count of real teams.
	/// </summary>
	public enum Team
	{
		Singles,
		Couples,
		Size
	}

	/// <summary>
	/// Returned by SecondsBetweenInterstitials until a value has been stored.
	/// </summary>
	private const int DEFAULT_SECONDS_BETWEEN_INTERSTITIALS = 300;
	private const string LAUNCH_COUNT_KEY = "LaunchCount";
	private const string ADS_DISABLED_KEY = "AdsDisabled";
	private const string SECONDS_BETWEEN_INTERSTITIALS_KEY = "SECONDS_BETWEEN_INTERSTITIALS";
	private const string HIGH_SCORE_KEY = "HighScore";
	private const string TUTORIAL_SHOWN_KEY = "TutorialShown";
	private const string LEADERBOARD_TIME_SPAN_KEY = "LeaderboardTimeSpan";
	private const string TRIED_RATING_KEY = "TriedRating";
	private const string LAUNCHES_BETWEEN_RATINGS_REQUESTS_KEY = "LaunchesBetweenRatingsRequests";
	private const string LAST_RATING_REQUEST_LAUNCH_KEY = "LastRatingRequestLaunch";
	private const string SFX_VOLUME_MULTIPLIER_KEY = "SFXVolumeMultiplier";
	private const string TEAM_KEY = "Team";

	/// <summary>
	/// Both touch counters are compared against this to decide whether every player is in place.
	/// </summary>
	public static int PLAYER_COUNT {
		get { 
			return 2;
		}
	}

	// the width of each player
	public static float PLAYER_WIDTH {
		get { 
			return 2.0f;
		}
	}

	public static bool RUN_TEST {
		get { 
			return false;
		}
	}

	public static bool HUMAN_TEST {
		get { 
			return true;
		}
	}

	public const float scrollDirection = 1f; // direction of scrolling scenery

	/// <summary>
	/// Grows only while a non-tutorial round is running; Restart sets it back to zero.
	/// </summary>
	private float timeSinceStart = 0f;

	// how far the game has progressed towards its top speed
	public float fractionOfMaxSpeed {
		get { 
			// Example: 6 seconds into a round gives 6 / 12 = 0.5; from 12 seconds on it stays
			// clamped at 1.
			return Math.Min(timeSinceStart / speedUpTime, 1.0f);
		}
	}

	private const float minScoreMultiplier = 0.01f;
	private const float maxScoreMultiplier = 1f;
	/// <summary>
	/// Restart does not reset this; Update recomputes it from timeSinceStart on the next live
	/// frame.
	/// </summary>
	private float scoreMultiplier = minScoreMultiplier;

	private float speedUpTime = 12f;

	private string[] superscriptNumbers = {"⁰", "¹", "²", "³", "⁴", "⁵", "⁶", "⁷", "⁸", "⁹"};
	private bool paused = false;
	/// <summary>
	/// Raised and lowered by the player callbacks and never cleared by Restart, so they follow
	/// actual contact across rounds.
	/// </summary>
	private int playersTouchingCenter = 0;
	private int playersTouchingBumper = 0;

	/// <summary>
	/// Set on the first deadly hit and never cleared here. From then on the high-score line shows
	/// the record instead of the return-to-center prompt.
	/// </summary>
	private bool playerHasDied = false;
	[NonSerialized, HideInInspector]
	public bool playerDied = false;

	private bool inMenu = true;

	public bool tutorialMode {
		get; 
		private set;
	}

	// is both player in the center?
	public bool bothPlayersInCenter
	{
		get
		{
			return playersTouchingCenter == PLAYER_COUNT;
		}
	}
	public bool bothPlayersOnTheEdge
	{
		get
		{
			return playersTouchingBumper == PLAYER_COUNT;
		}
	}

	// is the game over?
	public bool gameover {
		get; 
		private set;
	}

	// in-game time
	public float score{
		get;
		private set;
	}

	// record time
	public float highScore{
		get;
		private set;
	}

	private void Awake() {
		Application.targetFrameRate = 60;
		// Together with OnApplicationPause, a cold start and every resume from the background each
		// count as a launch.
		IncrementLaunchCount();
	}

	private void OnApplicationPause(bool applicationPaused) {
		if (!applicationPaused) {
			IncrementLaunchCount();
		}
	}

	private void Start ()
	{
		StartCoroutine(LoadPurchasing());
		// Starting in the game-over state keeps Update from scoring in the menu until StartGame
		// calls Restart.
		gameover = true;
		UpdateTextPosition();
		LoadHighScore();
	}

	private IEnumerator LoadPurchasing() {
		// After a 0.25 second wait, the purchaser is attached and stored on the wrapper before
		// InitializePurchasing runs.
		yield return new WaitForSeconds(0.25f);
		Purchaser purchaserComp = PurchaserWrapper.Instance.gameObject.AddComponent<Purchaser> ();
		PurchaserWrapper.Instance.purchaser = purchaserComp;
		PurchaserWrapper.Instance.purchaser.InitializePurchasing ();
	}
		

	private void Update() {
		// Back or Escape quits from the menu, and during play or tutorial it returns to the menu.
		if (Input.GetKeyDown(KeyCode.Escape)) { // Back-press
			if (inMenu) {
				Application.Quit ();
			} else {
				GameManager.Instance.ReturnToMenu ();
			}
		}

		// The tutorial and a finished round both skip timing, so neither advances the speed ramp.
		if (tutorialMode) {
			return;
		}

		// game over - no need to continue
		if (gameover) 
			return;

		// every frame, update the amount of time the game's been on for:
		timeSinceStart += Time.deltaTime; 

		// Example: at 3 seconds the fraction is 0.25, giving 0.01 + 0.99 × 0.25 = 0.2575.
		scoreMultiplier = Mathf.Lerp(minScoreMultiplier, maxScoreMultiplier, fractionOfMaxSpeed); // slow at the beginning, faster at the end

		// if the players are together, then increment score
		if (bothPlayersInCenter) { 
			// At top speed one second together adds 1.0; at the very start it adds 0.01.
			score += Time.deltaTime * scoreMultiplier; // Score goes from .01f to 1f the longer you go
			UpdateScoreText ();
			// The record in memory follows the score live for display; it is written to storage
			// only when the round ends.
			if (score > highScore) {
				highScore = score;
				UpdateHighScoreText ();
			}
		}
	}

	/*
	 * this method freezes and unfreezes the game 
	 */
	public void Pause()
	{
		// A time scale of zero makes Time.deltaTime zero, so Update adds no time or score while
		// paused.
		paused = !paused;
		if (paused)
			Time.timeScale = 0.0f;
		else
			Time.timeScale = 1.0f;
	}

	// used to start the game
	public void StartGame(bool forceTutorial) {
		inMenu = false;

		// The tutorial is shown when it was never completed or when the caller forces it.
		tutorialMode = !TutorialSeen () || forceTutorial;

		Delegates.Instance.ScreenSelectListeners (Delegates.ScreenType.GAME);
		// tutorialMode is already set here, so Restart's text updates blank the score lines during
		// the tutorial.
		Restart();
		if (tutorialMode) {
			ClearTexts ();
			Delegates.Instance.PopUpListeners (Delegates.PopUpType.TUTORIAL);
		} else {
			Delegates.Instance.PopUpListeners (Delegates.PopUpType.NONE);
		}
	}

	public void EndTutorial() {
		Delegates.Instance.PopUpListeners (Delegates.PopUpType.NONE);
		// tutorialMode is cleared before Restart so the score texts reappear for the real round.
		SetTutorialSeen ();
		tutorialMode = false;
		Restart ();
	}

	// reset the game!
	public void Restart()
	{
		score = 0.0f;
		gameover = false;
		timeSinceStart = 0.00f;
		UpdateScoreText ();
		UpdateHighScoreText ();
		Delegates.Instance.RestartListeners ();
		UpdateWholeHeart ();
	}

	// return the game to menu state
	public void ReturnToMenu() {
		// A pause under way ends here, so the next game is not frozen.
		if (paused) {
			Pause ();
		}
		// Restart clears gameover, so it is set again afterwards to keep Update idle in the menu.
		Restart ();
		inMenu = true;
		gameover = true;
		Delegates.Instance.ScreenSelectListeners (Delegates.ScreenType.HOME);
		Delegates.Instance.PopUpListeners (Delegates.PopUpType.NONE);
	}

	// record when players hit positions
	public void PlayerHitCenter()
	{
		playersTouchingCenter++;
		// The heal sound plays only on the step up to both players in the center during a live
		// round.
		if (playersTouchingCenter == PLAYER_COUNT && !gameover) {
			heartHealAudioSource.Play ();
		}
		UpdateWholeHeart ();
	}
	public void PlayerLeftCenter()
	{
		playersTouchingCenter--;
		// The break sound plays when the count drops from two to one during a live round.
		if (playersTouchingCenter == 1 && !gameover) {
			heartBreakAudioSource.Play ();
		}
		UpdateWholeHeart ();
	}

	public void PlayerHitBumper()
	{
		playersTouchingBumper++;
	}

	public void PlayerLeftBumper()
	{
		playersTouchingBumper--;
	}

	public void PlayerHitObstacle(GameObject player, GameObject obstacle, bool deadly) {
		FireAnimationScriptManager.Instance.StartFire (player, obstacle, deadly);
		// The fire effect runs for every hit, but only the first deadly hit of a live round ends
		// it.
		if(deadly && !gameover) {
			// ends the game
			playerHasDied = true;
			gameover = true;
			playerDied = true;
			Delegates.Instance.NewScoreListeners (score);
			// SaveHighScore compares against the stored record, not the live highScore, so it can
			// still detect and announce a new best.
			SaveHighScore (score);
			UpdateHighScoreText ();
			Delegates.Instance.PopUpListeners (Delegates.PopUpType.GAME_OVER);
			Achievements.CheckForAchievement (score);
		}
	}

	void UpdateWholeHeart() {
		// The joined heart shows only while both players are centered in a live round; otherwise
		// the two separate player animators show.
		bool wholeHeartEnabled = bothPlayersInCenter && !gameover;
		wholeHeartAnimator.SetActive (wholeHeartEnabled);
		leftPlayerAnimator.SetActive (!wholeHeartEnabled);
		rightPlayerAnimator.SetActive (!wholeHeartEnabled);
		FireAnimationScriptManager.Instance.WholeHeartVisible (wholeHeartEnabled, bothPlayersInCenter);
	}

	public void AdjustToScreenResolution(float ratio) {
		// The scale is multiplied, so repeated calls compound, e.g. two calls with 0.5 leave a
		// quarter of the size.
		wholeHeartAnimator.transform.localScale *= ratio;
	}

	private void UpdateTextPosition () {
		// Anchors stretch the text across the bottom edge with a bottom-center pivot, then the
		// offset is moved to y = 0.
		this.textTransform.anchorMin = new Vector2 (0f, 0f);
		this.textTransform.anchorMax = new Vector2 (1f, 0f);
		this.textTransform.pivot = new Vector2 (0.5f, 0f);
		Vector2 newPosition = this.textTransform.anchoredPosition;
		newPosition.y = 0;
		this.textTransform.anchoredPosition = newPosition;
	}

	// manage the display of the player's scores
	private void ClearTexts() {
		scoreText.text = string.Empty;
		highScoreText.text = string.Empty;
	}

	private void UpdateScoreText() {
		if (tutorialMode) {
			scoreText.text = string.Empty;
			return;
		}
		scoreText.text = ScoreText (score);
	}

	private void UpdateHighScoreText() {
		if (tutorialMode) {
			highScoreText.text = string.Empty;
			return;
		}
		// Until a deadly hit has happened, or while the record is zero, the line prompts the
		// players to return to the center.
		if (playerHasDied && highScore > 0f) {
			highScoreText.text = HighScoreText ();
		} else {
			highScoreText.text = ReturnToCenterText ();
		}
	}

	public string CurrentScoreText() {
		return ScoreText (score);
	}

	public string ScoreText(float aScore) {
		// Example: 12.37 gives mainPart 12 and FloorToInt(123.7) - 120 = 3, shown as "12", the
		// localized separator, then "3"; digits are truncated, not rounded.
		int mainPart = Mathf.FloorToInt (aScore);
		int decimalPart = Mathf.FloorToInt (aScore * 10) - (mainPart * 10);
		return mainPart.ToString () + Translator.LocalizeKey ("decimalSeparator") + decimalPart.ToString ();
	}

	public string HighScoreText() {
		return Translator.LocalizeKey ("highScore") + " " + ScoreText (highScore);
	}

	public string ReturnToCenterText() {
		return Translator.LocalizeKey ("returnToCenter");
	}

	public void SetPurchased(string id) {
		// The product id is not checked; every reported purchase disables ads.
		SetAdsDisabled ();
	}

	public bool AdsDisabled() {
		if (EncryptedPlayerPrefs.HasKey (ADS_DISABLED_KEY)) {
			return EncryptedPlayerPrefs.GetInt (ADS_DISABLED_KEY) > 0;
		}
		return false;
	}

	public void SetAdsDisabled() {
		// The interval is stored as -1 alongside the flag, and both changes are saved before
		// listeners are notified.
		EncryptedPlayerPrefs.SetInt (SECONDS_BETWEEN_INTERSTITIALS_KEY, -1);
		EncryptedPlayerPrefs.SetInt (ADS_DISABLED_KEY, 1);
		EncryptedPlayerPrefs.Save ();
		Delegates.Instance.AdsDisabledListeners ();
		Delegates.Instance.SecondsBetweenInterstitialsChangedListeners ();
	}

	public int SecondsBetweenInterstitials() {
		if (EncryptedPlayerPrefs.HasKey (SECONDS_BETWEEN_INTERSTITIALS_KEY)) {
			return EncryptedPlayerPrefs.GetInt (SECONDS_BETWEEN_INTERSTITIALS_KEY);
		} else {
			return DEFAULT_SECONDS_BETWEEN_INTERSTITIALS;
		}
	}

	public void SetSecondsBetweenInterstitials(int seconds) {
		EncryptedPlayerPrefs.SetInt (SECONDS_BETWEEN_INTERSTITIALS_KEY, seconds);
		EncryptedPlayerPrefs.Save ();
		Delegates.Instance.SecondsBetweenInterstitialsChangedListeners ();
	}

	public int LaunchCount() {
		if (EncryptedPlayerPrefs.HasKey (LAUNCH_COUNT_KEY)) {
			return EncryptedPlayerPrefs.GetInt (LAUNCH_COUNT_KEY);
		}
		return 0;
	}

	public void IncrementLaunchCount() {
		// A missing key counts as 0, so the first launch stores 1.
		EncryptedPlayerPrefs.SetInt (LAUNCH_COUNT_KEY, LaunchCount () + 1);
		EncryptedPlayerPrefs.Save ();
	}

	public void SetRateRequested() {
		EncryptedPlayerPrefs.SetInt (LAST_RATING_REQUEST_LAUNCH_KEY, LaunchCount ());
		// Each request doubles the gap, giving 10, 20, 40 launches and so on.
		EncryptedPlayerPrefs.SetInt (LAUNCHES_BETWEEN_RATINGS_REQUESTS_KEY, LaunchesBetweenRatingsRequests () * 2);
		EncryptedPlayerPrefs.Save ();
	}

	public int LaunchesBetweenRatingsRequests() {
		if (EncryptedPlayerPrefs.HasKey (LAUNCHES_BETWEEN_RATINGS_REQUESTS_KEY)) {
			return EncryptedPlayerPrefs.GetInt (LAUNCHES_BETWEEN_RATINGS_REQUESTS_KEY);
		}
		return 10;
	}

	public bool SufficientGapBetweenRatingRequests() {
		int lastRequestLaunch = 0;
		if (EncryptedPlayerPrefs.HasKey (LAST_RATING_REQUEST_LAUNCH_KEY)) {
			lastRequestLaunch = EncryptedPlayerPrefs.GetInt (LAST_RATING_REQUEST_LAUNCH_KEY);
		}
		// Example: with no request yet, last is 0 and the gap is 10, so this is true from launch
		// 11. After a request there, the gap becomes 20 and it is true again from launch 32.
		return LaunchCount () - lastRequestLaunch > LaunchesBetweenRatingsRequests ();
	}

	public bool TriedRating() {
		if (EncryptedPlayerPrefs.HasKey (TRIED_RATING_KEY)) {
			return EncryptedPlayerPrefs.GetInt (TRIED_RATING_KEY) > 0;
		}
		return false;
	}

	public void SetTriedRating() {
		EncryptedPlayerPrefs.SetInt (TRIED_RATING_KEY, 1);
		EncryptedPlayerPrefs.Save ();
	}

	public Team CurrentTeam() {
		if (EncryptedPlayerPrefs.HasKey (TEAM_KEY)) {
			return (Team) EncryptedPlayerPrefs.GetInt (TEAM_KEY);
		}
		// A stored value is cast straight to Team; without one the player counts as Singles.
		return Team.Singles;
	}

	public void SetTeam(Team team) {
		EncryptedPlayerPrefs.SetInt (TEAM_KEY, (int)team);
		EncryptedPlayerPrefs.Save ();
	}

	public Leaderboard.TimeSpan LeaderboardTimeSpan() {
		if (EncryptedPlayerPrefs.HasKey (LEADERBOARD_TIME_SPAN_KEY)) {
			return (Leaderboard.TimeSpan) EncryptedPlayerPrefs.GetInt (LEADERBOARD_TIME_SPAN_KEY);
		}
		// Daily is used until a time span has been chosen.
		return Leaderboard.TimeSpan.Daily;
	}

	public void SetLeaderboardTimeSpan(Leaderboard.TimeSpan leaderboardTimeSpan) {
		EncryptedPlayerPrefs.SetInt (LEADERBOARD_TIME_SPAN_KEY, (int)leaderboardTimeSpan);
		EncryptedPlayerPrefs.Save ();
	}

	private bool TutorialSeen() {
		if (EncryptedPlayerPrefs.HasKey (TUTORIAL_SHOWN_KEY)) {
			return EncryptedPlayerPrefs.GetInt (TUTORIAL_SHOWN_KEY) > 0;
		}
		return false;
	}

	public void SetTutorialSeen() {
		EncryptedPlayerPrefs.SetInt (TUTORIAL_SHOWN_KEY, 1);
		EncryptedPlayerPrefs.Save ();
	}

	public float SfxVolumeMultiplier() {
		if (EncryptedPlayerPrefs.HasKey (SFX_VOLUME_MULTIPLIER_KEY)) {
			return EncryptedPlayerPrefs.GetFloat (SFX_VOLUME_MULTIPLIER_KEY);
		}
		// Full volume is assumed until a multiplier is saved.
		return 1f;
	}

	public void SetSfxVolumeMultiplier(float multiplier) {
		EncryptedPlayerPrefs.SetFloat (SFX_VOLUME_MULTIPLIER_KEY, multiplier);
		EncryptedPlayerPrefs.Save ();
		// Listeners receive the new multiplier right after it is saved.
		Delegates.Instance.SfxVolumeMultiplierChangedListeners (multiplier);
	}

	// high score manipulation

	private float SavedHighScore() {
		if (EncryptedPlayerPrefs.HasKey(HIGH_SCORE_KEY)) {
			return EncryptedPlayerPrefs.GetFloat (HIGH_SCORE_KEY);
		} else {
			return 0f;
		}
	}

	private void LoadHighScore() {
		highScore = SavedHighScore ();
	}

	public void SaveHighScore(float aHighScore, bool updateDelegates = true) {
		// Only a strictly higher score is written; updateDelegates set to false saves without
		// announcing a new high score.
		if (aHighScore > SavedHighScore ()) {
			if (updateDelegates) {
				Delegates.Instance.NewHighScoreListeners (aHighScore);
			}
			EncryptedPlayerPrefs.SetFloat(HIGH_SCORE_KEY, aHighScore);
			EncryptedPlayerPrefs.Save();
		}
	}
}
