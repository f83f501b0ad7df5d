// Stands in for LTSpline of the LeanTween library: a piecewise-linear path through the given points in order.
using UnityEngine;

public class LTSpline
{
    /// <summary>
    /// The path's total length.
    /// </summary>
    public float distance;

    private Vector3[] pts;
    // lengths[i] is the length of the path from pts[0] to pts[i].
    private float[] lengths;

    public LTSpline(params Vector3[] pts)
    {
        this.pts = pts;
        lengths = new float[pts.Length];
        for (int i = 1; i < pts.Length; i++)
        {
            lengths[i] = lengths[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
        }
        distance = lengths[pts.Length - 1];
    }

    /// <summary>
    /// Puts transform at the given fraction (0..1) of the path's length, facing along the segment
    /// it is on.
    /// </summary>
    public void place(Transform transform, float ratio)
    {
        float at = Mathf.Clamp(ratio, 0f, 1f) * distance;
        // The first segment that reaches "at"; segments of no length are passed over.
        int i = 0;
        while (i < pts.Length - 2 && (lengths[i + 1] < at || lengths[i + 1] == lengths[i]))
        {
            i++;
        }
        Vector3 start = pts[i];
        Vector3 direction = pts[i + 1] - start;
        float segmentLength = lengths[i + 1] - lengths[i];
        float t = segmentLength > 0 ? (at - lengths[i]) / segmentLength : 0f;
        transform.position = new Vector3(start.x + direction.x * t, start.y + direction.y * t, start.z + direction.z * t);
        transform.rotation = Quaternion.LookRotation(direction);
    }
}
