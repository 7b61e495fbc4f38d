namespace GalveRia.UIControls
{
    /// <summary>
    /// What a SearchTextBox is showing: a prompt with no search (None, Prompt) or text typed or
    /// put in for a search (Alpha, String, Search).
    /// </summary>
    public enum InputMode
    {
        None,
        Prompt,
        Alpha,
        String,
        Search,
        // Other versions' files (032's data tags panel) name this member.
        Numeric
    }
}
