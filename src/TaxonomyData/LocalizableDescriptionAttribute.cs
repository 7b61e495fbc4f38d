/*
 * Supplies a description attribute whose text is looked up by resource key in the project's
 * resources.
 */
using System;
using System.ComponentModel;

namespace TaxonomyData {
    [Serializable]
    public class LocalizableDescriptionAttribute : DescriptionAttribute {
        public LocalizableDescriptionAttribute(string resourceKey) : base(TaxonomyData.Properties.Resources.ResourceManager.GetString(resourceKey)) {
        }
    }
}
