using System;

namespace Assets.Core.Models.Randoms
{
    /// <summary>
    /// Sine-based generator: each draw takes the fraction of sin(Seed) and moves Seed on by one,
    /// so one instance gives each game a different start.
    /// </summary>
    public class SinRandomModel
    {
        public SinRandomModel(int seed)
        {
            Seed = seed;
        }

        /// <summary>The state now; a new model with this seed repeats the draws that follow.</summary>
        public int Seed { get; private set; }

        /// <summary>An int with min &lt;= n &lt; max (min when the range is empty).</summary>
        public int FromRange(int max, int min = 0)
        {
            var x = Math.Sin(Seed + 1) * 10000;
            Seed++;
            var fraction = x - Math.Floor(x);
            return max > min ? min + (int) (fraction * (max - min)) : min;
        }
    }
}
