/*
 * Description attribute whose text is looked up in the project's string resources by key,
 * optionally followed by a space and an extra string.
 */
using System;
using System.ComponentModel;

namespace Data
{
    [Serializable]
    public sealed class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        public LocalizableDescriptionAttribute(string resourceKey) : base(Properties.Resources.ResourceManager.GetString(resourceKey))
        {
        }

        public LocalizableDescriptionAttribute(string resourceKey, string extensionStringToAdd) : base(Properties.Resources.ResourceManager.GetString(resourceKey) + " " + extensionStringToAdd)
        {
        }
    }
}
