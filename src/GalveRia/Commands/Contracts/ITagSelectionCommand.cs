/*
 * Marker over IAsyncCommand whose parameter is a TaggingOperation; it declares no members of its
 * own.
 */
using Common.Commands;
using Data.Enums;

namespace GalveRia.Commands.Contracts
{
    public interface ITagSelectionCommand : IAsyncCommand<TaggingOperation>
    {
    }
}
