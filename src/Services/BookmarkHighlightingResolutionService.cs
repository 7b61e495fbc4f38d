/*
 * Works out how a bookmark is drawn in the rich editor: background colour, marker type, marker pen
 * and marker weight. All values come from the bookmarks highlighting settings section, read once
 * into static fields. The common settings decide whether a range is highlighted and give marker
 * type and weight. Colours come from mode-specific settings chosen by the bookmark's highlighting
 * mode (period and tags, accounting balance or adaptor type). Within those settings, the readonly
 * ("protected") flag and, for backgrounds, the prior-period flag pick the final colour.
 */
using Common;
using DevExpress.Xpf.RichEdit;
using Services.Presentation;
using Services.Presentation.Contracts;
using SuccincT.Options;
using System;
using System.Linq;
using System.Windows.Media;
using TaxonomyData.Enums;
using GalveRia;

namespace Services
{
    internal sealed class BookmarkHighlightingResolutionService : IBookmarkHighlightingResolutionService
    {
        /// <summary>
        /// Shared gray pen for bookmarks that are not anchor bookmarks, so their markers never
        /// follow the highlighting settings.
        /// </summary>
        private static readonly RichEditPen DefaultBracketsPen = new RichEditPen(Color.FromRgb(127, 127, 127));

        /// <summary>
        /// These static readonly fields take the settings objects from the section once, when the
        /// type is first initialized, and every call after that uses those same objects.
        /// </summary>
        private static readonly CommonHighlightingSettings CommonHighlightingSettings
            = CustomAppSettingsSectionBase<BookmarksHighlightingSettings>.Current.CommonHighlightingSettings;

        private static readonly AccountingBalanceHighlightingSettings AccountingBalanceHighlightingSettings
            = CustomAppSettingsSectionBase<BookmarksHighlightingSettings>.Current.AccountingBalanceHighlightingSettings;

        private static readonly AdaptorTypeHighlightingSettings AdaptorTypeHighlightingSettings
            = CustomAppSettingsSectionBase<BookmarksHighlightingSettings>.Current.AdaptorTypeHighlightingSettings;

        private static readonly PeriodAndTagsHighlightingSettings PeriodAndTagsHighlightingSettings
            = CustomAppSettingsSectionBase<BookmarksHighlightingSettings>.Current.PeriodAndTagsHighlightingSettings;

        public Option<string> GetBackgroundColor(BookmarkRenderingInfo renderingInfo)
        {
            // An empty option means no background is drawn, which covers non-anchor bookmarks and
            // bookmarks whose protected or unprotected highlighting is switched off.
            if (!ShouldHighlightBookmarkRange(renderingInfo))
            {
                return Option<string>.None();
            }

            // The two flags pick one of four colours. For example, a readonly prior-period
            // bookmark gets ProtectedDOPriorPeriodHighlightColor, and an editable current-period
            // one gets UnprotectedDOCurrentPeriodHighlightColor.
            return renderingInfo.IsPreviousPeriod
                ? renderingInfo.IsReadonly
                    ? SelectHighlightingSettings(renderingInfo).ProtectedDOPriorPeriodHighlightColor
                    : SelectHighlightingSettings(renderingInfo).UnprotectedDOPriorPeriodHighlightColor 
                : renderingInfo.IsReadonly
                    ? SelectHighlightingSettings(renderingInfo).ProtectedDOCurrentPeriodHighlightColor
                    : SelectHighlightingSettings(renderingInfo).UnprotectedDOCurrentPeriodHighlightColor;
        }

        public BookmarkMarkerType GetBookmarkMarkerType(BookmarkRenderingInfo renderingInfo)
        {
            return renderingInfo.IsReadonly
                ? CommonHighlightingSettings.ProtectedDOBookmarkMarkersType
                : CommonHighlightingSettings.UnprotectedDOBookmarkMarkersType;
        }

        public RichEditPen GetBookmarkMarkerPen(BookmarkRenderingInfo renderingInfo)
        {
            // Anchor bookmarks get a new pen on each call, coloured from the mode-specific
            // settings. All other bookmarks share the default gray pen.
            if (renderingInfo.IsAnchorBookmark)
            {
                var mediaColor = renderingInfo.IsReadonly
                    ? SelectHighlightingSettings(renderingInfo).GetProtectedDOBookmarkMarkersMediaColor()
                    : SelectHighlightingSettings(renderingInfo).GetUnprotectedDOBookmarkMarkersMediaColor();

                return new RichEditPen(mediaColor);
            }

            return DefaultBracketsPen;
        }

        public int GetBookmarkMarkerWeight(BookmarkRenderingInfo renderingInfo)
        {
            return renderingInfo.IsReadonly
                ? CommonHighlightingSettings.ProtectedDOBookmarkMarkersWeight
                : CommonHighlightingSettings.UnprotectedDOBookmarkMarkersWeight;
        }

        private static bool ShouldHighlightBookmarkRange(BookmarkRenderingInfo renderingInfo)
        {
            // Since && binds tighter than ||, the inner clause is true when the bookmark is
            // readonly with protected highlighting on, or editable with unprotected highlighting
            // on. Any of this applies only to anchor bookmarks.
            return
                renderingInfo.IsAnchorBookmark
                && (
                    renderingInfo.IsReadonly && CommonHighlightingSettings.IsProtectedDOHighlighted
                    || !renderingInfo.IsReadonly && CommonHighlightingSettings.IsUnprotectedDOHighlighted
                );
        }

        private static HighlightingModeSettingsBase SelectHighlightingSettings(BookmarkRenderingInfo renderingInfo)
        {
            // An unrecognized mode throws InvalidOperationException, and that exception reaches
            // callers of GetBackgroundColor and, for anchor bookmarks, GetBookmarkMarkerPen.
            switch (renderingInfo.HighlightingMode)
            {
                case BookmarkHighlightingMode.PeriodAndTags:
                    return renderingInfo.IsTagged
                        ? PeriodAndTagsHighlightingSettings.TaggedDOHighlightingSettings
                        : PeriodAndTagsHighlightingSettings.UntaggedDOHighlightingSettings;

                case BookmarkHighlightingMode.AccountingBalance:
                    // Any balance type other than debit, credit or mixed falls to the
                    // not-applicable settings.
                    switch (renderingInfo.BalanceType)
                    {
                        case BalanceType.Debit: return AccountingBalanceHighlightingSettings.DebitDOHighlightingSettings;
                        case BalanceType.Credit: return AccountingBalanceHighlightingSettings.CreditDOHighlightingSettings;
                        case BalanceType.Mixed: return AccountingBalanceHighlightingSettings.MixedBalanceDOHighlightingSettings;
                        default: return AccountingBalanceHighlightingSettings.NotApplicableBalanceDOHighlightingSettings;
                    }

                case BookmarkHighlightingMode.AdaptorType:
                    return GetAdaptorTypeHighlightingSettings(renderingInfo.AdaptorType);

                default:
                    throw new InvalidOperationException($"Unknown BookmarkHighlightingMode: {renderingInfo.HighlightingMode}");
            }
        }

        private static HighlightingModeSettingsBase GetAdaptorTypeHighlightingSettings(string adaptorType)
        {
            // A missing or blank adaptor type is treated the same as a manual adaptor.
            if (string.IsNullOrWhiteSpace(adaptorType)
                || adaptorType == typeof(ManualDataAdaptor).FullName)
            {
                return AdaptorTypeHighlightingSettings.ManualDOHighlightingSettings;
            }

            if (adaptorType == typeof(Services.ReportVariables.ReportVariableDataAdaptor).FullName)
            {
                return AdaptorTypeHighlightingSettings.ReportVariableDOHighlightingSettings;
            }

            // string.Contains is ordinal and case-sensitive. Because this check runs before the
            // Essbase, OneStream, NetSuite and Excel checks, any type name containing this
            // substring is matched here first.
            if (adaptorType.Contains("HFM")) // Intentional check for both HfmDataAdaptor and HfmWebDataAdaptor
            {
                return AdaptorTypeHighlightingSettings.HfmDOHighlightingSettings;
            }

            if (adaptorType == typeof(Essbase.EssbaseDataAdaptor).FullName)
            {
                return AdaptorTypeHighlightingSettings.EssbaseDOHighlightingSettings;
            }

            if (adaptorType == typeof(OneStream.Models.OneStreamDataAdaptor).FullName)
            {
                return AdaptorTypeHighlightingSettings.OneStreamDOHighlightingSettings;
            }

            if (adaptorType == typeof(NetSuite.NetSuiteDataAdaptor).FullName)
            {
                return AdaptorTypeHighlightingSettings.NetSuiteDOHighlightingSettings;
            }

            // This substring check comes after the exact type-name checks, so those names are
            // matched first. It still precedes the calculation adaptor check.
            if (adaptorType.Contains("Excel")) // Intentional check for both ExcelDataAdaptor and ExcelWebDataAdaptor
            {
                return AdaptorTypeHighlightingSettings.ExcelDOHighlightingSettings;
            }

            if (adaptorType == typeof(Services.CalculationAdaptor.CalculationDataAdaptor).FullName)
            {
                return AdaptorTypeHighlightingSettings.CalculationsDOHighlightingSettings;
            }

            // This should actually never happen because all known cases above are checked specifically,
            // including there's a specific case for ManualDataAdaptor hard-coded,
            // and all cases below is a fallback for possibly missing something,
            // but in reality it does not happen. However, there's no harm in leaving this as a safety measure.
            return AdaptorTypeHighlightingSettings.ManualDOHighlightingSettings;
        }
    }
}
