/*
 * Describes a property that a type doesn't declare, for code that works through
 * System.ComponentModel descriptors. The component type, property type, name and description are
 * fixed at construction, and every get or set calls the supplied delegates with the component.
 */
using System;
using System.ComponentModel;

namespace Validation.ExpressionCalculator
{
    /// <summary>
    /// Property of a component that exists only at run time: its value is read and written through
    /// the given delegates.
    /// </summary>
    public class DynamicPropertyDescriptor : PropertyDescriptor
    {
        private readonly Type _componentType;
        private readonly Type _propertyType;
        private readonly DynamicGetValue _getter;
        private readonly DynamicSetValue _setter;
        private readonly string _description;

        public DynamicPropertyDescriptor(Type componentType, string name, Type propertyType, DynamicGetValue getter, DynamicSetValue setter, string description)
            : base(name, null)
        {
            _componentType = componentType;
            _propertyType = propertyType;
            _getter = getter;
            _setter = setter;
            _description = description;
        }

        public override Type ComponentType => _componentType;

        public override Type PropertyType => _propertyType;

        /// <summary>
        /// With a null setter the property reports itself as read-only, and SetValue must not be
        /// called then, because it invokes the setter directly.
        /// </summary>
        public override bool IsReadOnly => _setter == null;

        public override string Description => _description;

        /// <summary>
        /// Values can never be reset: ResetValue below does nothing.
        /// </summary>
        public override bool CanResetValue(object component) => false;

        public override object GetValue(object component) => _getter(component);

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value)
        {
            _setter(component, value);
        }

        /// <summary>
        /// Always false, so descriptor-based serializers and designers leave this value out.
        /// </summary>
        public override bool ShouldSerializeValue(object component) => false;
    }
}
