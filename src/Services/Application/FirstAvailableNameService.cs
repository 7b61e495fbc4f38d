/*
 * Picks an unused name by adding a bracketed number to a default name. The plain default is
 * returned when no existing name equals it, ignoring case and surrounding spaces. Otherwise, the
 * numbers found in names shaped like the default followed by (n) are collected. The smallest
 * number from 2 upward that is not among them is then appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using EnsureThat;
using Common.Extensions;
using Services.Application.Contracts;

namespace Services.Application
{
    internal sealed class FirstAvailableNameService : IFirstAvailableNameService
    {
        public string GetFirstAvailableName(IReadOnlyCollection<string> existingNames, string defaultName)
        {
            Ensure.That(existingNames, nameof(existingNames)).IsNotNull();
            Ensure.That(defaultName, nameof(defaultName)).IsNotNullOrWhiteSpace();

            // The pattern is not anchored, so a name that merely contains the default followed by
            // (n), such as "Old Report (4)" for "Report", also contributes its number.
            var nameRegex = $@"{Regex.Escape(defaultName)}\s?(\((?<Number>\d+)?\))?";
            if (AreAllExistingNamesDifferWithDefaultName(existingNames, defaultName))
            {
                return defaultName;
            }

            var existingNameIndexes = GetExistingNameIndexes(existingNames, nameRegex);
            // With "Report" and "report (2)" existing, the numbers are {2} and the result is
            // "Report (3)". With only "Report" existing, the result is "Report (2)".
            return existingNameIndexes.Any()
                ? $"{defaultName} ({GetFirstGap(existingNameIndexes)})"
                : $"{defaultName} (2)";
        }

        private static bool AreAllExistingNamesDifferWithDefaultName(IReadOnlyCollection<string> existingNames, string defaultName)
        {
            return existingNames.All(n => string.Compare(n.Trim(), defaultName.Trim(), StringComparison.OrdinalIgnoreCase) != 0);
        }

        private IReadOnlyCollection<int> GetExistingNameIndexes(IReadOnlyCollection<string> existingNames, string nameRegex)
        {
            // Names without digits in the brackets are dropped, while a digit run too large for
            // int makes int.Parse throw OverflowException.
            return existingNames
                .Select(n => Regex.Match(n.Trim(), nameRegex, RegexOptions.IgnoreCase).Groups["Number"].Value)
                .Where(nv => !string.IsNullOrWhiteSpace(nv))
                .Select(int.Parse)
                .ToReadOnly();
        }

        private static int GetFirstGap(IReadOnlyCollection<int> existingNameIndexes)
        {
            int start = 1;
            // The pre-increment tests 2 first, so 1 is never returned; for {2, 3, 5} the loop
            // stops at 4.
            while (existingNameIndexes.Contains(++start)) { }
            return start;
        }
    }
}
