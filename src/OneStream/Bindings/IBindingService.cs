/*
 * Lists, adds and deletes stored bindings. Deletion is by name alone.
 */
using System.Collections.Generic;

namespace OneStream.Bindings
{
    public interface IBindingService
    {
        IReadOnlyCollection<OneStreamBinding> GetBindings();

        void AddBinding(OneStreamBinding binding);

        void DeleteBinding(string name);
    }
}
