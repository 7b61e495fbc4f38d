using System;
using System.Text.RegularExpressions;
using Data;
using Xunit;

namespace GalveRia.Tests.Data
{
    /// <summary>
    /// The data model's guards and optional values: a precision refuses a negative decimal count
    /// and a missing table list; a transformation rule built without a regex is not a new-format
    /// rule.
    /// </summary>
    public class GuardTests
    {
        [Fact]
        public void PrecisionRefusesNegativeDecimalsAndNullTables()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new Precision(-1, new TablePrecision[0]));
            Assert.Equal("tables", Assert.Throws<ArgumentNullException>(() => new Precision(2, null)).ParamName);
        }

        [Fact]
        public void TransformationRuleIsNewFormatOnlyWithARegex()
        {
            var withoutRegex = new XbrlTransformationRule.Builder("numeric", "en-GB").WithValidValueRegex(null).Build();
            var withRegex = new XbrlTransformationRule.Builder("numeric", "en-GB").WithValidValueRegex(new Regex("^[0-9]+$")).Build();

            Assert.False(withoutRegex.IsNewFormatRule);
            Assert.True(withRegex.IsNewFormatRule);
        }
    }
}
