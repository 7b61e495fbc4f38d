/*
 * Turns a data object's tagging context into a source string and maps it through IMappingService
 * for a chosen connection. The extension methods choose the source by mapping type (entity
 * identifier, year, month, year plus month, or unit) and pass it to IMappingFinder.GetMappedValue.
 * Every period-based type starts from the default duration period of the context period's
 * category. MappingFinder is the default finder: the finder-less overload uses it, and subclasses
 * such as the caching finder override its virtual lookups.
 */
using System;
using System.Linq;

using Common.Extensions;

using Data;
using Data.Enums;
using Data.Interfaces;

using DataAdaptors.Common.Contracts;

using EnsureThat;

namespace Services.Contracts.Mapping
{
    public static class MappingServiceExtensions
    {
        /// <summary>
        /// Convenience overload that resolves through the shared MappingFinder.Instance, so nothing
        /// is cached between calls.
        /// </summary>
        public static MappedValue GetMappedValue(this IMappingService mappingService,
                                                   MappingIdentifierType type,
                                                   IGenericDataObject dataObject,
                                                   IGenericDataConnection selectedConnection,
                                                   IRatDocument document)
        {
            return GetMappedValue(mappingService, type, dataObject, selectedConnection, document, MappingFinder.Instance);
        }

        /// <summary>
        /// Overload that takes an explicit finder, so a caching subclass can be shared across many
        /// data objects and calls.
        /// </summary>
        public static MappedValue GetMappedValue(this IMappingService mappingService,
                                                   MappingIdentifierType type,
                                                   IGenericDataObject dataObject,
                                                   IGenericDataConnection selectedConnection,
                                                   IRatDocument document,
                                                   IMappingFinder mappingFinder)
        {
            // Each branch builds a different source string, and every one ends in
            // mappingFinder.GetMappedValue with the matching mapping type.
            switch (type)
            {
                case MappingIdentifierType.EntityIdentifier:
                    return GetMappedEntityValue(mappingService,
                                                dataObject,
                                                selectedConnection,
                                                document,
                                                mappingFinder);
                case MappingIdentifierType.PeriodYear:
                    return GetMappedYearValue(mappingService,
                                              dataObject,
                                              selectedConnection,
                                              document,
                                              mappingFinder);
                case MappingIdentifierType.PeriodMonth:
                    return GetMappedMonthValue(mappingService,
                                               dataObject,
                                               selectedConnection,
                                               document,
                                               mappingFinder);
                case MappingIdentifierType.PeriodTime:
                    return GetMappedTimeValue(mappingService,
                                              dataObject,
                                              selectedConnection,
                                              document,
                                              mappingFinder);
                case MappingIdentifierType.UnitValue:
                    return GetMappedUnitValue(mappingService,
                                              dataObject,
                                              selectedConnection,
                                              document,
                                              mappingFinder);
                // Any value outside the five handled types throws, including an integer cast to
                // the enum.
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// The source value is the EntityIdentifier of the document entity found through the
        /// context's EntityId, not that id itself.
        /// </summary>
        public static MappedValue GetMappedEntityValue(this IMappingService mappingService,
                                                       IGenericDataObject dataObject,
                                                       IGenericDataConnection selectedConnection,
                                                       IRatDocument document,
                                                       IMappingFinder mappingFinder)
        {
            string entityIdentifier = mappingFinder.GetEntityIdentifier(dataObject, document);
            return mappingFinder.GetMappedValue(mappingService, MappingIdentifierType.EntityIdentifier, selectedConnection, entityIdentifier);
        }

        public static MappedValue GetMappedYearValue(this IMappingService mappingService,
                                                     IGenericDataObject dataObject,
                                                     IGenericDataConnection selectedConnection,
                                                     IRatDocument document,
                                                     IMappingFinder mappingFinder)
        {
            // All three period mappers read the start date of the category's default duration
            // period, not the start date of the context period itself.
            var taggingContextPeriodCategory = mappingFinder.GetPeriodCategoryClosing(dataObject, document);

            // Year only: a start date with Year 2023 gives the source value "2023".
            string taggingContextPeriodCategoryYear = $"{taggingContextPeriodCategory.StartDate.Year}";
            return mappingFinder.GetMappedValue(mappingService, MappingIdentifierType.PeriodYear, selectedConnection, taggingContextPeriodCategoryYear);
        }

        public static MappedValue GetMappedMonthValue(this IMappingService mappingService,
                                                      IGenericDataObject dataObject,
                                                      IGenericDataConnection selectedConnection,
                                                      IRatDocument document,
                                                      IMappingFinder mappingFinder)
        {
            var taggingContextPeriodCategory = mappingFinder.GetPeriodCategoryClosing(dataObject, document);

            // The month number is not padded, so Month 4 gives "4", not "04".
            string taggingContextPeriodCategoryMonth = $"{taggingContextPeriodCategory.StartDate.Month}";
            return mappingFinder.GetMappedValue(mappingService, MappingIdentifierType.PeriodMonth, selectedConnection, taggingContextPeriodCategoryMonth);
        }

        public static MappedValue GetMappedTimeValue(this IMappingService mappingService,
                                                     IGenericDataObject dataObject,
                                                     IGenericDataConnection selectedConnection,
                                                     IRatDocument document,
                                                     IMappingFinder mappingFinder)
        {
            var taggingContextPeriodCategory = mappingFinder.GetPeriodCategoryClosing(dataObject, document);

            // Year, a literal M, then the unpadded month: Year 2023 with Month 4 gives "2023M4".
            string taggingContextPeriodCategoryTime = $"{taggingContextPeriodCategory.StartDate.Year}M{taggingContextPeriodCategory.StartDate.Month}";
            return mappingFinder.GetMappedValue(mappingService, MappingIdentifierType.PeriodTime, selectedConnection, taggingContextPeriodCategoryTime);
        }

        public static MappedValue GetMappedUnitValue(this IMappingService mappingService,
                                                     IGenericDataObject dataObject,
                                                     IGenericDataConnection selectedConnection,
                                                     IRatDocument document,
                                                     IMappingFinder mappingFinder)
        {
            // Gives the unit's numerator value, or an empty string when the context unit is
            // missing from the document; that empty string is still sent for mapping.
            string unitValue = mappingFinder.GetUnitValue(dataObject, document);
            return mappingFinder.GetMappedValue(mappingService, MappingIdentifierType.UnitValue, selectedConnection, unitValue);
        }
    }

    /// <summary>
    /// Default finder; its lookups are virtual so subclasses can add caching while calling back
    /// into these rules.
    /// </summary>
    public class MappingFinder : IMappingFinder
    {
        /// <summary>
        /// Shared default instance; the constructor is protected, so outside code either uses this
        /// instance or subclasses the finder.
        /// </summary>
        public static IMappingFinder Instance { get; } = new MappingFinder();

        protected MappingFinder()
        {
        }

        public virtual string GetEntityIdentifier(IGenericDataObject dataObject, IRatDocument document)
        {
            string dataObjectEntityId = dataObject.TaggingContext.EntityId;
            // Single throws when no entity or more than one entity has the matching Id, so each
            // context entity must appear in the document exactly once.
            return document.Entities.Single(entity => entity.Id == dataObjectEntityId).EntityIdentifier;
        }

        public virtual string GetUnitValue(IGenericDataObject dataObject, IRatDocument document)
        {
            string dataObjectUnitId = dataObject.TaggingContext.UnitId;
            // SingleOrDefault tolerates a missing unit, which yields an empty string, but more
            // than one unit with that id still throws.
            var taggingContextUnit = document.Units.SingleOrDefault(u => u.Id == dataObjectUnitId);
            return taggingContextUnit == null ? string.Empty : taggingContextUnit.Numerator.Value;
        }

        public virtual XbrlPeriod GetPeriodCategoryClosing(IGenericDataObject dataObject, IRatDocument document)
        {
            string dataObjectPeriodId = dataObject.TaggingContext.PeriodId;
            // Finds the context period only to read its category id; exactly one period must have
            // that Id, or Single throws.
            int taggingContextPeriodCategory = document.Periods.Single(period => period.Id == dataObjectPeriodId).CategoryId;
            // Picks the single duration period in that category that has role NotApplicable and is
            // marked default. For example, a context period with CategoryId 3 resolves to that one
            // period in category 3, which may be the context period itself. Zero matches, or more
            // than one, throw.
            return document.Periods.Single(period => period.Type == TaxonomyData.Enums.PeriodType.Duration &&
                                                     period.Role == TaxonomyData.PeriodRole.NotApplicable &&
                                                     period.IsDefault &&
                                                     period.CategoryId == taggingContextPeriodCategory);
        }

        public virtual MappedValue GetMappedValue(IMappingService mappingService, MappingIdentifierType mappingType, IGenericDataConnection selectedConnection, string sourceValue)
        {
            // A null connection maps under an empty connection id instead of failing; the result
            // keeps the unmapped source as DocumentValue and the service's answer as AdaptorValue.
            return new MappedValue(sourceValue, mappingService.GetMappedValue(mappingType, selectedConnection?.UniqueId ?? string.Empty, sourceValue, false));
        }
    }
}
