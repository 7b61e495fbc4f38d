namespace Common.Interaction
{
    /// <summary>
    /// Marks the parameters a dialog's content gets through IInteractionAware when it opens.
    /// </summary>
    public interface IInteractionParams
    {
    }
}
