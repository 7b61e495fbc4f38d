/*
 * XAML type extension that resolves a dotted name through nested types. The first part goes to the
 * XAML type resolver. It yields an enum value instead of a type when the part before the last
 * names an enum.
 */
using System;
using System.Linq;
using System.Windows.Markup;

namespace Common.MarkupExtensions
{
    public sealed class NestedTypeExtension : TypeExtension
    {
        public NestedTypeExtension()
        {
        }

        public NestedTypeExtension(string typeName)
            : base(typeName)
        {
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }

            var xamlTypeResolver = (IXamlTypeResolver)serviceProvider.GetService(typeof(IXamlTypeResolver));

            // For example, "Outer.Mode.On" resolves Outer, steps into nested Mode and, because
            // Mode is an enum, returns its value On. "Outer.Inner" skips the loop and returns the
            // nested type Inner.
            var parts = TypeName.Split('.');

            if (parts.Length == 0)
            {
                throw new InvalidOperationException("TypeName");
            }

            var type = xamlTypeResolver.Resolve(parts[0]);

            for (var index = 1; index < parts.Length - 1; index++)
            {
                type = type.GetNestedType(parts[index]);
            }

            var lastType = parts[parts.Length - 1];
            if (!type.IsEnum)
            {
                return type.GetNestedType(lastType);
            }

            return type.GetEnumValues().Cast<object>().Single(v => v.ToString() == lastType);
        }
    }
}
