/*
 * Value assertion whose Test expression cannot be null after construction, because the constructor
 * assigns through the setter, which throws ArgumentException on null.
 */
using System;

namespace TaxonomyData.FormulaExtension
{
    class ValueAssertion : VariableSetAssertion
    {
        private Expression _test;

        public ValueAssertion(Expression test)
        {
            Test = test;
        }

        public Expression Test
        {
            get
            {
                // Guards reads against a missing test by throwing InvalidOperationException
                // instead of returning null.
                if (_test == null) throw new InvalidOperationException("Property Test MUST not be null.");
                return _test;
            }

            set
            {
                if (value == null)
                    throw new ArgumentException("Value for property Test must not be null.");
                _test = value;
            }
        }
    }
}
