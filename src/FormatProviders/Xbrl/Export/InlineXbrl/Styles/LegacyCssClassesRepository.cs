using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Common.Extensions;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
	/// <summary>
	/// Represents a repository of CSS classes used in the DOCX document.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "It is a good name.")]
	internal sealed class LegacyCssClassesRepository
	{
		/// <summary>
		/// Gets the unique list of used style types used as attributes in the list items of style types.
		/// </summary>
		public ISet<string> ListStyleTypes { get; } = new HashSet<string>();

		/// <summary>
		///	Gets a collecton of all CSS class names of the repository.
		/// </summary>
		public IReadOnlyCollection<string> ClassNames => _classDefinitionsByClassName.Keys.ToReadOnly();

		/// <summary>
		///	Gets a value indicating whether the repository is empty.
		/// </summary>
		public bool IsEmpty => !_classDefinitionsByClassName.Any() && !ListStyleTypes.Any();

		/// <summary>
		///	Gets the CSS class definition by the <paramref name="className"/>.
		/// </summary>
		public string GetClassDefinitionByClassName(string className)
		{
			// Throws KeyNotFoundException for a name that was never added.
			return _classDefinitionsByClassName[className];
		}

		/// <summary>
		///	Gets the CSS class name by the <paramref name="classDefinition"/> if exists.
		///	Otherwise generates an unique name for the CSS class for the specified <paramref name="classDefinition"/> and the <paramref name="elementNamePrefix"/>.
		/// </summary>
		public string GetOrAddClassNameByClassDefinition(string classDefinition, string elementNamePrefix)
		{
			// Definitions are deduplicated: the same CSS text always maps back to the class name
			// created for it first.
			if (!_classNamesByClassDefinition.TryGetValue(classDefinition, out var className))
			{
				// The new name is generated before adding, and both maps are filled together so
				// each stays the inverse of the other.
				AddClassDefinition(className = GenerateUniqueClassName(elementNamePrefix), classDefinition);
			}

			return className;
		}

		/// <summary>
		///	Gets the CSS class name by the specified <paramref name="listStyleType"/>.
		/// </summary>
		public string GetListClass(string listStyleType)
		{
			// With listStyleType "lower-roman" this yields "l_lower-roman", the class matched by
			// the list item selectors.
			return "l_" + listStyleType;
		}

		private void AddClassDefinition(string className, string classDefinition)
		{
			_classDefinitionsByClassName.Add(className, classDefinition);
			// Add throws on a duplicate key, so a repeated definition or name would fail here
			// rather than silently overwrite.
			_classNamesByClassDefinition.Add(classDefinition, className);
		}

		private string GenerateUniqueClassName(string prefix)
		{
			var className = GetClassName(prefix);

			// Names use only the first group of a new GUID, eight hex digits, so collisions are
			// possible; the loop redraws until the name is unused.
			while (DoesContainClassName(className))
			{
				className = GetClassName(prefix);
			}

			return className;

			string GetClassName(string classNamePrefix)
			{
				return classNamePrefix + "_" + Guid.NewGuid().ToString().Split('-').First().ToUpper();
			}
		}

		private bool DoesContainClassName(string className)
		{
			return _classDefinitionsByClassName.ContainsKey(className);
		}

		#region Private fields

		private readonly IDictionary<string, string> _classDefinitionsByClassName = new Dictionary<string, string>();
		private readonly IDictionary<string, string> _classNamesByClassDefinition = new Dictionary<string, string>();

		#endregion
	}
}
