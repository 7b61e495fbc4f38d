using System.Windows.Input;
using Common.ViewModelInfrastructure;

namespace GalveRia.ViewModelInfrastructure
{
    /// <summary>
    /// Provides the ability to route a command to another command.
    /// This command can be defined in XAML.
    /// </summary>
    public class LateBindCommand : Command
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets the bound command.
        /// </summary>
        public ICommand BoundCommand { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Defines the method that determines whether the command
        /// can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command.
        /// If the command does not require data to be passed, 
        /// this object can be set to null.</param>
        /// <returns>True if the command can execute; Otherwise, False.</returns>
        public override bool CanExecute(object parameter)
        {
            // With no bound command this reports false, so controls bound to it stay disabled
            // until BoundCommand is set.
            return BoundCommand != null &&
                    BoundCommand.CanExecute(parameter);
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command.
        /// If the command does not require data to be passed, 
        /// this object can be set to null.</param>
        public override void Execute(object parameter)
        {
            // Does nothing when no command is bound, which can happen if Execute is called without
            // checking CanExecute first.
            if (BoundCommand != null)
            {
                BoundCommand.Execute(parameter);
            }
        }
        #endregion
    }
}
