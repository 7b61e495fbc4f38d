// Stands in for Telerik UI for WPF (not served by any registry here): the rich text box's UI
// parts (context menu builder, mini toolbars, dialogs, the composition catalog), the clipboard,
// spell checking dictionaries, localization and the Office2016 palette. Dialogs and toolbars are
// plain windows and controls with nothing in them.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Primitives;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Controls
{
    /// <summary>Looks strings up in the resource manager set on Manager.</summary>
    public class LocalizationManager
    {
        private static LocalizationManager _manager = new LocalizationManager();

        public static LocalizationManager Manager
        {
            get { return _manager; }
            set { _manager = value ?? new LocalizationManager(); }
        }

        public ResourceManager ResourceManager { get; set; }

        public CultureInfo Culture { get; set; }

        public static string GetString(string key) => Manager.GetStringOverride(key);

        public virtual string GetStringOverride(string key) => ResourceManager?.GetString(key, Culture) ?? key;
    }

    /// <summary>Holds the screen tip texts set on an element.</summary>
    public static class ScreenTip
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.RegisterAttached("Title", typeof(string), typeof(ScreenTip));

        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.RegisterAttached("Description", typeof(string), typeof(ScreenTip));

        public static string GetTitle(DependencyObject element) => (string)element.GetValue(TitleProperty);
        public static void SetTitle(DependencyObject element, string value) => element.SetValue(TitleProperty, value);
        public static string GetDescription(DependencyObject element) => (string)element.GetValue(DescriptionProperty);
        public static void SetDescription(DependencyObject element, string value) => element.SetValue(DescriptionProperty, value);
    }

    /// <summary>The colours of the Office2016 theme.</summary>
    public class Office2016Palette
    {
        public static Office2016Palette Palette { get; } = new Office2016Palette();

        public Color AccentColor { get; set; } = (Color)ColorConverter.ConvertFromString("#FF2B579A");
        public Color AccentFocusedColor { get; set; } = (Color)ColorConverter.ConvertFromString("#FF5E8AD0");
        public Color AccentMouseOverColor { get; set; } = (Color)ColorConverter.ConvertFromString("#FF3C6AB5");
        public Color AccentPressedColor { get; set; } = (Color)ColorConverter.ConvertFromString("#FF19478A");
        public Color AlternativeColor { get; set; } = (Color)ColorConverter.ConvertFromString("#FFF1F1F1");
        public Color BasicColor { get; set; } = (Color)ColorConverter.ConvertFromString("#FFABABAB");
        public Color ComplementaryColor { get; set; } = (Color)ColorConverter.ConvertFromString("#FFE1E1E1");
        public Color IconColor { get; set; } = (Color)ColorConverter.ConvertFromString("#FF444444");
        public Color MainColor { get; set; } = Colors.White;
        public Color MarkerColor { get; set; } = (Color)ColorConverter.ConvertFromString("#FF444444");
        public Color MarkerInvertedColor { get; set; } = (Color)ColorConverter.ConvertFromString("#FFF9F9F9");
        public Color MouseOverColor { get; set; } = (Color)ColorConverter.ConvertFromString("#FFC5C5C5");
        public Color PressedColor { get; set; } = (Color)ColorConverter.ConvertFromString("#FFAEAEAE");
        public Color PrimaryColor { get; set; } = (Color)ColorConverter.ConvertFromString("#FFE6E6E6");
        public Color SelectedColor { get; set; } = (Color)ColorConverter.ConvertFromString("#FFEBEBEB");
        public Color ValidationColor { get; set; } = (Color)ColorConverter.ConvertFromString("#FFE81123");
        public Color ReadOnlyBorderColor { get; set; } = (Color)ColorConverter.ConvertFromString("#FFABABAB");
    }
}

namespace Telerik.Windows.Controls.RichTextBoxUI
{
    /// <summary>The rich text box's context menu; its items come from ContentBuilder.</summary>
    public class ContextMenu : RadContextMenu
    {
        public Menus.ContextMenuContentBuilder ContentBuilder { get; set; }
    }

    /// <summary>
    /// This stub's mini toolbar is an empty control and shows no buttons, unlike Telerik's.
    /// </summary>
    public class SelectionMiniToolBar : Control
    {
    }

    public class ImageMiniToolBar : Control
    {
    }

    /// <summary>A window of the rich text box's UI; it shows no content of its own.</summary>
    public class RadRichTextBoxWindow : RadWindow
    {
        public bool IsOpen => IsVisible;
    }

    public partial class RadRichTextBoxRibbonUI
    {
        public static readonly DependencyProperty RichTextCommandProperty =
            DependencyProperty.RegisterAttached("RichTextCommand", typeof(ICommand), typeof(RadRichTextBoxRibbonUI));

        public static ICommand GetRichTextCommand(DependencyObject element) => (ICommand)element.GetValue(RichTextCommandProperty);
        public static void SetRichTextCommand(DependencyObject element, ICommand value) => element.SetValue(RichTextCommandProperty, value);
    }
}

namespace Telerik.Windows.Controls.RichTextBoxUI.Dialogs
{
    public interface IFindReplaceDialog
    {
        bool IsOpen { get; }
        void Close();
    }

    public class AddNewBibliographicSourceDialog : RadRichTextBoxWindow { }
    public class ChangeEditingPermissionsDialog : RadRichTextBoxWindow { }
    public class EditCustomDictionaryDialog : RadRichTextBoxWindow { }
    public class FindReplaceDialog : RadRichTextBoxWindow, IFindReplaceDialog { }
    public class FloatingBlockPropertiesDialog : RadRichTextBoxWindow { }
    public class FontPropertiesDialog : RadRichTextBoxWindow { }
    public class ImageEditorDialog : RadRichTextBoxWindow { }
    public class InsertCaptionDialog : RadRichTextBoxWindow { }
    public class InsertCrossReferenceWindow : RadRichTextBoxWindow { }
    public class InsertDateTimeDialog : RadRichTextBoxWindow { }
    public class InsertTableDialog : RadRichTextBoxWindow { }
    public class InsertTableOfContentsDialog : RadRichTextBoxWindow { }
    public class ManageBibliographicSourcesDialog : RadRichTextBoxWindow { }
    public class ManageBookmarksDialog : RadRichTextBoxWindow { }
    public class ManageStylesDialog : RadRichTextBoxWindow { }
    public class NotesDialog : RadRichTextBoxWindow { }
    public class ProtectDocumentDialog : RadRichTextBoxWindow { }
    public class RadInsertHyperlinkDialog : RadRichTextBoxWindow { }
    public class RadInsertSymbolDialog : RadRichTextBoxWindow { }
    public class RadParagraphPropertiesDialog : RadRichTextBoxWindow { }
    public class SetNumberingValueDialog : RadRichTextBoxWindow { }
    public class SpellCheckingDialog : RadRichTextBoxWindow { }
    public class StyleFormattingPropertiesDialog : RadRichTextBoxWindow { }
    public class TableBordersDialog : RadRichTextBoxWindow { }
    public class TablePropertiesDialog : RadRichTextBoxWindow { }
    public class TabStopsPropertiesDialog : RadRichTextBoxWindow { }
    public class UnprotectDocumentDialog : RadRichTextBoxWindow { }
    public class WatermarkSettingsDialog : RadRichTextBoxWindow { }
}

namespace Telerik.Windows.Controls.RichTextBoxUI.Menus
{
    public enum ContextMenuGroupType
    {
        SpellCheckingCommands,
        ClipboardCommands,
        TextEditCommands,
        TableCommands,
        HyperlinkCommands,
        FieldCommands,
        ImageCommands,
        FloatingBlockCommands,
        HeaderFooterCommands,
        Custom
    }

    public class ContextMenuGroup : List<RadMenuItem>
    {
        public ContextMenuGroup() : this(ContextMenuGroupType.Custom, string.Empty) { }

        public ContextMenuGroup(ContextMenuGroupType type, string name)
        {
            Type = type;
            Name = name;
        }

        public ContextMenuGroupType Type { get; }
        public string Name { get; }
    }

    /// <summary>Builds the groups of the rich text box's context menu; each group is empty here.</summary>
    public class ContextMenuContentBuilder
    {
        public ContextMenuContentBuilder() { }

        public ContextMenuContentBuilder(RadRichTextBox radRichTextBox)
        {
            RadRichTextBox = radRichTextBox;
        }

        public RadRichTextBox RadRichTextBox { get; set; }

        /// <summary>
        /// In this stub every Create method returns an empty group and no menu items are ever
        /// built, so Construct always yields nothing; Telerik's builder fills these groups with
        /// commands that depend on the document.
        /// </summary>
        protected virtual ContextMenuGroup CreateSpellCheckingSuggestions() => new ContextMenuGroup(ContextMenuGroupType.SpellCheckingCommands, string.Empty);
        protected virtual ContextMenuGroup CreateClipboardCommands() => new ContextMenuGroup(ContextMenuGroupType.ClipboardCommands, string.Empty);
        protected virtual ContextMenuGroup CreateTextEditCommands() => new ContextMenuGroup(ContextMenuGroupType.TextEditCommands, string.Empty);
        protected virtual ContextMenuGroup CreateTableCommands() => new ContextMenuGroup(ContextMenuGroupType.TableCommands, string.Empty);
        protected virtual ContextMenuGroup CreateHyperlinkCommands(bool addSecondSeparator) => new ContextMenuGroup(ContextMenuGroupType.HyperlinkCommands, string.Empty);
        protected virtual ContextMenuGroup CreateFieldCommands() => new ContextMenuGroup(ContextMenuGroupType.FieldCommands, string.Empty);
        protected virtual ContextMenuGroup CreateImageCommands() => new ContextMenuGroup(ContextMenuGroupType.ImageCommands, string.Empty);
        protected virtual ContextMenuGroup CreateFloatingBlockCommands() => new ContextMenuGroup(ContextMenuGroupType.FloatingBlockCommands, string.Empty);
        protected virtual ContextMenuGroup CreateHeaderFooterCommands(bool forHeader) => new ContextMenuGroup(ContextMenuGroupType.HeaderFooterCommands, string.Empty);

        /// <summary>The groups in menu order, without the empty ones.</summary>
        public IEnumerable<ContextMenuGroup> Construct() =>
            new[]
            {
                CreateSpellCheckingSuggestions(), CreateClipboardCommands(), CreateTextEditCommands(), CreateTableCommands(),
                CreateHyperlinkCommands(false), CreateFieldCommands(), CreateImageCommands(), CreateFloatingBlockCommands()
            }.Where(g => g.Count > 0);
    }
}

namespace Telerik.Windows.Documents.UI.Extensibility
{
    /// <summary>Holds the catalog of parts that the rich text box composes.</summary>
    public static class RadCompositionInitializer
    {
        public static ComposablePartCatalog Catalog { get; set; }
    }
}

namespace Telerik.Windows.Documents.Base
{
    /// <summary>The clipboard for document fragments: a fragment put there goes as its text, and
    /// comes back whole while that text is still on the clipboard.</summary>
    public static class ClipboardEx
    {
        private static DocumentFragment _fragment;
        private static string _text;

        /// <summary>
        /// Only plain text goes on the system clipboard in this stub: each paragraph's span texts
        /// are joined, one paragraph a line, and formatting, tables and images are lost. Telerik's
        /// ClipboardEx also puts the fragment on the clipboard in rich formats.
        /// </summary>
        public static void SetDocument(DocumentFragment fragment)
        {
            _fragment = fragment;
            _text = string.Join(Environment.NewLine, fragment.Document.EnumerateChildrenOfType<Paragraph>()
                .Select(p => string.Concat(p.EnumerateChildrenOfType<Span>().Select(s => s.Text))));
            Clipboard.SetText(_text);
        }

        /// <summary>
        /// When the clipboard text differs from the last text SetDocument put there, this stub
        /// rebuilds the fragment from plain lines, one paragraph each, so no formatting comes back
        /// from other applications.
        /// </summary>
        public static DocumentFragment GetDocument()
        {
            if (!Clipboard.ContainsText()) return null;
            var text = Clipboard.GetText();
            if (_fragment != null && text == _text) return _fragment;
            var document = new RadDocument();
            var section = new Section();
            document.Sections.Add(section);
            foreach (var line in text.Replace("\r\n", "\n").Split('\n'))
            {
                var paragraph = new Paragraph();
                if (line.Length > 0) paragraph.Inlines.Add(new Span(line));
                section.Blocks.Add(paragraph);
            }
            return new DocumentFragment(document);
        }
    }
}

namespace Telerik.Windows.Documents.Proofing
{
    /// <summary>A word list, one word a line.</summary>
    public class RadDictionary
    {
        private readonly HashSet<string> _words = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public void Load(Stream stream)
        {
            var reader = new StreamReader(stream);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var word = line.Split('/')[0].Trim();
                if (word.Length > 0) _words.Add(word);
            }
        }

        public bool ContainsWord(string word) => _words.Contains(word);

        public IEnumerable<string> Words => _words;
    }

    /// <summary>
    /// In this stub the dictionary holds no words until Load is called, unlike Telerik's, which
    /// comes with the en-US word list built in.
    /// </summary>
    public class RadEn_USDictionary : RadDictionary
    {
    }
}
