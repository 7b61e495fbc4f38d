/*
 * Change-tracking footnote with a string id, content, owning tag id and document segment,
 * convertible to an XML element.
 */
namespace Data.Interfaces
{
    using System;
	using Common;
	using Common.ViewModelInfrastructure;
	using System.Xml.Linq;

	public interface IXbrlFootnote : IIdentity<string>, IChangeTrackingViewModel
	{
        string Content { get; set; }
        string TagId { get; }
		Guid SegmentId { get; set; }

		XElement ToXElement();
	}
}
