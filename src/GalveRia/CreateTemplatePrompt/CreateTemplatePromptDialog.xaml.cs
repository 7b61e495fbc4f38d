/*
 * Wraps a CreateTemplatePromptViewModel, which must be passed in non-null, in a window: it stores
 * the view model in a dependency property and closes when the view model raises RequestClose. The
 * subscription goes through WeakEventManager, so the view model's event holds no strong reference
 * to the window. After the window closes, callers read ActionTaken to learn which button was used.
 */
using System.Windows;

using EnsureThat;

using Unity;

namespace GalveRia.CreateTemplatePrompt
{
    /// <summary>
    /// Interaction logic for CreateTemplatePromptDialog.xaml
    /// </summary>
    public partial class CreateTemplatePromptDialog : Window
    {
        #region Dependency Properties

        /// <summary>
        /// Bindings reach this property through its registered name, CreateTemplatePromptViewModel,
        /// not through the field's name.
        /// </summary>
        public static readonly DependencyProperty CloseFilePromptViewModelProperty =DependencyProperty.Register("CreateTemplatePromptViewModel", typeof(CreateTemplatePromptViewModel), typeof(CreateTemplatePromptDialog));

        #endregion

        #region Properties

        /// <summary>
        /// Forwards to the view model, whose value starts as Cancel and changes only when one of
        /// its button commands runs.
        /// </summary>
        public CreateTemplatePromptViewModel.ButtonClicked ActionTaken { get { return this.CreateTemplatePromptViewModel.ActionTaken; } }

        public CreateTemplatePromptViewModel CreateTemplatePromptViewModel
        {
            get { return (CreateTemplatePromptViewModel)GetValue(CloseFilePromptViewModelProperty); }
            set { SetValue(CloseFilePromptViewModelProperty, value); }
        }

        #endregion
        #region Constructor

        public CreateTemplatePromptDialog()
        {
            InitializeComponent();
        }

        public CreateTemplatePromptDialog(CreateTemplatePromptViewModel createTemplatePromptViewModel) : this()
        {
            // Throws at once on a null view model, rather than failing later inside AttachHandlers
            // or ActionTaken.
            Ensure.That(createTemplatePromptViewModel, nameof(createTemplatePromptViewModel)).IsNotNull();
            this.CreateTemplatePromptViewModel = createTemplatePromptViewModel;

            AttachHandlers();
        }

        #endregion

        private void AttachHandlers()
        {
            // The event is found by its name, so the handler must match EventHandler<EventArgs>
            // for the weak event manager to wire it up.
            WeakEventManager<CreateTemplatePromptViewModel, System.EventArgs>.AddHandler(this.CreateTemplatePromptViewModel, nameof(CreateTemplatePromptViewModel.RequestClose), CreateTemplatePromptViewModel_RequestClose);
        }

        #region Event Handling

        internal void CreateTemplatePromptViewModel_RequestClose(object sender, System.EventArgs e)
        {
            this.Close();
        }

        #endregion
    }
}
