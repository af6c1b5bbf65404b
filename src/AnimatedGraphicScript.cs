using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Simply displays a list of sprites, used for the Deface Screen
/// </summary>
public class AnimatedGraphicScript : MonoBehaviour
{
    public Sprite[] frames; // Sprites to loop through

    public float framesPerSecond = 10f; // Framrate

    private Image image;     // The image to display

    private void Awake()
    {
        image = GetComponent<Image>();
    }

    /// <summary>
    /// Sets the images at the framerate
    /// </summary>
    void Update()
    {
        if (frames.Length == 0)
        {
            return;
        }

        // Driven by the global Time.time, so every instance shows the same phase and the animation
        // freezes when timeScale is 0. At t = 1.25 and 10 fps the frame is 12 modulo the frame
        // count.
        int index = Mathf.FloorToInt(Time.time * framesPerSecond);
        index = index % frames.Length;
        image.sprite = frames[index];
    }
}
