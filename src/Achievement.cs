using System;
using UnityEngine;

public class Achievement
{
  /// <summary>
  /// Fired only when an achievement becomes received, never when it is cleared.
  /// </summary>
  public static Action<Achievement> ReceivedListeners;
  public Achievement (string title, string desc, string[] spritePaths, float framesPerSecond = 0)
  {
    this.title = title;
    this.description = desc;
    this.spritePaths = spritePaths;
    this.framesPerSecond = framesPerSecond;
    // Earned state is loaded at construction, keyed by title, so titles must stay unique and
    // unchanged.
    received = SavedReceived ();
  }

  /// <summary>
  /// Unique Name, Can Be Query Key
  /// </summary>
  public string title { get; private set; }

  /// <summary>
  /// Long Description
  /// </summary>
  public string description { get; private set; }


  /// <summary>
  /// Paths To Each Sprite
  /// </summary>
  public string[] spritePaths { get; private set; }

  /// <summary>
  /// Animation Speed In Frames Per Second
  /// </summary>
  public float framesPerSecond { get; private set; }

  public bool received { get; private set; } = false;

  /// <summary>
  /// Saves the flag under the title and, only when true, notifies listeners; calling it again with
  /// true notifies again.
  /// </summary>
  public void SetReceived (bool received = true)
  {
    this.received = received;
    EncryptedPlayerPrefs.SetBool(title, received);

    if (received && ReceivedListeners != null) {
      ReceivedListeners (this);
    }
  }

  private bool SavedReceived ()
  {
    return EncryptedPlayerPrefs.GetBool (title);
  }
}
