/*
 * Represents one typed dimension header cell at a column of its row, carrying a required header
 * text and description. The constructor rejects null or whitespace values through Ensure.
 * IsSelected raises a change notification only when its value changes, while IsDraggedOver raises
 * none.
 */
using System;
using Controls.TableEditor.Interfaces;
using EnsureThat;

using Common.ViewModelInfrastructure;

namespace Controls.TableEditor.ViewModels.Headers
{
    internal sealed class TypedDimensionHeaderViewModel : CellViewModelBase, ISelectableCell
  {
    #region Public properties

    public string Header { get; }

    public string Description { get; }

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

    public bool IsDraggedOver { get; set; }

    #endregion Public properties

    #region ctor

    public TypedDimensionHeaderViewModel (int column, string header, string description)
      : base (column)
    {
      Ensure.That (header, nameof (header)).IsNotNullOrWhiteSpace ();
      Ensure.That(description, nameof(description)).IsNotNullOrWhiteSpace ();

      Header = header;
      Description = description;
    }

    #endregion
  }
}
