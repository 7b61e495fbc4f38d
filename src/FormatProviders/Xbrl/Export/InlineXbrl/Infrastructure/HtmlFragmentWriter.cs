/*
 * Wraps an IHtmlWriter and tracks only the tags opened through this wrapper. This lets a fragment
 * be closed in one call without touching elements opened earlier on the shared writer. Text, dates
 * and attributes pass straight through.
 */
using System;
using System.Collections.Generic;
using EnsureThat;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure
{
    public sealed class HtmlFragmentWriter
    {
        private readonly IHtmlWriter _writer;
        private readonly Stack<string> _tagStack = new Stack<string>();

        public HtmlFragmentWriter(IHtmlWriter writer)
        {
            Ensure.That(writer, nameof(writer))
                .IsNotNull();

            _writer = writer;
        }

        public void AddAttribute(string key, string value)
        {
            _writer.AddAttribute(key, value);
        }

        public void StartHtmlTag(string tagName)
        {
            _writer.StartTag(tagName);
            _tagStack.Push(tagName);
        }

        public void StartHtmlTag(string prefix, string tagName, string ns)
        {
            _writer.StartTag(prefix, tagName, ns);
            _tagStack.Push(tagName);
        }

        public void EndHtmlTag()
        {
            _writer.EndTag();
            _tagStack.Pop();
        }

        /// <summary>
        /// Closes exactly as many elements on the underlying writer as this wrapper has open,
        /// innermost first; with nothing open it does nothing.
        /// </summary>
        public void EndAllHtmlTags()
        {
            while (_tagStack.Count > 0)
                EndHtmlTag();
        }

        public void WriteRawValue(string text)
        {
            _writer.WriteRawValue(text);
        }

        public void WriteValue(string text)
        {
            _writer.WriteValue(text);
        }

        public void WriteValue(DateTime date)
        {
            _writer.WriteValue(date);
        }

        /// <summary>
        /// Tags opened directly on the returned writer are not counted here. They must be closed
        /// before EndAllHtmlTags runs, or they will be closed in place of this wrapper's own.
        /// </summary>
        public IHtmlWriter GetWriter()
        {
            return _writer;
        }
    }
}
