// The start's scene: what Unity's scene loading would do for the game. Scenes are not written as
// files here, so every object, script, prefab and reference of the game's one scene is made in
// code, each public field set as the editor would have set it. Nothing wakes before the first frame.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Builds the game's one scene in code, in this order: the camera, one manager object carrying
/// every manager script, audio sources, walls, the two heart halves, obstacle prefabs, then the
/// canvas with its screens, pop-ups and banner. Build sets each script's fields directly to objects
/// it has just made, so a later part can rely on an earlier one: walls exist before the players
/// that rest against them, and prefabs exist before ObstacleCreationScript and BackgroundScript are
/// given them. The static helpers below make the pieces: Body for collider objects, UI, Stretch and
/// Group for canvas objects, and Button for clickable controls.
/// </summary>
public static class Scene
{
  /// <summary>
  /// Width and Height are the reference screen in pixels, used for the canvas and its scaler;
  /// CameraSize is the orthographic half height in world units.
  /// </summary>
  const float Width = 1080, Height = 1920, CameraSize = 40;
  const string GamePage = "https://www.game-studio.example/games/a-broken-heart";
  const string OfflineAd = "https://www.game-studio.example/games";

  public static void Build()
  {
    // The view is worked out from these constants rather than read from the camera: 2 * 40 = 80
    // units high and 80 * 1080 / 1920 = 45 wide, which puts the side walls at x = -22.5 and 22.5.
    float viewHeight = 2 * CameraSize, viewWidth = viewHeight * Width / Height;

    // World
    GameObject camera = new GameObject("Main Camera");
    Camera cam = camera.AddComponent<Camera>();
    cam.orthographic = true;
    cam.orthographicSize = CameraSize;
    camera.transform.position = new Vector3(0, 0, -10);

    // Every manager shares one object, so Singleton<T>.Instance finds its component there through
    // FindObjectOfType instead of making a new object.
    GameObject manager = new GameObject("Game Manager");
    GameManager gameManager = manager.AddComponent<GameManager>();
    manager.AddComponent<Delegates>();
    FireAnimationScriptManager fireManager = manager.AddComponent<FireAnimationScriptManager>();
    ObstacleCreationScript creation = manager.AddComponent<ObstacleCreationScript>();
    ObstacleGeneratorScript generator = manager.AddComponent<ObstacleGeneratorScript>();
    manager.AddComponent<Ads>();
    Leaderboard leaderboard = manager.AddComponent<Leaderboard>();
    manager.AddComponent<PurchaserWrapper>();
    AchievementManager achievementManager = manager.AddComponent<AchievementManager>();

    GameObject audio = new GameObject("Audio Manager");
    audio.AddComponent<AudioManager>();
    gameManager.heartBreakAudioSource = Child("Heart Break", audio).AddComponent<AudioSource>();
    gameManager.heartHealAudioSource = Child("Heart Heal", audio).AddComponent<AudioSource>();
    // This one source serves both the SfxVolume slider and the TestSound button in the settings
    // pop-up.
    AudioSource testSound = Child("Test Sound", audio).AddComponent<AudioSource>();

    // Each wall is 1 unit wide and as tall as the view, so its half width is 0.5.
    GameObject leftWall = Wall("Left Wall", -viewWidth / 2, viewHeight);
    GameObject rightWall = Wall("Right Wall", viewWidth / 2, viewHeight);
    GameObject centerWall = Wall("Center Wall", 0, viewHeight);

    // The halves rest beside the centre wall, the spacing away from it.
    GameObject players = new GameObject("Players");
    // This is the x that PlayerController.CenterRestingX gives for the centre wall at x 0 with
    // scale 1: half the wall (0.5), plus colliderSpacing, plus half a player (PLAYER_WIDTH / 2).
    float restX = 0.5f + ObstacleCreationScript.colliderSpacing + GameManager.PLAYER_WIDTH / 2;
    // The left half sits at negative x and uses the left wall as its edge wall; the right half
    // mirrors it.
    PlayerController left = Player(players, true, -restX, centerWall, leftWall);
    PlayerController right = Player(players, false, restX, centerWall, rightWall);
    GameObject wholeHeart = Heart("Whole Heart", players);
    // The whole heart is as wide as both halves together and as tall as one.
    wholeHeart.transform.localScale = new Vector3(2 * GameManager.PLAYER_WIDTH, GameManager.PLAYER_WIDTH, 1);
    wholeHeart.SetActive(false);    // As the game keeps it while no game runs
    gameManager.wholeHeartAnimator = wholeHeart;
    // GetChild(0) is the heart piece, because Heart makes the only child that Player gives a
    // player.
    gameManager.leftPlayerAnimator = left.transform.GetChild(0).gameObject;
    gameManager.rightPlayerAnimator = right.transform.GetChild(0).gameObject;
    // The player object has no FireAnimationScript of its own, so GetComponentInChildren finds the
    // one on its heart piece.
    fireManager.leftPlayerFireAnimationScript = left.GetComponentInChildren<FireAnimationScript>();
    fireManager.rightPlayerFireAnimationScript = right.GetComponentInChildren<FireAnimationScript>();
    fireManager.wholeHeartFireAnimationScript = wholeHeart.GetComponent<FireAnimationScript>();
    generator.generatedObstaclesParent = new GameObject("Generated Obstacles");

    // Prefabs
    GameObject cloud = Obstacle("Cloud", 5, 2.5f);
    CloudObstacleScript cloudScript = cloud.AddComponent<CloudObstacleScript>();
    cloudScript.puffAudioSource = cloud.AddComponent<AudioSource>();
    cloudScript.spriteRenderer = SpriteOn(cloud);
    cloudScript.particleSystem = Child("Puff", cloud).AddComponent<ParticleSystem>();

    GameObject darkCloud = Obstacle("Dark Cloud", 5, 2.5f);
    DarkCloudObstacleScript darkCloudScript = darkCloud.AddComponent<DarkCloudObstacleScript>();
    // Each sprite in this scene is a blank placeholder.
    darkCloudScript.angrySprite = new Sprite();
    darkCloudScript.zapAudioSource = darkCloud.AddComponent<AudioSource>();
    darkCloudScript.spriteRenderer = SpriteOn(darkCloud);
    darkCloudScript.particleSystem = Child("Lightning", darkCloud).AddComponent<ParticleSystem>();

    GameObject fire = Obstacle("Fire", 1, 2);
    fire.AddComponent<FireObstacleScript>();
    Child("Flames", fire).AddComponent<ParticleSystem>();

    // The box is anchored at the top centre and spans the full reference width, 100 high;
    // BackgroundScript receives it as its box template.
    GameObject box = UI("Background Box", null);
    RectTransform boxRect = (RectTransform)box.transform;
    boxRect.anchorMin = boxRect.anchorMax = new Vector2(0.5f, 1);
    boxRect.sizeDelta = new Vector2(Width, 100);
    box.AddComponent<VertexGradient>();

    // The cell is given no parent, so it is a root object that serves as the template for
    // achievement rows.
    GameObject cell = AchievementCell("Achievement Cell", null);
    foreach (GameObject prefab in new[] { cloud, darkCloud, fire, box, cell })
    {
      // Each template goes to MakePrefab only after all its components and children have been
      // added.
      Engine.MakePrefab(prefab);
    }
    // The loop registers 20 sprites, Separated_Heart0 to Separated_Heart9 and Heart0 to Heart9.
    Resources.Register("Prefabs/Cells/Achievement Cell", cell);
    // The sprite paths of Achievements.cs, as blank placeholders
    for (int i = 0; i < 10; i++)
    {
      Resources.Register("AchievementSprites/Separated/Separated_Heart" + i, new Sprite());
      Resources.Register("AchievementSprites/Separated/Heart" + i, new Sprite());
    }
    creation.players = new GameObject[] { left.gameObject, right.gameObject };
    creation.cloudPrefab = cloud;
    creation.darkCloudPrefab = darkCloud;
    creation.firePrefab = fire;
    // These two fields take the scene's own walls, not separate templates.
    creation.edgeObstaclePrefab = leftWall;
    creation.centerWallPrefab = centerWall;

    // Canvas
    GameObject canvas = UI("Canvas", null);
    ((RectTransform)canvas.transform).sizeDelta = new Vector2(Width, Height);
    // The scaler's reference matches the canvas size, 1080 by 1920.
    canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(Width, Height);
    // Background is added before Content, so it is the earlier sibling and is drawn behind it.
    BackgroundScript background = Stretch(UI("Background", canvas)).AddComponent<BackgroundScript>();
    background.backgroundBoxPrefab = box;
    background.fireBackgroundMaterial = new Material(Color.clear);
    GameObject content = Stretch(UI("Content", canvas));
    content.AddComponent<AdjustToBannerScript>();

    // Home starts shown and Game starts hidden, both through their CanvasGroups.
    GameObject home = Group(Stretch(UI("Home", content)), true);
    home.AddComponent<ScreenSelectScript>().activateType = Delegates.ScreenType.HOME;
    Button(home, "Play", () => gameManager.StartGame(false));
    Button(home, "Tutorial", () => gameManager.StartGame(true));
    ShowPopUpScript settingsButton = Button<ShowPopUpScript>(home, "Settings", s => s.ShowPopUp);
    settingsButton.popUpType = Delegates.PopUpType.SETTINGS;
    ShowPopUpScript achievementsButton = Button<ShowPopUpScript>(home, "Achievements", s => s.ShowPopUp);
    achievementsButton.popUpType = Delegates.PopUpType.ACHIEVEMENTS;
    Button(home, "Leaderboards", () => leaderboard.ShowLeaderboard(false));
    Button(home, "TeamLeaderboard", () => leaderboard.ShowLeaderboard(true));
    // The Rate button also carries ShowRateButtonScript.
    Button<RateScript>(home, "Rate", s => s.RequestRating).gameObject.AddComponent<ShowRateButtonScript>();
    Button<OpenUrlScript>(home, "Website", s => s.OnClick).url = "https://www.game-studio.example";
    // The Stolen button starts inactive and is handed to StolenGameScript.
    OpenUrlScript stolen = Button<OpenUrlScript>(home, "Stolen", s => s.OnClick);
    stolen.url = GamePage;
    stolen.gameObject.SetActive(false);
    home.AddComponent<StolenGameScript>().stolenButton = stolen.gameObject;
    GameObject team = UI("Team", home);
    team.AddComponent<Toggle>();
    team.AddComponent<TeamToggleScript>();
    Text(team, "Team Label", "");

    GameObject game = Group(Stretch(UI("Game", content)), false);
    game.AddComponent<ScreenSelectScript>().activateType = Delegates.ScreenType.GAME;
    GameObject scoreBar = UI("Score Bar", game);
    ((RectTransform)scoreBar.transform).sizeDelta = new Vector2(0, 200);
    scoreBar.AddComponent<KeepHeightInPixelsScript>();
    gameManager.textTransform = (RectTransform)scoreBar.transform;
    gameManager.scoreText = Text(scoreBar, "Score", "");
    gameManager.highScoreText = Text(scoreBar, "High Score", "");
    Button(game, "Pause", gameManager.Pause);
    Button(game, "Menu", gameManager.ReturnToMenu);

    // Pop-ups
    GameObject tutorial = PopUp(content, "Tutorial", Delegates.PopUpType.TUTORIAL);
    TutorialScript tutorialScript = tutorial.AddComponent<TutorialScript>();
    tutorialScript.leftPanel = (RectTransform)UI("Left Panel", tutorial).transform;
    tutorialScript.rightPanel = (RectTransform)UI("Right Panel", tutorial).transform;
    tutorialScript.leftPlayerController = left;
    tutorialScript.rightPlayerController = right;
    // Group sets alpha to 0 before the FadeCanvasGroupScript is added, so that script's SetUp
    // treats the prompt as hidden and its first Show(true) fades it in.
    GameObject startPrompt = Group(UI("Start Prompt", tutorial), false);
    tutorialScript.startFadeCanvasGroupScript = startPrompt.AddComponent<FadeCanvasGroupScript>();
    tutorialScript.pressStartText = Text(startPrompt, "Press Start", "Press Start");
    // The Start button receives no clicks while its prompt's CanvasGroup has blocksRaycasts off.
    Button(startPrompt, "Start", gameManager.EndTutorial);
    tutorial.AddComponent<PreserveScreenRatioScript>();

    GameObject gameOver = PopUp(content, "Game Over", Delegates.PopUpType.GAME_OVER);
    GameOverPanelScript gameOverPanel = gameOver.AddComponent<GameOverPanelScript>();
    gameOverPanel.scoreText = Text(gameOver, "Final Score", "");
    gameOverPanel.highScoreText = Text(gameOver, "Best Score", "");
    gameOverPanel.ratingRequestText = Text(gameOver, "Rating Request", "Enjoying the game? Please rate it!");
    gameOverPanel.ratingRequestButton = Button<RateScript>(gameOver, "RateRequest", s => s.RequestRating).GetComponent<Button>();
    Button(gameOver, "PlayAgain", () => gameManager.StartGame(false));
    // Share and CloseShare switch between the game over pop-up and the share pop-up.
    PopUpButton(gameOver, "Share", Delegates.PopUpType.SHARE);
    Button(gameOver, "GameOverMenu", gameManager.ReturnToMenu);

    GameObject share = PopUp(content, "Share", Delegates.PopUpType.SHARE);
    Button<SocialShareScript>(share, "Twitter", s => s.Share).socialPlatForm = SocialShareScript.SocialPlatform.Twitter;
    Button<SocialShareScript>(share, "Facebook", s => s.Share).socialPlatForm = SocialShareScript.SocialPlatform.Facebook;
    PopUpButton(share, "CloseShare", Delegates.PopUpType.GAME_OVER);

    GameObject settings = PopUp(content, "Settings", Delegates.PopUpType.SETTINGS);
    // Slider only sets the maximum, so the minimum stays at the slider's own minValue: the ad
    // timer takes whole numbers up to 16, and the volume takes any value up to 1.
    AdTimerSliderScript adTimer = Slider(settings, "AdTimer", 16, true).AddComponent<AdTimerSliderScript>();
    adTimer.valueText = Text(adTimer.gameObject, "AdTimer Value", "");
    SfxVolumeSliderScript sfxVolume = Slider(settings, "SfxVolume", 1, false).AddComponent<SfxVolumeSliderScript>();
    sfxVolume.audioSource = testSound;
    Button<TestAudioScript>(settings, "TestSound", s => s.OnClick).audioSource = testSound;
    // The click function returns a listener that saves both sliders first and then calls the
    // button's own ShowPopUp.
    Button<ShowPopUpScript>(settings, "SaveSettings", s => () => { adTimer.Save(); sfxVolume.Save(); s.ShowPopUp(); });
    // A UnityEvent calls its listeners in the order they were added, so the slider reloads its
    // value after the settings button's ShowPopUp has run, each time the pop-up opens.
    settingsButton.GetComponent<Button>().onClick.AddListener(adTimer.LoadSliderValue);

    GameObject achievements = PopUp(content, "Achievements", Delegates.PopUpType.ACHIEVEMENTS);
    AchievementsScrollViewScript scrollView = achievements.AddComponent<AchievementsScrollViewScript>();
    scrollView.tableScript = achievements.AddComponent<TableScript>();
    ScrollRect scrollRect = Stretch(UI("Scroll View", achievements)).AddComponent<ScrollRect>();
    scrollView.tableScript.scrollRect = scrollRect;
    GameObject list = UI("Achievement List", scrollRect.gameObject);
    list.AddComponent<VerticalLayoutGroup>();
    scrollRect.content = (RectTransform)list.transform;
    PopUpButton(achievements, "CloseAchievements", Delegates.PopUpType.NONE);
    // In the same way, the cells are set up after the Achievements button's ShowPopUp has run.
    achievementsButton.GetComponent<Button>().onClick.AddListener(scrollView.SetUpAchievementCells);

    // Achievement pop-ups, handed to the AchievementManager
    achievementManager.achievementPopUps = new AchievementPopUpScript[2];
    // AchievementCell has already added a CanvasGroup, so Group reuses that one and hides it
    // instead of adding a second.
    for (int i = 0; i < 2; i++)
    {
      GameObject popUp = Group(AchievementCell("Achievement Pop-Up " + (i + 1), content), false);
      achievementManager.achievementPopUps[i] = popUp.AddComponent<AchievementPopUpScript>();
    }
    GameObject extra = Group(UI("Extra Achievements", content), false);
    achievementManager.extraAchievementsPopUp = extra.AddComponent<FadeCanvasGroupScript>();
    achievementManager.extraAchivementsText = extra.AddComponent<Text>();

    // The local banner, in the ad banner's place
    GameObject banner = UI("Banner", canvas);
    RectTransform bannerRect = (RectTransform)banner.transform;
    bannerRect.anchorMin = Vector2.zero;
    bannerRect.anchorMax = new Vector2(1, 0);
    bannerRect.pivot = new Vector2(0.5f, 0);
    bannerRect.sizeDelta = Vector2.zero;
    BannerPreviewScript bannerPreview = banner.AddComponent<BannerPreviewScript>();
    bannerPreview.offlineAds = new Sprite[] { new Sprite() };
    bannerPreview.offlineAdUrls = new string[] { OfflineAd };
    // The OfflineAd button is stretched to fill the banner, so it follows whatever size the banner
    // takes.
    OfflineAdScript offlineAd = Button<OfflineAdScript>(banner, "OfflineAd", s => s.OnClick);
    offlineAd.url = OfflineAd;
    Stretch(offlineAd.gameObject);
  }

  /// <summary>
  /// Passing false to SetParent keeps the child's local position at the origin, in its parent's
  /// frame.
  /// </summary>
  static GameObject Child(string name, GameObject parent)
  {
    GameObject child = new GameObject(name);
    child.transform.SetParent(parent.transform, false);
    return child;
  }

  static SpriteRenderer SpriteOn(GameObject go)
  {
    SpriteRenderer spriteRenderer = go.AddComponent<SpriteRenderer>();
    spriteRenderer.sprite = new Sprite();
    return spriteRenderer;
  }

  // An object with a collider, at x and of that size
  static GameObject Body(string name, float x, float width, float height)
  {
    GameObject body = new GameObject(name);
    body.transform.position = new Vector3(x, 0, 0);
    body.transform.localScale = new Vector3(width, height, 1);
    body.AddComponent<BoxCollider2D>();
    return body;
  }

  static GameObject Wall(string name, float x, float height)
  {
    GameObject wall = Body(name, x, 1, height);
    wall.AddComponent<WallObstacleScript>();
    return wall;
  }

  /// <summary>
  /// Players sits at the origin, so parenting with false keeps x as the world position; LeftArrow
  /// and RightArrow are the keys that Program's `key` command presses.
  /// </summary>
  static PlayerController Player(GameObject parent, bool isLeft, float x, GameObject centerWall, GameObject edgeWall)
  {
    string side = isLeft ? "Left" : "Right";
    GameObject player = Body(side + " Player", x, GameManager.PLAYER_WIDTH, GameManager.PLAYER_WIDTH);
    player.transform.SetParent(parent.transform, false);
    player.AddComponent<Rigidbody2D>();
    PlayerController controller = player.AddComponent<PlayerController>();
    controller.isLeft = isLeft;
    controller.jumpKey = isLeft ? KeyCode.LeftArrow : KeyCode.RightArrow;
    controller.centerWall = centerWall;
    controller.edgeWall = edgeWall;
    Heart(side + " Heart", player);
    return controller;
  }

  // A heart piece: its sprite and fire, the flame drawn by a child.
  static GameObject Heart(string name, GameObject parent)
  {
    GameObject heart = Child(name, parent);
    SpriteOn(heart);
    heart.AddComponent<FireAnimationScript>().flame = SpriteOn(Child("Flame", heart));
    return heart;
  }

  /// <summary>
  /// Every obstacle is made at x 0; each one gets a Rigidbody2D on top of its collider.
  /// </summary>
  static GameObject Obstacle(string name, float width, float height)
  {
    GameObject obstacle = Body(name, 0, width, height);
    obstacle.AddComponent<Rigidbody2D>();
    return obstacle;
  }

  // An achievement cell: dimmed by its CanvasGroup, with a title, a description and an animation.
  static GameObject AchievementCell(string name, GameObject parent)
  {
    GameObject cell = UI(name, parent);
    cell.AddComponent<CanvasGroup>();
    AchievementCellScript cellScript = cell.AddComponent<AchievementCellScript>();
    cellScript.titleText = Text(cell, "Achievement Title", "");
    cellScript.descriptionText = Text(cell, "Achievement Description", "");
    GameObject image = UI("Achievement Image", cell);
    image.AddComponent<Image>();
    cellScript.animatedGraphicScript = image.AddComponent<AnimatedGraphicScript>();
    cellScript.animatedGraphicScript.frames = new Sprite[0];
    return cell;
  }

  /// <summary>
  /// The RectTransform is given at construction; a null parent leaves the object at the root.
  /// </summary>
  static GameObject UI(string name, GameObject parent)
  {
    GameObject go = new GameObject(name, typeof(RectTransform));
    if (parent != null)
    {
      go.transform.SetParent(parent.transform, false);
    }
    return go;
  }

  // Anchored to fill its parent.
  static GameObject Stretch(GameObject go)
  {
    RectTransform rect = (RectTransform)go.transform;
    rect.anchorMin = Vector2.zero;
    rect.anchorMax = Vector2.one;
    rect.sizeDelta = Vector2.zero;
    return go;
  }

  /// <summary>
  /// Group puts a CanvasGroup in the same state that FadeCanvasGroupScript.Show gives it: shown
  /// means alpha 1, interactable and blocking raycasts, and hidden means none of these.
  /// </summary>
  static GameObject Group(GameObject go, bool shown)
  {
    CanvasGroup group = go.GetComponent<CanvasGroup>();
    if (group == null)
    {
      group = go.AddComponent<CanvasGroup>();
    }
    group.alpha = shown ? 1 : 0;
    group.interactable = group.blocksRaycasts = shown;
    return go;
  }

  static GameObject PopUp(GameObject parent, string name, Delegates.PopUpType type)
  {
    GameObject popUp = Group(Stretch(UI(name, parent)), false);
    popUp.AddComponent<PopUpScript>().activateType = type;
    return popUp;
  }

  static Text Text(GameObject parent, string name, string text)
  {
    Text label = UI(name, parent).AddComponent<Text>();
    label.text = text;
    return label;
  }

  /// <summary>
  /// The Image gives the button something to draw; a null onClick adds no listener, which
  /// Button&lt;T&gt; relies on before it adds its own.
  /// </summary>
  static Button Button(GameObject parent, string name, UnityAction onClick)
  {
    GameObject go = UI(name, parent);
    go.AddComponent<Image>();
    Button button = go.AddComponent<Button>();
    if (onClick != null)
    {
      button.onClick.AddListener(onClick);
    }
    return button;
  }

  // A button whose click calls a method of a script on it
  static T Button<T>(GameObject parent, string name, Func<T, UnityAction> click) where T : MonoBehaviour
  {
    Button button = Button(parent, name, null);
    T script = button.gameObject.AddComponent<T>();
    button.onClick.AddListener(click(script));
    return script;
  }

  static void PopUpButton(GameObject parent, string name, Delegates.PopUpType type)
  {
    Button<ShowPopUpScript>(parent, name, s => s.ShowPopUp).popUpType = type;
  }

  static GameObject Slider(GameObject parent, string name, float max, bool wholeNumbers)
  {
    Slider slider = UI(name, parent).AddComponent<Slider>();
    slider.maxValue = max;
    slider.wholeNumbers = wholeNumbers;
    return slider.gameObject;
  }
}
