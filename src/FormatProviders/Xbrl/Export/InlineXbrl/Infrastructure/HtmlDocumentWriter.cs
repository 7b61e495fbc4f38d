/*
 * Wraps an XmlWriter so the inline XBRL exporters can emit elements, attributes, text and comments
 * while keeping two side records: a stack of the local names of open elements and a set of
 * namespace prefixes seen along the way. Every StartTag overload pushes onto the stack and both
 * EndTag variants pop it, so calls must be balanced for CurrentTag and EndCurrentTags to stay
 * accurate. Prefix scanning runs on prefixed element and attribute names, attribute values and
 * text passed to WriteValue or WriteRawValue. It does not run on dates, comments or WriteSpanValue
 * text.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using Common.Constants;
using EnsureThat;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure
{
    internal sealed class HtmlDocumentWriter : IHtmlWriter
    {
        private readonly XmlWriter _xmlWriter;
        /// <summary>
        /// Holds local names only, in opening order; the top is what CurrentTag reports.
        /// </summary>
        private readonly Stack<string> _tagStack = new Stack<string>();
        /// <summary>
        /// Captures the text before the first colon, so "us-gaap:Assets" yields "us-gaap". Strings
        /// starting with "http" match the first alternative and leave the group empty, so URIs add
        /// nothing. Strings without a colon do not match at all.
        /// </summary>
        private readonly Regex _prefixRegex = new Regex("^http.+|([^:]+):.+$", RegexOptions.Compiled);

        /// <summary>
        /// Starts with "link" and grows as prefixes are seen; as a set it stores each prefix once
        /// however often it appears.
        /// </summary>
        public ISet<string> UsedPrefixes = new HashSet<String>
        {
            "link"
        };

        public HtmlDocumentWriter(XmlWriter xmlWriter)
        {
            Ensure.That(xmlWriter, nameof(xmlWriter))
                .IsNotNull();

            _xmlWriter = xmlWriter;
        }

        public string CurrentTag
        {
            get
            {
                // Returns an empty string rather than throwing when no element is open.
                return _tagStack.Count > 0 ? _tagStack.Peek() : string.Empty;
            }
        }

        public void WriteStartDocument()
        {
            _xmlWriter.WriteStartDocument();
            // Flushing here sends the XML declaration to the underlying output before any content
            // follows.
            _xmlWriter.Flush();
        }

        public void AddAttribute(string localName, string value)
        {
            // The value must not be null, since the prefix regex runs on it before the attribute
            // is written.
            AddPrefixIfExist(value);
            _xmlWriter.WriteAttributeString(localName, value);
        }

        public void AddAttribute(string prefix, string localName, string ns, string value)
        {
            // The attribute's own prefix is recorded even when its value contains no colon.
            UsedPrefixes.Add(prefix);
            AddPrefixIfExist(value);
            _xmlWriter.WriteStartAttribute(prefix, localName, ns);
            _xmlWriter.WriteValue(value);
            _xmlWriter.WriteEndAttribute();
        }

        public void StartTag(string tagName)
        {
            _xmlWriter.WriteStartElement(tagName);
            _tagStack.Push(tagName);
        }

        public void StartTag(string tagName, string ns)
        {
            _xmlWriter.WriteStartElement(tagName, ns);
            _tagStack.Push(tagName);
        }

        public void StartTag(string prefix, string tagName, string ns)
        {
            UsedPrefixes.Add(prefix);
            AddPrefixIfExist(tagName);
            _xmlWriter.WriteStartElement(prefix, tagName, ns);
            _tagStack.Push(tagName);
        }

        public void EndTag()
        {
            // Each close flushes the underlying writer, then drops the matching name from the
            // stack.
            _xmlWriter.WriteEndElement();
            _xmlWriter.Flush();
            _tagStack.Pop();
        }

        public void EndFullTag()
        {
            // Unlike EndTag, WriteFullEndElement always emits a separate closing tag, so an empty
            // element comes out as an open and close pair rather than self-closing.
            _xmlWriter.WriteFullEndElement();
            _xmlWriter.Flush();
            _tagStack.Pop();
        }

        public void EndCurrentTags(string tagName)
        {
            // Closes elements from the innermost outward until the named one is on top, then
            // closes that one too. With div, table and tr open and tagName "table", both tr and
            // table are closed and div stays open.
            while (CurrentTag != tagName)
                EndTag();
            EndTag();
        }

        public void WriteRawValue(string text)
        {
            AddPrefixIfExist(text);
            // Written unescaped, so the text must already be well-formed markup; it is still
            // scanned for a prefix.
            _xmlWriter.WriteRaw(text);
        }

        public void WriteValue(string text)
        {
            AddPrefixIfExist(text);
            _xmlWriter.WriteValue(text);
        }

        public void WriteValue(DateTime date)
        {
            _xmlWriter.WriteValue(date);
        }

        public void WriteComment(string comment)
        {
            _xmlWriter.WriteComment(comment);
        }

        /// <summary>
        /// Escapes text like WriteValue but skips prefix scanning, so colons in span text never
        /// reach UsedPrefixes.
        /// </summary>
        public void WriteSpanValue(string text)
        {
            _xmlWriter.WriteValue(text);
        }

        public void WriteInstanceGeneratorInformation()
        {
            _xmlWriter.WriteProcessingInstruction("instance-generator", $"id=\"{ApplicationInfo.Name}\" version=\"{ApplicationInfo.Version}\" creationdate=\"{GetUniversalTime()}\"");
        }

        private void AddPrefixIfExist(string value)
        {
            var prefix = _prefixRegex.Match(value).Groups[1].Value;
            if (string.IsNullOrWhiteSpace(prefix)) return;
            UsedPrefixes.Add(prefix);
        }

        private static string GetUniversalTime()
        {
            // Takes local time, converts it to UTC and formats it with the sortable "s" pattern
            // (yyyy-MM-ddTHH:mm:ss), which carries no zone designator.
            var now = DateTime.Now;
            now = now.ToUniversalTime();
            return now.ToString("s");
        }
    }
}
