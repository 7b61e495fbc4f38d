using System.Collections.Generic;
using System.Linq;
using TaxonomyData.Enums;

namespace Data.Helpers
{
    public static class TaggingHelper
    {
        /// <summary>
        /// Gets the Specific XbrlPeriod or falls back to the first default period with a {CURRENT} label.
        /// </summary>
        /// <param name="periods">The list of XbrlPeriods to choose from.</param>
        /// <param name="periodType">The required PeriodType</param>
        /// <param name="labelType">The required period role.</param>
        /// <param name="periodCategoryId">The required ID for the PeriodCategory</param>
        /// <returns>The chosen XbrlPeriod.</returns>
        public static XbrlPeriod GetPeriodReference(IReadOnlyCollection<XbrlPeriod> periods, PeriodType periodType,
            TaxonomyData.PeriodRole labelType, int periodCategoryId)
        {
            switch (periodType)
            {
                case PeriodType.Duration:
                case PeriodType.Instant:
                    // Tries an exact default match on category, role and type first, then falls
                    // back to the default period of that category with no particular role, of any type.
                    return periods.FirstOrDefault(period => period.CategoryId == periodCategoryId
                                                            && period.IsDefault && period.Role == labelType
                                                            && period.Type == periodType)
                           ?? periods.First(period => period.CategoryId == periodCategoryId
                                                      && period.IsDefault && period.Role == TaxonomyData.PeriodRole.NotApplicable);
                case PeriodType.NotApplicable:
                    // The role is ignored here, and First throws if no default period of this type
                    // exists for the category.
                    return periods.First(period => period.CategoryId == periodCategoryId
                                                   && period.IsDefault && period.Type == periodType);
            }

            // Period types outside the three cases return null instead of throwing.
            return null;
        }
    }
}
