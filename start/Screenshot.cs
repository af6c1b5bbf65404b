// The start's `show`: the screen as a player would see it, printed one item a line, since nothing
// is drawn here. Shown also tells whether a touch could reach a control.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Screenshot
{
  /// <summary>
  /// Active, and on no CanvasGroup that is see-through (alpha 0) or, with interactable, that
  /// takes no input.
  /// </summary>
  public static bool Shown(GameObject go, bool interactable = false)
  {
    if (!go.activeInHierarchy)
    {
      return false;
    }
    for (Transform t = go.transform; t != null; t = t.parent)
    {
      CanvasGroup group = t.GetComponent<CanvasGroup>();
      if (group != null && (group.alpha <= 0 || interactable && !group.interactable))
      {
        return false;
      }
    }
    return true;
  }

  /// <summary>
  /// Screen and pop-ups shown (with their alpha while fading), the banner's height, every visible
  /// text, button, slider and toggle in scene order, the heart pieces, the obstacles, the
  /// background's fire colour and the game's sounds.
  /// </summary>
  public static void Show()
  {
    List<GameObject> all = Engine.SceneObjects.ToList();
    List<GameObject> screens = all.Where(go => go.GetComponent<ScreenSelectScript>() != null).ToList();
    Console.WriteLine("Screen: " + Groups(screens));
    Console.WriteLine("Pop-ups: " + Groups(all.Where(go => go.GetComponent<CanvasGroup>() != null && !screens.Contains(go)
      && go.transform.parent != null && go.transform.parent.GetComponent<AdjustToBannerScript>() != null)));
    if (Time.timeScale != 1)
    {
      Console.WriteLine("Time scale: " + F(Time.timeScale));
    }
    foreach (GameObject banner in all.Where(go => go.GetComponent<BannerPreviewScript>() != null))
    {
      Console.WriteLine("Banner: height " + F(((RectTransform)banner.transform).sizeDelta.y));
    }
    foreach (GameObject root in all.Where(go => go.transform.parent == null))
    {
      Controls(root.transform);
    }

    foreach (GameObject heart in all.Where(go => go.name.EndsWith(" Heart") && go.GetComponent<FireAnimationScript>() != null))
    {
      FireAnimationScript fire = heart.GetComponent<FireAnimationScript>();
      Console.WriteLine(heart.name + ": " + (heart.activeInHierarchy ? "shown" : "hidden") + ", x " + F(heart.transform.position.x)
        + (fire.onFire ? ", on fire" : "") + (fire.burnt ? ", burnt" : ""));
    }
    foreach (GameObject go in all)
    {
      string kind = go.GetComponent<CloudObstacleScript>() != null ? "Cloud"
        : go.GetComponent<DarkCloudObstacleScript>() != null ? "Dark Cloud"
        : go.GetComponent<FireObstacleScript>() != null ? "Fire" : null;
      if (kind != null)
      {
        Console.WriteLine("Obstacle " + kind + ": x " + F(go.transform.position.x) + ", y " + F(go.transform.position.y)
          + ", width " + F(go.transform.lossyScale.x));
      }
    }
    foreach (BackgroundScript background in all.Select(go => go.GetComponent<BackgroundScript>()).Where(b => b != null))
    {
      Color c = background.fireBackgroundMaterial.color;
      Console.WriteLine("Fire colour: RGBA(" + F(c.r) + ", " + F(c.g) + ", " + F(c.b) + ", " + F(c.a) + ")");
    }
    // The Audio Manager's sounds and the volume preview's copy; not the obstacles' own
    foreach (GameObject go in all.Where(go => go.GetComponent<AudioSource>() != null && go.GetComponent<ObstacleScript>() == null))
    {
      AudioSource sound = go.GetComponent<AudioSource>();
      Console.WriteLine("Sound " + go.name + ": volume " + F(sound.volume) + ", played " + sound.playCount);
    }
  }

  static string F(float value)
  {
    return value.ToString("F2", CultureInfo.InvariantCulture);
  }

  static string Groups(IEnumerable<GameObject> groups)
  {
    string shown = string.Join(", ", groups.Where(go => Shown(go)).Select(go => go.name + Alpha(go.GetComponent<CanvasGroup>().alpha)));
    return shown.Length > 0 ? shown : "none";
  }

  static string Alpha(float alpha)
  {
    return alpha < 1 ? " (alpha " + F(alpha) + ")" : "";
  }

  // The visible texts (with the alpha they are drawn with), buttons, sliders and toggles under
  // this transform; a control that takes no input is marked.
  static void Controls(Transform transform)
  {
    GameObject go = transform.gameObject;
    if (!Shown(go))
    {
      return;
    }
    string unreachable = Shown(go, true) ? "" : " (not clickable)";
    Text text = go.GetComponent<Text>();
    if (text != null)
    {
      float alpha = text.color.a;
      for (Transform t = transform; t != null; t = t.parent)
      {
        CanvasGroup group = t.GetComponent<CanvasGroup>();
        alpha *= group != null ? group.alpha : 1;
      }
      string quoted = "\"" + text.text.Replace("\n", "\\n") + "\"";
      Console.WriteLine("Text " + go.name + ": " + quoted + Alpha(alpha));
    }
    if (go.GetComponent<Button>() != null)
    {
      Console.WriteLine("Button " + go.name + unreachable);
    }
    Slider slider = go.GetComponent<Slider>();
    if (slider != null)
    {
      Console.WriteLine("Slider " + go.name + ": " + slider.value.ToString(slider.wholeNumbers ? "F0" : "F2", CultureInfo.InvariantCulture) + unreachable);
    }
    Toggle toggle = go.GetComponent<Toggle>();
    if (toggle != null)
    {
      Console.WriteLine("Toggle " + go.name + ": " + (toggle.isOn ? "on" : "off") + unreachable);
    }
    for (int i = 0; i < transform.childCount; i++)
    {
      Controls(transform.GetChild(i));
    }
  }
}
