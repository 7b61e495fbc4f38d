/*
 * Writes a document's XBRL tags as a Tags element with one Tag element per tag, in collection
 * order. Each Tag first carries its identity, taxonomy, period, unit, signage and tuple
 * attributes, then an overridden tag's data object, then SegmentContent and ScenarioContent
 * elements listing its dimension members. For DPM documents the segment id and both section node
 * attributes are omitted. Boolean flags are written with bool.ToString ("True"/"False"), while
 * numbers go through XmlConvert for culture-invariant text.
 */
namespace Services.Serialization.Writers
{
	using System.Collections.Generic;
	using System.Xml;

	using Data;

	using EnsureThat;

	using Common.Extensions;

	internal sealed class TagsWriter : ITagsWriter
	{
		private readonly IGenericDataObjectWriter _dataObjectWriter;

		public TagsWriter(IGenericDataObjectWriter dataObjectWriter)
		{
			Ensure.That(dataObjectWriter, nameof(dataObjectWriter)).IsNotNull();

			_dataObjectWriter = dataObjectWriter;
		}

		public void WriteTags(XmlWriter writer, IRatDocument document)
		{
			writer.WriteStartElement("Tags");
			foreach (var tag in document.XbrlTags.Items)
			{
				WriteTag(writer, tag, document.IsDPMDocument);
			}

			writer.WriteEndElement();
		}

		private void WriteTag(XmlWriter writer, IXbrlTag tag, bool isFixedFormatDocument)
		{
			writer.WriteStartElement("Tag");
			writer.WriteAttributeString("elementName", tag.ElementName);
			writer.WriteAttributeString("entityRef", tag.EntityRef);
			writer.WriteAttributeString("id", tag.Id);
			// Segment and section node ids are written only for documents that are not DPM
			// documents.
			if (!isFixedFormatDocument)
			{
				writer.WriteAttributeString("documentSegmentId", XmlConvert.ToString(tag.DocumentSegmentId));
				writer.WriteAttributeString("sectionNodeId", tag.CoreSectionNodeId);
				writer.WriteAttributeString("extensionSectionNodeId", tag.ExtensionSectionNodeId);
			}
			writer.WriteAttributeString("hidden", tag.IsHidden.ToString());
			writer.WriteAttributeString("negative", tag.IsNegativeValue.ToString());
			writer.WriteAttributeString("overridden", tag.IsOverridden.ToString());
			writer.WriteAttributeString("periodRef", tag.PeriodRef);
			writer.WriteAttributeString("precision", XmlConvert.ToString(tag.Precision));
			writer.WriteAttributeString("schemaName", tag.TaxonomySchemaName);
			writer.WriteAttributeString("schemaRef", tag.TaxonomySchemaReference);
			writer.WriteAttributeString("labelRole", tag.LabelRole);
			writer.WriteAttributeString("taxonomyId", tag.TaxonomyId);
			// FootnoteId is an option; nothing is written when it is empty.
			tag.FootnoteId.MatchExec(fi => writer.WriteAttributeString("footnoteId", fi));
			// A null unit is omitted, but an empty string is still written as unitRef="".
			if (tag.UnitRef != null)
			{
				writer.WriteAttributeString("unitRef", tag.UnitRef);
			}

			writer.WriteAttributeString("signage", tag.UseReversedSignageConvention.ToString());
			writer.WriteAttributeString("canUseSignage", tag.CanUseReversedSignageConvention.ToString());
			writer.WriteAttributeString("typeName", tag.XbrlTypeName);
			writer.WriteAttributeString("xbrlId", tag.XbrlId);
			// Tuple attributes travel together: tupleOrder is written only when a non-empty
			// tupleRef is, and is dropped otherwise.
			if (!string.IsNullOrEmpty(tag.TupleRef))
			{
				writer.WriteAttributeString("tupleRef", tag.TupleRef);
				writer.WriteAttributeString("tupleOrder", XmlConvert.ToString(tag.TupleOrder));
			}

			writer.WriteAttributeString("dataType", tag.DataType.ToString());
			writer.WriteAttributeString("anchorRef", tag.AnchorRef);
			// Only overridden tags store their own data object, written after all attributes
			// because it becomes child content.
			if (tag.IsOverridden)
			{
				_dataObjectWriter.WriteGenericDataObject(writer, tag.Data);
			}

			WriteDimensionContent(writer, "SegmentContent", tag.SegmentContent);
			WriteDimensionContent(writer, "ScenarioContent", tag.ScenarioContent);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the element even for an empty sequence. Typed members give TypedRef, explicit
		/// members give ExplicitRef, and any other subclass of BaseDomainMemberReference writes
		/// nothing.
		/// </summary>
		private static void WriteDimensionContent(XmlWriter writer, string elementName, IEnumerable<BaseDomainMemberReference> domainMembers)
		{
			writer.WriteStartElement(elementName);
			foreach (var domainMemberReference in domainMembers)
			{
				if (domainMemberReference is TypedDomainMemberReference typedDomainMember)
				{
					writer.WriteStartElement("TypedRef");
					writer.WriteAttributeString("Dimension", typedDomainMember.Dimension);
					writer.WriteAttributeString("TypeRef", XmlConvert.ToString(typedDomainMember.TypedReferenceObjectId));
					writer.WriteEndElement();
				}
				else if (domainMemberReference is ExplicitDomainMemberReference explicitDomainMember)
				{
					writer.WriteStartElement("ExplicitRef");
					writer.WriteAttributeString("Dimension", explicitDomainMember.Dimension);
					writer.WriteAttributeString("Member", explicitDomainMember.Member);
					writer.WriteEndElement();
				}
			}

			writer.WriteEndElement();
		}
	}
}
