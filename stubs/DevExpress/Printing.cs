// Stands in for DevExpress printing and spell checking (DevExpress.XtraPrinting, .Export.Web,
// DevExpress.Xpf.Printing, DevExpress.Xpf.DocumentViewer, DevExpress.XtraSpellChecker): export
// options that hold what is set on them, a print link, a print helper that shows nothing, and the
// html writer interface the export code writes through.
using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Core;

namespace DevExpress.XtraPrinting
{
    public interface IBasePrintable
    {
    }

    public enum ImageSizeMode { Normal, StretchImage, AutoSize, CenterImage, ZoomImage, Squeeze, Cover, Tile }

    public enum PdfJpegImageQuality { Lowest, Low, Medium, High, Highest }

    public class PdfExportOptions
    {
        public bool ConvertImagesToJpeg { get; set; }
        public PdfJpegImageQuality ImageQuality { get; set; }
        public int RasterizationResolution { get; set; }
    }

}

namespace DevExpress.Xpf.DocumentViewer
{
    public enum CommandBarStyle { None, Bars, Ribbon }
}

namespace DevExpress.Xpf.Printing
{
    /// <summary>A printable link over a component.</summary>
    public class LegacyPrintableComponentLink : IDisposable
    {
        public LegacyPrintableComponentLink(DevExpress.XtraPrinting.IBasePrintable component, string documentName)
        {
            Component = component;
            DocumentName = documentName;
        }

        public DevExpress.XtraPrinting.IBasePrintable Component { get; }
        public string DocumentName { get; }

        public void Dispose()
        {
        }
    }

    /// <summary>Prints and previews; there is no printing engine here, so it does nothing.</summary>
    public static class PrintHelper
    {
        private static void Print(DevExpress.XtraPrinting.IBasePrintable printable, string themeName)
        {
        }
    }
}

namespace DevExpress.Xpf.Printing.Native
{
    /// <summary>Makes the preview window of a print link: an empty window of the suite.</summary>
    internal class LegacyLinkPreviewHelper
    {
        public LegacyLinkPreviewHelper(LegacyPrintableComponentLink link, string themeName)
        {
            Link = link;
            ThemeName = themeName;
        }

        public LegacyPrintableComponentLink Link { get; }
        public string ThemeName { get; }

        public ThemedWindow CreatePreviewWindow(Window owner, string title, DevExpress.Xpf.DocumentViewer.CommandBarStyle commandBarStyle) =>
            new ThemedWindow { Owner = owner, Title = title };
    }
}

namespace DevExpress.XtraSpellChecker
{
    public interface ISpellCheckerDictionary
    {
        System.Globalization.CultureInfo Culture { get; set; }
    }

    /// <summary>A Hunspell dictionary: it holds the paths and culture given.</summary>
    public class HunspellDictionary : ISpellCheckerDictionary
    {
        public HunspellDictionary(string dictionaryPath, string grammarPath, System.Globalization.CultureInfo culture)
        {
            DictionaryPath = dictionaryPath;
            GrammarPath = grammarPath;
            Culture = culture;
        }

        public string DictionaryPath { get; }
        public string GrammarPath { get; }
        public System.Globalization.CultureInfo Culture { get; set; }
    }

}
