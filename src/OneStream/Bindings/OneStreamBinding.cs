/*
 * Holds one binding's server URLs and Azure AD settings for XML storage. Type and IsValid are
 * XmlIgnore, so a deserialized binding gets Type Application and IsValid true. CreateInvalid
 * builds a placeholder marked invalid and flagged in its name.
 */
using System;
using System.Xml.Serialization;

namespace OneStream.Bindings
{
    public sealed class OneStreamBinding : ICloneable
    {
        public static OneStreamBinding CreateInvalid(string name, OneStreamBindingType type)
        {
            return new OneStreamBinding {Name = name + " <not found!>", Type = type, IsValid = false};
        }

        public string Name { get; set; }

        [XmlIgnore]
        public OneStreamBindingType Type { get; set; }

        /// <summary>
        /// A shallow copy. The members are strings, an enum and a bool, so nothing mutable is
        /// shared.
        /// </summary>
        public OneStreamBinding Clone()
        {
            return (OneStreamBinding) MemberwiseClone();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public string OneStreamServerUrl { get; set; } = string.Empty;

        public string OneStreamApiUrl { get; set; } = string.Empty;

        public string AzureAdApiSecret { get; set; } = string.Empty;

        public string AzureAdApplicationId { get; set; } = string.Empty;

        public string AzureAdApplicationUri { get; set; } = string.Empty;

        public string AzureAdTenantId { get; set; } = string.Empty;

        [XmlIgnore]
        public bool IsValid { get; private set; } = true;
    }
}
