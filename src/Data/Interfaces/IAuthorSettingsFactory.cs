/*
 * Clones an author settings object that it is given.
 */
using Telerik.Windows.Documents.Model;

namespace Data.Interfaces
{
    public interface IAuthorSettingsFactory
    {
        IAuthorSettings Clone(IAuthorSettings authorSettings);
    }
}
