/*
 * Member-less marker over ICommand, giving IFieldBasedTOCCommand its own requestable type.
 */
using System.Windows.Input;

namespace GalveRia.Commands.Contracts
{
    public interface IFieldBasedTOCCommand : ICommand
    {
    }
}
