using UnityEngine;

/// <summary>
/// The main camera's view in world units. The camera is orthographic, so the view is
/// 2 * orthographicSize high and aspect times as wide.
/// </summary>
public static class CameraEdges
{
    public static Vector2 size
    {
        get
        {
            float height = 2f * Camera.main.orthographicSize;
            return new Vector2(height * Camera.main.aspect, height);
        }
    }

    public static Vector2 center
    {
        get { return (Vector2)Camera.main.transform.position; }
    }

    public static float left
    {
        get { return center.x - size.x / 2f; }
    }

    public static float right
    {
        get { return center.x + size.x / 2f; }
    }

    public static float top
    {
        get { return center.y + size.y / 2f; }
    }

    public static float bottom
    {
        get { return center.y - size.y / 2f; }
    }
}
