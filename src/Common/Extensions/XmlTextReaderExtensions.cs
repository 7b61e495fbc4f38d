/*
 * Helpers for forward-only XML parsing: typed attribute getters, Option-returning variants, and
 * routines that walk an element's children. The strict getters throw on a missing or malformed
 * attribute. The Try variants return None only when the attribute is missing. ReadChildren and
 * ReadChild expect the reader on the named parent's start tag. They call the callback once per
 * child element, with the reader on that child, and leave the reader past the parent's end tag. A
 * callback must read a child that has content through its end tag, but must leave an empty child
 * unread.
 */
namespace Common.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml;

    using SuccincT.Options;

    public static class XmlTextReaderExtensions
    {
        public static string GetAttributeValue(this XmlTextReader reader, string attributeName)
        {
            return reader.GetAttribute(attributeName);
        }

        public static Guid GetAttributeGuidValue(this XmlTextReader reader, string attributeName)
        {
            // A missing attribute gives null, which Parse rejects by throwing. The Try variants
            // below check for null first.
            return Guid.Parse(reader.GetAttribute(attributeName));
        }

        public static int GetAttributeIntValue(this XmlTextReader reader, string attributeName)
        {
            return int.Parse(reader.GetAttribute(attributeName), CultureInfo.InvariantCulture);
        }

        public static uint GetAttributeUintValue(this XmlTextReader reader, string attributeName)
        {
            return uint.Parse(reader.GetAttribute(attributeName), CultureInfo.InvariantCulture);
        }

        public static decimal GetAttributeDecimalValue(this XmlTextReader reader, string attributeName)
        {
            return decimal.Parse(reader.GetAttribute(attributeName), CultureInfo.InvariantCulture);
        }

        public static DateTime GetAttributeDateTimeValue(this XmlTextReader reader, string attributeName)
        {
            // Unlike the numeric getters, no culture is passed here, so the current culture's date
            // formats decide what parses.
            return DateTime.Parse(reader.GetAttribute(attributeName));
        }

        public static bool GetAttributeBoolValue(this XmlTextReader reader, string attributeName)
        {
            // bool.Parse accepts only the words true or false, in any case and with surrounding
            // whitespace, so XML-style 1 or 0 throws.
            return bool.Parse(reader.GetAttribute(attributeName));
        }

        public static bool GetAttributeBoolValueOrDefault(this XmlReader reader, string attributeName)
        {
            var valueAsString = reader.GetAttribute(attributeName);
            // A missing or unparsable value leaves value false, because TryParse sets its out
            // value to false on failure.
            bool.TryParse(valueAsString, out var value);
            return value;
        }

        public static Option<bool> TryGetAttributeBoolValue(this XmlTextReader reader, string attributeName)
        {
            var valueAsString = reader.GetAttribute(attributeName);
            // Only a missing attribute gives None. A present but malformed value still throws from
            // bool.Parse, and a parsed bool converts implicitly to Some.
            return valueAsString == null ? Option<bool>.None() : reader.GetAttributeBoolValue(attributeName);
        }

        public static Option<string> TryGetAttributeValue(this XmlTextReader reader, string attributeName)
        {
            // GetAttribute returns null only when the attribute is absent. An empty attribute
            // value is still a string.
            return reader.GetAttribute(attributeName).ToOption();
        }

        public static Option<Guid> TryGetAttributeGuidValue(this XmlTextReader reader, string attributeName)
        {
            // Missing gives None, while a present but malformed GUID throws from Guid.Parse.
            return reader.GetAttribute(attributeName) == null
                       ? Option<Guid>.None()
                       : reader.GetAttributeGuidValue(attributeName).Some();
        }

        public static void ReadToNextElement(this XmlReader reader)
        {
            // Always reads at least once, so calling this on a start tag moves to the next start
            // tag, which may be its own child. It stops at end of input when no start tag is left.
            while (reader.Read() && !reader.IsStartElement())
            {
            }
        }

        public static string ReadElementContentAsStringSafely(this XmlTextReader reader)
        {
            // On an empty element the reader is not moved, which matches ReadChildren stepping
            // past leaf children itself. A non-empty element is consumed through its end tag.
            return !reader.IsEmptyElement ? reader.ReadElementContentAsString() : string.Empty;
        }

        public static T ReadChild<T>(
            this XmlTextReader reader,
            string expectedElementName,
            Func<XmlTextReader, T> func)
        {
            // Single pulls the iterator a second time, so with one child the reader finishes past
            // the parent's end tag. No children, or an empty parent, throw. Two or more children
            // throw after the second child has been read.
            return reader.ReadChildren(expectedElementName, func).Single();
        }

        public static void ReadChildren(
            this XmlTextReader reader,
            string expectedElementName,
            Action<XmlTextReader> readChild)
        {
            reader.AssertElementName(expectedElementName);

            // An empty parent is left unread, which suits the loop below: when this method reads a
            // leaf child, the outer loop steps past it.
            if (reader.IsEmptyElement)
            {
                return;
            }

            reader.Read();
            // IsStartElement first skips whitespace, comments and processing instructions. The
            // loop ends on the parent's end tag.
            while (reader.IsStartElement())
            {
                var isLeaf = reader.IsEmptyElement;
                
                readChild(reader);

                // Only an empty child is stepped over here. A child with content must be consumed
                // by the callback, otherwise the loop meets that child or its inner elements
                // again.
                if (isLeaf)
                {
                    reader.Read();
                }
            }

            // Moves past the parent's end tag.
            reader.Read();
        }

        public static IEnumerable<T> ReadChildren<T>(
            this XmlTextReader reader,
            string expectedElementName,
            Func<XmlTextReader, T> readChild)
        {
            // The method is an iterator, so nothing runs, not even this name check, until
            // enumeration starts. The reader advances as each item is pulled, so results must be
            // enumerated in step with the reader.
            reader.AssertElementName(expectedElementName);

            if (reader.IsEmptyElement)
            {
                yield break;
            }

            reader.Read();
            while (reader.IsStartElement())
            {
                var isLeaf = reader.IsEmptyElement;

                yield return readChild(reader);

                if (isLeaf)
                {
                    reader.Read();
                }
            }

            reader.Read();
        }

        private static void AssertElementName(this XmlTextReader reader, string expectedElementName)
        {
            // Compares the qualified Name, so a prefixed element must be asked for with its
            // prefix. The message includes the reader's line and position.
            if (reader.Name != expectedElementName)
            {
                throw new InvalidOperationException(
                    "An error occurred while parsing document." + Environment.NewLine
                    + $"Expected element: {expectedElementName}, actual element: {reader.Name} (line: {reader.LineNumber}, pos.: {reader.LinePosition}).");
            }
        }
    }
}
