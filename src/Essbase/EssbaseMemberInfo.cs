using Common.ViewModelInfrastructure;
using static Essbase.Enums;
using System;
using System.ComponentModel;

namespace Essbase
{
    /// <summary>
    /// Essbase Memeber Item.
    /// </summary>
    public class EssbaseMemberInfo : ViewModel, ICloneable
    {
        #region Fields

        private bool _isMappedMemberItem;
        private string _displayLabel;
        private string _alias;
        private int _level;
        private int _childNodesCount;

        #endregion Fields

        #region Properties

        /// <summary>
        /// When set, this flag makes the name-and-alias display show only the name.
        /// </summary>
        public bool IsMappedMemberItem
        {
            get
            {
                return _isMappedMemberItem;
            }

            set
            {
                _isMappedMemberItem = value;
                OnPropertyChanged(nameof(IsMappedMemberItem));
            }
        }

        /// <summary>
        /// Gets the member name (not the caption)
        /// </summary>
        public string DisplayLabel
        {
            get
            {
                return _displayLabel;
            }

            set
            {
                _displayLabel = value;
                OnPropertyChanged(nameof(DisplayLabel));
            }
        }

        /// <summary>
        /// Gets the member caption
        /// </summary>
        public string Alias
        {
            get
            {
                return _alias;
            }

            set
            {
                _alias = value;
                OnPropertyChanged(nameof(Alias));
            }
        }

        /// <summary>
        /// The level of this member, relative to its dimension. 
        /// The lowest level of a dimension is level 0 and the highest level is level n-1 on a dimension with n levels.
        /// </summary>
        public int Level
        {
            get
            {
                return _level;
            }

            set
            {
                _level = value;
                OnPropertyChanged(nameof(Level));
            }
        }

        /// <summary>
        /// Gets the total number of children of this node, if available. Returns -1 if unknown.
        /// In Essbase, this indicates the total stored member count(including nested levels)
        /// Doesn't take shared members into account.For TBC00_BASEDIM Member(product)-741
        /// </summary>
        public int ChildNodesCount
        {
            get
            {
                return _childNodesCount;
            }

            set
            {
                _childNodesCount = value;
                OnPropertyChanged(nameof(ChildNodesCount));
            }
        }
        #endregion Properties

        #region methods

        /// <summary>
        /// Gets the display text.
        /// </summary>
        /// <param name="displayType">Type of the display.</param>
        /// <returns></returns>
        internal string GetDisplayText(EssbaseMemberSelectorControlDisplayItemsTypeEnum displayType)
        {
            string displayText = string.Empty;

            switch (displayType)
            {
                case EssbaseMemberSelectorControlDisplayItemsTypeEnum.ShowName:
                    displayText = DisplayLabel;
                    break;
                case EssbaseMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndAlias:
                    // A mapped item always shows only its name. An unmapped item shows "name -
                    // alias", or just the name when it has no alias.
                    if (IsMappedMemberItem)
                    {
                        displayText = DisplayLabel;
                    }
                    else if (string.IsNullOrEmpty(Alias))
                    {
                        displayText = DisplayLabel;
                    }
                    else
                    {
                        displayText = string.Format("{0} - {1}", DisplayLabel, Alias);
                    }

                    break;
            }

            return displayText;
        }

        /// <summary>
        /// Called when [property changed] event is raised.
        /// </summary>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // A change to DisplayLabel also raises a notification for "DisplayText", so bindings
            // to the shown text refresh with it.
            if (e.PropertyName == nameof(DisplayLabel))
            {
                OnPropertyChanged("DisplayText");
            }

            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public Object Clone()
        {
            // The clone is a new instance with the same five values and no shared state. Setting
            // each property raises change events on the new object only.
            EssbaseMemberInfo member = new EssbaseMemberInfo();
            member.Alias = this.Alias;
            member.ChildNodesCount = this.ChildNodesCount;
            member.DisplayLabel = this.DisplayLabel;
            member.IsMappedMemberItem = this.IsMappedMemberItem;
            member.Level = this.Level;

            return member;
        }

        #endregion methods

    }
}
