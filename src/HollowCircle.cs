/*
 * Redraws a circle of the given radius as a line strip on every frame.
 */
using UnityEngine;

/// <summary>
/// Visual helper, unused
/// </summary>
public class HollowCircle : MonoBehaviour
{
    private LineRenderer lineRenderer;

    public int segments = 360;
    public float radius = 3;

    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
    }

    void Update()
    {
        float x;
        float y;
        float angle = 0f;

        // The angle grows before each point is set, so with 360 segments the points run from 1 to
        // 362 degrees and the two extra points close the ring.
        int numPoints = segments + 2;
        float increasePerSegment = 1f / segments;

        lineRenderer.positionCount = numPoints;

        for (int i = 0; i < numPoints; i++)
        {
            angle += (2 * Mathf.PI) * increasePerSegment;

            x = radius * Mathf.Cos(angle);
            y = radius * Mathf.Sin(angle);

            lineRenderer.SetPosition(i, new Vector3(x, y, 0));
        }
    }
}
