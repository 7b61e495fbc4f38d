/*
 * Reads the tuples element into the document's XbrlTuples, creating one XbrlTupleContainer for
 * each TupleContainer child.
 */
using Common.Extensions;
using Data;
using System.Globalization;
using System.Xml;
using Data.Interfaces;

namespace Services.Serialization.Readers
{
	internal sealed class TuplesReader : RatDocumentReaderBase
	{
		protected override void ReadImpl(XmlTextReader xmlReader, IRatDocument document)
		{
			foreach (var tupleContainer in ReadElement(xmlReader).Elements("TupleContainer"))
			{
				// The id, name, schemaName, schemaRef, tupleOrder, tupleRef and taxonomyId
				// attributes are required. Reading Value on a missing attribute throws
				// NullReferenceException.
				var xbrlTupleContainer = new XbrlTupleContainer(tupleContainer.Attribute("id").Value)
				{
					DocumentSegmentId = tupleContainer.ParseGuidTypeOrDefault("documentSegmentId"),
					ElementName = tupleContainer.Attribute("name").Value,
					TaxonomySchemaName = InternValueToPreventHighMemoryUsage(tupleContainer.Attribute("schemaName").Value),
					TaxonomySchemaReference = InternValueToPreventHighMemoryUsage(tupleContainer.Attribute("schemaRef").Value),
					TupleOrder = double.Parse(tupleContainer.Attribute("tupleOrder").Value, CultureInfo.InvariantCulture),
					TupleRef = tupleContainer.Attribute("tupleRef").Value,
					TaxonomyId = tupleContainer.Attribute("taxonomyId").Value
				};

				// LabelRole is only assigned when the attribute exists, so the container keeps its
				// own default otherwise.
				if (tupleContainer.Attribute("labelRole") != null)
				{
					xbrlTupleContainer.LabelRole = tupleContainer.Attribute("labelRole").Value;
				}

				document.XbrlTuples.Add(xbrlTupleContainer);
			}
		}

		/// <summary>
		/// Many containers share the same schema strings, so interning keeps one copy of each.
		/// </summary>
		private string InternValueToPreventHighMemoryUsage(string value)
		{
			return string.Intern(value);
		}
	}
}
