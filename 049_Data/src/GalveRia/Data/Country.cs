using System;

namespace Data
{
    /// <summary>
    /// Equality compares only Code and Name. The hash also includes IsEea, so two equal countries
    /// that differ in IsEea get different hashes and will not match in hashed collections.
    /// </summary>
    public class Country : ICloneable, IEquatable<Country>
    {
        public string Name { get; set; }

        public string Code { get; set; }

        public bool IsEea { get; set; }

        public override int GetHashCode()
        {
            // The hash is taken over the concatenated text. For example "France"+"FR"+"False"
            // gives "FranceFRFalse".
            return (Name + Code + IsEea).GetHashCode();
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
