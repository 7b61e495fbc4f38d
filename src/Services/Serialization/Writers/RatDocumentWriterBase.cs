/*
 * Base class for document writers: Write rejects a null writer or document through EnsureThat,
 * then hands off to the subclass's WriteImpl, which can therefore assume both are non-null.
 */
namespace Services.Serialization.Writers
{
	using EnsureThat;

	using Serialization.Contracts;

	using System.Xml;

	using Data;

	internal abstract class RatDocumentWriterBase : IRatDocumentWriter
	{
		public void Write(XmlWriter xmlWriter, IRatDocument document)
		{
			Ensure.That(xmlWriter, nameof(xmlWriter)).IsNotNull();
			Ensure.That(document, nameof(document)).IsNotNull();

			WriteImpl(xmlWriter, document);
		}

		protected abstract void WriteImpl(XmlWriter xmlWriter, IRatDocument document);
	}
}
