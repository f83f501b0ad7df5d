using System;

namespace GarvaNo
{
    public static class MathUtils
    {
        /// <summary>
        /// Rounds a value for display to one decimal, halves away from zero: 45.25 shows as 45.3
        /// and 16.0000006 as 16.
        /// </summary>
        public static float Round(float value)
        {
            return (float)Math.Round(value, 1, MidpointRounding.AwayFromZero);
        }
    }
}
