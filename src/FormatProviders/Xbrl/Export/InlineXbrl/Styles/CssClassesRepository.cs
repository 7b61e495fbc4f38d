/*
 * Keeps the CSS classes created during an export and removes duplicates by comparing definition
 * text. A regular definition gets exactly one class name: a prefix plus the first group of a new
 * GUID, regenerated until unused. The two regular-class dictionaries are always written together,
 * so they form a two-way map. Scale classes work in two steps: GenerateUniqueScaleClassName
 * reserves a name, then AddScaleClassDefinition files it under a definition, so one definition can
 * gather many names. Landscape page classes get sequential numbers, one per distinct width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
    internal sealed class CssClassesRepository
    {
        public IReadOnlyCollection<string> ClassNames => _classDefinitionsByClassName.Keys.ToReadOnly();

        public IReadOnlyCollection<string> ScaleClassDefinitions => _scaleClassNamesByClassDefinition.Keys.ToReadOnly();

        /// <summary>
        /// Swaps each dictionary entry's key and value order into (class name, width) pairs.
        /// </summary>
        public IReadOnlyCollection<(string ClassName, int Width)> LandscapePageClassesWithWidths() => _landscapePageClassesByWidth
                .Select(x => (x.Value, x.Key))
                .ToReadOnly();

        public string GetClassDefinitionByClassName(string className) => _classDefinitionsByClassName[className];

        /// <summary>
        /// Throws KeyNotFoundException if AddScaleClassDefinition was never called with this
        /// definition.
        /// </summary>
        public IReadOnlyCollection<string> GetScaleClassesByClassDefinition(string classDefinition) => _scaleClassNamesByClassDefinition[classDefinition];

        public string GetOrAddClassNameByClassDefinition(string classDefinition, string elementNamePrefix)
        {
            if (!_classNamesByClassDefinition.TryGetValue(classDefinition, out var className))
            {
                // A name is created only for an unseen definition. For a repeated definition
                // elementNamePrefix is ignored, so the first caller's prefix wins.
                AddClassDefinition(className = GenerateUniqueClassName(elementNamePrefix), classDefinition);
            }

            return className;
        }

        public string GetOrAddLandscapePageClass(int width)
        {
            if (!_landscapePageClassesByWidth.TryGetValue(width, out var className))
            {
                // The counter is pre-incremented, so the first width gets "landscape_1" and the
                // next new width "landscape_2". A repeated width reuses its class.
                _landscapePageClassesByWidth.Add(width, className = $"landscape_{++_landscapePageIndex}");
            }

            return className;
        }

        public string GenerateUniqueScaleClassName()
        {
            var className = GetClassName("sc");
            // Uniqueness is checked only against earlier names from this method, not against
            // regular class names.
            while (_scaleClassNames.Contains(className))
            {
                className = GetClassName("sc");
            }

            _scaleClassNames.Add(className);
            return className;
        }

        public void AddScaleClassDefinition(string className, string classDefinition)
        {
            if (!_scaleClassNamesByClassDefinition.TryGetValue(classDefinition, out var classNames))
            {
                _scaleClassNamesByClassDefinition.Add(classDefinition, classNames = new List<string>());
            }

            classNames.Add(className);
        }

        private void AddClassDefinition(string className, string classDefinition)
        {
            _classDefinitionsByClassName.Add(className, classDefinition);
            _classNamesByClassDefinition.Add(classDefinition, className);
        }

        private string GenerateUniqueClassName(string prefix)
        {
            var className = GetClassName(prefix);
            while (_classDefinitionsByClassName.ContainsKey(className))
            {
                className = GetClassName(prefix);
            }

            return className;
        }

        /// <summary>
        /// Takes the GUID text up to its first hyphen (eight hex digits) and upper-cases it. For
        /// example, a GUID starting "3f2a9c1e-" with prefix "sc" gives "sc_3F2A9C1E".
        /// </summary>
        private static string GetClassName(string prefix) => prefix + "_" + Guid.NewGuid().ToString().Split('-').First().ToUpper();

        private readonly IDictionary<string, string> _classDefinitionsByClassName = new Dictionary<string, string>();
        private readonly IDictionary<string, string> _classNamesByClassDefinition = new Dictionary<string, string>();
        private readonly IDictionary<int, string> _landscapePageClassesByWidth = new Dictionary<int, string>();

        private readonly ISet<string> _scaleClassNames = new HashSet<string>();
        private readonly IDictionary<string, List<string>> _scaleClassNamesByClassDefinition = new Dictionary<string, List<string>>();

        private int _landscapePageIndex;
    }
}
