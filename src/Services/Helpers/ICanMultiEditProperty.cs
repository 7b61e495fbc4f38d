using System;
using System.Collections.Generic;

namespace Services.Helpers
{
    /// <summary>
    /// Classes implementing this interface signals to MultiEditController that it can perform processing 
    /// of multiedit edits
    /// </summary>
    public interface ICanMultiEditProperty
    {
        /// <summary>
        /// A dictionary of boolean returning functions indexed by bound property binding path.
        /// Each function returns a boolean value which determines whether a property is to be made readonly
        /// by the multiedit controller.
        /// </summary>
        Dictionary<string, Func<bool>> PropertyAccessDescriptors();

        /// <summary>
        /// When true, anchor events are held back while a multiedit is applied; implementers have
        /// to restore the value themselves.
        /// </summary>
        bool SuspendAnchorEvents { get; set; }

        /// <summary>
        /// Performs post multiedit processing for bound properties
        /// </summary>
        /// <param name="bindingPath">The name of the bound property in the enclosing class</param>
        /// <param name="selectedItems">The collection of items targeted by the multiedit</param>
        void PostMultiEditProcessing(string bindingPath, IEnumerable<object> selectedItems);
    }
}
