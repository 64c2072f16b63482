/*
 * Clamps a number into a range and gives random integers from one lazily created, shared Random.
 */
using System;
using System.Linq;

namespace ElleVan
{
    public class MathUtil
    {

        public static double range(double value, double min, double max) {
            // If min exceeds max, min wins: range(5, 10, 0) gives 10.
            return Math.Max(Math.Min(value, max), min);
        }

        private static Random random;
        public static int randomInt(int start, int endNotIncluded)
        {
            if (random == null)
            {
                random = new Random();
            }
            return random.Next(start, endNotIncluded);
        }
    }
}
