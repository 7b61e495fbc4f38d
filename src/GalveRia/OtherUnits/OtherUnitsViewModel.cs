/*
 * Backs a view for listing, adding, editing and deleting the current document's units, leaving out
 * those whose numerator is of type Measures. The unit list is rebuilt from the document on every
 * read. Adds and deletes go to the document's Units collection, and every change is followed by a
 * Units notification and sets IsDirty. Add and edit each keep their own name, numerator,
 * denominator and exponent fields; the numerator and denominator pickers list unit names, and
 * saving takes the chosen unit's numerator measure through Clone. InAddMode, InEditMode and
 * EnableSelection gate the commands and lock the grid selection, and a GridSelectedItem
 * notification reloads the edit fields from the selected unit.
 */
using Common.ViewModelInfrastructure;
using Unity;
using Data;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System;
using System.Linq;
using TaxonomyData;
using EnsureThat;
using Common.Helpers;
using Common.Interfaces;
using GalveRia.Properties;

namespace GalveRia.OtherUnits

{
    /// <summary>
    /// IDataErrorInfo lets WPF bindings ask the indexer for a per-property error; Error returns
    /// null, so there is never an object-level message.
    /// </summary>
    public class OtherUnitsViewModel : ViewModel, IDataErrorInfo

    {

        private readonly ApplicationMenuViewModel _avm;
        /// <summary>
        /// Result of the last NameToAdd check in the indexer; FormIsValid returns it, so it starts
        /// true and only that check changes it.
        /// </summary>
        private bool _nameValid;


        public OtherUnitsViewModel(ApplicationMenuViewModel avm)
        {
            Ensure.That(avm, "avm").IsNotNull();
            AddVisibilityy = Visibility.Collapsed;
            _avm = avm;
            _nameValid = true;
            EnableSelection = true;
            InAddMode = false;
            InEditMode = false;


            // The picker collections must exist before InitialRowSelected runs, because it clears
            // and refills them.
            NumeratorDescriptions = new ObservableCollection<string>();
            // The add form starts with no exponent, so the exponent pickers never open empty.
            NumeratorExponentToAdd = EnumHelper.GetDescription(MeasureExponentsEnum.None);
            DenominatorDescriptions = new ObservableCollection<string>();
            DenominatorExponentToAdd = EnumHelper.GetDescription(MeasureExponentsEnum.None);

            UnitToAdd = new XbrlUnit();
            // Loads the edit fields from the first listed unit, if there is one, before any
            // command is created.
            InitialRowSelected();

            // Each predicate reads the mode flags or the selection, so add and edit block each
            // other while one is under way.
            EditCommand = new DelegateCommand(ExecuteEdit, CanExecuteEdit);
            SaveEditCommand = new DelegateCommand(ExecuteSaveEdit, CanExecuteSaveEdit);
            CancelEditCommand = new DelegateCommand(ExecuteCancelEdit, CanExecuteCancelEdit);

            AddCommand = new DelegateCommand(ExecuteAdd, CanExecuteAdd);
            SaveAddCommand = new DelegateCommand(ExecuteSaveAdd, CanExecuteSaveAdd);
            CancelAddCommand = new DelegateCommand(ExecuteCancelAdd, CanExecuteCancelAdd);

            DeleteCommand = new DelegateCommand(ExecuteDelete, CanExecuteDelete);
        }

        /// <summary>
        /// Unity fills this through property injection because of the Dependency attribute, so it
        /// stays null when the view model is built with new.
        /// </summary>
        [Dependency]
        public GenericILog<OtherUnitsViewModel> Logger { get; set; }

        /// <summary>
        /// Reflects only the name check; CanExecuteSaveAdd and CanExecuteSaveEdit add their own
        /// conditions.
        /// </summary>
        public bool FormIsValid
        {
            get
            {
                return _nameValid ;
            }
        }
        public string Error
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Each read filters the document anew into a fresh collection, so adding to or removing
        /// from the result changes nothing in the document, and two reads of Units[0] give the same
        /// unit only while the document is unchanged.
        /// </summary>
        public ObservableCollection<XbrlUnit> Units
        {
            get
            {

                return new ObservableCollection<XbrlUnit>(_avm.CurrentDocument.Units.Where((unit) => (unit.Numerator.Type != MeasureType.Measures)));
        


            }
        }

        private ObservableCollection<string> _numeratorDescriptions;

        /// <summary>
        /// Both picker collections are refilled in place with Clear and Add by the methods below,
        /// so bindings see item changes rather than a new collection.
        /// </summary>
        public ObservableCollection<string> NumeratorDescriptions
        {
            get { return _numeratorDescriptions; }
            set
            {
                _numeratorDescriptions = value;
                OnPropertyChanged("NumeratorDescriptions");
            }
        }

     


        private ObservableCollection<string> _denominatorDescriptions;

        public ObservableCollection<string> DenominatorDescriptions
        {
            get { return _denominatorDescriptions; }
            set
            {
                _denominatorDescriptions = value;
                OnPropertyChanged("DenominatorDescriptions");
            }
        }

        private Visibility _addvisibilityy;
        /// <summary>
        /// EditVisibilityy is never set in the constructor, so it starts at the enum default,
        /// Visible, while the add form starts Collapsed.
        /// </summary>
        private Visibility _editvisibilityy;

        public Visibility AddVisibilityy
        {
            get { return _addvisibilityy; }
            set
            {
                _addvisibilityy = value;
                OnPropertyChanged("AddVisibilityy");
            }
        }

        public Visibility EditVisibilityy
        {
            get { return _editvisibilityy; }
            set
            {
                _editvisibilityy = value;
                OnPropertyChanged("EditVisibilityy");
            }
        }



        private bool _inEditMode;

        /// <summary>
        /// InEditMode and InAddMode feed the command predicates and the indexer, which only
        /// validates NameToAdd while InAddMode is true.
        /// </summary>
        public bool InEditMode
        {
            get { return _inEditMode; }
            set { _inEditMode = value; OnPropertyChanged("InEditMode"); }
        }

        private bool _inAddMode;

        public bool InAddMode
        {
            get { return _inAddMode; }
            set { _inAddMode = value; OnPropertyChanged("InAddMode"); }
        }

        /// <summary>
        /// Descriptions of every MeasureExponentsEnum value, built anew on each read; these are the
        /// strings ConvertBack matches.
        /// </summary>
        public ObservableCollection<string> ExponentValues
        {
            get
            {
                return new ObservableCollection<string>(EnumHelper.AsList<MeasureExponentsEnum>()
                    .Select(type => EnumHelper.GetDescription(type)));
            }
        }

        #region Relay commands

        public ICommand AddCommand { get; set; }
        public ICommand SaveAddCommand { get; set; }
        public ICommand CancelAddCommand { get; set; }

        public ICommand DeleteCommand { get; set; }

        public ICommand EditCommand { get; set; }
        public ICommand SaveEditCommand { get; set; }
        public ICommand CancelEditCommand { get; set; }

        #endregion // Relay commands
        /* ADD PROPERTIES */
        private string _nameAdd;

        public string NameToAdd
        {
            get { return _nameAdd; }
            set
            {
                _nameAdd = value;
                OnPropertyChanged("NameToAdd");
            }
        }


        private string _numeratorDescriptionToAdd;

        public string NumeratorDescriptionToAdd
        {
            get { return _numeratorDescriptionToAdd; }
            set
            {
                _numeratorDescriptionToAdd = value;
                OnPropertyChanged("NumeratorDescriptionToAdd");
            }
        }


        private string _denominatorDescriptionToAdd;

        public string DenominatorDescriptionToAdd
        {
            get { return _denominatorDescriptionToAdd; }
            set
            {
                _denominatorDescriptionToAdd = value;
                OnPropertyChanged("DenominatorDescriptionToAdd");
            }
        }

        private string _numeratorExponentToAdd;

        public string NumeratorExponentToAdd
        {
            get { return _numeratorExponentToAdd; }
            set
            {
                _numeratorExponentToAdd = value;
                OnPropertyChanged("NumeratorExponentToAdd");
            }
        }

        private string _denominatorExponentToAdd;

        public string DenominatorExponentToAdd
        {
            get { return _denominatorExponentToAdd; }
            set
            {
                _denominatorExponentToAdd = value;
                OnPropertyChanged("DenominatorExponentToAdd");
            }
        }

        /* EDIT PROPERTIES */

        private string _nameEdit;

        public string NameToEdit
        {
            get { return _nameEdit; }
            set
            {
                _nameEdit = value;
                OnPropertyChanged("NameToEdit");
            }
        }
  
        private string _numeratorDescriptionToEdit;

        public string NumeratorDescriptionToEdit
        {
            get { return _numeratorDescriptionToEdit;}
            set
            {
                _numeratorDescriptionToEdit = value;
                OnPropertyChanged("NumeratorDescriptionToEdit");
            }
        }

        private string _denominatorDescriptionToEdit;

        public string DenominatorDescriptionToEdit
        {
            get { return _denominatorDescriptionToEdit;}
            set
            {
                _denominatorDescriptionToEdit = value;
                OnPropertyChanged("DenominatorDescriptionToEdit");
            }
        }

        private string _numeratorExponentToEdit;

        public string NumeratorExponentToEdit
        {
            get { return _numeratorExponentToEdit; }
            set
            {
                _numeratorExponentToEdit = value;
                OnPropertyChanged("NumeratorExponentToEdit");
            }
        }

        private string _denominatorExponentToEdit;

        public string DenominatorExponentToEdit
        {
            get { return _denominatorExponentToEdit; }
            set
            {
                _denominatorExponentToEdit = value;
                OnPropertyChanged("DenominatorExponentToEdit");
            }
        }

        private bool _EnableSelection;

        /// <summary>
        /// EnableSelection is set false when add or edit starts and back to true on every save or
        /// cancel.
        /// </summary>
        public bool EnableSelection
        {
            get { return _EnableSelection; }
            set { _EnableSelection = value; OnPropertyChanged("EnableSelection"); }
        }



        private XbrlUnit _gridSelectedItem;
        private XbrlUnit _gridSelectedItemCopy;

        public XbrlUnit GridSelectedItem
        {
            get
            {
                return _gridSelectedItem;
            }
            set
            {
                _gridSelectedItem = value;
                OnPropertyChanged("GridSelectedItem");
            }
        }

        
        public XbrlUnit GridSelectedItemCopy
        {
            get
            {
                return _gridSelectedItemCopy;
            }
            set
            {
                _gridSelectedItemCopy = value;
                OnPropertyChanged("GridSelectedItemCopy");
            }
        }

        

        public XbrlUnit _unitToAdd;

        public XbrlUnit UnitToAdd
        {
            get
            { 
                
                return _unitToAdd; 
            }
            set
            {

                _unitToAdd = value;
                OnPropertyChanged("UnitToAdd");
            }
        }

        public bool _isname;
        /// <summary>
        /// Fills both pickers with every listed unit name, then loads the edit fields from the
        /// first unit and selects it. With no units it stops after the pickers, leaving the edit
        /// fields and the selection as they were.
        /// </summary>
        public void InitialRowSelected()
        {

            NumeratorDescriptions.Clear();
            DenominatorDescriptions.Clear();
            foreach (var unit in Units)
            {

                NumeratorDescriptions.Add(unit.Name);
                DenominatorDescriptions.Add(unit.Name);

            }
            // The none entry goes only into the denominator list, so only the denominator can be
            // set to no unit.
            DenominatorDescriptions.Add(Resources.OtherUnitsViewModelDenominatorDescriptionNone);
            if (Units.Count == 0)
            {
                return;
            }
            NameToEdit = Units[0].Name;
            NumeratorDescriptionToEdit = Units[0].Numerator.Description;

            // Converter maps the stored exponent for display; for example, a NumeratorExponent of
            // 2 shows as the Squared description.
            var enumValue = Converter(Units[0].NumeratorExponent);
            NumeratorExponentToEdit = EnumHelper.GetDescription(enumValue);


            // A unit without a denominator is shown as the "none" entry with no exponent.
            if (Units[0].Denominator == null)
            {
                DenominatorDescriptionToEdit = Resources.OtherUnitsViewModelDenominatorDescriptionNone;
                DenominatorExponentToEdit = EnumHelper.GetDescription(MeasureExponentsEnum.None);
            }
            else
            {
                DenominatorDescriptionToEdit = Units[0].Denominator.Description;
               
            }

            GridSelectedItem = Units[0];
           
        }
        /// <summary>
        /// Maps a stored exponent to the enum: 1 gives None (no exponent), 2 gives Squared, 3
        /// gives Cubed. Any other value, including 0, shows as None.
        /// </summary>
        public MeasureExponentsEnum Converter(int val)
        {
            if (val == 1)
            {
                return MeasureExponentsEnum.None;
            }
            else if (val == 2)
            {
                return MeasureExponentsEnum.Squared;
            }

            else if (val == 3)
            {
                return MeasureExponentsEnum.Cubed;
            }

            return MeasureExponentsEnum.None;

        }

        /// <summary>
        /// The inverse of Converter, matched on the enum description text. An unmatched string
        /// gives 0, which Converter reads back as None.
        /// </summary>
        public int ConvertBack (string str)
        {
            // Strings are compared exactly with ==, so a description that differs only in case
            // gives 0.
            if (str == EnumHelper.GetDescription(MeasureExponentsEnum.None))
            {
                return 1;
            }
            else if (str == EnumHelper.GetDescription(MeasureExponentsEnum.Squared))
            {
                return 2;
            }

            else if (str == EnumHelper.GetDescription(MeasureExponentsEnum.Cubed))
            {
                return 3;
            }

            return 0;

        }



        /// <summary>
        /// Intercepts change notifications by name before passing each one on to the base. Only
        /// three names get extra work here; every other notification, including those raised by the
        /// handlers below, goes straight to the base.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            
            switch (e.PropertyName)
            {
                // A notification named AddCommand switches to the add form as ExecuteAdd does, but
                // without resetting the form or locking the selection.
                case "AddCommand":
                    {
                        EditVisibilityy = Visibility.Collapsed;
                        AddVisibilityy = Visibility.Visible;
                        InAddMode = true;
                    }
                    break;

                // An EditCommand notification only swaps the visible form and leaves InEditMode
                // unchanged.
                case "EditCommand":
                    {
                        AddVisibilityy = Visibility.Collapsed;
                        EditVisibilityy = Visibility.Visible;
                    }
                    break;



                // Reloads the pickers and every edit field from the newly selected unit; a null
                // selection, as after deleting the last unit, leaves the fields as they were.
                case "GridSelectedItem":
                    {

                        if (GridSelectedItem != null)
                        {
                            NumeratorDescriptions.Clear();
                            DenominatorDescriptions.Clear();
                            foreach (var unit in Units)
                            {

                                NumeratorDescriptions.Add(unit.Name);
                                DenominatorDescriptions.Add(unit.Name);

                            }
                            DenominatorDescriptions.Add(Resources.OtherUnitsViewModelDenominatorDescriptionNone);
                            NameToEdit = GridSelectedItem.Name;
                            NumeratorDescriptionToEdit = GridSelectedItem.Numerator.Description;

                            var enumValue = Converter(GridSelectedItem.NumeratorExponent);
                            NumeratorExponentToEdit = EnumHelper.GetDescription(enumValue);


                            if (GridSelectedItem.Denominator == null)
                            {
                                DenominatorDescriptionToEdit = Resources.OtherUnitsViewModelDenominatorDescriptionNone;
                                DenominatorExponentToEdit = EnumHelper.GetDescription(MeasureExponentsEnum.None);
                            }
                            else
                            {
                                DenominatorDescriptionToEdit = GridSelectedItem.Denominator.Description;
                                // Example: a unit with a denominator and a DenominatorExponent of
                                // 3 shows the Cubed description here.
                                DenominatorExponentToEdit = EnumHelper.GetDescription(Converter(GridSelectedItem.DenominatorExponent));
                            }
                        }

                    }
                    break;
            }

            base.OnPropertyChanged(e);
        }


        //Add command
        public bool CanExecuteAdd(object param)
        {

            // A new add has to wait until any edit or add under way is saved or cancelled.
            return (!InAddMode && !InEditMode);

        }

        public void ExecuteAdd(object param)
        {
            // The edit form is hidden and the selection locked so the grid cannot change the edit
            // fields while a new unit is being entered.
            EditVisibilityy = Visibility.Collapsed;
            AddVisibilityy = Visibility.Visible;

            InAddMode = true;
            InEditMode = false;
           
            EnableSelection = false;
             // The reset runs after the mode flags are set, so the add form is refilled from the
             // current document each time it opens.
             ResetAddForm();
        
        }

        

        /// <summary>
        /// Starts a fresh unit and refills both pickers from the current units. The numerator
        /// defaults to the name of a unit whose numerator id is GBP; with several such units the
        /// last one wins, and with none the previous NumeratorDescriptionToAdd is kept.
        /// </summary>
        private void ResetAddForm()
        {
            UnitToAdd = new XbrlUnit();
            NameToAdd = string.Empty;
            NumeratorDescriptions.Clear();
            DenominatorDescriptions.Clear();

            foreach (var unit in Units)
            {

                NumeratorDescriptions.Add(unit.Name);
                DenominatorDescriptions.Add(unit.Name);


            }

            DenominatorDescriptions.Add(Resources.OtherUnitsViewModelDenominatorDescriptionNone);

            foreach(var gbpUnit in Units.Where(unit=>unit.Numerator.Id== "GBP"))
            {
                NumeratorDescriptionToAdd = gbpUnit.Name;
            }
           
            DenominatorDescriptionToAdd = EnumHelper.GetDescription(MeasureExponentsEnum.None);
            NumeratorExponentToAdd = EnumHelper.GetDescription(MeasureExponentsEnum.None);
            DenominatorExponentToAdd = EnumHelper.GetDescription(MeasureExponentsEnum.None);
        }


        //Save Add command
        public bool CanExecuteSaveAdd(object param)
        {

                // Saving needs the name check and a numerator unit to take the measure from.
                return FormIsValid && !string.IsNullOrEmpty(NumeratorDescriptionToAdd);

                
        }

        /// <summary>
        /// Builds UnitToAdd from the add fields, appends it to the document, selects it and returns
        /// to the edit form. A denominator text that names no unit, such as the none entry, leaves
        /// Denominator null, and ConvertBack turns the exponent texts back into 1, 2 or 3.
        /// </summary>
        public void ExecuteSaveAdd(object param)
        {

           UnitToAdd.Name = NameToAdd;
            // The pickers list unit names: the new unit takes the measures of the units chosen.
            UnitToAdd.Numerator = MeasureOfUnit(NumeratorDescriptionToAdd);
            UnitToAdd.Numerator.Description = NumeratorDescriptionToAdd;
            UnitToAdd.NumeratorExponent = ConvertBack(NumeratorExponentToAdd);
            UnitToAdd.Denominator = MeasureOfUnit(DenominatorDescriptionToAdd);
            if (UnitToAdd.Denominator != null)
            {
                UnitToAdd.Denominator.Description = DenominatorDescriptionToAdd;
            }
            UnitToAdd.DenominatorExponent = ConvertBack(DenominatorExponentToAdd);

            // The document's collection is the store; the Units notification makes bindings
            // re-read the filtered list so that the new unit appears.
            _avm.CurrentDocument.Units.Add(UnitToAdd);
             OnPropertyChanged("Units");
            // Selecting the new unit points the edit form, shown below, at it.
            GridSelectedItem = UnitToAdd;

            InAddMode = false;
            InEditMode = false;
            AddVisibilityy = Visibility.Collapsed;
            EditVisibilityy = Visibility.Visible;
            EnableSelection = true;

            // Every change to the document's units, here and in delete and save-edit, marks the
            // document dirty.
            _avm.CurrentDocument.IsDirty = true;
        }

        //Close Add Command

        public bool CanExecuteCancelAdd(object param)
        {
            return true;
        }

        /// <summary>
        /// Cancelling leaves the document as it was, since UnitToAdd is added only on save; the
        /// next add replaces it through ResetAddForm.
        /// </summary>
        public void ExecuteCancelAdd(object param)
        {
            
            AddVisibilityy = Visibility.Collapsed;
            EditVisibilityy = Visibility.Visible;
            EnableSelection = true;
            InAddMode = false;
            InEditMode = false;


        }

        //Delete command

        public bool CanExecuteDelete(object param)
        {
            // Units is filtered anew here, so the count covers only the listed units.
            return Units.Count > 0 && GridSelectedItem != null;
        }

        /// <summary>
        /// Removes the selected unit from the document, then selects the first remaining listed
        /// unit, or clears the selection and hides the edit form when none remain.
        /// </summary>
        public void ExecuteDelete(object param)
        {
            // Removing by reference works because the selected item is the document's own object,
            // taken from the filtered list.
            _avm.CurrentDocument.Units.Remove(GridSelectedItem);
         OnPropertyChanged("Units");
            _avm.CurrentDocument.IsDirty = true;

        if (Units.Count == 0)
            {
                GridSelectedItem = null;
                EditVisibilityy = Visibility.Collapsed;
               
                return;
            }

           
          
            GridSelectedItem = Units[0];

               
        }


        //Edit command
        public bool CanExecuteEdit(object param)
        {
            return( GridSelectedItem != null && !InEditMode && !InAddMode);
           
        }

        public void ExecuteEdit(object param)
        {
            AddVisibilityy = Visibility.Collapsed;
            EditVisibilityy = Visibility.Visible;
            InEditMode = true;
            // Selection is locked while the unit is edited, as it is while one is added.
            EnableSelection = false;
        }

        //Save edit command

        public bool CanExecuteSaveEdit(object param)
        {
            return FormIsValid && GridSelectedItem != null;
                
              
        }

        /// <summary>
        /// Writes the edit fields back into the selected unit in place; the document holds the same
        /// object, so it changes without a remove or add.
        /// </summary>
        public void ExecuteSaveEdit(object param)
        {
            GridSelectedItem.Name = NameToEdit;
            // A picked unit gives its measure; the unit's own measure, which no unit may be named
            // after, stays.
            GridSelectedItem.Numerator = MeasureOfUnit(NumeratorDescriptionToEdit) ?? GridSelectedItem.Numerator;
            GridSelectedItem.NumeratorExponent = ConvertBack(NumeratorExponentToEdit);
            // Example: picking a unit's name takes that unit's measure; the none entry, which no
            // unit matches, sets null; any other text, such as the measure description loaded for
            // display, keeps the present denominator.
            GridSelectedItem.Denominator = MeasureOfUnit(DenominatorDescriptionToEdit) ??
                                           (DenominatorDescriptionToEdit == Resources.OtherUnitsViewModelDenominatorDescriptionNone ? null : GridSelectedItem.Denominator);
            GridSelectedItem.DenominatorExponent = ConvertBack(DenominatorExponentToEdit);
            // The Units notification refreshes the grid so that the changed name and measures
            // show.
            OnPropertyChanged("Units");
            InEditMode = false;
            EnableSelection = true;

            _avm.CurrentDocument.IsDirty = true;
        }



        //Close Edit Command

        public bool CanExecuteCancelEdit(object param)
        {
            return true;
        }

        public void ExecuteCancelEdit(object param)
        {
            InEditMode = false;
            EnableSelection = true;
            // The edit fields go back to the selected unit's values.
            OnPropertyChanged("GridSelectedItem");
        }

        /// <summary>
        /// A copy of the numerator measure of the unit with this name; null when no unit has it
        /// (the "none" denominator).
        /// </summary>
        private XbrlMeasure MeasureOfUnit(string unitName)
        {
            // Names are matched exactly and the first match wins, so if two units share a name,
            // the earlier listed one gives the measure.
            return (XbrlMeasure)Units.FirstOrDefault(unit => unit.Name == unitName)?.Numerator.Clone();
        }





        /// <summary>
        /// WPF bindings that validate through IDataErrorInfo call this with a property name. Only
        /// NameToAdd in add mode is checked: _nameValid is reset to true, then an empty or null
        /// name gives the error resource and sets it false, which disables SaveAddCommand. Any
        /// other name returns null and leaves _nameValid as it was.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                string result = null;
                
                if ( InAddMode && propertyName == "NameToAdd")
                {
                    _nameValid = true;
                    if (string.IsNullOrEmpty(_nameAdd))
                    {
                        result = Resources.OtherUnitsViewModelNameToAddEmptyErrorMessage;
                        _nameValid = false;
                    }

                }


                OnPropertyChanged("FormisValid");
                return result;
            }
        }

    }
}
