/*
 * Reads the Tags element into the document's XbrlTags. The tag factory creates one tag per child.
 * Each tag is filled first from its attributes, then from its ScenarioContent, SegmentContent and
 * DataObject child elements. Attributes must be read before the children, because whether a
 * DataObject is read depends on the overridden flag. Schema name and reference strings repeat
 * across many tags, so they are interned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Common.Extensions;
using Common.Helpers;
using Data;
using Data.DocumentSegments;
using Data.Enums;
using Data.Extensions;
using Data.Interfaces;
using EnsureThat;

namespace Services.Serialization.Readers
{
	internal sealed class TagsReader : RatDocumentReaderBase
	{
		private readonly IXbrlTagFactory _xbrlTagFactory;
		private readonly IDataObjectReader _dataObjectReader;

		public TagsReader(IXbrlTagFactory xbrlTagFactory, IDataObjectReader dataObjectReader)
		{
			xbrlTagFactory.IsNotNull(nameof(xbrlTagFactory));
			dataObjectReader.IsNotNull(nameof(dataObjectReader));

			_xbrlTagFactory = xbrlTagFactory;
			_dataObjectReader = dataObjectReader;
		}

		protected override void ReadImpl(XmlTextReader xmlReader, IRatDocument document)
		{
			// An empty Tags element has no end tag to read children up to, so the reader just
			// advances past it.
			if (xmlReader.IsEmptyElement)
			{
				xmlReader.Read();

				return;
			}

			document.XbrlTags.AddRange(xmlReader.ReadChildren("Tags", r => ReadXbrlTag(r, document)));
		}

		private IXbrlTag ReadXbrlTag(XmlTextReader xmlReader, IRatDocument document)
		{
			// The factory receives the tag id together with the document's DPM flag.
			IXbrlTag tag = _xbrlTagFactory.Create(xmlReader.GetAttributeValue("id"), document.IsDPMDocument);

			tag.ElementName = xmlReader.GetAttributeValue("elementName");
			tag.EntityRef = xmlReader.GetAttributeValue("entityRef");

			string documentSegmentId = xmlReader.GetAttributeValue("documentSegmentId");
			// A missing documentSegmentId gives Guid.Empty. A malformed one makes Guid.Parse throw
			// FormatException.
			tag.DocumentSegmentId = documentSegmentId != null ? Guid.Parse(documentSegmentId) : Guid.Empty;

			tag.IsHidden = xmlReader.GetAttributeBoolValue("hidden");
			tag.IsNegativeValue = xmlReader.GetAttributeBoolValue("negative");
			tag.IsOverridden = xmlReader.GetAttributeBoolValue("overridden");
			tag.PeriodRef = xmlReader.GetAttributeValue("periodRef");
			tag.Precision = xmlReader.GetAttributeIntValue("precision");

			string labelRole = xmlReader.GetAttributeValue("labelRole");
			// LabelRole is only overwritten when the attribute is present, so whatever value the
			// factory gave the tag otherwise stays.
			if (labelRole != null)
			{
				tag.LabelRole = labelRole;
			}

			tag.TaxonomyId = xmlReader.GetAttributeValue("taxonomyId");
			tag.FootnoteId = xmlReader.GetAttributeValue("footnoteId").AsStringOption();
			tag.TaxonomySchemaName = InternValueToPreventHighMemoryUsage(xmlReader.GetAttributeValue("schemaName"));
			tag.TaxonomySchemaReference = InternValueToPreventHighMemoryUsage(xmlReader.GetAttributeValue("schemaRef"));
			tag.UnitRef = xmlReader.GetAttributeValue("unitRef");
			tag.UseReversedSignageConvention = xmlReader.GetAttributeBoolValue("signage");
			tag.CanUseReversedSignageConvention = xmlReader.GetAttributeBoolValue("canUseSignage");
			tag.XbrlTypeName = xmlReader.GetAttributeValue("typeName");
			tag.XbrlId = xmlReader.GetAttributeValue("xbrlId");
			// These four references are normalized to an empty string when absent, unlike the
			// other string attributes, which may stay null.
			tag.TupleRef = xmlReader.GetAttributeValue("tupleRef") ?? string.Empty;
			tag.AnchorRef = xmlReader.GetAttributeValue("anchorRef") ?? string.Empty;
			tag.CoreSectionNodeId = xmlReader.GetAttributeValue("sectionNodeId") ?? string.Empty;
			tag.ExtensionSectionNodeId = xmlReader.GetAttributeValue("extensionSectionNodeId") ?? string.Empty;
			ReadTupleOrder(xmlReader, tag);

			string dataType = xmlReader.GetAttributeValue("dataType");
			// An absent dataType gives DataType.NotSet. Otherwise EnumHelper.ToEnum converts the
			// stored text.
			tag.DataType = dataType != null ? EnumHelper.ToEnum<DataType>(dataType) : DataType.NotSet;

			// Each child element is handled for its effect on the tag.
			xmlReader.ReadChildren("Tag", r => ReadTagChild(r, tag, document));

			return tag;
		}

		private static void ReadTupleOrder(XmlTextReader xmlReader, IXbrlTag tag)
		{
			string tupleOrder = xmlReader.GetAttributeValue("tupleOrder");
			// The invariant culture makes "2.5" parse as 2.5 under any locale. An absent
			// tupleOrder gives 0.
			tag.TupleOrder = tupleOrder != null ? double.Parse(tupleOrder, CultureInfo.InvariantCulture) : 0;
		}

		private void ReadTagChild(XmlTextReader xmlReader, IXbrlTag xbrlTag, IRatDocument document)
		{
			string elementName = xmlReader.Name;

			switch (elementName)
			{
				case "ScenarioContent":
					xbrlTag.ScenarioContent = xmlReader.ReadChildren("ScenarioContent", ReadBaseDomainMemberReference).ToList();
					break;

				case "SegmentContent":
					xbrlTag.SegmentContent = xmlReader.ReadChildren("SegmentContent", ReadBaseDomainMemberReference).ToList();
					break;

				case "DataObject":
					// Data is only read for overridden tags. For other tags the DataObject element
					// is ignored.
					if (xbrlTag.IsOverridden)
					{
						xbrlTag.Data = _dataObjectReader.GetValue(xmlReader, new DataObjectSerializationInfo(
							document.IsDPMDocument,
							document.FormatCulture,
							document.AuthorSettings.DateCustomFormat.OrValue(string.Empty)));
					}

					break;
			}
		}

		/// <summary>
		/// string.Intern throws ArgumentNullException on null, so a null schemaName or schemaRef
		/// value fails here.
		/// </summary>
		private static string InternValueToPreventHighMemoryUsage(string value)
		{
			return string.Intern(value);
		}

		private static BaseDomainMemberReference ReadBaseDomainMemberReference(XmlTextReader xmlReader)
		{
			switch (xmlReader.Name)
			{
				case "TypedRef":
					return new TypedDomainMemberReference(
						xmlReader.GetAttributeValue("Dimension"),
						xmlReader.GetAttributeGuidValue("TypeRef"));
				case "ExplicitRef":
					return new ExplicitDomainMemberReference(
						xmlReader.GetAttributeValue("Dimension"),
						xmlReader.GetAttributeValue("Member"));
				default:
					// Only TypedRef and ExplicitRef are known. Any other child name stops the read
					// with ArgumentOutOfRangeException.
					throw new ArgumentOutOfRangeException($"Unknown {nameof(BaseDomainMemberReference)} {xmlReader.Name} type");
			}
		}
	}
}
