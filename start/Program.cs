// The start: what Unity's player loop would do for the game. It builds the scene (Scene.cs), runs
// frames at 60 a second and turns typed commands, one a line, into touches, key presses, clicks,
// slider and toggle moves and application pauses; `show` prints the screen.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
  const float FrameTime = 1f / 60;

  public static void Main()
  {
    Run(Console.In);
  }

  /// <summary>
  /// Builds the scene and runs its first frame, then carries out each command until `quit`, the
  /// end of the input or Application.Quit (which ends the start after its frame).
  /// </summary>
  public static void Run(TextReader input)
  {
    try
    {
      Scene.Build();
      Frames(1);
      string line;
      while (!Engine.quitRequested && (line = input.ReadLine()) != null && Execute(line.Trim()))
      {
      }
    }
    finally
    {
      Engine.Shutdown();
    }
  }

  // Carries out one command; false ends the start. A script's exception is logged as the engine
  // logs those of its messages, and the start goes on.
  static bool Execute(string line)
  {
    string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0 || words[0].StartsWith("#"))
    {
      return true;
    }
    string rest = line.Substring(words[0].Length).Trim();
    try
    {
      if (words[0] == "quit")
      {
        return false;
      }
      if (!Command(words[0], rest))
      {
        Console.WriteLine("Unknown command: " + line);
      }
    }
    catch (Exception e)
    {
      Engine.Errors.Add(e);
      Console.Error.WriteLine(e.GetType().Name + " in `" + line + "`: " + e.Message + "\n" + e.StackTrace);
    }
    return true;
  }

  // False for a command it does not know.
  static bool Command(string command, string rest)
  {
    float number;
    switch (command)
    {
      case "wait":
        if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out number) || number < 0)
        {
          return false;
        }
        Frames((int)Math.Round(number / FrameTime));
        return true;
      case "tap":
        if (rest != "left" && rest != "right")
        {
          return false;
        }
        Input.AddTouch(new Vector2(Screen.width * (rest == "left" ? 0.25f : 0.75f), Screen.height / 2f));
        Frames(1);
        return true;
      case "key":
        KeyCode key;
        if (rest.Length > 0 && char.IsLetter(rest[0]) && Enum.TryParse(rest, true, out key))
        {
          Input.PressKey(key);
          Frames(1);
        }
        else
        {
          Console.WriteLine("Unknown key: " + rest);
        }
        return true;
      case "click":
        Button button = Control<Button>(rest, "button");
        if (button != null)
        {
          button.onClick.Invoke();
        }
        return true;
      case "slide":
        int space = rest.LastIndexOf(' ');
        if (space < 0 || !float.TryParse(rest.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
        {
          return false;
        }
        Slider slider = Control<Slider>(rest.Substring(0, space).Trim(), "slider");
        if (slider != null)
        {
          slider.value = number;
          // Letting go of the handle
          foreach (IPointerUpHandler handler in slider.GetComponents<MonoBehaviour>().OfType<IPointerUpHandler>())
          {
            handler.OnPointerUp(new PointerEventData());
          }
        }
        return true;
      case "toggle":
        Toggle toggle = Control<Toggle>(rest, "toggle");
        if (toggle != null)
        {
          toggle.isOn = !toggle.isOn;
        }
        return true;
      case "app":
        if (rest != "pause" && rest != "resume")
        {
          return false;
        }
        Engine.ApplicationPause(rest == "pause");
        return true;
      case "show":
        Screenshot.Show();
        return true;
    }
    return false;
  }

  // Frames at 60 a second, until they are done or the game has asked to quit.
  static void Frames(int count)
  {
    for (int i = 0; i < count && !Engine.quitRequested; i++)
    {
      Engine.RunFrame(FrameTime);
    }
  }

  /// <summary>
  /// The control of that name, if a touch could reach it (Screenshot.Shown); otherwise prints
  /// why not and gives null.
  /// </summary>
  static T Control<T>(string name, string kind) where T : Component
  {
    T[] found = Engine.SceneObjects.Where(go => go.name == name).Select(go => go.GetComponent<T>()).Where(c => c != null).ToArray();
    T reachable = found.FirstOrDefault(c => Screenshot.Shown(c.gameObject, true));
    if (found.Length == 0)
    {
      Console.WriteLine("No " + kind + " named " + name);
    }
    else if (reachable == null)
    {
      Console.WriteLine("The " + kind + " " + name + " is not clickable: it is on a hidden screen or pop-up, or inactive");
    }
    return reachable;
  }
}
