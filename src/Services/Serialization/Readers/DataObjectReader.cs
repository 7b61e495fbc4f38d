/*
 * Reads one serialized data object from the current XML position through the generic factory, then
 * applies two corrections. In a fixed-format document, an object whose adaptor is the
 * report-variable adaptor is swapped for a manual adaptor copy. A date item's value is then
 * normalised to invariant-culture text. DataObjectSerializationInfo carries the three settings
 * that steer this: the fixed-format flag, the culture name and an optional custom date format.
 */
using System;
using System.Globalization;
using System.Xml;

using Omu.ValueInjecter;

using EnsureThat;

using Services.ReportVariables;
using Data;
using Data.Interfaces;

namespace Services.Serialization.Readers
{
    internal sealed class DataObjectReader : IDataObjectReader
    {
        private readonly IGenericDataObjectFactory _genericDataObjectFactory;
        /// <summary>
        /// Invoked once per replacement to get a fresh ManualDataAdaptor.
        /// </summary>
        private readonly Func<ManualDataAdaptor> _manualDataAdaptorFactory;

        public DataObjectReader(IGenericDataObjectFactory genericDataObjectFactory, Func<ManualDataAdaptor> manualDataAdaptorFactory)
        {
            Ensure.That(genericDataObjectFactory, nameof(genericDataObjectFactory)).IsNotNull();
            Ensure.That(manualDataAdaptorFactory, nameof(manualDataAdaptorFactory)).IsNotNull();

            _genericDataObjectFactory = genericDataObjectFactory;
            _manualDataAdaptorFactory = manualDataAdaptorFactory;
        }

        public IGenericDataObject GetValue(XmlTextReader xmlReader, DataObjectSerializationInfo dataObjectSerializationInfo)
        {
            Ensure.That(xmlReader, nameof(xmlReader)).IsNotNull();
            Ensure.That(dataObjectSerializationInfo, nameof(dataObjectSerializationInfo)).IsNotNull();

            var dataObject = _genericDataObjectFactory.ReadGenericDataObject(
                        xmlReader,
                        dataObjectSerializationInfo.Culture,
                        dataObjectSerializationInfo.CustomDateFormat,
                        !dataObjectSerializationInfo.IsFixedFormatDocument);

            // The swap happens before the date step, so when an object is replaced, the
            // replacement is the one whose value gets normalised.
            if (IsReportVariableDataAdaptorInFixedFormatDocument(dataObjectSerializationInfo, dataObject))
            {
                dataObject = ReplaceWithManualDataAdaptor(dataObject);
            }

            if (!IsDateTimeObject(dataObject))
            {
                return dataObject;
            }

            TryConvertDateTimeValueToInvariantCulture(dataObject);

            return dataObject;
        }

        private static bool IsReportVariableDataAdaptorInFixedFormatDocument(DataObjectSerializationInfo dataObjectSerializationInfo, IGenericDataObject dataObject)
        {
            // Compares against the full type name string, so an object recorded with any other
            // adaptor type string is kept as read.
            return dataObjectSerializationInfo.IsFixedFormatDocument && dataObject.AdaptorType == typeof(ReportVariableDataAdaptor).ToString();
        }

        private IGenericDataObject ReplaceWithManualDataAdaptor(IGenericDataObject dataObject)
        {
            // The replacement comes from a new adaptor called with null and an empty string, and
            // then takes its data from the object that was read.
            var manualDataAdaptor = _manualDataAdaptorFactory().GetDataObject(null, string.Empty);

            manualDataAdaptor.CopyDataFrom(dataObject);

            return manualDataAdaptor;
        }

        private static bool IsDateTimeObject(IGenericDataObject dataObject)
        {
            // Substring match: any Type value containing dateItemType counts, whatever else
            // surrounds it.
            return dataObject.Type.Contains("dateItemType");
        }

        private static void TryConvertDateTimeValueToInvariantCulture(IGenericDataObject dataObject)
        {
            DateTime date;

            // A value the invariant culture already reads is left exactly as stored.
            if (DateTime.TryParse(dataObject.Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                return;
            }

            // Otherwise the day-first en-GB reading is tried. A value whose day is above 12 fails
            // the month-first invariant parse but passes here, and is rewritten in invariant
            // month/day/year form with a time part. A value neither culture reads becomes null.
            dataObject.Value = DateTime.TryParse(dataObject.Value, new CultureInfo("en-GB"), DateTimeStyles.None, out date)
                ? date.ToString(CultureInfo.InvariantCulture)
                : null;
        }
    }

    internal sealed class DataObjectSerializationInfo
    {
        public DataObjectSerializationInfo(bool isFixedFormatDocument, string culture, string customDateFormat)
        {
            // Culture must be present; CustomDateFormat may be null.
            Ensure.That(culture, nameof(culture)).IsNotNull();

            IsFixedFormatDocument = isFixedFormatDocument;
            Culture = culture;
            CustomDateFormat = customDateFormat;
        }
        public bool IsFixedFormatDocument { get; }
        public string Culture { get; }
        public string CustomDateFormat { get; }
    }
}
