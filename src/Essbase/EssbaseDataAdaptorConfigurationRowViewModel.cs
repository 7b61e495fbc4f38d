using Common.ViewModelInfrastructure;
using Data;
using static Essbase.Enums;
using Essbase.Properties;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;

namespace Essbase
{
  /// <summary>
  /// Defines a view model used when configuring dimension on the Essbase data adaptor.
  /// </summary>
  /// <seealso cref="System.ComponentModel.IDataErrorInfo" />
  public class EssbaseDataAdaptorConfigurationRowViewModel : ViewModel, IDataErrorInfo
  {
    /// <summary>
    /// The timer threshold
    /// </summary>
    private static int TimerThreshold = 2000;

    /// <summary>
    /// The parent view model
    /// </summary>
    private EssbaseDataAdaptorConfigurationViewModel _parent;

    /// <summary>
    /// The static custom member
    /// </summary>
    private string _staticCustomMember;

    /// <summary>
    /// The static custom member path to store
    /// </summary>
    private string _staticCustomMemberPathToStore;

    /// <summary>
    /// The static custom member is valid flag
    /// </summary>
    private bool _staticCustomMemberIsValid;

    /// <summary>
    /// The timer
    /// </summary>
    private DispatcherTimer _timer;

    /// <summary>
    /// The run timer
    /// </summary>
    private bool runTimer;

    /// <summary>
    /// Initializes a new instance of the <see cref="EssbaseDataAdaptorConfigurationRowViewModel"/> class.
    /// </summary>
    /// <param name="parent">The parent.</param>
    public EssbaseDataAdaptorConfigurationRowViewModel(EssbaseDataAdaptorConfigurationViewModel parent)
    {
      _parent = parent;
      ActualDimensionType = null;

      // Create timer and connect with dispatched to the UI thread.
      _timer = new DispatcherTimer(DispatcherPriority.Normal);
      // TimerThreshold is in milliseconds, so the server check runs 2000 ms (2 seconds) after
      // typing stops.
      _timer.Interval = new TimeSpan(0, 0, 0, 0, TimerThreshold);
      _timer.Tick += _timer_Tick;
      // Starts valid so an untouched row does not show an error before any member is typed.
      this.StaticCustomMemberIsValid = true;
      StaticCustomMemberPathToStore = string.Empty;
    }

    /// <summary>
    /// Gets or sets the static custom member to be display on the UI.
    /// </summary>
    /// <value>
    /// The static custom member.
    /// </value>
    public string StaticCustomMember
    {
      get
      {
        return _staticCustomMember;
      }

      set
      {
        if (_staticCustomMember != value)
        {
          // A changed value marks the pending server check; raising the change below is what
          // starts the timer, so this flag must be set before OnPropertyChanged.
          runTimer = true;
        }
        else
        {
          // Assigning the same text again leaves the flag false, so no new server check is started
          // for it.
          runTimer = false;
        }

        _staticCustomMember = value;
        OnPropertyChanged("StaticCustomMember");
      }
    }

    /// <summary>
    /// Gets or sets the static custom member path which needs to be used internally.
    /// </summary>
    /// <value>
    /// The static custom member path to store.
    /// </value>
    public string StaticCustomMemberPathToStore
    {
      get
      {
        return _staticCustomMemberPathToStore;
      }

      set
      {
        _staticCustomMemberPathToStore = value;
        OnPropertyChanged("StaticCustomMemberPathToStore");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether static custom member is valid.
    /// </summary>
    /// <value>
    /// <c>true</c> if static custom member is valid; otherwise, <c>false</c>.
    /// </value>
    public bool StaticCustomMemberIsValid
    {
      get
      {
        return _staticCustomMemberIsValid;
      }

      set
      {
        _staticCustomMemberIsValid = value;
        OnPropertyChanged("StaticCustomMemberIsValid");
      }
    }

    /// <summary>
    /// The is valid custom member
    /// </summary>
    private bool _isValidSelectedCustomMember;

    /// <summary>
    /// The Essbase dimension information
    /// </summary>
    private EssbaseDimension _dimensionInfo;

    /// <summary>
    /// Gets or sets the Essbase dimension information.
    /// </summary>
    /// <value>
    /// The Essbase dimension information.
    /// </value>
    public EssbaseDimension DimensionInfo
    {
      get
      {
        return _dimensionInfo;
      }

      set
      {
        _dimensionInfo = value;
        OnPropertyChanged("DimensionInfo");
      }
    }

    /// <summary>
    /// The actual dimension type
    /// </summary>
    private MappingIdentifierType? _actualDimensionType;

    /// <summary>
    /// Gets or sets the actual dimension type.
    /// </summary>
    /// <value>
    /// The actual dimension type.
    /// </value>
    public MappingIdentifierType? ActualDimensionType
    {
      get
      {
        return _actualDimensionType;
      }

      set
      {
        _actualDimensionType = value;
        OnPropertyChanged("ActualDimensionType");
        // The display text is computed from ActualDimensionType, so bindings to it must be told it
        // changed too.
        OnPropertyChanged("ActualDimensionTypeDisplayText");
      }
    }

    /// <summary>
    /// Gets the user mapped dimension type display text.
    /// </summary>
    /// <value>
    /// The actual dimension type display text.
    /// </value>
    public string ActualDimensionTypeDisplayText
    {
      get
      {
        // Empty text is returned whenever dimension info, the custom dimension, its dimension or
        // the mapping type is missing, or the type is not one of the four mapped roles.
        string dimDisplayText = string.Empty;

        if (DimensionInfo != null)
        {
          if (DimensionInfo.CustomDimension != null)
          {
            if (DimensionInfo.CustomDimension.Dimension != null)
            {
              if (ActualDimensionType != null)
              {
                switch (ActualDimensionType)
                {
                  case MappingIdentifierType.EntityIdentifier:
                    dimDisplayText = string.Format(Resources.CustomDimensionEntityText, DimensionInfo.CustomDimension.Dimension.Name);
                    break;
                  case MappingIdentifierType.PeriodYear:
                    dimDisplayText = string.Format(Resources.CustomDimensionPeriodYearText, DimensionInfo.CustomDimension.Dimension.Name);
                    break;
                  case MappingIdentifierType.PeriodMonth:
                    dimDisplayText = string.Format(Resources.CustomDimensionPeriodMonthText, DimensionInfo.CustomDimension.Dimension.Name);
                    break;
                  case MappingIdentifierType.UnitValue:
                    dimDisplayText = string.Format(Resources.CustomDimensionUnitText, DimensionInfo.CustomDimension.Dimension.Name);
                    break;
                }
              }
            }
          }
        }

        return dimDisplayText;
      }
    }

    /// <summary>
    /// The selected custom member
    /// </summary>
    private CustomMemberItem _selectedCustomMember;

    /// <summary>
    /// Gets or sets the selected custom member from the list of custom members defined for the dimension.
    /// </summary>
    /// <value>
    /// The selected custom member.
    /// </value>
    public CustomMemberItem SelectedCustomMember
    {
      get
      {
        return _selectedCustomMember;
      }

      set
      {
        if (value != null)
        {
          _selectedCustomMember = value;
        }
        else
        {
          // When navigating back via bread crumb, the member selected is incorrect if there is an alias
          // So need to set the member N as selected member.
          // This scenario is not seen in PBCS since second future calls for member are not required in PBCS.
          if (this.ActualDimensionType.HasValue)
          {
            // A null value is replaced by the parent's mapped item for this row's dimension type;
            // with no dimension type set, the previous selection is kept.
            _selectedCustomMember = _parent.GetMappedItem(this.ActualDimensionType.Value);
          }
        }

        // Validation must run before the change is raised, because the SelectedCustomMember branch
        // of OnPropertyChanged reads the result to decide whether to refresh cell data.
        ValidateSelectedCustomMember();
        OnPropertyChanged("SelectedCustomMember");
      }
    }

    /// <summary>
    /// Validates the selected custom member.
    /// </summary>
    private void ValidateSelectedCustomMember()
    {
      if (SelectedCustomMember != null)
      {
        // A selected member counts as valid only when its path resolves in the dimension's
        // hierarchy.
        var essbaseMemberInfo = EssbaseHelper.FindMemberFromHierarchy(DimensionInfo, SelectedCustomMember.Path);

        if (essbaseMemberInfo != null)
        {
          _isValidSelectedCustomMember = true;
        }
        else
        {
          _isValidSelectedCustomMember = false;
        }
      }
      else
      {
        _isValidSelectedCustomMember = false;
      }
    }

    /// <summary>
    /// The member display type
    /// </summary>
    private EssbaseMemberSelectorControlDisplayItemsTypeEnum _memberDisplayType;

    /// <summary>
    /// Gets or sets the custom member display type for member selector configured for this dimension.
    /// </summary>
    /// <value>
    /// The member display type.
    /// </value>
    public EssbaseMemberSelectorControlDisplayItemsTypeEnum MemberDisplayType
    {
      get
      {
        return _memberDisplayType;
      }

      set
      {
        _memberDisplayType = value;
        OnPropertyChanged("MemberDisplayType");
      }
    }

    /// <summary>
    /// Timer tick event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void _timer_Tick(object sender, EventArgs e)
    {
      runTimer = false;
      // The timer is one-shot: stopping it here means each pause in typing yields a single check,
      // not one every 2000 ms.
      _timer?.Stop();
      if (_parent.ConnectionToPass != null)
      {
        // ValidateMember returns the path to store; a null or empty result is taken as an invalid
        // member. DimensionInfo and its custom dimension must be set before the timer fires, as
        // they are not checked here.
        this.StaticCustomMemberPathToStore = _parent.ConnectionToPass.ValidateMember(DimensionInfo.CustomDimension.Dimension.UniqueName, this.StaticCustomMember);
        this.StaticCustomMemberIsValid = !string.IsNullOrEmpty(this.StaticCustomMemberPathToStore);
        // Raised again so bindings re-query the IDataErrorInfo indexer with the new validity;
        // runTimer is already false, so this does not restart the timer.
        this.OnPropertyChanged("StaticCustomMember");

        if (this.StaticCustomMemberIsValid)
        {
          // Cell data is only refreshed for a member the server accepted.
          _parent.GetCellData();
        }
      }
    }

    /// <summary>
    /// Raises the PropertyChanged event.
    /// </summary>
    /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case "SelectedCustomMember":
          // Cell data is only fetched for a member found in the hierarchy, so an unresolved
          // selection never triggers a refresh.
          if (_isValidSelectedCustomMember == true)
          {
            _parent.GetCellData();
          }

          break;
        case "MemberDisplayType":
          if (DimensionInfo != null)
          {
            if (DimensionInfo.CustomMembers != null)
            {
              // Pushes the row's display type onto every custom member so all of them render the
              // same way.
              foreach (var item in DimensionInfo.CustomMembers)
              {
                item.CustomDisplayItemsType = MemberDisplayType;
              }
            }
          }

          break;
        case "ActualDimensionType":
          if (DimensionInfo != null)
          {
            if (DimensionInfo.CustomDimension != null)
            {
              if (ActualDimensionType != null)
              {
                // Copies the row's mapping onto the custom dimension; values other than the four
                // listed leave the existing type unchanged.
                switch (ActualDimensionType)
                {
                  case MappingIdentifierType.EntityIdentifier:
                    DimensionInfo.CustomDimension.DimensionType = MappingIdentifierType.EntityIdentifier;
                    break;
                  case MappingIdentifierType.PeriodYear:
                    DimensionInfo.CustomDimension.DimensionType = MappingIdentifierType.PeriodYear;
                    break;
                  case MappingIdentifierType.PeriodMonth:
                    DimensionInfo.CustomDimension.DimensionType = MappingIdentifierType.PeriodMonth;
                    break;
                  case MappingIdentifierType.UnitValue:
                    DimensionInfo.CustomDimension.DimensionType = MappingIdentifierType.UnitValue;
                    break;
                }
              }
            }
          }

          break;
        case "StaticCustomMember":
          // Each change restarts the wait: Start on a running DispatcherTimer resets its interval,
          // so rapid typing delays the check until input pauses.
          if (runTimer == true)
          {
            _timer.Start();
          }

          break;
      }

      // The row-specific work above runs before listeners are notified.
      base.OnPropertyChanged(e);
    }

    #region IDataErrorInfo Members

    /// <summary>
    /// Gets the error message for the property with the given name.
    /// </summary>
    /// <value></value>
    public string Error
    {
      get
      {
        // Only per-property errors are reported; the object-level error is always null.
        return null;
      }
    }

    /// <summary>
    /// Gets the error message for the property with the given name.
    /// </summary>
    /// <param name="columnName">The name of the property whose error message to get.</param>
    /// <value></value>
    public string this[string columnName]
    {
      get
      {
        string result = null;

        switch (columnName)
        {
          case "SelectedCustomMember":

            // Need to validate if the member can be selected for all dimensions.
            // This will be used by generic code.
            if (SelectedCustomMember == null || SelectedCustomMember.MemberInfo == null || string.IsNullOrEmpty(SelectedCustomMember.MemberInfo.DisplayLabel))
            {
              result = Resources.EssbaseDataAdaptorRowViewModelMemberNullErrorMessage;
            }
            else
            {
              // Validate if the currently selected member is valid for the dimension type being processed.
              // If not, the dimension type needs to be changed.
              bool isMemberValidForDimensionType = true;
              // A mapped role uses its role-specific rule; with no role, or an unlisted one, the
              // hierarchy lookup result decides.
              if (ActualDimensionType != null)
              {
                switch (ActualDimensionType)
                {
                  case MappingIdentifierType.EntityIdentifier:
                    isMemberValidForDimensionType = EssbaseHelper.IsMappedEntityValid(SelectedCustomMember.MemberInfo.DisplayLabel, DimensionInfo);
                    break;
                  case MappingIdentifierType.PeriodYear:
                    isMemberValidForDimensionType = EssbaseHelper.IsMappedYearValid(SelectedCustomMember.MemberInfo.DisplayLabel, DimensionInfo);
                    break;
                  case MappingIdentifierType.PeriodMonth:
                    isMemberValidForDimensionType = EssbaseHelper.IsMappedPeriodValid(SelectedCustomMember.MemberInfo.DisplayLabel, DimensionInfo);
                    break;
                  case MappingIdentifierType.UnitValue:
                    isMemberValidForDimensionType = EssbaseHelper.IsMappedValueValid(SelectedCustomMember.MemberInfo.DisplayLabel, DimensionInfo);
                    break;
                  default:
                    isMemberValidForDimensionType = _isValidSelectedCustomMember;
                    break;
                }
              }
              else
              {
                isMemberValidForDimensionType = _isValidSelectedCustomMember;
              }

              if (isMemberValidForDimensionType == false)
              {
                result = Resources.EssbaseDataAdaptorRowViewModelMemberInvalidMessage;
              }
            }

            break;
          case "StaticCustomMember":

            // Need to validate if the member can be selected for all dimensions.
            // This will be used by generic code.
            if (string.IsNullOrEmpty(this.StaticCustomMember) || this.StaticCustomMemberIsValid == false)
            {
              result = "Member cannot be empty or invalid.";
            }

            break;
        }

        return result;
      }
    }

    #endregion
  }
}
