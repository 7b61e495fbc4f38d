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
        /// <param name="collection">The items to build the tree from.</param>
        /// <param name="imageSource">The image source.</param>
        /// <returns></returns>
        public static List<object> GenerateTree (NetSuiteDimensionType dimensionType, IReadOnlyCollection<object> collection, string imageSource)
        {
            // Account dimensions are built with the account tree builder, and every other
            // dimension type uses the general one; both results are widened to object lists.
            return dimensionType == NetSuiteDimensionType.Account
                        ? NetSuiteHelper.GenerateAccountTree(collection, imageSource).ToList<object>()
                        : NetSuiteHelper.GenerateTree(collection, imageSource).ToList<object>();
        }
    }
}
