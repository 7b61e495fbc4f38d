using System;

namespace Data
{
    /// <summary>
    /// Equality compares only Code and Name. The hash likewise uses only Code and Name, so two equal
    /// countries that differ in IsEea get the same hash and match in hashed collections.
    /// </summary>
    public class Country : ICloneable, IEquatable<Country>
    {
        public string Name { get; set; }

        public string Code { get; set; }

        public bool IsEea { get; set; }

        public override int GetHashCode()
        {
            // The hash is taken over the concatenated text. For example "France"+"FR"
            // gives "FranceFR".
            return (Name + Code).GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Country);
        }

        public bool Equals(Country other)
        {
            return other != null
                   && Code == other.Code
                   && Name == other.Name;
        }

        public object Clone()
        {
            return new Country
                       {
                           Name = Name,
                           Code = Code,
                           IsEea = IsEea
                       };
        }
    }
}
