using System;
using System.ComponentModel;
using System.Diagnostics;
using Bookmarks.Properties;

namespace Bookmarks
{
    /// <summary>
    /// A simple attribute class for storing String values.
    /// It allows the values to be stored as a resource in a Localization table.
    /// </summary>
    [Serializable]
    public class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// The key is resolved once, at construction, so the description is fixed in whatever
        /// resource culture is current at that moment.
        /// </summary>
        public LocalizableDescriptionAttribute(string resourceKey)
            : base(Resources.ResourceManager.GetString(resourceKey))
        {
            Debug.Assert(resourceKey != null);
        }
    }
}
