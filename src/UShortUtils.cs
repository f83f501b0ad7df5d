/*
 * Increments a ushort, wrapping 65535 back to 0 instead of overflowing.
 */
using UnityEngine;

namespace GarvaNo
{
    public class UShortUtils
    {
        public static ushort AddOneCircular(ushort u)
        {
            if (u < ushort.MaxValue)
            {
                return (ushort)(u + 1);
            }

            return 0;
        }
    }
}
