/*
 * Scrolls a column of full-width coloured UI boxes upward through sky, grass, earth, mantle, magma
 * and sun bands, and turns the scroll depth into a LevelStage. Start scales sizes to the screen,
 * creates one box per section, stacks the boxes below the top edge and subscribes Reset to
 * restarts. Each Update moves the boxes at a speed taken from GameManager and wraps any box that
 * has left the top to just below its predecessor. It then picks the stage from the last box in
 * view, tints the fire material and raises LevelStageUpdated when the stage changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class BackgroundScript : MonoBehaviour
{
    /// <summary>
    /// Static, so listeners hear stage changes from any instance. It is raised only when the new
    /// stage differs from the previous one.
    /// </summary>
    public static Action<LevelStage> LevelStageUpdated;

    public enum LevelStage
    {
        EarlySky,
        LateSky,
        Grass,
        Earth,
        Mantle,
        Magma,
        Sun,

        /// <summary>
        /// A count, not a stage; fireColorForLevelStage has one entry for each stage before it.
        /// </summary>
        Size
    }
    /// <summary>
    /// Each constant is the backgroundSections index where a stage begins: 0 to 2 early sky, 3 to 7
    /// late sky, 8 and 9 grass, 10 and 11 earth, 12 to 26 mantle, 27 to 36 magma and 37 sun. Adding
    /// or removing sections shifts these.
    /// </summary>
    const int EARLY_SKY_START_INDEX = 0;
    const int LATE_SKY_START_INDEX = 3;
    const int GRASS_START_INDEX = 8;
    const int EARTH_START_INDEX = 10;
    const int MANTLE_START_INDEX = 12;
    const int MAGMA_START_INDEX = 27;
    const int SUN_START_INDEX = 37;

    const LevelStage DEFAULT_STAGE = LevelStage.EarlySky;
    LevelStage levelStage = DEFAULT_STAGE;

    /// <summary>
    /// Box heights and speeds are authored for a 480 px tall screen and scaled from that height.
    /// </summary>
    const float REF_SCREEN_HEIGHT = 480;
    /// <summary>
    /// Set when a tutorial run reaches the grass; only Reset clears it.
    /// </summary>
    bool stopScrolling = false;
    /// <summary>
    /// Scroll bounds in anchored units: boxes come into view above -Screen.height and leave above
    /// 0. PositionBoxes sets both.
    /// </summary>
    float startPosition;
    float endPosition;

    /// <summary>
    /// One band of the background. When overrideWithGradient is set, the band blends from the
    /// previous section's colour instead of being a flat fill.
    /// </summary>
    private struct BackgroundSection
    {
        public BackgroundSection(Color color, float boxHeight, bool overrideWithGradient) {
            this.color = color;
            this.boxHeight = boxHeight;
            this.overrideWithGradient = overrideWithGradient;
        }

        public Color color;
        public float boxHeight;
        public bool overrideWithGradient;
    }


    void Start()
    {
        // Order matters: heights must be scaled before the boxes are created and stacked.
        AdjustToScreenResolution();
        CreateBoxes();
        PositionBoxes();

        Singleton<Delegates>.Instance.RestartListeners += Reset;
    }

    private void OnDestroy()
    {
        if (Singleton<Delegates>.Instance != null && Singleton<Delegates>.Instance.RestartListeners != null)
        {
            Singleton<Delegates>.Instance.RestartListeners -= Reset;
        }
    }

    void CreateBoxes()
    {
        for (int i=0; i<backgroundSections.Length; i++)
        {
            GameObject box = GameObject.Instantiate(backgroundBoxPrefab);

            BackgroundSection section = backgroundSections[i];
            Color vertex1 = section.color;
            Color vertex2 = section.color;
            if (section.overrideWithGradient)
            {
                vertex2 = backgroundSections[ArrayHelpers.prevIndex(i, backgroundSections.Length)].color;
            }

            var vg = box.GetComponent<UnityEngine.UI.Extensions.VertexGradient>();
            vg.vertex1 = vertex1;
            vg.vertex2 = vertex2;

            // Passing false keeps the prefab's local layout instead of its world position.
            box.transform.SetParent(gameObject.transform, false);
            backgroundBoxes.Add(box);
        }
    }

    /// <summary>
    /// Stacks the boxes downward from 0 in list order, each centred half its height below the
    /// running edge. Example: heights 100, 100 and 200 give centres at -50, -150 and -300.
    /// </summary>
    void PositionBoxes()
    {
        startPosition = -Screen.height;
        endPosition = 0;

        float direction = -1;

        Vector2 layerPosition = new Vector2(0, endPosition);
        for (int i = 0; i < backgroundBoxes.Count; i++)
        {
            BackgroundSection section = backgroundSections[i];
            RectTransform rectTransform = (RectTransform)backgroundBoxes[i].transform;

            Vector2 sizeDelta = rectTransform.sizeDelta;
            sizeDelta.y = section.boxHeight;
            rectTransform.sizeDelta = sizeDelta;

            float add = section.boxHeight / 2 * direction;
            layerPosition.y += add;
            rectTransform.anchoredPosition = layerPosition;
            layerPosition.y += add;
        }
    }

    /// <summary>
    /// Returns to the starting layout on restart. Listeners hear of a stage change only if the run
    /// had moved past early sky.
    /// </summary>
    void Reset()
    {
        stopScrolling = false;
        LevelStage oldLevelStage = levelStage;
        levelStage = DEFAULT_STAGE;

        PositionBoxes();

        if (levelStage != oldLevelStage)
        {
            LevelStageUpdated(levelStage);
        }
    }

    void Update()
    {
        if (stopScrolling || Singleton<GameManager>.Instance.gameover)
        {
            return;
        }

        float direction = 1;

        float fractionOfMaxSpeed = Singleton<GameManager>.Instance.fractionOfMaxSpeed;
        // A distance per frame, scaled by Time.timeScale but not by Time.deltaTime. Example: a
        // fraction of 0.5 gives 5 reference units, which is 20 on a 1920 px screen.
        float moveAmount = Mathf.Lerp(minScrollSpeed, maxScrollSpeed, fractionOfMaxSpeed) * Time.timeScale;

        if (Singleton<GameManager>.Instance.tutorialMode)
        {
            // The tutorial speed is fixed and ignores both the speed fraction and Time.timeScale.
            moveAmount = tutorialScrollSpeed;
        }
        const float IN_GAME_MULTIPLIER = 1;
        moveAmount *= IN_GAME_MULTIPLIER;

        // Stays 0 if no box counts as in view this frame, which maps to early sky.
        int baseBoxIndex = 0;
        float offboardDirection = -1;

        for (int i = 0; i < backgroundBoxes.Count; i++)
        {
            RectTransform rectTransform = (RectTransform)backgroundBoxes[i].transform;
            Vector2 layerPosition = rectTransform.anchoredPosition;
            layerPosition.y += moveAmount;

            bool offboard = false;
            // direction is always 1 here, so only the upward-scroll checks run.
            if (direction > 0)
            {
                offboard = (layerPosition.y - rectTransform.sizeDelta.y / 2) > endPosition;
            }
            else
            {
                offboard = (layerPosition.y + rectTransform.sizeDelta.y / 2) < endPosition;
            }

            if (offboard)
            {
                // The box moves to sit flush below the previous box in the list, so the column
                // repeats in section order.
                int baseIndex = ArrayHelpers.prevIndex(i, backgroundBoxes.Count);
                RectTransform baseBox = (RectTransform)backgroundBoxes[baseIndex].transform;
                layerPosition.y = baseBox.anchoredPosition.y + (baseBox.sizeDelta.y / 2 + rectTransform.sizeDelta.y / 2) * offboardDirection;

                // Boxes earlier in the list have already moved this frame, but the last one has
                // not. moveAmount is added to match the move it is about to make.
                if (baseIndex == (backgroundBoxes.Count - 1))
                {
                    layerPosition.y += moveAmount;
                }
            }
            else 
            {
                bool onboard = false;
                if (direction > 0)
                {
                    // A box counts as in view once its top edge is above startPosition. The last
                    // such index in the loop becomes baseBoxIndex.
                    onboard = layerPosition.y + rectTransform.sizeDelta.y / 2 > startPosition;
                }
                else
                {
                    onboard = layerPosition.y - rectTransform.sizeDelta.y / 2 < startPosition;
                }

                if (onboard)
                {
                    baseBoxIndex = i;
                }
            }

            rectTransform.anchoredPosition = layerPosition;
        }

        LevelStage oldLevelStage = levelStage;
        // Example: baseBoxIndex 9 is below EARTH_START_INDEX but not below GRASS_START_INDEX, so
        // the stage is Grass.
        if (baseBoxIndex < LATE_SKY_START_INDEX)
        {
            levelStage = LevelStage.EarlySky;
        }
        else if (baseBoxIndex < GRASS_START_INDEX)
        {
            levelStage = LevelStage.LateSky;
        }
        else if (baseBoxIndex < EARTH_START_INDEX)
        {
            levelStage = LevelStage.Grass;
            if (Singleton<GameManager>.Instance.tutorialMode)
            {
                // Tutorial runs stop at the grass, and scrolling resumes only after Reset.
                stopScrolling = true;
            }
        }
        else if (baseBoxIndex < MANTLE_START_INDEX)
        {
            levelStage = LevelStage.Earth;
        }
        else if (baseBoxIndex < MAGMA_START_INDEX)
        {
            levelStage = LevelStage.Mantle;
        }
        else if (baseBoxIndex < SUN_START_INDEX)
        {
            levelStage = LevelStage.Magma;
        }
        else
        {
            levelStage = LevelStage.Sun;
        }

        Color newFireColor = fireColorForLevelStage[(int)levelStage];
        // Color.clear entries leave the material's current colour unchanged, so sky and sun stages
        // keep the tint that came before.
        if (newFireColor != Color.clear)
        {
            fireBackgroundMaterial.color = newFireColor;
        }

        if (levelStage != oldLevelStage)
        {
            LevelStageUpdated(levelStage);
        }
    }

    void AdjustToScreenResolution()
    {
        // Example: a 1920 px tall screen gives 4, so a 100 box becomes 400 and speeds of 2 to 8
        // become 8 to 32. The fields are multiplied in place, so this runs once.
        float pixelToRefPixels = Screen.height / REF_SCREEN_HEIGHT;
        minScrollSpeed *= pixelToRefPixels;
        maxScrollSpeed *= pixelToRefPixels;
        tutorialScrollSpeed *= pixelToRefPixels;
        for (int i = 0; i < backgroundSections.Length; i++)
        {
            backgroundSections[i].boxHeight *= pixelToRefPixels;
        }
    }


    public GameObject backgroundBoxPrefab;
    
    float minScrollSpeed = 2;
    float maxScrollSpeed = 8;
    float tutorialScrollSpeed = 4;

    List<GameObject> backgroundBoxes = new List<GameObject>();
    /// <summary>
    /// The order sets the descent and must match the stage start indices. Each boxHeight is in
    /// reference pixels before scaling.
    /// </summary>
    private BackgroundSection[] backgroundSections = new BackgroundSection[] {
        new BackgroundSection(new Color(0.733333349f, 0.980392158f, 0.976470649f, 1), 100f, false),
        new BackgroundSection(new Color(0.607843161f, 0.980392158f, 0.972549021f, 1), 100f, true),
        new BackgroundSection(new Color(0.498039216f, 0.980392158f, 0.972549021f, 1), 100f, true),
        new BackgroundSection(new Color(0.458823532f, 0.952941179f, 0.980392158f, 1), 200f, true),
        new BackgroundSection(new Color(0.431372553f, 0.925490201f, 0.980392158f, 1), 200f, true),
        new BackgroundSection(new Color(0.392156869f, 0.882352948f, 0.980392158f, 1), 200f, true),
        new BackgroundSection(new Color(0.384313732f, 0.847058892f, 0.941176474f, 1), 200f, true),
        new BackgroundSection(new Color(0.372549027f, 0.803921580f, 0.894117653f, 1), 800f, true),
        new BackgroundSection(new Color(0.600000024f, 0.898039222f, 0.313725501f, 1), 50f, false),
        new BackgroundSection(new Color(0.4156863f, 0.7450981f, 0.1882353f, 1), 100f, false),
        new BackgroundSection(new Color(0.5607843f, 0.3372549f, 0.2313726f, 1), 200f, false),
        new BackgroundSection(new Color(0.4f, 0.2235294f, 0.1921569f, 1), 200f, false),
        new BackgroundSection(new Color(0.2705882f, 0.1568628f, 0.2352941f, 1), 200f, false),
        new BackgroundSection(new Color(0.1333333f, 0.1254902f, 0.2039216f, 1), 200f, false),
        new BackgroundSection(new Color(0.1490196f, 0.1294118f, 0.2313726f, 1), 100f, true),
        new BackgroundSection(new Color(0.1960784f, 0.1450980f, 0.2784314f, 1), 100f, true),
        new BackgroundSection(new Color(0.2549020f, 0.1568628f, 0.3490196f, 1), 100f, true),
        new BackgroundSection(new Color(0.3058824f, 0.1490196f, 0.4f, 1), 100f, true),
        new BackgroundSection(new Color(0.3803922f, 0.1333333f, 0.4509804f, 1), 100f, true),
        new BackgroundSection(new Color(0.4862745f, 0.1254902f, 0.5215686f, 1), 100f, true),
        new BackgroundSection(new Color(0.5607843f, 0.1019608f, 0.4901961f, 1), 100f, true),
        new BackgroundSection(new Color(0.6117647f, 0.09019608f, 0.4196079f, 1), 100f, true),
        new BackgroundSection(new Color(0.6509804f, 0.06666667f, 0.3490196f, 1), 100f, true),
        new BackgroundSection(new Color(0.7098039f, 0.05098039f, 0.2352941f, 1), 100f, true),
        new BackgroundSection(new Color(0.7490196f, 0.03921569f, 0.1450980f, 1), 100f, true),
        new BackgroundSection(new Color(0.8000000f, 0.02352941f, 0.07450981f, 1), 100f, true),
        new BackgroundSection(new Color(0.8509804f, 0.02745098f, 0.02745098f, 1), 100f, true),
        new BackgroundSection(new Color(0.8705882f, 0.1058824f, 0.05098039f, 1), 100f, true),
        new BackgroundSection(new Color(0.8901961f, 0.1882353f, 0.0627451f, 1), 100f, true),
        new BackgroundSection(new Color(0.9098039f, 0.2901961f, 0.1019608f, 1), 100f, true),
        new BackgroundSection(new Color(0.9294118f, 0.3921569f, 0.1215686f, 1), 100f, true),
        new BackgroundSection(new Color(0.9411765f, 0.4980392f, 0.1607843f, 1), 100f, true),
        new BackgroundSection(new Color(0.9686275f, 0.5843138f, 0.1764706f, 1), 100f, true),
        new BackgroundSection(new Color(0.9882353f, 0.6509804f, 0.2078431f, 1), 100f, true),
        new BackgroundSection(new Color(1, 0.7529412f, 0.2588235f, 1), 100f, true),
        new BackgroundSection(new Color(1, 0.8235294f, 0.3019608f, 1), 100f, true),
        new BackgroundSection(new Color(1, 0.9019608f, 0.3490196f, 1), 100f, true),
        new BackgroundSection(new Color(0.980392158f, 0.9490196f, 0.211764708f, 1), 300f, false)
    };

    public Material fireBackgroundMaterial;
    /// <summary>
    /// Indexed by (int)LevelStage, so it needs one entry per stage. The translucent entries tint
    /// the grass, earth, mantle and magma stages.
    /// </summary>
    readonly Color[] fireColorForLevelStage = new Color[]
    {
                Color.clear,
                Color.clear,
                new Color(255f/255, 0, 0, 60f/255),
                new Color(227f/255, 227f/255, 0, 60f/255),
                new Color(227f/255, 227f/255, 0, 20f/255),
                new Color(0, 0, 0, 100f/255),
                Color.clear
    };
}
