using UnityEngine;

namespace GarvaNo
{
    public static class Vector3Utils
    {
        /// <summary>
        /// Removes angles greater than 180 and converts them to -180, thus keeping their original rotation (mathematically).
        /// </summary>
        /// <returns>The vector with inverted angles.</returns>
        public static Vector3 ExpressAngleVectorToMinus180Plus180(Vector3 vector)
        {
            float angleX = vector.x;
            float angleY = vector.y;
            float angleZ = vector.z;

            // One shift per component, so only inputs within -540..540 end up in -180..180. For
            // example, 270 becomes -90. Exactly 180 and -180 stay unchanged.
            if (angleX > 180)
                angleX = angleX - 360;
            if (angleY > 180)
                angleY = angleY - 360;
            if (angleZ > 180)
                angleZ = angleZ - 360;

            if (angleX < -180)
                angleX = angleX + 360;
            if (angleY < -180)
                angleY = angleY + 360;
            if (angleZ < -180)
                angleZ = angleZ + 360;

            return new Vector3(angleX, angleY, angleZ);
        }
    }
}
