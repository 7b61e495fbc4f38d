/*
 * Writes a document's XBRL tuples as a Tuples element holding one empty TupleContainer per tuple,
 * in collection order, and writes the Tuples element even when there are no tuples. Each container
 * carries only attributes that describe the tuple's identity, schema, position and taxonomy. The
 * segment id and the order go through XmlConvert for culture-invariant numbers, while the string
 * values are written as they are.
 */
namespace Services.Serialization.Writers
{
	using System.Xml;

	using Data;

	internal sealed class TuplesWriter : ITuplesWriter
	{
		public void WriteTuples(XmlWriter writer, IRatDocument document)
		{
			writer.WriteStartElement("Tuples");
			foreach (var tuple in document.XbrlTuples.Items)
			{
				WriteTuple(writer, tuple);
			}

			writer.WriteEndElement();
		}

		private static void WriteTuple(XmlWriter writer, Data.Interfaces.IXbrlTuple tuple)
		{
			writer.WriteStartElement("TupleContainer");
			writer.WriteAttributeString("id", tuple.Id);
			writer.WriteAttributeString("documentSegmentId", XmlConvert.ToString(tuple.DocumentSegmentId));
			writer.WriteAttributeString("name", tuple.ElementName);
			writer.WriteAttributeString("schemaName", tuple.TaxonomySchemaName);
			writer.WriteAttributeString("schemaRef", tuple.TaxonomySchemaReference);
			writer.WriteAttributeString("tupleOrder", XmlConvert.ToString(tuple.TupleOrder));
			writer.WriteAttributeString("tupleRef", tuple.TupleRef);
			writer.WriteAttributeString("taxonomyId", tuple.TaxonomyId);
			writer.WriteAttributeString("labelRole", tuple.LabelRole);
			writer.WriteEndElement();
		}
	}
}
