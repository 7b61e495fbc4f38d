namespace Data
{
    #region Using Directives

    using System;

    using Common;
    using Common.ViewModelInfrastructure;

    using EnsureThat;

    using Interfaces;

    using TaxonomyData;
    using TaxonomyData.Enums;

    #endregion Using Directives

    /// <summary>
    /// This class is representative of Xbrl Tuple rows that are to be displayed
    /// in our Data Tag Manager section bar with a shade of gray and no spreadsheet
    /// grid to the right of them.
    /// </summary>
    /// <seealso cref="IXbrlTuple" />
    public sealed class XbrlTupleContainer : NotifyPropertyChanged, IXbrlTuple, IEquatable<XbrlTupleContainer>
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="XbrlTupleContainer"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        public XbrlTupleContainer(string id)
        {
            // A null or whitespace id is rejected because equality and hashing use Id.
            Ensure.That(id, nameof(id)).IsNotNullOrWhiteSpace();
            this.Id = id;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        public string Id { get; }

        /// <summary>
        /// Gets or sets the document segment id.
        /// </summary>
        /// <value>The document segment id.</value>
        public Guid DocumentSegmentId { get; set; }

        /// <summary>
        /// Gets or sets the name of the element.
        /// </summary>
        /// <value>The name of the element.</value>
        public string ElementName { get; set; }

        /// <summary>
        /// Gets or sets the taxonomy Id.
        /// This will not be populated for dei items being tagged.
        ///
        /// This dei items will be enumerated in the context of a particular section, and thus
        /// will be applied to this field.
        /// </summary>
        /// <value>The taxonomy id.</value>
        public string TaxonomyId { get; set; }

        /// <summary>
        /// Gets or sets the taxonomy schema reference.
        /// </summary>
        /// <value>The taxonomy schema reference.</value>
        public string TaxonomySchemaReference { get; set; }

        /// <summary>
        /// Gets or sets the name of the taxonomy schema.
        /// </summary>
        /// <value>The name of the taxonomy schema.</value>
        public string TaxonomySchemaName { get; set; }

        /// <summary>
        /// Gets or sets the display order.
        /// </summary>
        ///
        /// <value>The display order.</value>
        public double TupleOrder { get; set; }

        /// <summary>
        /// Tuples have no anchor; the getter is always empty and the setter throws the value away.
        /// </summary>
        public string AnchorRef
        {
            get
            {
                return string.Empty;
            }
            set
            {
            }
        }

        public SubstitutionGroupType Type => SubstitutionGroupType.Tuple;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is an extension.
        /// </summary>
        /// <value><c>true</c> if this instance is an extension; otherwise, <c>false</c>.</value>
        public bool IsExtension { get; set; }

        /// <summary>
        /// Determines whether this instance is from manually created node.
        /// </summary>
        public bool IsFromManuallyCreatedNode => string.IsNullOrWhiteSpace(this.CoreSectionNodeId);

        /// <summary>
        /// Gets or sets the core section node id the block handle resides in.
        /// This property is used when deleting a section containing block handles.
        /// It will allow us to determine what block handles resided in the node to be
        /// deleted.
        /// </summary>
        /// <value>The core section node id.</value>
        public string CoreSectionNodeId { get; set; }

        /// <summary>
        /// Gets or sets the extension section node id the block handle resides in.
        /// This property is used when deleting a section containing block handles.
        /// It will allow us to determine what block handles resided in the node to be
        /// deleted.
        /// </summary>
        /// <value>The extension section node id.</value>
        public string ExtensionSectionNodeId { get; set; }

        /// <summary>
        /// Always "tuple"; the setter is there only for the interface and ignores its value.
        /// </summary>
        public string XbrlTypeName
        {
            get
            {
                return "tuple";
            }
            set
            {
            }
        }

        public bool HasTupleRef => !string.IsNullOrWhiteSpace(TupleRef);

        private string _tupleRef = string.Empty;

        public string LabelRole { get; set; } = "NotApplicable";

        public string TupleRef
        {
            get
            {
                return _tupleRef;
            }
            set
            {
                SetValue(ref _tupleRef, value);
            }
        }

        #endregion Public Properties

        public override bool Equals(object other)
        {
            return Equals(other as XbrlTupleContainer);
        }

        /// <summary>
        /// Null other gives null == Id, which is false because Id is never null.
        /// </summary>
        public bool Equals(XbrlTupleContainer other)
        {
            return other?.Id == this.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
