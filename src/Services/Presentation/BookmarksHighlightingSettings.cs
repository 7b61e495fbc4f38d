/*
 * Holds the bookmark highlighting configuration as a tree of plain settable properties read
 * through CustomAppSettingsSectionBase. The root groups the common marker settings with colour
 * sets chosen by tag state, accounting balance and adaptor type, and every colour set reuses
 * HighlightingModeSettingsBase. Members of CommonHighlightingSettings map to XML attributes;
 * marker types are stored as raw integers and turned into BookmarkMarkerType only when read.
 * Colours stay strings, and only the marker colours have helpers that parse them into WPF colours.
 */
using Common;
using Services.Presentation.Contracts;
using System;
using System.Windows.Media;

namespace Services.Presentation
{
	public class BookmarksHighlightingSettings : CustomAppSettingsSectionBase<BookmarksHighlightingSettings>
	{
		public CommonHighlightingSettings CommonHighlightingSettings { get; set; }

		public PeriodAndTagsHighlightingSettings PeriodAndTagsHighlightingSettings { get; set; }

		public AccountingBalanceHighlightingSettings AccountingBalanceHighlightingSettings { get; set; }

		public AdaptorTypeHighlightingSettings AdaptorTypeHighlightingSettings { get; set; }
	}

	public class CommonHighlightingSettings
	{
		[System.Xml.Serialization.XmlAttribute]
		public bool IsProtectedDOHighlighted { get; set; }

		/// <summary>
		/// The XML attribute keeps the name of the computed enum property below, while the stored
		/// value is the raw integer decoded by ConvertBookmarkMarkerTypeFromInt.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("ProtectedDOBookmarkMarkersType")]
		public int ProtectedDOBookmarkMarkersTypeAttribute { get; set; }

		[System.Xml.Serialization.XmlAttribute]
		public int ProtectedDOBookmarkMarkersWeight { get; set; }

		[System.Xml.Serialization.XmlAttribute]
		public bool IsUnprotectedDOHighlighted { get; set; }

		[System.Xml.Serialization.XmlAttribute("UnprotectedDOBookmarkMarkersType")]
		public int UnprotectedDOBookmarkMarkersTypeAttribute { get; set; }

		[System.Xml.Serialization.XmlAttribute]
		public int UnprotectedDOBookmarkMarkersWeight { get; set; }

		/// <summary>
		/// Get-only, so the XML serializer skips it; it is recomputed from the integer on every
		/// read.
		/// </summary>
		public BookmarkMarkerType ProtectedDOBookmarkMarkersType => ConvertBookmarkMarkerTypeFromInt(ProtectedDOBookmarkMarkersTypeAttribute);
		
		public BookmarkMarkerType UnprotectedDOBookmarkMarkersType => ConvertBookmarkMarkerTypeFromInt(UnprotectedDOBookmarkMarkersTypeAttribute);

		/// <summary>
		/// Stored values are one above the enum value: typeIndex 3 checks 2 and returns that member
		/// if BookmarkMarkerType defines 2. Any value whose shifted result is not a defined member
		/// falls back to None instead of throwing.
		/// </summary>
		private static BookmarkMarkerType ConvertBookmarkMarkerTypeFromInt(int typeIndex)
		{
			return Enum.IsDefined(typeof(BookmarkMarkerType), typeIndex - 1) ? (BookmarkMarkerType)(typeIndex - 1) : BookmarkMarkerType.None;
		}
	}

	public class PeriodAndTagsHighlightingSettings
	{
		public HighlightingModeSettingsBase TaggedDOHighlightingSettings { get; set; }

		public HighlightingModeSettingsBase UntaggedDOHighlightingSettings { get; set; }
	}

	/// <summary>
	/// One instance per highlighting category, each split into protected and unprotected colours
	/// and, for highlight colours, current and prior period.
	/// </summary>
	public class HighlightingModeSettingsBase
	{
		/// <summary>
		/// The period highlight colours have no parsing helper here, so they are returned as
		/// strings.
		/// </summary>
		public string ProtectedDOCurrentPeriodHighlightColor { get; set; }

		public string ProtectedDOPriorPeriodHighlightColor { get; set; }

		public string ProtectedDOBookmarkMarkersColor { get; set; }

		public string UnprotectedDOCurrentPeriodHighlightColor { get; set; }

		public string UnprotectedDOPriorPeriodHighlightColor { get; set; }

		public string UnprotectedDOBookmarkMarkersColor { get; set; }

		/// <summary>
		/// An unparsable colour string makes ConvertFromString throw here, at read time rather than
		/// when the settings load.
		/// </summary>
		public Color GetProtectedDOBookmarkMarkersMediaColor() => (Color)ColorConverter.ConvertFromString(ProtectedDOBookmarkMarkersColor);

		public Color GetUnprotectedDOBookmarkMarkersMediaColor() => (Color)ColorConverter.ConvertFromString(UnprotectedDOBookmarkMarkersColor);
	}

	public class AccountingBalanceHighlightingSettings
	{
		public HighlightingModeSettingsBase DebitDOHighlightingSettings { get; set; }

		public HighlightingModeSettingsBase CreditDOHighlightingSettings { get; set; }

		public HighlightingModeSettingsBase MixedBalanceDOHighlightingSettings { get; set; }

		public HighlightingModeSettingsBase NotApplicableBalanceDOHighlightingSettings { get; set; }
	}

	/// <summary>
	/// Each property supplies the colour set for bookmarks of one adaptor type, parallel to the
	/// balance-based sets above.
	/// </summary>
	public class AdaptorTypeHighlightingSettings
	{
		public HighlightingModeSettingsBase ManualDOHighlightingSettings { get; set; }

		public HighlightingModeSettingsBase ReportVariableDOHighlightingSettings { get; set; }

		public HighlightingModeSettingsBase HfmDOHighlightingSettings { get; set; }

		public HighlightingModeSettingsBase EssbaseDOHighlightingSettings { get; set; }

		public HighlightingModeSettingsBase OneStreamDOHighlightingSettings { get; set; }

		public HighlightingModeSettingsBase NetSuiteDOHighlightingSettings { get; set; }

		public HighlightingModeSettingsBase ExcelDOHighlightingSettings { get; set; }

		public HighlightingModeSettingsBase CalculationsDOHighlightingSettings { get; set; }
	}
}
