/*
 * Checks PathReducer.ReduceFileName on camel-case words, digits, separators, protected words,
 * extensions and directories.
 */
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace TaxonomyParser
{
    [TestClass]
    public class PathReducerTests
    {
        [TestMethod]
        public void Test()
        {
            CheckResult("AAAAA", "AAAAA");
            CheckResult("A1aaaa", "A1aaaa");
            CheckResult("Aaaaa", "Aaa");
            CheckResult("Aaaa", "Aaaa");
            // Aaaaa becomes Aaa, Bb is kept, Ccccc becomes Ccc, and Dddd (four letters) is kept.
            CheckResult("AaaaaBbCccccDddd", "AaaBbCccDddd");
            CheckResult(@"test-Presentation", "test-Presentation");
            CheckResult(@"Aaaaa.configuration", "Aaa.configuration");
            CheckResult(Path.Combine("Longfoldername", "Aaaaa"), Path.Combine("Longfoldername", "Aaa"));
            // The directory and the extension pass through unchanged, and Presentation is a
            // protected word.
            CheckResult(Path.Combine("Longfoldername", "AaaaaBbCcccDdddd-Presentation.configuration"), Path.Combine("Longfoldername", "AaaBbCcccDdd-Presentation.configuration"));
        }

        private void CheckResult(string inputString, string expectedResult)
        {
            var actualResult = PathReducer.ReduceFileName(inputString);
            Assert.AreEqual(expectedResult, actualResult);
        }
    }
}
