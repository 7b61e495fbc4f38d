namespace Controls.TableEditor.Infrastructure
{
    /// <summary>
    /// Notifies that cell selection has changed
    /// </summary>
    public delegate void SelectedCellsChangedHandler(object sender, SelectedCellsChangedEventArgs e);
}
