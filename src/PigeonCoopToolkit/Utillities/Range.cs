/*
 * A serializable min/max pair with an inclusive range test.
 */
using System;
using UnityEngine;

namespace PigeonCoopToolkit.Utillities
{
    [Serializable]
    public class Range
    {
        public float Min;
        public float Max;

        public bool WithinRange(float value)
        {
            // Both ends count as inside; if Min is above Max, no value passes.
            return Min <= value && Max >= value;
        }
    }
}
