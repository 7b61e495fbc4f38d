/*
 * Exposes one ICommand that sets roll-forward relationships amongst objects, for binding.
 */
using System.Windows.Input;

namespace GalveRia.RollForwardRelationship.Commands
{
    internal interface ISetRollForwardRelationshipAmongstObjectsCommand
    {
        ICommand Command { get; }
    }
}
