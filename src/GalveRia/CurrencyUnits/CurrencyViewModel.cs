/*
 * Drives an editor for the current document's currency units. Non-divide currency units are cloned
 * into GridUnits and wrapped as CurrencyCheckViewModel rows, so toggling InActiveList changes only
 * the copies. Save writes each changed copy back into both the document's unit list and the
 * application menu's unit list, matched by Id, and marks the document dirty. Cancel rebuilds the
 * rows from fresh clones and raises RequestClose. The currencies referenced by tags and report
 * variables are gathered once at construction, and each row reads them to decide NotInUse.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Unity;
using Data;
using Common.Extensions;
using Common.Interfaces;
using Common.ViewModelInfrastructure;
using Services.Contracts.ReportVariables;
using TaxonomyData;
using Kent.Boogaart.HelperTrinity.Extensions;
using System.Windows.Input;

namespace GalveRia.CurrencyUnits
{
    public class CurrencyViewModel : ViewModel
    {
        #region Fields

        private readonly ApplicationMenuViewModel _avm;
        private readonly IReportVariableItemUsageFilter _reportVariableItemUsageFilter;
        private ObservableCollection<XbrlUnit> _gridUnits;
        private bool _saveCancelEnabled;
        private ObservableCollection<CurrencyCheckViewModel> _rows;
        private ObservableCollection<XbrlUnit> _usedCurrencies;

        #endregion

        #region Events

        public event EventHandler<EventArgs> RequestClose;

        #endregion

        #region Properties

        [Dependency]
        public GenericILog<CurrencyViewModel> Logger { get; set; }

        public ObservableCollection<XbrlUnit> GridUnits
        {
            get { return _gridUnits; }
            set
            {
                // ObservableCollection does not override Equals, so this is a reference check, and
                // assigning the same instance raises no notice.
                if (Equals(value, _gridUnits)) return;
                _gridUnits = value;
                OnPropertyChanged("GridUnits");
            }
        }

        public bool SaveCancelEnabled
        {

            set
            {
                // Skips the notice when nothing changes, so rows can set it to true on every
                // toggle without raising repeated events.
                if (value.Equals(_saveCancelEnabled)) return;
                _saveCancelEnabled = value;
                OnPropertyChanged("SaveCancelEnabled");
            }
            get
            {
                return _saveCancelEnabled;
            }
        }

        public ObservableCollection<CurrencyCheckViewModel> Rows
        {
            get { return _rows; }
            set
            {
                if (Equals(value, _rows)) return;

                _rows = value;
                OnPropertyChanged("Rows");
            }
        }

        public ObservableCollection<XbrlUnit> Units
        {
            get
            {
                // Recomputed on every read. It keeps non-divide currency units and puts those with
                // InActiveList true first, because OrderBy on the negated flag sorts false keys
                // first, then sorts by numerator value. For example, USD:false, EUR:true and
                // GBP:true give EUR, GBP, USD.
                return _avm.CurrentDocument.Units.Where(u => u.Numerator.Type == MeasureType.Currency && !u.IsDivide).OrderBy(u=>!u.Numerator.InActiveList).ThenBy(u=>u.Numerator.Value).ToObservableCollection();
            }
        }

        public XbrlUnit DefaultCurrency
        {
            get { return _avm.CurrentCurrency; }
        }

        public ObservableCollection<XbrlUnit> TagsCurrencies
        {
            // Builds a new collection on each read, with one entry per tag that has a unit
            // reference, so the same unit can appear many times.
            get { return new ObservableCollection<XbrlUnit>(_avm.CurrentDocument.XbrlTags.GetTagsWithUnitReferences().Select(p => p.UnitReference)); }
        }

        public ObservableCollection<XbrlUnit> ReportVariableCurrencies
        {
            // Built on each read by passing the freshly sorted Units list through the
            // report-variable usage filter.
            get { return new ObservableCollection<XbrlUnit>(_reportVariableItemUsageFilter.FilterItemsUsedInReportVariables(Units));}
        }

        public ObservableCollection<XbrlUnit> UsedCurrencies
        {
            get { return _usedCurrencies; }
            set
            {
                if (Equals(value, _usedCurrencies)) return;
                _usedCurrencies = value;
                OnPropertyChanged("UsedCurrencies");
            }
        }

        public ICommand SaveCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand CloseCommand { get; set; }

        #endregion

        #region Constructor

        public CurrencyViewModel(ApplicationMenuViewModel avm, IReportVariableItemUsageFilter reportVariableItemUsageFilter)
        {
            _avm = avm;
            _reportVariableItemUsageFilter = reportVariableItemUsageFilter;
            _gridUnits = new ObservableCollection<XbrlUnit>();
            _usedCurrencies = new ObservableCollection<XbrlUnit>();
            _rows = new ObservableCollection<CurrencyCheckViewModel>();

            // Cloning keeps row edits away from the document's units until Save. GridUnits must be
            // filled before LoadData, which wraps these clones, and UsedCurrencies must be
            // gathered before any row reads NotInUse.
            foreach (var u in Units)
            {
                _gridUnits.Add((XbrlUnit) u.Clone());
            }
            GetUsedCurrencies();
            LoadData();
            SaveCommand = new DelegateCommand(ExecuteSave);
            CancelCommand = new DelegateCommand(ExecuteCancel);
            CloseCommand = new DelegateCommand(ExecuteClose,CanExecuteClose);

        }
        #endregion

        #region Methods


        public void LoadData()
        {
            foreach (var u in GridUnits)
            {
                // The row shares the clone stored in GridUnits, so a toggle in the row shows in
                // GridUnits too.
                var cvm = new CurrencyCheckViewModel(this){Unit = u};
                _rows.Add(cvm);

            }
        }

        public bool CanExecuteSave(object param)
        {
            return SaveCancelEnabled;
        }

        public void ExecuteSave(object param)
        {
            // Keyed by Id so that each document unit can find its edited copy; ToDictionary throws
            // if two rows carry the same Id.
            var updatedCurrenciesById = Rows.Select(row => row.Unit).ToDictionary(unit => unit.Id);

            ReplaceUpdatedCurrencies(_avm.CurrentDocument.Units, updatedCurrenciesById);
            // Both lists are updated so the document's units and the menu's units agree; the Units
            // notice then makes bindings re-read the sorted list.
            ReplaceUpdatedCurrencies(_avm.Units, updatedCurrenciesById);

            OnPropertyChanged(() => Units);

            SaveCancelEnabled = false;
            // Marks the document dirty even when no flag changed and nothing was replaced.
            _avm.CurrentDocument.IsDirty = true;
        }

        public bool CanExecuteClose(object param)
        {
            return true;
        }

        public void ExecuteClose(object param)
        {
            RequestClose.Raise(this, new EventArgs());
        }

        public bool CanExecuteCancel(object param)
        {
            return SaveCancelEnabled;
        }

        public void ExecuteCancel(object param)
        {
            SaveCancelEnabled = false;
            // Discards unsaved toggles by replacing every row with a fresh clone of the document's
            // current units.
            _rows.Clear();
            // This loop does not sort, so the rebuilt rows follow the document's list order rather
            // than the order of Units.
            foreach (var u in _avm.CurrentDocument.Units.Where(u => u.Numerator.Type == MeasureType.Currency && !u.IsDivide))
            {
                var cvm = new CurrencyCheckViewModel(this) { Unit = (XbrlUnit)u.Clone()};

                _rows.Add(cvm);

            }
            OnPropertyChanged(() => Rows);
            // Raised after the rows are reset, so a handler reacting to the close already sees the
            // restored rows.
            RequestClose.Raise(this, new EventArgs());
            SaveCancelEnabled = false;
        }

        private void GetUsedCurrencies()
        {
            // Distinct applies within each source only, and the lists are then concatenated, so a
            // unit used by both tags and report variables appears twice. Rows only test Contains,
            // so the duplicate does not change NotInUse.
            var currenciesInVariables = ReportVariableCurrencies.Distinct().ToList();
            var currenciesInTags = TagsCurrencies.Distinct().ToList();

            currenciesInTags.AddRange(currenciesInVariables);
          
            UsedCurrencies = new ObservableCollection<XbrlUnit>(currenciesInTags);
        }

        private static void ReplaceUpdatedCurrencies(IList<XbrlUnit> units, IReadOnlyDictionary<string, XbrlUnit> updatedCurrenciesById)
        {
            // Copied with ToList before the loop, because assigning units[index] while enumerating
            // a lazy Where over the same list would invalidate that enumeration.
            var currencyUnitsToCheck = units.Where(u => u.Numerator.Type == MeasureType.Currency && !u.IsDivide).ToList();

            foreach (var currencyUnit in currencyUnitsToCheck)
            {
                // The indexer throws KeyNotFoundException if no row carries this unit's Id.
                var updatedCurrency = updatedCurrenciesById[currencyUnit.Id];

                // Only units whose InActiveList flag differs are replaced. For example, EUR
                // switched on in the grid against false in the list gets its slot replaced, while
                // untouched units keep their original objects.
                if (currencyUnit.Numerator.InActiveList != updatedCurrency.Numerator.InActiveList)
                {
                    var index = units.IndexOf(currencyUnit);
                    // Stores a fresh clone so the list does not share an object with the row, and
                    // replacing by index keeps the unit's position.
                    units[index] = (XbrlUnit) updatedCurrency.Clone();
                }
            }
        }

        #endregion
    }
}
