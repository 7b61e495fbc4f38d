// Stands in for FlexCel's XlsFile and its exception (FlexCel.XlsAdapter): the ExcelFile that
// opens and saves .xls and .xlsx files, which NPOI reads and writes.
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    public class XlsFile : ExcelFile
    {
        /// <summary>An empty XlsFile, with no sheets until NewFile or Open.</summary>
        public XlsFile()
        {
        }

        /// <summary>Opens a file; allowOverwritingFiles lets Save replace files that exist.</summary>
        public XlsFile(string fileName, bool allowOverwritingFiles)
        {
            Open(fileName);
            AllowOverwritingFiles = allowOverwritingFiles;
        }
    }

    public class FlexCelXlsAdapterException : Exception
    {
        public FlexCelXlsAdapterException(string message) : base(message)
        {
        }
    }
}
