/*
 * Fills one achievement row. Awake caches the Graphic beside the animated graphic and the cell's
 * CanvasGroup. UpdateWithAchievement then shows a received achievement fully opaque, with its
 * sprites loaded from Resources, or dims an unreceived one and hides its picture.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class AchievementCellScript : CellScript {
  public Text titleText;
  public Text descriptionText;
  public AnimatedGraphicScript animatedGraphicScript;
  private Graphic graphic;
  private CanvasGroup canvasGroup;

  void Awake ()
  {
    graphic = animatedGraphicScript.GetComponent<Graphic> ();
    canvasGroup = GetComponent<CanvasGroup> ();
  }

  public void UpdateWithAchievement (Achievement achievement, int index)
  {
    this.index = index;
    Color color = Color.white;
    if (achievement.received) {
      color.a = 1;
      canvasGroup.alpha = 1;
      animatedGraphicScript.framesPerSecond = achievement.framesPerSecond;
      Sprite[] sprites = new Sprite[achievement.spritePaths.Length];
      for (int i = 0; i < sprites.Length; i++) {
        sprites [i] = Resources.Load<Sprite> (achievement.spritePaths [i]);
      }
      animatedGraphicScript.frames = sprites;
    } else {
      color.a = 0;
      // Locked rows drop to 120 of 255 opacity, about 47 percent, while the zero alpha on the
      // graphic keeps the picture itself invisible.
      canvasGroup.alpha = 120f / 255f;
    }
    graphic.color = color;
    titleText.text = achievement.title;
    descriptionText.text = achievement.description;
  }
}
