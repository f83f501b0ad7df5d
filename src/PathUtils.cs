using UnityEngine;

namespace GarvaNo
{
    public static class PathUtils
    {
        /// <summary>
        /// The path that monsters walk and roads follow: through the positions of path's children,
        /// in their order.
        /// </summary>
        public static LTSpline InitPathFollower(Transform path)
        {
            float totalStraightDistance;
            return InitPathFollower(path, out totalStraightDistance);
        }

        /// <param name="totalStraightDistance">The sum of the straight distances between
        /// consecutive points.</param>
        public static LTSpline InitPathFollower(Transform path, out float totalStraightDistance)
        {
            Vector3[] points = new Vector3[path.childCount];
            totalStraightDistance = 0f;
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = path.GetChild(i).position;
                if (i > 0)
                {
                    totalStraightDistance += Vector3.Distance(points[i - 1], points[i]);
                }
            }
            return new LTSpline(points);
        }
    }
}
