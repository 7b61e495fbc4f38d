/*
 * Declares application-scoped settings read through CustomAppSettingsSectionBase of this type.
 * Each property carries a default written as a string that is converted to the property's type;
 * for example, "20" becomes the int TagSelectionLimit and "false" becomes IsEnterpriseEdition.
 */
using Common;
using GalveRia.Properties;
using System.Configuration;

namespace GalveRia
{
	public class MainAppSettings : CustomAppSettingsSectionBase<MainAppSettings>
	{
		[ApplicationScopedSetting]
		[DefaultSettingValue("20")]
		public int TagSelectionLimit { get; set; }
		
		[ApplicationScopedSetting]
		[DefaultSettingValue("Gray")]
		public string GridLinesColor { get; set; }

		[ApplicationScopedSetting]
		[DefaultSettingValue("false")]
		public bool IsEnterpriseEdition { get; set; }
		
		[ApplicationScopedSetting]
		[DefaultSettingValue("true")]
		public bool ShowAllResultsWhenValidatingEntireReport { get; set; }
		
		[ApplicationScopedSetting]
		[DefaultSettingValue("false")]
		public bool ShowPassResultsWhenSingleTableIsValidated { get; set; }
		
		[ApplicationScopedSetting]
		[DefaultSettingValue("100")]
		public int MaxNumberOfGridRowsToLoad { get; set; }

		[ApplicationScopedSetting]
		[DefaultSettingValue("false")]
		public bool TestingMode { get; set; }
	}
}
