namespace GalveRia.CustomValidation
{
    using EnsureThat;

    using Common.ViewModelInfrastructure;

    /// <summary>
    /// The custom validation row view model is a viewmodel for rows found in the custom validation
    /// editor data grid. Rather than exposing the complex viewmodels for each custom validation 
    /// item viewmodel directly, it keeps a reference to one. It is bound to the editor grid.
    /// </summary>
    public class CustomValidationRowViewModel : ViewModel
    {
        /// <summary>
        /// The data viewmodel for the custom validation row
        /// </summary>
        private Data.Interfaces.ICustomValidationRuleViewModel _ruleData;

        /// <summary>
        /// The parent editor viewmodel this row exists within.
        /// </summary>
        private CustomValidationViewModel _parent;

        /// <summary>
        /// Initializes a new instance of the CustomValidationRowViewModel class.
        /// </summary>
        /// <param name="ruleData">The viewmodel for the data underlying the rule.</param>
        /// <param name="parent">The viewmodel for the editor this grid exists in.</param>
        public CustomValidationRowViewModel(Data.Interfaces.ICustomValidationRuleViewModel ruleData, CustomValidationViewModel parent)
        {
            // Both arguments are required, so a row always has rule data and a parent editor.
            Ensure.That(ruleData).IsNotNull();
            Ensure.That(parent).IsNotNull();

            this.RuleData = ruleData;
            this.Parent = parent;
        }

        /// <summary>
        /// The rule viewmodel the grid binds through; the setter does not check for null.
        /// </summary>
        public Data.Interfaces.ICustomValidationRuleViewModel RuleData
        {
            get
            {
                return _ruleData;
            }
            set
            {
                _ruleData = value;
                this.OnPropertyChanged("RuleData");
            }
        }

        /// <summary>
        /// The editor viewmodel that owns this row; the setter does not check for null.
        /// </summary>
        public CustomValidationViewModel Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
                this.OnPropertyChanged("Parent");
            }
        }
    }
}
