using System;
using System.Linq;

using Telerik.Windows.Documents.Model;

using Common;
using Common.Helpers;
using Common.ViewModelInfrastructure;

using Data.Interfaces;

using DataAdaptors.Common.Contracts;

using Omu.ValueInjecter;

namespace Data
{
    /// <summary>
    /// The item containing the information about an action to be performed on a tag.
    /// </summary>
    public class RefreshLinksActionItem : NotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Gets or sets the anchor for the tag (if any)
        /// </summary>
        /// <value>The anchor.</value>
        public ITagAnchor Anchor { get; set; }

        /// <summary>
        /// Gets or sets the name of the container for the object pointed by the tag
        /// </summary>
        /// <value>The name of the container.</value>
        public string ContainerName { get; set; }

        /// <summary>
        /// Gets or sets the segment caption for the object pointed by the tag
        /// </summary>
        /// <value>The full segment name.</value>
        public string FullSegmentName { get; set; }

        /// <summary>
        /// Gets or sets the reference for the object pointed by the tag
        /// </summary>
        /// <value>The anchor ref.</value>
        public string AnchorRef { get; set; }

        /// <summary>
        /// Gets or sets the name of the object pointed by the tag
        /// </summary>
        /// <value>The name of the anchor.</value>
        public string AnchorName { get; set; }

        /// <summary>
        /// Gets or sets the tag to which this action refers.
        /// Note that this is associated with the target container and not the source one.
        /// </summary>
        /// <value>To tag.</value>
        public IXbrlTag ToTag { get; set; }

        /// <summary>
        /// Gets or sets the tag to which this action relates
        /// </summary>
        /// <value>From tag.</value>
        public IXbrlTag FromTag { get; set; }

        /// <summary>
        /// Gets or sets the action (such as add, update or delete).
        /// </summary>
        /// <value>The action.</value>
        public RefreshLinksAction Action { get; set; }

        /// <summary>
        /// Gets or sets the data object contained in the tag to which this action relates.
        /// </summary>
        /// <value>From data obj.</value>
        public IGenericDataObject FromDataObj { get; set; }

        /// <summary>
        /// Gets or sets the data object obtained from the target tag.
        /// </summary>
        /// <value>The data object obtained from the target tag.</value>
        public IGenericDataObject ToDataObj { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the action needs the refreshing of its connection as well as 
        /// its value. This can be necessary in case the data object is part of list of items contained in a different 
        /// tag(s) (such as tables).
        /// </summary>
        /// <value>
        ///   <c>true</c> if [refresh connection]; otherwise, <c>false</c>.
        /// </value>
        public bool RefreshConnection { get; set; }

        /// <summary>
        /// Gets or sets the document fragment with the formatted content.
        /// </summary>
        /// <value>The formatted content.</value>
        public DocumentFragment FormattedContent { get; set; }

        /// <summary>
        /// Gets or sets the data tag annotation (when adding or updating links)
        /// </summary>
        /// <value>The start annotation.</value>
        public DataTagAnnotationRangeStart StartAnnotation { get; set; }

        /// <summary>
        /// Gets or sets the change info (in case of updating).
        /// </summary>
        /// <value>The change info.</value>
        public VersionChangeResult ChangeInfo { get; set; }

        /// <summary>
        /// Gets or sets the previous value (if any).
        /// </summary>
        /// <value>The name of the previous.</value>
        public string FromValue { get; set; }

        /// <summary>
        /// Gets or sets the new value (if any).
        /// </summary>
        /// <value>The name of the anchor.</value>
        public string ToValue { get; set; }

        /// <summary>
        /// Gets or sets the configuration key to use to save the associated setting.
        /// Such settings would contain the rules related to when a tag must be automatically updated or removed when
        /// refreshing links.
        /// </summary>
        /// <value>The name of the previous.</value>
        public string ConfigurationKey { get; set; }

        /// <summary>
        /// Gets or sets the generic data connection to the source when the action is different from the default one.
        /// </summary>
        /// <value>From conn.</value>
        public IGenericDataConnection FromConn { get; set; }

        /// <summary>
        /// Gets or sets the generic data connection to the destination when the action is different from the default one.
        /// </summary>
        /// <value>To conn.</value>
        public IGenericDataConnection ToConn { get; set; }

        /// <summary>
        /// Gets or sets the custom validation rule from.
        /// </summary>
        /// <value>From custom rule.</value>
        public ICustomValidationRuleViewModel FromCustomValidationRule { get; set; }

        /// <summary>
        /// Gets or sets the custom validation rule to.
        /// </summary>
        /// <value>To custom rule.</value>
        public ICustomValidationRuleViewModel ToCustomValidationRule { get; set; }

        /// <summary>
        /// Gets or sets original table key for table changes
        /// </summary>
        public string TableReferenceId { get; set; }

        /// <summary>
        /// Gets the action description corresponding to the current value of the Action property.
        /// </summary>
        /// <value>The action description.</value>
        public string ActionDescription
        {
            get
            {
                // Worked out again on each read from Action, and no change notice is raised for
                // it, so bindings do not refresh when Action changes.
                return Action.GetDescription();
            }
        }

        /// <summary>
        /// Items take part in the refresh by default until the user or caller clears this.
        /// </summary>
        private bool _isProcessable = true;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is processable.
        /// If not, this tag will not be processed as part of the refreshing links process.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is processable; otherwise, <c>false</c>.
        /// </value>
        public bool IsProcessable
        {
            get { return _isProcessable; }
            set
            {
                _isProcessable = value;
                // Only this property raises change notices; all other setters are plain, so the UI
                // only tracks changes to IsProcessable.
                this.OnPropertyChanged("IsProcessable");
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Used for display and debugging; null parts show as empty text in the concatenation.
            return "Ref : " + this.AnchorRef + ", Name : " + this.AnchorName + ", Action : " + this.ActionDescription;
        }

        #region ICloneable Members
        public object Clone()
        {
            var item = new RefreshLinksActionItem();
            // ValueInjecter copies matching properties member by member, so reference values such
            // as tags, connections, FormattedContent and annotations are shared with the source,
            // not deep-copied.
            item.InjectFrom(this);
            return item;
        }
        #endregion
    }
}
