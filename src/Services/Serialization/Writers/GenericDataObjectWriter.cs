/*
 * Serializes a generic data object as a DataObject element that records the object's runtime type
 * name and wraps a GenericDataObject element. That inner element carries the value, formatting,
 * scale and flag attributes first, then child elements for configuration, the optional display
 * format and the optional tagging context. The order matters: XmlWriter accepts attributes only
 * before the element's first child content, so every attribute must be written before
 * WriteConfiguration. Null optional properties are omitted, but a null value and a null unit id
 * are written as empty strings.
 */
namespace Services.Serialization.Writers
{
	using System.Xml;

	using Common.Extensions;

	using Data;

	internal sealed class GenericDataObjectWriter : IGenericDataObjectWriter
	{
		public void WriteGenericDataObject(XmlWriter writer, IGenericDataObject dataObject)
		{
			writer.WriteStartElement("DataObject");
			// Records the full name of the concrete runtime type, not of the interface.
			writer.WriteAttributeString("type", dataObject.GetType().FullName);
			WriteGenericDataObjectContent(writer, dataObject);
			writer.WriteEndElement();
		}

		private static void WriteGenericDataObjectContent(XmlWriter writer, IGenericDataObject dataObject)
		{
			writer.WriteStartElement("GenericDataObject");
			// A null or empty value both become value="".
			writer.WriteAttributeString("value", string.IsNullOrEmpty(dataObject.Value) ? string.Empty : dataObject.Value);
			writer.WriteAttributeString("type", dataObject.Type);
			if (dataObject.FormattedDisplayValue != null)
			{
				writer.WriteAttributeString("formattedDisplayValue", dataObject.FormattedDisplayValue);
			}

			if (dataObject.FormattedXbrlValue != null)
			{
				writer.WriteAttributeString("formattedXbrlValue", dataObject.FormattedXbrlValue);
			}

			// XmlConvert formats numbers culture-invariantly, so a decimal separator is always a
			// dot.
			writer.WriteAttributeString("roundingAdjustment", XmlConvert.ToString(dataObject.RoundingAdjustment));
			if (dataObject.SourceScale != null)
			{
				writer.WriteAttributeString("sourceScale", XmlConvert.ToString(dataObject.SourceScale.Value));
			}

			if (dataObject.DestinationScale != null)
			{
				WriteDestinationScale(writer, dataObject);
			}

			// bool.ToString writes "True" or "False" with a capital, unlike XmlConvert's
			// "true"/"false"; all the flags below use this form.
			writer.WriteAttributeString("CaseType", dataObject.CaseType.ToString());
			writer.WriteAttributeString("adaptorType", dataObject.AdaptorType);
			writer.WriteAttributeString("ReverseValueSignage", dataObject.ReverseValueSignage.ToString());
			writer.WriteAttributeString("IsValueEnabled", dataObject.IsValueEnabled.ToString());
			writer.WriteAttributeString("IsDestinationScaleEnabled", dataObject.IsDestinationScaleEnabled.ToString());
			writer.WriteAttributeString("IsSourceScaleEnabled", dataObject.IsSourceScaleEnabled.ToString());
			writer.WriteAttributeString("IsSignificantDecimalsEnabled", dataObject.IsSignificantDecimalsEnabled.ToString());
			writer.WriteAttributeString("IsRoundingAdjustmentEnabled", dataObject.IsRoundingAdjustmentEnabled.ToString());
			writer.WriteAttributeString("IsTransformationRuleEnabled", dataObject.IsTransformationRuleEnabled.ToString());
			writer.WriteAttributeString("LinkSourceAndDestinationScale", dataObject.LinkSourceAndDestinationScale.ToString());
			writer.WriteAttributeString("SupportsConfiguration", dataObject.SupportsConfiguration.ToString());
			writer.WriteAttributeString("DoNotPrint", dataObject.DoNotPrint.ToString());
			// Configuration is the first child element, so no attribute may be added after this
			// call.
			WriteConfiguration(writer, dataObject);
			if (dataObject.DisplayFormat != null)
			{
				WriteValueFormatSettings(writer, dataObject.DisplayFormat);
			}

			if (dataObject.TaggingContext != null)
			{
				WriteTaggingContext(writer, dataObject.TaggingContext);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Callers check DestinationScale for null first, which is why the null-forgiving operator
		/// is used. A scale that is also an IVariableScaleReference adds its id and short
		/// description.
		/// </summary>
		private static void WriteDestinationScale(XmlWriter writer, IGenericDataObject dataObject)
		{
			writer.WriteAttributeString("destinationScale", XmlConvert.ToString(dataObject.DestinationScale!.Value));
			if (!(dataObject.DestinationScale is IVariableScaleReference variableScaleReference))
			{
				return;
			}

			writer.WriteAttributeString("destinationScaleId", XmlConvert.ToString(variableScaleReference.Id));
			writer.WriteAttributeString("destinationScaleName", variableScaleReference.ShortDescription);
		}

		private static void WriteConfiguration(XmlWriter writer, IGenericDataObject dataObject)
		{
			writer.WriteStartElement("Configuration");
			// Each configuration key is used directly as a child element name, with its value as
			// that element's text.
			foreach (var (key, value) in dataObject.Configuration)
			{
				writer.WriteElementString(key, value);
			}

			writer.WriteEndElement();
		}

		private static void WriteValueFormatSettings(XmlWriter writer, Data.Interfaces.IValueFormatSettings valueFormatSettings)
		{
			writer.WriteStartElement("ValueFormatSettings");
			writer.WriteAttributeString("significantDecimals", XmlConvert.ToString(valueFormatSettings.SignificantDecimals));
			// Stores the rule by its Name.
			writer.WriteAttributeString("transformationRule", valueFormatSettings.TransformationRule.Name);
			writer.WriteEndElement();
		}

		private static void WriteTaggingContext(XmlWriter writer, TaggingContext taggingContext)
		{
			writer.WriteStartElement("TaggingContext");
			writer.WriteAttributeString("periodId", taggingContext.PeriodId);
			// A missing unit id is written as an empty attribute; period and entity ids are
			// written as they are.
			writer.WriteAttributeString("unitId", taggingContext.UnitId ?? string.Empty);
			writer.WriteAttributeString("entityId", taggingContext.EntityId);
			writer.WriteEndElement();
		}
	}
}
