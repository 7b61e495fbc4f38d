/*
 * Backs a dialog for choosing the default Scenario, View and ICP members of an HFM connection.
 * LoadInformation fills one observable collection per dimension from the connection's member tree
 * and selects the member named in the connection configuration, or else the first member. WPF
 * validation calls the IDataErrorInfo indexer, which records per-selection validity flags;
 * FormIsValid combines them to enable the set command. The set and cancel commands raise
 * RequestClose with true or false, after which GetPath and GetLabel read the chosen members.
 */
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using EnsureThat;
using GalaSoft.MvvmLight.CommandWpf;
using HFM.Data;
using HFM.DataConnections;
using HFM.Helpers;
using static HFM.Helpers.Enums;
using HFM.Properties;
using Kent.Boogaart.HelperTrinity.Extensions;
using log4net;
using Services.Application.Contracts.MessageService;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace HFM.SetPOVDefaults
{
  public class SetPOVDefaultsViewModel : ViewModel, IDataErrorInfo
  {
    private static readonly ILog _logger = LogManager.GetLogger(typeof (SetPOVDefaultsViewModel));
    private readonly IMessageService _messageService;
    /// <summary>
    /// Validity flags start true and change only when the indexer validates the matching property,
    /// so FormIsValid reports the outcome of the most recent indexer call for each one.
    /// </summary>
    private bool _scenarioValid = true;
    private bool _viewValid = true;
    private bool _icpValid = true;
    /// <summary>
    /// Placeholder selections built from pack URIs; LoadInformation replaces each with a member of
    /// the loaded tree.
    /// </summary>
    private CustomHFMMetadataCacheItem _selectedScenario = new CustomHFMMetadataCacheItem("pack://application:,,,/GalveRia.HFM;component/Images/HfmScenario.png");
    private CustomHFMMetadataCacheItem _selectedIcp = new CustomHFMMetadataCacheItem("pack://application:,,,/GalveRia.HFM;component/Images/HfmIcp.png");
    private CustomHFMMetadataCacheItem _selectedView = new CustomHFMMetadataCacheItem("pack://application:,,,/GalveRia.HFM;component/Images/HfmView.png");
    private HFMMemberSelectorControlDisplayItemsTypeEnum _scenarioItemDisplayType = HFMMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndDescription;
    private HFMMemberSelectorControlDisplayItemsTypeEnum _viewItemDisplayType = HFMMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndDescription;
    private HFMMemberSelectorControlDisplayItemsTypeEnum _icpItemDisplayType = HFMMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndDescription;

    /// <summary>
    /// Must be set before LoadInformation, because the tree queries and the configuration lookup
    /// all go through it.
    /// </summary>
    public HFMConnectionBase HFMConnection { get; set; }

    /// <summary>
    /// True only when all three selections passed their last validation; e.g. a Scenario with empty
    /// DisplayText sets _scenarioValid false and this returns false.
    /// </summary>
    public bool FormIsValid
    {
      get
      {
        if (this._scenarioValid && this._viewValid)
          return this._icpValid;
        return false;
      }
    }

    public CustomHFMMetadataCacheItem SelectedScenario
    {
      get
      {
        return this._selectedScenario;
      }
      set
      {
        this.SetValue<CustomHFMMetadataCacheItem>(ref this._selectedScenario, value, nameof (SelectedScenario));
      }
    }

    public CustomHFMMetadataCacheItem SelectedView
    {
      get
      {
        return this._selectedView;
      }
      set
      {
        this.SetValue<CustomHFMMetadataCacheItem>(ref this._selectedView, value, nameof (SelectedView));
      }
    }

    public CustomHFMMetadataCacheItem SelectedIcp
    {
      get
      {
        return this._selectedIcp;
      }
      set
      {
        this.SetValue<CustomHFMMetadataCacheItem>(ref this._selectedIcp, value, nameof (SelectedIcp));
      }
    }

    public HFMMemberSelectorControlDisplayItemsTypeEnum ScenarioItemDisplayType
    {
      get
      {
        return this._scenarioItemDisplayType;
      }
      set
      {
        // SetValue returns false when the value is unchanged, so items are rewritten only on a
        // real change; items loaded later by LoadInformation keep the display type they came with.
        if (!this.SetValue<HFMMemberSelectorControlDisplayItemsTypeEnum>(ref this._scenarioItemDisplayType, value, nameof (ScenarioItemDisplayType)))
          return;
        SetPOVDefaultsViewModel.SetItemsDisplayType(this.ScenariosCollection, value);
      }
    }

    public HFMMemberSelectorControlDisplayItemsTypeEnum ViewItemDisplayType
    {
      get
      {
        return this._viewItemDisplayType;
      }
      set
      {
        if (!this.SetValue<HFMMemberSelectorControlDisplayItemsTypeEnum>(ref this._viewItemDisplayType, value, nameof (ViewItemDisplayType)))
          return;
        SetPOVDefaultsViewModel.SetItemsDisplayType(this.ViewsCollection, value);
      }
    }

    public HFMMemberSelectorControlDisplayItemsTypeEnum IcpItemDisplayType
    {
      get
      {
        return this._icpItemDisplayType;
      }
      set
      {
        if (!this.SetValue<HFMMemberSelectorControlDisplayItemsTypeEnum>(ref this._icpItemDisplayType, value, nameof (IcpItemDisplayType)))
          return;
        SetPOVDefaultsViewModel.SetItemsDisplayType(this.IcpsCollection, value);
      }
    }

    public ObservableCollection<CustomHFMMetadataCacheItem> ScenariosCollection { get; } = new ObservableCollection<CustomHFMMetadataCacheItem>();

    public ObservableCollection<CustomHFMMetadataCacheItem> ViewsCollection { get; } = new ObservableCollection<CustomHFMMetadataCacheItem>();

    public ObservableCollection<CustomHFMMetadataCacheItem> IcpsCollection { get; } = new ObservableCollection<CustomHFMMetadataCacheItem>();

    public event EventHandler<RequestCloseEventArgs> RequestClose;

    public SetPOVDefaultsViewModel(IMessageService messageService)
    {
      Ensure.That<IMessageService>(messageService, nameof (messageService)).IsNotNull<IMessageService>();
      this._messageService = messageService;
      // The set command is enabled through CanSetPovDefauts, which reads FormIsValid; cancel is
      // always enabled.
      this.SetPovDefaultsCommand = new RelayCommand(new Action(this.DoSetPovDefaults), new Func<bool>(this.CanSetPovDefauts));
      this.CancelCommand = new RelayCommand(new Action(this.DoCancel));
    }

    public ICommand SetPovDefaultsCommand { get; }

    public ICommand CancelCommand { get; }

    private bool CanSetPovDefauts()
    {
      return this.FormIsValid;
    }

    private void DoSetPovDefaults()
    {
      // The host dialog turns this true into its DialogResult and closes.
      this.RequestClose.Raise<RequestCloseEventArgs>(this, new RequestCloseEventArgs()
      {
        Value = new bool?(true)
      });
    }

    private void DoCancel()
    {
      this.RequestClose.Raise<RequestCloseEventArgs>(this, new RequestCloseEventArgs()
      {
        Value = new bool?(false)
      });
    }

    /// <summary>
    /// Validates each bound selection: null or empty DisplayText marks it invalid and returns its
    /// resource error message, while a valid or unlisted property returns null, meaning no error.
    /// </summary>
    public string this[string propertyName]
    {
      get
      {
        string format = null;
        switch (propertyName)
        {
          case "SelectedScenario":
            this._scenarioValid = true;
            if (this.SelectedScenario == null || string.IsNullOrEmpty(this.SelectedScenario.DisplayText))
            {
              this._scenarioValid = false;
              format = Resources.SetPOVDefaultsViewModelScenarioError;
              break;
            }
            break;
          case "SelectedView":
            this._viewValid = true;
            if (this.SelectedView == null || string.IsNullOrEmpty(this.SelectedView.DisplayText))
            {
              this._viewValid = false;
              format = Resources.SetPOVDefaultsViewModelViewError;
              break;
            }
            break;
          case "SelectedIcp":
            this._icpValid = true;
            if (this.SelectedIcp == null || string.IsNullOrEmpty(this.SelectedIcp.DisplayText))
            {
              this._icpValid = false;
              format = Resources.SetPOVDefaultsViewModelICPError;
              break;
            }
            break;
        }
        // Raised on every call, including for unlisted property names, so bindings on FormIsValid
        // re-read the updated flags.
        this.OnPropertyChanged("FormIsValid");
        return format;
      }
    }

    public string GetPath(HfmPov pov)
    {
      // Null when the chosen member for that POV is null.
      return this.GetItem(pov)?.Path;
    }

    public string GetLabel(HfmPov pov)
    {
      return this.GetItem(pov)?.Label;
    }

    /// <summary>
    /// Returns false instead of throwing: an empty tree makes First throw, and a missing connection
    /// or a non-CustomHFMMetadataCacheItem entry also fails, each caught below. Collections filled
    /// before the failure stay filled.
    /// </summary>
    public bool LoadInformation()
    {
      try
      {
        this.ScenariosCollection.Clear();
        this.ScenariosCollection.AddRange<CustomHFMMetadataCacheItem>(this.GetItems(HFMDimensionType.Scenario));
        // The configured member wins; e.g. with no configured Scenario value, the first member of
        // the tree is selected.
        this.SelectedScenario = this.TryFindItemFromConfiguration(this.ScenariosCollection, HfmPov.Scenario) ?? this.ScenariosCollection.First<CustomHFMMetadataCacheItem>();
        this.ViewsCollection.Clear();
        this.ViewsCollection.AddRange<CustomHFMMetadataCacheItem>(this.GetItems(HFMDimensionType.View));
        this.SelectedView = this.TryFindItemFromConfiguration(this.ViewsCollection, HfmPov.View) ?? this.ViewsCollection.First<CustomHFMMetadataCacheItem>();
        this.IcpsCollection.Clear();
        this.IcpsCollection.AddRange<CustomHFMMetadataCacheItem>(this.GetItems(HFMDimensionType.Icp));
        this.SelectedIcp = this.TryFindItemFromConfiguration(this.IcpsCollection, HfmPov.Icp) ?? this.IcpsCollection.First<CustomHFMMetadataCacheItem>();
        return true;
      }
      catch (Exception ex)
      {
        // Logs full detail, then shows the user a single connection-failure message.
        SetPOVDefaultsViewModel._logger.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", ex.ToString(), ex.Message, ex.StackTrace);
        this._messageService.ShowError(Resources.SetPOVDefaultsViewModelCannotConnectMessage);
        return false;
      }
    }

    private IEnumerable<CustomHFMMetadataCacheItem> GetItems(HFMDimensionType dimension)
    {
      // Loads the whole tree for the dimension; each element must be a CustomHFMMetadataCacheItem,
      // or Cast throws while AddRange enumerates.
      return this.HFMConnection.GetTree(dimension, string.Empty).Cast<CustomHFMMetadataCacheItem>();
    }

    private CustomHFMMetadataCacheItem TryFindItemFromConfiguration(IEnumerable<object> hierarhy, HfmConnectionDefaultPov pov)
    {
      // Reads the configured member under the POV's configuration key; a null or whitespace value
      // means no default is stored, and the caller falls back to the first item.
      string str = this.HFMConnection.Configuration.TryGetValue<string, string>(pov.Path);
      if (string.IsNullOrWhiteSpace(str))
        return null;
      // Any null result here also sends the caller to its first-item fallback.
      return this.HFMConnection.GetMetaDataCacheItemFromTree(str, hierarhy, pov.DimensionType, string.Empty);
    }

    private static void SetItemsDisplayType(IEnumerable<object> items, HFMMemberSelectorControlDisplayItemsTypeEnum displayType)
    {
      // Cast throws if the collection holds anything other than CustomHFMMetadataCacheItem.
      foreach (CustomHFMMetadataCacheItem metadataCacheItem in items.Cast<CustomHFMMetadataCacheItem>())
        metadataCacheItem.CustomDisplayItemsType = displayType;
    }

    private CustomHFMMetadataCacheItem GetItem(HfmPov pov)
    {
      // Any POV other than Icp or Scenario maps to the View selection.
      if (pov == HfmPov.Icp)
        return this.SelectedIcp;
      if (pov == HfmPov.Scenario)
        return this.SelectedScenario;
      return this.SelectedView;
    }

    /// <summary>
    /// No object-level error is ever reported; validation runs per property through the indexer.
    /// </summary>
    public string Error
    {
      get
      {
        return null;
      }
    }
  }
}
