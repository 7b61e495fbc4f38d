/*
 * Reads a periods element and adds one XbrlPeriod to the document for each Period child. UniqueId,
 * Name, Type, StartDate, Role and isDefault are required attributes, while EndDate and the
 * category are optional. Dates are parsed by the injected date reader and enum values by
 * EnumHelper.
 */
using Common.Helpers;
using EnsureThat;
using Data;
using Data.Enums;
using TaxonomyData;
using TaxonomyData.Enums;
using System.Xml;
using System.Xml.Linq;

namespace Services.Serialization.Readers
{
    internal sealed class PeriodsReader : RatDocumentReaderBase
    {
        private readonly IDateTimeReader _dateTimeReader;

        public PeriodsReader(IDateTimeReader dateTimeReader)
        {
            Ensure.That(dateTimeReader, ("dateTimeReader")).IsNotNull();

            _dateTimeReader = dateTimeReader;
        }

        protected override void ReadImpl(XmlTextReader xmlReader, IRatDocument document)
        {
            var element = ReadElement(xmlReader);

            foreach (var periodElement in element.Elements("Period"))
            {
                // A missing required attribute throws when its Value is read. The isDefault
                // attribute name starts lowercase, unlike the other attributes.
                var period = new XbrlPeriod(periodElement.Attribute("UniqueId").Value)
                {
                    Name = periodElement.Attribute("Name").Value,
                    Type = EnumHelper.ToEnum<PeriodType>(periodElement.Attribute("Type").Value),
                    StartDate = _dateTimeReader.GetValue(periodElement, "StartDate"),
                    Role = EnumHelper.ToEnum<PeriodRole>(periodElement.Attribute("Role").Value),
                    IsDefault = bool.Parse(periodElement.Attribute("isDefault").Value)
                };

                // When the attribute is absent, EndDate is left as the constructor set it.
                if (periodElement.Attribute("EndDate") != null)
                {
                    period.EndDate = _dateTimeReader.GetValue(periodElement, "EndDate");
                }

                // A numeric CategoryID takes precedence, and the textual Category attribute is
                // checked only when CategoryID is absent.
                if (periodElement.Attribute("CategoryID") != null)
                {
                    period.CategoryId = int.Parse(periodElement.Attribute("CategoryID").Value);
                }
                else if (periodElement.Attribute("Category") != null)
                {
                    var category = periodElement.Attribute("Category").Value;

                    if (!string.IsNullOrEmpty(category))
                    {
                        // Only the exact text Current Period maps to the current-period id; any
                        // other non-empty text, such as Prior Period, maps to the previous-period
                        // id, and empty text leaves CategoryId unset.
                        period.CategoryId = category == "Current Period"
                            ? XbrlPeriod.CurrentPeriodCategoryId
                            : XbrlPeriod.PreviousPeriodCategoryId;
                    }
                }

                document.Periods.Add(period);
            }
        }
    }
}
