/*
 * One pending AWS save: a record key with its retry time and backoff.
 */
using UnityEngine;
using System;

namespace GarvaNo
{
    public class EnsureSaveItem
    {
        public string Key;
        public byte Priority;
        public bool BlockUIAndRetry;
        public DateTime NextRetryUtc;
        public float NextPostponeMins;
    }
}
