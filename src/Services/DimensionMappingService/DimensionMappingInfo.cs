namespace Services.DimensionMappingService
{
    /// <summary>
    /// One entry in a row's Member dropdown. It is either an old dimension (AssociatedDimension
    /// set), the None member, the Top member, or the invalid placeholder.
    /// </summary>
    public class DimensionMappingInfo
    {
        private bool _isTopMemberOption;

        private bool _isNoneMemberOption;
        
        private bool _isValidOption;

        private string _displayText;

        private string _associatedDimension;

        public bool IsTopMemberOption
        {
            get
            {
                return _isTopMemberOption;
            }
            set
            {
                _isTopMemberOption = value;
            }
        }

        public bool IsNoneMemberOption
        {
            get
            {
                return _isNoneMemberOption;
            }
            set
            {
                _isNoneMemberOption = value;
            }
        }

        public bool IsValidOption
        {
            get
            {
                return _isValidOption;
            }
            set
            {
                _isValidOption = value;
            }
        }

        public string DisplayText
        {
            get
            {
                return _displayText;
            }
            set
            {
                _displayText = value;
            }
        }

        public string AssociatedDimension
        {
            get
            {
                return _associatedDimension;
            }
            set
            {
                _associatedDimension = value;
            }
        }

        public DimensionMappingInfo()
        {
            // New options are valid by default. Only the placeholder sets this to false.
            IsValidOption = true;
            IsNoneMemberOption = false;
            IsTopMemberOption = false;
        }

        public enum MappedMemberType
        {
            NotSet = 0,         // This means that the mapping option has not yet been set
            UsePreviousMember,  // This means that the new/existing taxonomy contain the old member type and we will use that
            UseNoneMember       // This means that the new/existing taxonomy do not contain a member type and so we will use the None member
        }
    }
}
