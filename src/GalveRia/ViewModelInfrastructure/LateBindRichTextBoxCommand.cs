using Telerik.Windows.Controls;
using Telerik.Windows.Documents.RichTextBoxCommands;

namespace GalveRia.ViewModelInfrastructure
{
    /// <summary>
    /// Provides the ability to route a command to another command.
    /// This command can be defined in XAML.
    /// This is geared towards RichTextBox controls
    /// </summary>
    public class LateBindRichTextBoxCommand : RichTextBoxCommandBase
    {
        #region Construction
        /// <summary>
        /// Created with no associated editor because all the work is passed on to BoundCommand,
        /// which has its own editor.
        /// </summary>
        public LateBindRichTextBoxCommand()
            : base((RadRichTextBox)null)
        {
        }
        #endregion Construction

        #region Public Properties
        /// <summary>
        /// Gets or sets the bound command.
        /// </summary>
        public RichTextBoxCommandBase BoundCommand { get; set; }
        #endregion Public Properties

        #region Protected Methods
        /// <summary>
        /// Returns false while BoundCommand is unset.
        /// </summary>
        protected override bool CanExecuteOverride(object parameter)
        {
            return this.BoundCommand != null &&
                    this.BoundCommand.CanExecute(parameter);
        }

        /// <summary>
        /// Does nothing when no command is bound.
        /// </summary>
        protected override void ExecuteOverride(object parameter)
        {
            if (this.BoundCommand != null)
            {
                this.BoundCommand.Execute(parameter);
            }
        }
        #endregion Protected Methods
    }
}
