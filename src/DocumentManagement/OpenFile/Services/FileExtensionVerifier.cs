/*
 * Accepts a path only if it names an existing file whose extension matches one of five supported
 * extensions, ignoring case.
 */
using System;
using Common.Helpers;
using EnsureThat;

namespace DocumentManagement.OpenFile.Services
{
    internal sealed class FileExtensionVerifier : IFileExtensionVerifier
    {
        public bool HasSupportedExtension(string path)
        {
            // Throws for a null, empty or whitespace path instead of returning false.
            Ensure.That(path, nameof(path)).IsNotNullOrWhiteSpace();

            if (!FileHelper.IsFile(path))
            {
                return false;
            }

            // GetExtension keeps the leading dot, so "Report.DOCX" gives ".DOCX", which matches
            // ".docx" under the ordinal ignore-case comparison.
            string extension = System.IO.Path.GetExtension(path);

            return AreSame(extension, ".rapd") ||
                   AreSame(extension, ".rapt") ||
                   AreSame(extension, ".docx") ||
                   AreSame(extension, ".rad") ||
                   AreSame(extension, ".rat");
        }

        private static bool AreSame(string first, string second)
        {
            return string.Equals(first, second, StringComparison.OrdinalIgnoreCase);
        }
    }
}
