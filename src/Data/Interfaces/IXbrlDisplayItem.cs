/*
 * Describes an XBRL item shown in a document. It carries the item's segment, element name,
 * taxonomy id, schema reference and name, and tuple reference and order. It also holds the type,
 * anchor and label role, plus an extension flag and the ids of the core and extension section
 * nodes.
 */
namespace Data.Interfaces
{
    using System.ComponentModel;
    using System;
    using Common;

    public interface IXbrlDisplayItem : INotifyPropertyChanged, IIdentity<string>
    {
        Guid DocumentSegmentId { get; set; }
        string ElementName { get; set; }
        string TaxonomyId { get; set; }
        string TaxonomySchemaReference { get; set; }
        string TaxonomySchemaName { get; set; }

        bool HasTupleRef { get; }
        string TupleRef { get; set; }
        double TupleOrder { get; set; }

        TaxonomyData.SubstitutionGroupType Type { get; }
        string XbrlTypeName { get; set; }
        string AnchorRef { get; set; }
        string LabelRole { get; set; }

        bool IsExtension { get; set; }
        bool IsFromManuallyCreatedNode { get; }
        string CoreSectionNodeId { get; set; }
        string ExtensionSectionNodeId { get; set; }
    }
}
