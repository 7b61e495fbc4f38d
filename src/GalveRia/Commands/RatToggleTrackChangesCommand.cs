/*
 * Wraps the Telerik toggle-track-changes command so each toggle is written to the log before the
 * base command runs; the override adds nothing else to its behaviour.
 */
using log4net;
using Unity;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.RichTextBoxCommands;

namespace GalveRia.Commands
{
    public class RatToggleTrackChangesCommand : ToggleTrackChangesCommand
    {
        private ApplicationMenuViewModel _avm;

        private IUnityContainer _container;
        private static ILog _log = LogManager.GetLogger(typeof(RatToggleTrackChangesCommand));

        public RatToggleTrackChangesCommand(IUnityContainer container, RadRichTextBox editor) : base(editor)
        {
            _container = container;
            _avm = _container.Resolve<ApplicationMenuViewModel>();
        }

        protected override void ExecuteOverride(object parameter)
        {
            _log.Info("Toggle track changes.");
            
            // Logging comes first, so the entry is written even if the base toggle then fails.
            base.ExecuteOverride(parameter);
        }
    }
}
