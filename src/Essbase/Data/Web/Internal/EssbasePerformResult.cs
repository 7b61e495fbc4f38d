/*
 * Reads one column out of a tabular result whose first row holds the column headers and whose
 * remaining rows hold values. For rows [["server","application"],["s1","a1"]],
 * Select("application") yields "a1".
 */
using System;
using System.Collections.Generic;
using EnsureThat;
using Essbase.EssbaseAdminService;

namespace Essbase.Data.Web.Internal
{
    internal sealed class EssbasePerformResult
    {
        private readonly stringArray[] _instance;

        public EssbasePerformResult(stringArray[] instance)
        {
            Ensure.That(instance, nameof(instance)).IsNotNull();

            _instance = instance;
        }

        /// <summary>
        /// This is an iterator, so the argument check, the header lookup and any missing-column
        /// exception all happen on first enumeration, not at the call.
        /// </summary>
        public IEnumerable<string> Select(string column)
        {
            Ensure.That(column, nameof(column)).IsNotNullOrWhiteSpace();

            var headers = _instance[0].item;
            int columnIndex = GetColumnIndex(headers, column);

            for (int i = 1; i < _instance.Length; i++)
                yield return _instance[i].item[columnIndex];
        }

        private static int GetColumnIndex(string[] headers, string column)
        {
            int index = Array.IndexOf(headers, column);
            if (index == -1)
                throw new InvalidOperationException($"Column '{column}' was not found");
            return index;
        }
    }
}
