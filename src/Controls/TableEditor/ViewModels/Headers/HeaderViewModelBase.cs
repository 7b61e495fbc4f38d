/*
 * Adds display state to a header: its text, an optional additional label, overlap and drag-over
 * flags, and a selection flag that notifies only when it changes. ToolTip joins the header and the
 * label with a blank line between them. When the label is null or whitespace it returns the header
 * alone.
 */
using System;
using Controls.TableEditor.Interfaces;
using EnsureThat;

using Common.ViewModelInfrastructure;

namespace Controls.TableEditor.ViewModels.Headers
{
  internal abstract class HeaderViewModelBase : BasicHeaderViewModelBase, ISelectableCell
  {
    #region Public properties

    public string Header { get; set; }

    public bool IsOverlapped { get; set; }

    public bool IsDraggedOver { get; set; }

    public string AdditionalLabel { get; set; }

    public bool HasAdditionalLabel => !string.IsNullOrWhiteSpace (AdditionalLabel);

    #region IsSelected

    private bool _isSelected;

    public bool IsSelected
    {
      get { return _isSelected; }
      set
      {
        if (value.Equals (_isSelected))
        {
          return;
        }

        _isSelected = value;
        OnPropertyChanged (nameof (IsSelected));
      }
    }

    #endregion IsSelected

    public string ToolTip
    {
      get
      {
        if (HasAdditionalLabel)
        {
          return $"{Header}{Environment.NewLine}{Environment.NewLine}{AdditionalLabel}";
        }

        return Header;
      }
    }

    #endregion
  }
}
