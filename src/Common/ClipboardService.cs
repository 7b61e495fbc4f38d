/*
 * Wraps clipboard reads and writes so that a failing clipboard call never reaches the caller:
 * plain text goes through the WPF Clipboard, and rich document fragments go through Telerik's
 * ClipboardEx. Every public method routes through TryGet or TrySet, which catch any exception.
 * Reads then return null, and writes are silently dropped.
 */
using System;
using System.Windows;
using Telerik.Windows.Documents.Base;
using Telerik.Windows.Documents.Model;

namespace Common
{
    public static class ClipboardService
    {
        public static string TryGetText()
        {
            return TryGet(() => Clipboard.GetText());
        }

        public static void TrySetText(string text)
        {
            TrySet(() => Clipboard.SetDataObject(text));
        }

        public static DocumentFragment TryGetDocument()
        {
            return TryGet(() => ClipboardEx.GetDocument());
        }

        public static void TrySetDocument(DocumentFragment document)
        {
            TrySet(() => ClipboardEx.SetDocument(document));
        }

        /// <summary>
        /// The class constraint lets null stand for a failed read.
        /// </summary>
        private static T TryGet<T>(Func<T> get)
            where T : class
        {
            try
            {
                return get();
            }
            catch
            {
                return null;
            }
        }

        private static void TrySet(Action set)
        {
            try
            {
                set();
            }
            catch
            {
            }
        }
    }
}
