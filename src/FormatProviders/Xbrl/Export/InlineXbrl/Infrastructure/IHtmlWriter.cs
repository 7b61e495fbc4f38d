/*
 * Writer contract for the HTML output: it starts the document, opens tags with an optional prefix
 * and namespace, adds attributes, writes text, dates, comments, span values and raw markup, and
 * closes tags, with CurrentTag naming the current tag.
 */
using System;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure
{
	public interface IHtmlWriter
	{
		string CurrentTag { get; }

		void WriteStartDocument();

		void AddAttribute(string localName, string value);

		/// <summary>
		/// Overload for namespaced attributes, given as prefix, local name, namespace and value.
		/// </summary>
		void AddAttribute(string prefix, string localName, string ns, string value);

		void StartTag(string tagName);

		void StartTag(string tagName, string ns);

		void StartTag(string prefix, string tagName, string ns);

		void EndTag();

		void EndFullTag();

		void EndCurrentTags(string tagName);

		void WriteRawValue(string text);

		void WriteValue(string text);

		void WriteValue(DateTime date);

		void WriteComment(string comment);

		void WriteSpanValue(string text);

		void WriteInstanceGeneratorInformation();
	}
}
