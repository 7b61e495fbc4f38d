/*
 * Computes the straight-line distance between two points; the squared differences are summed in
 * float and only then widened to double for Math.Sqrt.
 */
using System;

namespace Common.Helpers
{
    // ReSharper disable once InconsistentNaming
    public static class DistanceHelper
    {
        public static double CalculateEuclidean(float x1, float y1, float x2, float y2)
        {
            return Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
        }
    }
}
