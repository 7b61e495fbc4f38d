/*
 * Hands out tokens that group edits into one named undo step.
 */
namespace Services.Application.Contracts
{
    public interface IUndoRedoService
    {
        UndoRedoToken GetUndoRedoToken(string undoRedoGroupDisplayText);
    }
}
