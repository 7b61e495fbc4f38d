namespace Data
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Common;
    using Common.Extensions;
    using Common.ViewModelInfrastructure;

    using EnsureThat;

    using SuccincT.Functional;
    using SuccincT.Options;

    using TaxonomyData;
    using TaxonomyData.Enums;

    #endregion Using Directives

    /// <summary>
    /// This class is to be used as instances for one document/filing and is the
    /// de facto object bound to be used in our data tagging engine.
    /// One object exists per Xbrl Tag/Block Handle/Data Tag.
    /// </summary>
    public class XbrlTagData : ColdChangeTrackingViewModel, IXbrlTag, IEquatable<XbrlTagData>
    {
        /// <summary>
        /// One shared None instance is the default for every tag, so a fresh tag starts with no
        /// footnote rather than a null Option.
        /// </summary>
        private static readonly Option<string> NoneFootnote = Option<string>.None();

        private bool _isOverridden;

        private XbrlEntity _entityReference;

        private XbrlPeriod _periodReference;

        private XbrlUnit _unitReference;

        /// <summary>
        /// Computed once from Id, which is get-only, so the hash stays fixed while the tag sits in
        /// a set or dictionary.
        /// </summary>
        private readonly int _hashCode;

        private bool _useReversedSignageConvention;

        #region Private Fields

        private string _tupleRef = string.Empty;

        private Option<string> _footnoteId = NoneFootnote;

        private IReadOnlyList<BaseDomainMemberReference> _segmentContent = new List<BaseDomainMemberReference>();

        private IList<BaseDomainMemberReference> _scenarioContent = new List<BaseDomainMemberReference>();

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="XbrlTagData"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="propertyChangeTracker"></param>
        public XbrlTagData(
            string id,
            IPropertyChangeTracker<XbrlTagData> propertyChangeTracker)
            : base(propertyChangeTracker)
        {
            // Rejects null, empty and whitespace ids up front, because equality and hashing depend
            // on Id alone.
            Ensure.That(id, nameof(id)).IsNotNullOrWhiteSpace();

            this.Id = id;

            // The empty-id branch cannot be reached after the Ensure check; it yields 0 only if
            // that check is removed.
            _hashCode = string.IsNullOrWhiteSpace(this.Id) ? 0 : this.Id.GetHashCode();
        }

        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        public string Id { get; }

        public Guid DocumentSegmentId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="XbrlTagData"/> is hidden.
        /// </summary>
        /// <value><c>true</c> if hidden; otherwise, <c>false</c>.</value>
        public bool IsHidden { get; set; }

        /// <summary>
        /// Gets or sets the name of the element.
        /// </summary>
        /// <value>The name of the element.</value>
        public string ElementName { get; set; }

        /// <summary>
        /// Alias that exposes ElementName under the interface's name; there is no separate backing
        /// value.
        /// </summary>
        public string FactName => ElementName;

        /// <summary>
        /// Gets or sets the name of the Xbrl type.
        /// </summary>
        /// <value>The name of the xbrl type.</value>
        public string XbrlTypeName { get; set; }

        /// <summary>
        /// Alias of XbrlTypeName for the interface, with no separate storage.
        /// </summary>
        public string XbrlType => XbrlTypeName;

        public string XbrlId { get; set; }

        /// <summary>
        /// Gets or sets the table reference id.
        /// This is a use to map a cell into the correct table. This property
        /// will ineffectively be empty when introduced to a template with no tables.
        /// </summary>
        /// <value>The table reference id.</value>
        public string TableReferenceId { get; set; }

        /// <summary>
        /// Gets or sets the context referenced id.
        /// This applies to all types that are non-tuples. It specificallly will not
        /// be populated for tuples.
        /// </summary>
        /// <value>The context reference.</value>
        public string ContextRef { get; set; }

        public string UnitRef { get; set; }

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
        /// Gets or sets the grid view block tag type.
        /// This property is for allowing the User to specify what type of tagging is
        /// applying to the value of the cell (Value, Label, Note, etc).
        /// </summary>
        /// <value>The type of the XBRL tag.</value>
        public string BlockTagType { get; set; }

        /// <summary>
        /// Gets or sets the display order.
        /// </summary>
        ///
        /// <value>The display order.</value>
        public double TupleOrder { get; set; }

        public string TupleRef
        {
            get
            {
                return _tupleRef;
            }
            set
            {
                // Same-value assignments return early, so no change notification is raised for
                // them.
                if (value == _tupleRef)
                {
                    return;
                }

                _tupleRef = value;
                OnPropertyChanged(nameof(TupleRef));
            }
        }

        public bool HasTupleRef => !string.IsNullOrWhiteSpace(TupleRef);

        /// <summary>
        /// Pairs the reference and order as read at call time; later changes to either are not
        /// reflected in a tuple already taken.
        /// </summary>
        public (string TupleRef, double TupleOrder) Tuple => (TupleRef, TupleOrder);

        /// <summary>
        /// Gets a value indicating whether this instance is overrideable.
        /// </summary>
        /// <value><c>true</c> if this instance is overrideable; otherwise, <c>false</c>.</value>
        public bool IsOverrideable => this.DataType != global::Data.Enums.DataType.Numeric &&
                                      this.DataType != global::Data.Enums.DataType.Date &&
                                      this.DataType != global::Data.Enums.DataType.Text;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is overridden.
        /// This property is used for additional XBRL data types (monetary, boolean).
        /// When a user selects an item from a drop down list, this property is set
        /// to true, indicating this value is overridden. This data type will now be
        /// pulled from this drop down list, rather than using the same data type as
        /// what was used in tagging (if not edited).
        ///
        /// Default Value: false
        /// </summary>
        /// <value><c>true</c> if this instance is overridden; otherwise, <c>false</c>.</value>
        public bool IsOverridden
        {
            get
            {
                return _isOverridden;
            }
            set
            {
                // Setting the current value again does nothing, so Data is not cleared twice.
                if (value.Equals(this._isOverridden))
                {
                    return;
                }

                _isOverridden = value;
                // Turning the override off drops the chosen Data, and Data is notified before
                // IsOverridden.
                if (!_isOverridden)
                {
                    Data = null;
                    OnPropertyChanged(nameof(Data));
                }
                OnPropertyChanged(nameof(IsOverridden));
            }
        }

        /// <summary>
        /// Gets or sets the footnote id if the current block tag type is a footnote.
        /// This will let us support a one to many relationship that can exist for
        /// footnotes.
        /// </summary>
        /// <value>The footnote id if the current block tag type is a footnote</value>
        public Option<string> FootnoteId
        {
            get
            {
                return _footnoteId;
            }
            set
            {
                // SetValue handles the change check and notification, unlike the hand-written
                // setters in this class.
                SetValue(ref this._footnoteId, value);
            }
        }

        /// <summary>
        /// Gets or sets the data associated with this instance.
        /// </summary>
        /// <value>The data.</value>
        public IGenericDataObject Data { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is negative value.
        /// </summary>
        /// <value><c>true</c> if this instance is negative value; otherwise, <c>false</c>.</value>
        public bool IsNegativeValue { get; set; }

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
        /// Gets a value indicating whether this instance is previous period.
        /// </summary>
        /// <value><c>true</c> if this instance is previous period; otherwise, <c>false</c>.</value>
        public bool IsPreviousPeriod => PeriodReference?.CategoryId == XbrlPeriod.PreviousPeriodCategoryId;

        /// <summary>
        /// Gets a value indicating whether this instance is current period.
        /// </summary>
        /// <value><c>true</c> if this instance is current period; otherwise, <c>false</c>.</value>
        public bool IsCurrentPeriod => PeriodReference?.CategoryId == XbrlPeriod.CurrentPeriodCategoryId;

        public int Precision { get; set; }

        /// <summary>
        /// Gets or sets reference to the appropriate entity context.
        /// </summary>
        public string EntityRef { get; set; }

        /// <summary>
        /// Gets or sets the Entity Context this instance refers to.
        /// </summary>
        public XbrlEntity EntityReference
        {
            get
            {
                return _entityReference;
            }

            set
            {
                // Null is ignored rather than stored, so once set the reference can never be
                // cleared through this setter.
                if (value == null
                    || value.Equals(_entityReference))
                {
                    return;
                }

                _entityReference = value;
                // EntityRef is kept in step with the object's Id, but writing EntityRef directly
                // does not update EntityReference.
                EntityRef = _entityReference.Id;

                OnPropertyChanged("EntityReference");
            }
        }

        /// <summary>
        /// Gets or sets reference to the appropriate period context.
        /// </summary>
        public string PeriodRef { get; set; }

        /// <summary>
        /// Gets or sets the Period Context this instance refers to.
        /// </summary>
        public XbrlPeriod PeriodReference
        {
            get
            {
                return _periodReference;
            }

            set
            {
                // Null is ignored, so the period reference cannot be cleared here; PeriodRef
                // follows the new object's Id.
                if (value == null
                    || value.Equals(_periodReference))
                {
                    return;
                }

                _periodReference = value;
                PeriodRef = _periodReference.Id;

                OnPropertyChanged("PeriodReference");
            }
        }

        /// <summary>
        /// Gets or sets the Unit this instance refers to.
        /// </summary>
        public XbrlUnit UnitReference
        {
            get
            {
                return _unitReference;
            }
            set
            {
                // Null is ignored, so HasUnitReference never goes back to false through this
                // setter.
                if (value == null
                    || value.Equals(_unitReference))
                {
                    return;
                }

                _unitReference = value;
                UnitRef = _unitReference.Id;

                OnPropertyChanged("UnitReference");
                // HasUnitReference is computed, so it needs its own notification whenever the unit
                // changes.
                OnPropertyChanged("HasUnitReference");
            }
        }

        /// <summary>
        /// Determines whether this instance has a unit reference.
        /// </summary>
        public bool HasUnitReference => UnitReference != null;

        /// <summary>
        /// Gets or sets the segment content.
        /// </summary>
        /// <value>The segment content.</value>
        public IReadOnlyList<BaseDomainMemberReference> SegmentContent
        {
            get
            {
                return _segmentContent;
            }
            set
            {
                // The check compares references, so a new list with the same items still counts as
                // a change.
                if (Equals(value, _segmentContent))
                {
                    return;
                }

                // Stores a copy, so later edits to the caller's list do not show up here; null is
                // stored as null.
                _segmentContent = value?.ToList();
                OnPropertyChanged("SegmentContent");
            }
        }

        /// <summary>
        /// Gets or sets the scenario content.
        /// </summary>
        /// <value>The scenario content.</value>
        public IList<BaseDomainMemberReference> ScenarioContent
        {
            get
            {
                return _scenarioContent;
            }
            set
            {
                if (Equals(value, _scenarioContent))
                {
                    return;
                }

                // Stores a copy, so edits to the passed list are not seen; the getter returns the
                // internal list, which callers can edit without any notification.
                _scenarioContent = value?.ToList();
                OnPropertyChanged("ScenarioContent");
            }
        }

        /// <summary>
        /// Gets or sets the type of the period.  The payload
        /// for being start or end period will be in the PeriodReference
        /// on this instance.
        /// </summary>
        /// <value>The type of the period.</value>
        public PeriodType PeriodType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [use reversed signage convention].
        /// </summary>
        public bool UseReversedSignageConvention
        {
            get
            {
                return _useReversedSignageConvention;
            }

            set
            {
                if (value.Equals(_useReversedSignageConvention))
                {
                    return;
                }

                _useReversedSignageConvention = value;
                OnPropertyChanged("UseReversedSignageConvention");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [can use reversed signage convention].
        /// </summary>
        public bool CanUseReversedSignageConvention { get; set; }

        /// <summary>
        /// "NotApplicable" is the default label role until one is assigned.
        /// </summary>
        public string LabelRole { get; set; } = "NotApplicable";

        public string AnchorRef { get; set; }

        public string AnchorId => AnchorRef;

        /// <summary>
        /// Gets or sets the custom attributes.
        /// The dictionary keys are the name of the xml attribute in the form of '[prefix]:[localName]'.
        /// Example (full qualification): 'xbrldt:dimension'
        /// </summary>
        public IDictionary<string, string> CustomAttributes { get; } = new Dictionary<string, string>();

        public Enums.DataType DataType { get; set; }

        public SubstitutionGroupType Type => SubstitutionGroupType.Item;

        /// <summary>
        /// This method checks all items in the list for equality
        /// against all items in the dimensionMemberList.
        /// </summary>
        public static bool CompareDimensionList(
                IEnumerable<BaseDomainMemberReference> list,
                IEnumerable<BaseDomainMemberReference> dimensionMemberList)
        {
            // Reuses the sequence when it is already a list, so it is enumerated only once.
            var listItems = list as IList<BaseDomainMemberReference> ?? list.ToList();
            var dimensionMemberListItems = dimensionMemberList as IList<BaseDomainMemberReference> ?? dimensionMemberList.ToList();

            // Lists of different length are never equal, whatever their contents.
            if (listItems.Count != dimensionMemberListItems.Count)
            {
                return false;
            }

            var equal = true;

            // Two empty lists are equal. Otherwise every item of the first must be in the second,
            // compared with the element type's own Equals. Duplicates are not counted, so [a, a]
            // matches [a, b].
            if (listItems.Count > 0)
            {
                equal = listItems.All(bdmr => dimensionMemberListItems.Contains(bdmr));
            }

            return equal;
        }

        #endregion Public Properties

        /// <summary>
        /// Identity is by Id only; two tags with the same Id but different contents count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            XbrlTagData other = obj as XbrlTagData;
            return other != null && Id == other.Id;
        }

        public bool Equals(XbrlTagData other)
        {
            return other != null && Id == other.Id;
        }

        public override int GetHashCode()
        {
            return _hashCode;
        }
    }
}
