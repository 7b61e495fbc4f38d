/*
 * Exposes one ICommand that sets a roll-forward relationship, for a view to bind.
 */
using System.Windows.Input;

namespace GalveRia.RollForwardRelationship.Commands
{
    public interface ISetRollForwardRelationshipCommand
    {
        ICommand Command { get; }
    }
}
