/*
 * Lists the members of one enumeration type and tracks which one is chosen. Setting TypeName
 * raises a property change. The OnPropertyChanged override then reacts: it asks the validation
 * service for that type's members and refills Values. This lookup uses the taxonomy's unique id
 * and whether the current document is a DPM document. The first member becomes the selection. The
 * SelectInputValue command raises RequestClose, which the hosting dialog turns into closing with
 * success. TypeName should only be set once the taxonomy view model has a current document, since
 * the reload reads it.
 */
using System;
using System.Collections.ObjectModel;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using EnsureThat;
using Kent.Boogaart.HelperTrinity.Extensions;
using Unity;
using Unity.Injection;
using Services.Contracts.Validation;
namespace GalveRia.ValueInputDialog
{
    using TaxonomyData;

    /// <summary>
    /// View model for this dialog.
    /// </summary>
    public class ValueInputViewModel : ViewModel
    {
        #region Event Handlers
        public event EventHandler<EventArgs> RequestClose;
        #endregion

        #region Private Properties
        private IUnityContainer _container;
        private IValidationService _validationService;
        private TaxonomyViewModel _taxonomyViewModel;
        #endregion

        #region Public Properties
        private EnumMember _selectedValue;
        public EnumMember SelectedValue
        {
            get { return _selectedValue; }
            set
            {
                _selectedValue = value;
                OnPropertyChanged("SelectedValue");
            }
        }

        /// <summary>
        /// The same collection is refilled in place on each TypeName change. Bindings to it
        /// therefore see Clear and Add notifications. A new instance appears only through the
        /// setter.
        /// </summary>
        private ObservableCollection<EnumMember> _values = new ObservableCollection<EnumMember>();
        public ObservableCollection<EnumMember> Values
        {
            get { return _values; }
            set
            {
                _values = value;
                OnPropertyChanged("Values");
            }
        }

        private string _typeName = null;
        public string TypeName
        {
            get { return _typeName; }
            set
            {
                _typeName = value;
                OnPropertyChanged("TypeName");
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Method for _selectInputValue command.
        /// </summary>
        public DelegateCommand SelectInputValue { get; set; }
        #endregion

        #region Construction
        /// <summary>
        /// Constructor for this View Model
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="validationService">The valdidation service</param>
        /// <param name="taxonomyViewModel">The taxonomyViewModel</param>
        [InjectionConstructor]
        public ValueInputViewModel(IUnityContainer container, IValidationService validationService, TaxonomyViewModel taxonomyViewModel)
        {
            _container = container;
            _validationService = validationService;
            _taxonomyViewModel = taxonomyViewModel;

            // The command's parameter is ignored. The chosen member comes from SelectedValue, not
            // from the command argument.
            this.SelectInputValue = new DelegateCommand(this.ExecuteSelectInputValue);
        }
        #endregion

        #region Implementation

        /// <summary>
        /// The command logic for the _selectInputValue command.
        /// </summary>
        public void ExecuteSelectInputValue(object param)
        {
                          
            // Closing carries no data. The dialog reads SelectedValue after this event.
            this.RequestClose.Raise(this, new EventArgs());
            
        }
        #endregion

        #region Override
        /// <summary>
        /// Event propogation for property value changes.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The base call runs first, so listeners see the new TypeName before the member list
            // is rebuilt.
            base.OnPropertyChanged(e);
            // Only a change named "TypeName" triggers a reload. For example, setting TypeName to a
            // type with three members leaves Values holding those three and SelectedValue holding
            // the first.
            if (e.PropertyName == "TypeName")
            {
                this._values.Clear();
                // The type name, the taxonomy's unique id, an empty string and the DPM flag of the
                // current document are passed as they are. Whatever the service returns replaces
                // the previous list in full.
                this._values.AddRange(_validationService.GetEnumerationMembers(_typeName, _taxonomyViewModel.TaxonomyId.UniqueId, string.Empty, _taxonomyViewModel.CurrentDocument.IsDPMDocument));
                // Picks the first member, or none when the list is empty. The field is set
                // directly, so no SelectedValue change is raised.
                this._selectedValue = this._values.Count > 0 ? this._values[0] : null;
                // Re-raising Values lets bindings re-read the list. That call comes back through
                // this override, but it does nothing there because only "TypeName" matches.
                OnPropertyChanged("Values");
            }
        }
        #endregion Override
    }
}
