using UnityEngine;
using System;

namespace GarvaNo
{
    /// <summary>
    /// Save failures of this type are retried from a dialog instead of backing off.
    /// </summary>
    public class NoInternetException : Exception
    {
        // Throw this Exception if there is no Internet connection
    }
}
