using System.Windows.Input;

namespace Controls.TableEditor.Interfaces
{
    /// <summary>
    /// Can be implemented by an editor to supply commands to add custom validation rules to a table.
    /// Due to our voodoo sub-typing approach, the only way to cleanly accomplish this was to dictate
    /// the commands that should be implemented.
    /// </summary>
    public interface IAddCustomValidationRule
    {
        /// <summary>
        /// Command an editor exposes so its table can receive custom validation rules added by the
        /// user.
        /// </summary>
        ICommand AddCustomValidationRuleCommand { get; }
    }
}
