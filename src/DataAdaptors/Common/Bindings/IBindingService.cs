/*
 * Contract for listing, adding and deleting bindings of one type, where deletion is by name.
 */
using System.Collections.Generic;

namespace DataAdaptors.Common.Bindings
{
    public interface IBindingService<T> where T : class, IDataAdaptorBinding
    {
        IReadOnlyCollection<T> GetBindings();

        void AddBinding(T binding);

        void DeleteBinding(string name);
    }
}
