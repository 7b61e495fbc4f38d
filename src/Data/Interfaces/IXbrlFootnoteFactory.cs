/*
 * Builds footnotes from tag id, content and segment, with or without an explicit id, or from an
 * XML element.
 */
namespace Data.Interfaces
{
    using System;
	using System.Xml.Linq;
	using Common;

	public interface IXbrlFootnoteFactory : IFactory<IXbrlFootnote>
	{
		IXbrlFootnote Create(string tagId, string content, Guid segmentId);
		IXbrlFootnote Create(string id, string tagId, string content, Guid segmentId);
		IXbrlFootnote FromXElement(XElement footnoteElement);
	}
}
