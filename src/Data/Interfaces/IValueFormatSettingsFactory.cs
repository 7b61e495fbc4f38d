/*
 * Creates value format settings, either default or read from XML using a given culture and custom
 * date format.
 */
namespace Data.Interfaces
{
	using System.Xml;
	using Common;

	public interface IValueFormatSettingsFactory : IFactory<IValueFormatSettings>
	{
		IValueFormatSettings Create();
		IValueFormatSettings ReadValueFormatSettings(XmlTextReader xmlReader, string culture, string customDateFormat);
	}
}
