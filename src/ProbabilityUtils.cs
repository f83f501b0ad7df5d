using System;
using UnityEngine;

namespace GarvaNo
{
    public class ProbabilityUtils
    {
        /// <summary>
        /// <para>
        /// Creates a probability distribution with #chanceDistribution.Length possibilities.
        /// </para>
        /// <para>
        /// The probability of each outcome is #chanceDistribution(i) / sum(#chanceDistribution).
        /// </para>
        /// </summary>
        public static int ChoseUsingChanceDistribution(float[] chanceDistribution)
        {
            float sum = 0;
            for (int i = 0; i < chanceDistribution.Length; i++)
            {
                sum += chanceDistribution[i];
            }

            // Random.Range with floats can return sum itself, and the matching "<=" test below
            // still picks the last outcome then.
            float rand = UnityEngine.Random.Range(0f, sum);
            float rand_sum = 0f;

            for (int i = 0; i < chanceDistribution.Length; i++)
            {
                rand_sum += chanceDistribution[i];
                if (rand <= rand_sum)
                {
                    return i;
                }
            }

            // Reached only if float rounding leaves rand_sum just below rand. An empty array gives
            // -1.
            return chanceDistribution.Length - 1;
        }
    }
}
