namespace GalveRia.Converters
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Markup;

    /// <summary>
    /// Inspects enum values of a given type.
    /// </summary>
    public class EnumListExtension : MarkupExtension
    {
        private Type _enumType;
        private bool _asString;

        /// <summary>
        /// Gets or sets the type of the enum.
        /// </summary>
        /// <value>The type of the enum.</value>
        public Type EnumType
        {
            get
            {
                return _enumType;
            }
            set
            {
                if (value != _enumType)
                {
                    if (null != value)
                    {
                        // A Nullable<TEnum> is accepted. Only the underlying type must be an enum.
                        Type enumType = Nullable.GetUnderlyingType(value) ?? value;
                        if (!enumType.IsEnum)
                        {
                            throw new ArgumentException("Type must be for an Enum.");
                        }
                    }

                    _enumType = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [as string].
        /// </summary>
        /// <value><c>true</c> if [as string]; otherwise, <c>false</c>.</value>
        public bool AsString
        {
            get
            {
                return _asString;
            }
            set
            {
                _asString = value;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="EnumListExtension"/> class.
        /// </summary>
        public EnumListExtension()
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="EnumListExtension"/> class.
        /// </summary>
        /// <param name="enumType">Type of the enum.</param>
        public EnumListExtension(Type enumType)
        {
            EnumType = enumType;
        }


        /// <summary>
        /// When implemented in a derived class, returns an object that is provided as the value of the target property for this markup extension.
        /// </summary>
        /// <param name="serviceProvider">A service provider helper that can provide services for the markup extension.</param>
        /// <returns>
        /// The object value to set on the property where the extension is applied.
        /// </returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (null == _enumType)
            {
                throw new InvalidOperationException("The EnumType must be specified.");
            }


            Type actualEnumType = Nullable.GetUnderlyingType(_enumType) ?? _enumType;
            Array enumValues = Enum.GetValues(actualEnumType);

            if (!_asString)
            {
                // For a non-nullable enum the raw value array is returned. For a nullable one a
                // copy with one extra leading slot is made. That slot holds null, for example
                // null followed by the three members of a three-member enum.
                if (actualEnumType == _enumType)
                {
                    return enumValues;
                }

                Array tempArray = Array.CreateInstance(_enumType, enumValues.Length + 1);
                for (int i = 0; i < enumValues.Length; i++)
                {
                    tempArray.SetValue(enumValues.GetValue(i), i + 1);
                }

                return tempArray;
            }

            // In string mode a nullable type gets a leading null entry before the names.
            var values = new List<string>();
            // If this is a nullable type, the first member will be an empty string.
            if (actualEnumType != _enumType)
            {
                values.Add(null);
            }

            // Each member's Description attribute, when present, replaces its name. Members
            // without one show their ToString name.
            foreach (object enumValue in enumValues)
            {
                string description = enumValue.ToString();
                var members = actualEnumType.GetField(description).GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (members.Length > 0)
                {
                    description = ((DescriptionAttribute)members[0]).Description;
                }
                values.Add(description);
            }

            return values.ToArray();
        }
    }
}
