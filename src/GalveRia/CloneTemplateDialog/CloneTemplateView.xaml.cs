/*
 * Pairs an empty view code-behind with the view model that collects a reporting type, a template
 * id and a new template name. The name is validated through IDataErrorInfo. When the binding
 * engine asks the indexer about TemplateName, the indexer updates _nameValid as a side effect and
 * raises a change for FormIsValid. CanExecuteOkCommand reads FormIsValid, so the OK button follows
 * the last validation result. The duplicate check asks the enterprise service for the templates
 * under the selected reporting type and compares their names with the entered one.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using EnsureThat;

namespace GalveRia.CloneTemplateDialog
{
    /// <summary>
    /// Interaction logic for CloneTemplateView.xaml
    /// </summary>
    public partial class CloneTemplateView
    {
        #region Constructors

        public CloneTemplateView()
        {
            InitializeComponent();
        }

        #endregion

        #region Loaded Event Handlers
        #endregion

        #region Button Event Handlers
        #endregion

        #region Static Event Handlers
        #endregion
    }


    public class CloneTemplateViewModel : Common.ViewModelInfrastructure.ViewModel, System.ComponentModel.IDataErrorInfo
    {
        #region Declarations

        private readonly Unity.IUnityContainer _container;
        private readonly Services.EnterpriseWindowsService _enterpriseService;
        private readonly ApplicationMenuViewModel _avm;
        /// <summary>
        /// Written only by the validation indexer and CheckForExistingTemplates. It starts false,
        /// so OK stays disabled until TemplateName has been validated at least once.
        /// </summary>
        private bool _nameValid;

        #endregion

        #region Constructors

        public CloneTemplateViewModel(Unity.IUnityContainer container,
            Services.EnterpriseWindowsService enterpriseWindowService, ApplicationMenuViewModel avm)
        {
            _container = container;
            _enterpriseService = enterpriseWindowService;
            _avm = avm;

            OkCommand = new Common.ViewModelInfrastructure.DelegateCommand(ExecuteOkCommand, CanExecuteOkCommand);
        }

        #endregion

        #region Public Properties

        public event System.EventHandler<System.EventArgs> RequestClose;

        #region ReportingType
        private Enterprise.ServiceData.ReportingType _reportingType;

        public Enterprise.ServiceData.ReportingType ReportingType
        {
            get => _reportingType;
            set
            {
                _reportingType = value;

                OnPropertyChanged("ReportingType");
            }
        }
        #endregion
      


        #region TemplateToClone
        private System.Guid _templateToClone;

        public System.Guid TemplateToClone
        {
            get => _templateToClone;
            set
            {
                _templateToClone = value;

                OnPropertyChanged("TemplateToClone");
            }
        }
        #endregion

        #region FormIsValid
        /// <summary>
        /// Only mirrors the last validation outcome and does not re-run validation itself.
        /// </summary>
        public bool FormIsValid => _nameValid;

        #endregion

        #region TemplateName
        private string _templateName;

        public string TemplateName
        {
            get => _templateName;
            set
            {
                _templateName = value;
                OnPropertyChanged("TemplateName");
            }
        }



        #endregion

        #region Command declarations
        public System.Windows.Input.ICommand OkCommand { get; private set; }

        #endregion

        #endregion
        #region Public Methods

        #region CanExecuteOkCommand
        /// <summary>
        /// The command parameter is ignored, because the decision rests entirely on the cached
        /// validation state.
        /// </summary>
        public bool CanExecuteOkCommand(object parameter)
        {
            return FormIsValid;
        }

        #endregion

        #endregion

        #region Private Methods

        private void ExecuteOkCommand(object parameter)
        {
        }

        #endregion

        #region IDataErrorInfo implementation

        public string Error => null;

        /// <summary>
        /// Only TemplateName has rules. Any other property name returns an empty string, which WPF
        /// treats as "no error".
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                string message = string.Empty;

                switch (propertyName)
                {
                    case nameof(TemplateName):
                        // The name starts out valid and is cleared only by the empty check below
                        // or by CheckForExistingTemplates.
                        _nameValid = true;
                        if (string.IsNullOrEmpty(TemplateName))
                        {
                            _nameValid = false;
                            message = "Please enter the template name.";
                        }
                        else if (!CheckForExistingTemplates())
                        {
                            // Reached whenever CheckForExistingTemplates returns false.
                            message = "The template with same name already exists under this reporting type. Please enter different name.";
                        }
                        // Raised on every validation so that bound elements see the new value of
                        // FormIsValid.
                        OnPropertyChanged(nameof(FormIsValid));
                        break;
                }

                return message;
            }
        }

        /// <summary>
        /// Returns true only when a reporting type with a non-empty Id is set and no existing
        /// template under it has the same name. In every other case it returns false.
        /// </summary>
        private bool CheckForExistingTemplates()
        {
            var result = false;
            if (ReportingType != null && ReportingType.Id != System.Guid.Empty)
            {
                // The service is queried each time the indexer validates TemplateName, not once
                // per dialog.
                var templates = _enterpriseService.GetTemplates(ReportingType.Id);

                // Both sides are lower-cased and trimmed, so " Sales " matches an existing "sales"
                // and sets _nameValid to false. TemplateName is non-empty here because the indexer
                // checks it before calling this method.
                _nameValid = !templates.Any(te => te.Name.ToLower().Trim() == TemplateName.ToLower().Trim());
                result = _nameValid;
            }
            return result;
        }
        #endregion
    }
}
