/*
 * Exposes one ICommand that clears roll-forward relationships amongst objects, for binding.
 */
using System.Windows.Input;

namespace GalveRia.RollForwardRelationship.Commands
{
    internal interface IClearRollForwardRelationshipAmongstObjectsCommand
    {
        ICommand Command { get; }
    }
}
