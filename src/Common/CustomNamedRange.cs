/*
 * View-model for a named range, holding its name, an integer scope, its value text and a Type.
 * Name, Scope and Value are stored through the base ViewModel's SetValue. The constructor assigns
 * them through those setters, so the initial values take the same path. Type has no setter and is
 * fixed at construction.
 */
using System;

using Common.ViewModelInfrastructure;

namespace Common
{
    public sealed class CustomNamedRange : ViewModel
    {
        private string _name;
        private int _scope;
        private string _value;

        public CustomNamedRange(string name, int scope, string value, Type type)
        {
            this.Name = name;
            this.Scope = scope;
            this.Value = value;
            this.Type = type;
        }

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                SetValue(ref _name, value);
            }
        }

        public int Scope
        {
            get
            {
                return _scope;
            }

            set
            {
                SetValue(ref _scope, value);
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }

            set
            {
                SetValue(ref _value, value);
            }
        }

        public Type Type { get; }
    }
}
