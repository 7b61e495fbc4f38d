using System;
using System.Collections.Generic;
using System.Linq;
using static NetSuite.Helpers.Enums;

namespace NetSuite.Helpers
{
    public class TreeGenerator
    {
        /// <summary>
        /// Generates the tree.
        /// </summary>
        /// <param name="dimensionType">Type of the dimension.</param>
        /// <param name="toList">To list.</param>
        /// <param name="imageSource">The image source.</param>
        /// <returns></returns>
        public static List<object> GenerateTree (NetSuiteDimensionType dimensionType, IReadOnlyCollection<object> toList, string imageSource)
        {
            // Account dimensions are built with the account tree builder, and every other
            // dimension type uses the general one; both results are widened to object lists.
            return dimensionType == NetSuiteDimensionType.Account
                        ? NetSuiteHelper.GenerateAccountTree(toList, imageSource).ToList<object>()
                        : NetSuiteHelper.GenerateTree(toList, imageSource).ToList<object>();
        }
    }
}
