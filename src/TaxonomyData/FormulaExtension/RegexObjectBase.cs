/*
 * Base for string-backed values checked against a subclass regex. The Value setter stores its
 * input only when RegexPattern matches; otherwise it throws and leaves the old value in place.
 */
using System;
using System.Text.RegularExpressions;

namespace TaxonomyData.FormulaExtension
{
    abstract class RegexObjectBase
    {
        private string _value;

        protected abstract string RegexPattern { get; }
        public string Value
        {
            get { return _value; }
            set
            {
                // The match is unanchored, so a value passes if any substring fits the pattern.
                if (Regex.IsMatch(value, RegexPattern, RegexOptions.Compiled))
                {
                    _value = value; return;
                }

                throw new ArgumentException(string.Format("Supplied value does not match pattern : {0}", RegexPattern), nameof(Value));
            }
        }
    }
}
