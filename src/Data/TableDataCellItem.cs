/*
 * A bindable view model for one table cell whose displayed Value comes from its tag anchor's data.
 * The cell subscribes to the anchor's PropertyChanged whenever an anchor is set. A change to one
 * of the value-affecting data properties, or replacing the anchor itself, raises a Value change on
 * the dispatcher after a 300 ms delay. IsTagAnchorEventsSuspended mutes both the anchor handler
 * and all of this object's own notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Data.Enums;
using Data.Interfaces;
using Prism.Mvvm;
using Common.Extensions;
using Common.ViewModelInfrastructure;

namespace Data
{
  public class TableDataCellItem : ViewModel, ITableDataCellItem
  {
    private ITagAnchor _anchor;
    private bool _isSelected;

    public TableDataCellItem() : this(null)
    {
    }

    public ICollection<CellCode> CellCodes { get; set; } = new List<CellCode>();

    public List<LayerMetaData> LayerMetadata { get; set; } = new List<LayerMetaData>();

    public TableDataCellItem(ITagAnchor tagAnchor)
    {
      // Uses the path without notifications, since nothing is bound to a cell that is still being
      // constructed.
      SetAnchorWithoutNotifications(tagAnchor);
    }

    public string TagIdRef { get; set; }

    public bool IsReadOnly { get; set; }

    public DataType DataType { get; set; }

    public bool IsStartAnnotation { get; set; }

    public string TableReferenceId { get; set; }

    public ITableCellData CellData { get; set; }

    public int DisplayableX { get; set; }

    public int DisplayableY { get; set; }
    
    public bool IsTagAnchorEventsSuspended { get; set; }

    public bool SaveCellData { get; set; }

    #region Not Binary Serializable

    public string Position => CellCodeStringHelper.GetCodesString(CellCodes, true);

    public string Value => Anchor?.Data?.FormattedDisplayValue ?? string.Empty;

    /// <summary>
    /// The setter swaps the subscription, then raises Anchor changed, which OnPropertyChanged turns
    /// into a delayed Value refresh.
    /// </summary>
    public ITagAnchor Anchor
    {
      get => _anchor;
      set
      {
        SetAnchorWithoutNotifications(value);
        OnPropertyChanged();
      }
    }

    public string CellReferenceCode => CellCodeStringHelper.GetCodesString(CellCodes, true);

    public bool IsSelected
    {
      get => _isSelected;
      set
      {
        _isSelected = value;
        OnPropertyChanged();
      }
    }

    /// <summary>
    /// Only the listed nested property paths change the displayed value; every other anchor change
    /// is ignored.
    /// </summary>
    private void OnDataObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (IsTagAnchorEventsSuspended)
      {
        return;
      }

      switch (e.PropertyName)
      {
        case "Data.DisplayFormat.SignificantDecimals":
        case "Data.ReverseValueSignage":
        case "Data.SourceScale":
        case "Data.RoundingAdjustment":
        case "Data.Value":
        case "Data.FormattedDisplayValue":
        case "Data.DestinationScale":
          DelayUpdate();
          break;
      }
    }

    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
      // While suspended, every change notification of this object is dropped, not only the ones
      // tied to the anchor.
      if (IsTagAnchorEventsSuspended)
      {
        return;
      }
      base.OnPropertyChanged(e);
      
      if (e.PropertyName == nameof(Anchor))
      {
        DelayUpdate();
      }
    }
    
    public void SetAnchorWithoutNotifications(ITagAnchor anchor)
    {
      // Unsubscribing first stops a replaced anchor from driving updates. Setting the same anchor
      // again unsubscribes and resubscribes, which leaves exactly one handler.
      if (_anchor != null)
      {
        _anchor.PropertyChanged -= OnDataObjectPropertyChanged;
      }
      
      _anchor = anchor;

      if (_anchor != null)
      {
        _anchor.PropertyChanged += OnDataObjectPropertyChanged;
      }
    }

    public void ForceValueChanged()
    {
      // Raises Value changed with no delay, though it is still queued on the dispatcher.
      Dispatcher.BeginInvoke((Action)delegate
      {
        OnPropertyChanged(nameof(Value));
      });
    }

    /// <summary>
    /// Each call starts its own delayed task, so several quick changes raise several Value
    /// notifications, each 300 ms after its trigger, rather than one combined one.
    /// </summary>
    private void DelayUpdate()
    {
      Task.Run(async () =>
      {
        await Task.Delay(300);
        await Dispatcher.BeginInvoke((Action)delegate
        {
          OnPropertyChanged(nameof(Value));
        });
      });
    }
    #endregion
  }
}
