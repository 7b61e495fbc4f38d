/*
 * Exposes the reporting context: author settings; observable collections of currencies, entities,
 * periods and units; the current currency, entity, period and period category id; period reference
 * lookups; and a currency search by code.
 */
using System.Collections.ObjectModel;
using Data;
using TaxonomyData;
using TaxonomyData.Enums;

namespace Services.Contracts
{
    public interface IReportingSettingsService
    {
        IAuthorSettings AuthorSettings { get; }
        /// <summary>
        /// ObservableCollection raises change notifications, so bound views update when items are
        /// added or removed.
        /// </summary>
        ObservableCollection<XbrlUnit> Currencies { get; }
        XbrlUnit CurrentCurrency { get; }
        XbrlEntity CurrentEntity { get; }
        XbrlPeriod CurrentPeriod { get; }
        int CurrentPeriodCategoryId { get; }
        ObservableCollection<XbrlEntity> Entities { get; }
        /// <summary>
        /// The only settable member here: a flag for whether a links refresh is running.
        /// </summary>
        bool IsRefreshLinksInProgress { get; set; }
        ObservableCollection<XbrlPeriod> Periods { get; }
        ObservableCollection<XbrlUnit> Units { get; }

        XbrlPeriod GetPeriodReference(PeriodType periodType, PeriodRole labelType);
        /// <summary>
        /// Same lookup as above with an explicit period category id.
        /// </summary>
        XbrlPeriod GetPeriodReference(PeriodType periodType, PeriodRole labelType, int periodCategoryId);
        XbrlUnit TryFindCurrency(string code);
    }
}
