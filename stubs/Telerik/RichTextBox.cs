// Stands in for Telerik UI for WPF (not served by any registry here): RadRichTextBox, the document
// editor, its commands and the format providers. The editor changes the plain element tree of
// DocumentModel.cs at the caret and selection; nothing is rendered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.RichTextBoxCommands;
using Telerik.Windows.Documents.UI;
using Telerik.Windows.Documents.UI.Layers;

namespace Telerik.Windows.Documents.Model
{
    public interface IDocumentEditor
    {
        RadDocument Document { get; }

        void Insert(string text);
        void InsertInline(Inline inline);
        void InsertFragment(DocumentFragment fragment);
        void InsertField(Field field);
        void InsertField(Field field, FieldDisplayMode displayMode);
        void ChangeAllFieldsDisplayMode(FieldDisplayMode displayMode);
        void InsertBookmark(string bookmarkName);
        void DeleteBookmark(string bookmarkName);
        void DeleteBookmark(BookmarkRangeStart bookmark);
        void InsertAnnotationRange(AnnotationRangeStart start, AnnotationRangeEnd end);
        void DeleteAnnotationRange(AnnotationRangeStart start);
        void DeleteHyperlink(HyperlinkRangeStart hyperlinkStart);
        void Delete(bool deletePrevious);
        void InsertTable(int rows, int columns);
        void InsertTable(Table table);
        void DeleteTable();
        void DeleteTable(Table table);
        void InsertTableRow();
        void InsertTableRowAbove();
        void InsertTableColumn();
        void DeleteTableRow();
        void DeleteTableRow(TableRow row);
        void DeleteTableColumn();
        void ChangeTableCellPadding(Padding padding);
        void ChangeTableCellHorizontalContentAlignment(RadTextAlignment alignment);
        void ChangeTableCellBorders(TableCellBorders borders);
        void ChangeTableBorders(TableBorders borders);
        void ChangeStyleName(string styleName);
        void ChangeFontWeight(FontWeight fontWeight);
        void ChangeFontStyle(FontStyle fontStyle);
        void ChangeFontSize(double fontSize);
        void ChangeTextForeColor(Color color);
        void ChangeParagraphBackground(Color color);
        void ChangeTextAlignment(RadTextAlignment alignment);
        void ClearAllFormatting();
        void AddTabStop(TabStop tabStop);
        void ClearTabStops();
        void Paste();
        void BeginUndoGroup();
        void EndUndoGroup(string displayText);
        void EndUndoGroup();
        void CancelUndoGroup();
    }

    /// <summary>Edits a document at its caret and selection.</summary>
    public class RadDocumentEditor : IDocumentEditor
    {
        public RadDocumentEditor(RadDocument document)
        {
            Document = document;
        }

        public RadDocument Document { get; }

        /// <summary>
        /// Both flags are stored but never read by any method here, so read-only ranges and
        /// document protection are not enforced, while Telerik's editor honours them when they are
        /// set.
        /// </summary>
        public bool RespectReadOnlyRanges { get; set; }
        public bool RespectDocumentProtection { get; set; }

        public void Insert(string text)
        {
            var position = Document.CaretPosition;
            if (position.GetCurrentInline() is Span span)
            {
                var offset = Math.Min(position.LocationInInline, (span.Text ?? string.Empty).Length);
                span.Text = (span.Text ?? string.Empty).Insert(offset, text);
                position.MoveToInline(span, offset + text.Length);
            }
            else
            {
                InsertInline(new Span(text));
            }
            Document.OnDocumentContentChanged();
        }

        public void InsertInline(Inline inline)
        {
            var position = Document.CaretPosition;
            var current = position.GetCurrentInline();
            if (current?.Parent != null)
            {
                current.Parent.Children.AddAfter(current, inline);
            }
            else
            {
                CurrentParagraph().Inlines.Add(inline);
            }
            position.MoveToEndOfDocumentElement(inline);
            Document.OnDocumentContentChanged();
        }

        public void InsertFragment(DocumentFragment fragment)
        {
            var paragraph = Document.CaretPosition.GetCurrentParagraph();
            var container = paragraph?.Parent ?? FirstSection();
            var anchor = (DocumentElement)paragraph;
            foreach (var block in fragment.Document.EnumerateChildrenOfType<Section>().SelectMany(s => s.Blocks).ToList())
            {
                var copy = block.CreateDeepCopy();
                if (anchor == null) container.Children.Add(copy); else container.Children.AddAfter(anchor, copy);
                anchor = copy;
            }
            Document.OnDocumentContentChanged();
        }

        public void InsertField(Field field) => InsertField(field, field.DisplayMode);

        public void InsertField(Field field, FieldDisplayMode displayMode)
        {
            field.DisplayMode = displayMode;
            var start = new FieldRangeStart { Field = field };
            var end = new FieldRangeEnd();
            start.PairWithEnd(end);
            InsertInline(start);
            InsertInline(end);
        }

        public void ChangeAllFieldsDisplayMode(FieldDisplayMode displayMode)
        {
            foreach (var start in Document.EnumerateChildrenOfType<FieldRangeStart>())
            {
                if (start.Field != null) start.Field.DisplayMode = displayMode;
            }
            Document.OnDocumentContentChanged();
        }

        public void InsertBookmark(string bookmarkName)
        {
            var start = new BookmarkRangeStart(bookmarkName);
            var end = new BookmarkRangeEnd();
            InsertAnnotationRange(start, end);
        }

        public void DeleteBookmark(string bookmarkName)
        {
            var bookmark = Document.GetBookmarkByName(bookmarkName);
            if (bookmark != null) DeleteBookmark(bookmark);
        }

        public void DeleteBookmark(BookmarkRangeStart bookmark) => DeleteAnnotationRange(bookmark);

        /// <summary>Puts the start before the selection (or the caret) and the end after it.</summary>
        public void InsertAnnotationRange(AnnotationRangeStart start, AnnotationRangeEnd end)
        {
            start.PairWithEnd(end);
            var range = Document.Selection.Ranges.FirstOrDefault();
            var from = range?.StartPosition.GetCurrentInline() ?? Document.CaretPosition.GetCurrentInline();
            var to = range?.EndPosition.GetCurrentInline() ?? from;
            if (from?.Parent != null && to?.Parent != null)
            {
                from.Parent.Children.AddBefore(from, start);
                to.Parent.Children.AddAfter(to, end);
            }
            else
            {
                var paragraph = CurrentParagraph();
                paragraph.Inlines.Add(start);
                paragraph.Inlines.Add(end);
            }
            Document.OnDocumentContentChanged();
        }

        public void DeleteAnnotationRange(AnnotationRangeStart start)
        {
            start.End?.RemoveFromParent();
            start.RemoveFromParent();
            Document.OnDocumentContentChanged();
        }

        public void DeleteHyperlink(HyperlinkRangeStart hyperlinkStart) => DeleteAnnotationRange(hyperlinkStart);

        /// <summary>Removes the selected inlines, or else the character before (or after) the caret.</summary>
        public void Delete(bool deletePrevious)
        {
            if (!Document.Selection.IsEmpty)
            {
                // A selected span is removed entirely even if only part of its text lies inside
                // the selection, unlike Telerik, which deletes just the selected characters.
                foreach (var inline in Document.Selection.GetSelectedInlines().ToList()) inline.RemoveFromParent();
                Document.Selection.Clear();
            }
            else if (Document.CaretPosition.GetCurrentInline() is Span span && !string.IsNullOrEmpty(span.Text))
            {
                var offset = Document.CaretPosition.LocationInInline;
                var index = deletePrevious ? offset - 1 : offset;
                if (index >= 0 && index < span.Text.Length)
                {
                    span.Text = span.Text.Remove(index, 1);
                    Document.CaretPosition.MoveToInline(span, deletePrevious ? offset - 1 : offset);
                }
            }
            Document.OnDocumentContentChanged();
        }

        public void InsertTable(int rows, int columns) => InsertTable(new Table(rows, columns));

        public void InsertTable(Table table)
        {
            var paragraph = Document.CaretPosition.GetCurrentParagraph();
            if (paragraph?.Parent != null) paragraph.Parent.Children.AddAfter(paragraph, table);
            else FirstSection().Blocks.Add(table);
            Document.OnDocumentContentChanged();
        }

        public void DeleteTable() => DeleteTable(Document.CaretPosition.GetCurrentTable());

        public void DeleteTable(Table table)
        {
            table?.RemoveFromParent();
            Document.OnDocumentContentChanged();
        }

        public void InsertTableRow() => InsertRow(false);

        public void InsertTableRowAbove() => InsertRow(true);

        public void InsertTableColumn()
        {
            var cell = Document.CaretPosition.GetCurrentTableCell();
            if (cell?.Table == null) return;
            var column = cell.ColumnIndex;
            foreach (var row in cell.Table.Rows)
            {
                var after = row.Cells.LastOrDefault(c => c.ColumnIndex <= column);
                var newCell = new TableCell();
                newCell.Blocks.Add(new Paragraph());
                if (after == null) row.Children.Insert(0, newCell); else row.Children.AddAfter(after, newCell);
            }
            Document.OnDocumentContentChanged();
        }

        public void DeleteTableRow()
        {
            Document.CaretPosition.GetCurrentTableRow()?.RemoveFromParent();
            Document.OnDocumentContentChanged();
        }

        public void DeleteTableRow(TableRow row)
        {
            row?.RemoveFromParent();
            Document.OnDocumentContentChanged();
        }

        public void DeleteTableColumn()
        {
            var cell = Document.CaretPosition.GetCurrentTableCell();
            if (cell?.Table == null) return;
            var column = cell.ColumnIndex;
            foreach (var row in cell.Table.Rows)
            {
                row.Cells.FirstOrDefault(c => c.ColumnIndex == column)?.RemoveFromParent();
            }
            Document.OnDocumentContentChanged();
        }

        public void ChangeTableCellPadding(Padding padding) => ForSelectedCells(c => c.Padding = padding);

        public void ChangeTableCellHorizontalContentAlignment(RadTextAlignment alignment) => ForSelectedCells(c => c.TextAlignment = alignment);

        public void ChangeTableCellBorders(TableCellBorders borders) => ForSelectedCells(c => c.Borders = borders);

        public void ChangeTableBorders(TableBorders borders)
        {
            var table = Document.CaretPosition.GetCurrentTable();
            if (table != null) table.Borders = borders;
        }

        public void ChangeStyleName(string styleName)
        {
            foreach (var paragraph in SelectedParagraphs())
            {
                paragraph.StyleName = styleName;
                paragraph.Style = Document.StyleRepository.GetValueOrNull(styleName);
            }
        }

        /// <summary>
        /// Telerik applies the weight to exactly the selected text. This stub changes every whole
        /// inline the selection touches, or the single inline at the caret when nothing is
        /// selected.
        /// </summary>
        public void ChangeFontWeight(FontWeight fontWeight) => ForSelectedInlines(i => i.FontWeight = fontWeight);

        public void ChangeFontStyle(FontStyle fontStyle) => ForSelectedInlines(i => i.FontStyle = fontStyle);

        public void ChangeFontSize(double fontSize) => ForSelectedInlines(i => i.FontSize = fontSize);

        public void ChangeTextForeColor(Color color) => ForSelectedInlines(i => i.ForeColor = color);

        public void ChangeParagraphBackground(Color color)
        {
            foreach (var paragraph in SelectedParagraphs()) paragraph.Background = color;
        }

        public void ChangeTextAlignment(RadTextAlignment alignment)
        {
            foreach (var paragraph in SelectedParagraphs()) paragraph.TextAlignment = alignment;
        }

        public void ClearAllFormatting()
        {
            ForSelectedInlines(i =>
            {
                i.FontWeight = FontWeights.Normal;
                i.FontStyle = FontStyles.Normal;
                i.ForeColor = Colors.Black;
                i.HighlightColor = Colors.Transparent;
            });
        }

        public void AddTabStop(TabStop tabStop)
        {
            foreach (var paragraph in SelectedParagraphs()) paragraph.TabStops.Add(tabStop);
        }

        public void ClearTabStops()
        {
            foreach (var paragraph in SelectedParagraphs()) paragraph.TabStops.Clear();
        }

        /// <summary>Inserts the clipboard's document fragment (or its text) at the caret.</summary>
        public void Paste()
        {
            var fragment = Telerik.Windows.Documents.Base.ClipboardEx.GetDocument();
            if (fragment != null) InsertFragment(fragment);
        }

        /// <summary>
        /// No undo history is kept in this stub: an undo group only brackets a document update.
        /// Telerik records the grouped edits as one undoable step.
        /// </summary>
        public void BeginUndoGroup() => Document.BeginUpdate();

        /// <summary>
        /// The display text is ignored here. In Telerik it names the undo step that the group
        /// creates.
        /// </summary>
        public void EndUndoGroup(string displayText) => Document.EndUpdate();

        public void EndUndoGroup() => Document.EndUpdate();

        /// <summary>
        /// Cancelling only ends the update and keeps every edit made inside the group, unlike
        /// Telerik, which rolls those edits back.
        /// </summary>
        public void CancelUndoGroup() => Document.EndUpdate();

        private void InsertRow(bool above)
        {
            var row = Document.CaretPosition.GetCurrentTableRow();
            if (row?.Table == null) return;
            var newRow = new TableRow();
            foreach (var cell in row.Cells)
            {
                var newCell = new TableCell { ColumnSpan = cell.ColumnSpan };
                newCell.Blocks.Add(new Paragraph());
                newRow.Cells.Add(newCell);
            }
            if (above) row.Table.Children.AddBefore(row, newRow); else row.Table.Children.AddAfter(row, newRow);
            Document.OnDocumentContentChanged();
        }

        private Section FirstSection()
        {
            if (!Document.Sections.Any()) Document.Sections.Add(new Section());
            return Document.Sections.First;
        }

        private Paragraph CurrentParagraph()
        {
            var paragraph = Document.CaretPosition.GetCurrentParagraph() ?? Document.EnumerateChildrenOfType<Paragraph>().LastOrDefault();
            if (paragraph == null)
            {
                paragraph = new Paragraph();
                FirstSection().Blocks.Add(paragraph);
            }
            return paragraph;
        }

        private IEnumerable<Paragraph> SelectedParagraphs()
        {
            var paragraphs = Document.Selection.GetSelectedParagraphs().ToList();
            var current = Document.CaretPosition.GetCurrentParagraph();
            return paragraphs.Count > 0 ? paragraphs : current == null ? Enumerable.Empty<Paragraph>() : new[] { current };
        }

        private void ForSelectedInlines(Action<Inline> change)
        {
            var inlines = Document.Selection.GetSelectedInlines().ToList();
            if (inlines.Count == 0 && Document.CaretPosition.GetCurrentInline() != null) inlines.Add(Document.CaretPosition.GetCurrentInline());
            inlines.ForEach(change);
        }

        private void ForSelectedCells(Action<TableCell> change)
        {
            var cells = Document.Selection.GetSelectedTableCells().ToList();
            var current = Document.CaretPosition.GetCurrentTableCell();
            if (cells.Count == 0 && current != null) cells.Add(current);
            cells.ForEach(change);
        }
    }
}

namespace Telerik.Windows.Documents.RichTextBoxCommands
{
    public class CommandExecutingEventArgs : EventArgs
    {
        public CommandExecutingEventArgs(ICommand command, object parameter)
        {
            Command = command;
            CommandParameter = parameter;
        }

        public ICommand Command { get; }
        public object CommandParameter { get; set; }
        public bool Cancel { get; set; }
    }

    public class CommandExecutedEventArgs : EventArgs
    {
        public CommandExecutedEventArgs(ICommand command, object parameter)
        {
            Command = command;
            CommandParameter = parameter;
        }

        public ICommand Command { get; }
        public object CommandParameter { get; }
    }

    public class CommandErrorEventArgs : EventArgs
    {
        public CommandErrorEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    /// <summary>A command of a RadRichTextBox: runs ExecuteOverride on the box's editor, raising the
    /// box's CommandExecuting, CommandExecuted and CommandError around it.</summary>
    public abstract class RichTextBoxCommandBase : ICommand
    {
        protected RichTextBoxCommandBase(RadRichTextBox editor)
        {
            AssociatedRichTextBox = editor;
        }

        public RadRichTextBox AssociatedRichTextBox { get; }

        private EventHandler _canExecuteChanged;

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; _canExecuteChanged += value; }
            remove { CommandManager.RequerySuggested -= value; _canExecuteChanged -= value; }
        }

        /// <summary>Tells the command's users to ask CanExecute again.</summary>
        protected virtual void OnCanExecuteChanged() => _canExecuteChanged?.Invoke(this, EventArgs.Empty);

        public bool CanExecute(object parameter) => CanExecuteOverride(parameter);

        public void Execute() => Execute(null);

        public void Execute(object parameter)
        {
            var box = AssociatedRichTextBox;
            var executing = new CommandExecutingEventArgs(this, parameter);
            box?.OnCommandExecuting(executing);
            if (executing.Cancel) return;
            try
            {
                ExecuteOverride(executing.CommandParameter);
            }
            catch (Exception exception) when (box != null)
            {
                var error = new CommandErrorEventArgs(exception);
                box.OnCommandError(error);
                if (!error.Handled) throw;
                return;
            }
            box?.OnCommandExecuted(new CommandExecutedEventArgs(this, executing.CommandParameter));
        }

        protected virtual bool CanExecuteOverride(object parameter) => AssociatedRichTextBox != null && !AssociatedRichTextBox.IsReadOnly;

        protected abstract void ExecuteOverride(object parameter);

        protected IDocumentEditor Editor => AssociatedRichTextBox?.ActiveDocumentEditor;
    }

    /// <summary>A command that acts through a delegate on the box's editor.</summary>
    public class EditorCommand : RichTextBoxCommandBase
    {
        private readonly Action<RadRichTextBox, object> _action;

        public EditorCommand(RadRichTextBox editor, Action<RadRichTextBox, object> action) : base(editor)
        {
            _action = action;
        }

        protected override void ExecuteOverride(object parameter) => _action(AssociatedRichTextBox, parameter);
    }

    /// <summary>A command whose work is the program's or the missing UI's: it changes nothing.</summary>
    public class UnsupportedCommand : RichTextBoxCommandBase
    {
        public UnsupportedCommand(RadRichTextBox editor) : base(editor) { }

        protected override bool CanExecuteOverride(object parameter) => false;

        protected override void ExecuteOverride(object parameter) { }
    }

    public class ChangePageMarginsTypeCommand : UnsupportedCommand
    {
        public ChangePageMarginsTypeCommand(RadRichTextBox editor) : base(editor) { }
    }

    public class ShowFindReplaceDialogCommand : UnsupportedCommand
    {
        public ShowFindReplaceDialogCommand(RadRichTextBox editor) : base(editor) { }
    }

    public class ToggleTrackChangesCommand : UnsupportedCommand
    {
        public ToggleTrackChangesCommand(RadRichTextBox editor) : base(editor) { }
    }

    public class ChangeParagraphBackgroundColorCommand : RichTextBoxCommandBase
    {
        public ChangeParagraphBackgroundColorCommand(RadRichTextBox editor) : base(editor) { }

        protected override void ExecuteOverride(object parameter)
        {
            if (parameter is Color color) Editor?.ChangeParagraphBackground(color);
        }
    }

    public class ShowTableBordersDialogCommand : UnsupportedCommand
    {
        public ShowTableBordersDialogCommand(RadRichTextBox editor) : base(editor) { }
    }

    /// <summary>The commands of a RadRichTextBox.</summary>
    public class RichTextBoxCommands
    {
        public RichTextBoxCommands(RadRichTextBox box)
        {
            CopyCommand = new EditorCommand(box, (b, p) => b.Copy());
            CutCommand = new EditorCommand(box, (b, p) => b.Cut());
            PasteCommand = new PasteCommand(box);
            DeleteCommand = new EditorCommand(box, (b, p) => b.ActiveDocumentEditor.Delete(p is bool back && back));
            SelectAllCommand = new EditorCommand(box, (b, p) => b.Document.Selection.SelectAll());
            // Undo and Redo are UnsupportedCommand instances here, so CanExecute is false and
            // Execute changes nothing. In Telerik these commands undo and redo edits.
            UndoCommand = new UnsupportedCommand(box);
            RedoCommand = new UnsupportedCommand(box);
            PrintCommand = new EditorCommand(box, (b, p) => b.Print());
            // This command always sets bold and never clears it, so running it twice leaves the
            // text bold. Telerik's ToggleBoldCommand switches bold off again. ToggleItalicCommand
            // on the next line behaves the same way for italic.
            ToggleBoldCommand = new EditorCommand(box, (b, p) => b.ActiveDocumentEditor.ChangeFontWeight(FontWeights.Bold));
            ToggleItalicCommand = new EditorCommand(box, (b, p) => b.ActiveDocumentEditor.ChangeFontStyle(FontStyles.Italic));
            // Bullets and numbering cannot be executed in this stub, whereas Telerik applies list
            // formatting with these commands.
            ToggleBulletsCommand = new UnsupportedCommand(box);
            ToggleNumberingCommand = new UnsupportedCommand(box);
            ToggleSpellCheckingCommand = new EditorCommand(box, (b, p) => b.IsSpellCheckingEnabled = !b.IsSpellCheckingEnabled);
            IncrementParagraphLeftIndentCommand = new EditorCommand(box, (b, p) => ForParagraphs(b, x => x.LeftIndent += 24));
            DecrementParagraphLeftIndentCommand = new EditorCommand(box, (b, p) => ForParagraphs(b, x => x.LeftIndent = Math.Max(0, x.LeftIndent - 24)));
            InsertTableCommand = new EditorCommand(box, (b, p) => b.ActiveDocumentEditor.InsertTable(2, 2));
            DeleteTableCommand = new EditorCommand(box, (b, p) => b.ActiveDocumentEditor.DeleteTable());
            InsertTableRowCommand = new EditorCommand(box, (b, p) => b.ActiveDocumentEditor.InsertTableRow());
            InsertTableRowAboveCommand = new EditorCommand(box, (b, p) => b.ActiveDocumentEditor.InsertTableRowAbove());
            InsertTableRowBelowCommand = new EditorCommand(box, (b, p) => b.ActiveDocumentEditor.InsertTableRow());
            InsertTableColumnCommand = new EditorCommand(box, (b, p) => b.ActiveDocumentEditor.InsertTableColumn());
            DeleteTableRowCommand = new EditorCommand(box, (b, p) => b.ActiveDocumentEditor.DeleteTableRow());
            DeleteTableColumnCommand = new EditorCommand(box, (b, p) => b.ActiveDocumentEditor.DeleteTableColumn());
            SelectTableCommand = new EditorCommand(box, (b, p) => SelectCurrent(b, pos => pos.GetCurrentTable()));
            SelectTableRowCommand = new EditorCommand(box, (b, p) => SelectCurrent(b, pos => pos.GetCurrentTableRow()));
            SelectTableCellCommand = new EditorCommand(box, (b, p) => SelectCurrent(b, pos => pos.GetCurrentTableCell()));
            SelectTableColumnCommand = new EditorCommand(box, (b, p) =>
            {
                var cell = b.Document.CaretPosition.GetCurrentTableCell();
                if (cell != null) b.Document.Selection.SelectTableColumn(cell);
            });
            InsertCommentCommand = new UnsupportedCommand(box);
            ShowInsertHyperlinkDialogCommand = new UnsupportedCommand(box);
            // This command has an empty action, so it never leaves header or footer editing. The
            // stub keeps ActiveDocumentEditorType at Main in any case.
            ExitHeaderFooterEditModeCommand = new EditorCommand(box, (b, p) => { });
            ChangePageMarginsTypeCommand = new ChangePageMarginsTypeCommand(box);
            ShowFindReplaceDialogCommand = new ShowFindReplaceDialogCommand(box);
            ToggleTrackChangesCommand = new ToggleTrackChangesCommand(box);
            ChangeParagraphBackgroundColorCommand = new ChangeParagraphBackgroundColorCommand(box);
            ShowTableBordersDialogCommand = new ShowTableBordersDialogCommand(box);
        }

        public RichTextBoxCommandBase CopyCommand { get; }
        public RichTextBoxCommandBase CutCommand { get; }
        public RichTextBoxCommandBase PasteCommand { get; }
        public RichTextBoxCommandBase DeleteCommand { get; }
        public RichTextBoxCommandBase SelectAllCommand { get; }
        public RichTextBoxCommandBase UndoCommand { get; }
        public RichTextBoxCommandBase RedoCommand { get; }
        public RichTextBoxCommandBase PrintCommand { get; }
        public RichTextBoxCommandBase ToggleBoldCommand { get; }
        public RichTextBoxCommandBase ToggleItalicCommand { get; }
        public RichTextBoxCommandBase ToggleBulletsCommand { get; }
        public RichTextBoxCommandBase ToggleNumberingCommand { get; }
        public RichTextBoxCommandBase ToggleSpellCheckingCommand { get; }
        public RichTextBoxCommandBase IncrementParagraphLeftIndentCommand { get; }
        public RichTextBoxCommandBase DecrementParagraphLeftIndentCommand { get; }
        public RichTextBoxCommandBase InsertTableCommand { get; }
        public RichTextBoxCommandBase DeleteTableCommand { get; }
        public RichTextBoxCommandBase InsertTableRowCommand { get; }
        public RichTextBoxCommandBase InsertTableRowAboveCommand { get; }
        public RichTextBoxCommandBase InsertTableRowBelowCommand { get; }
        public RichTextBoxCommandBase InsertTableColumnCommand { get; }
        public RichTextBoxCommandBase DeleteTableRowCommand { get; }
        public RichTextBoxCommandBase DeleteTableColumnCommand { get; }
        public RichTextBoxCommandBase SelectTableCommand { get; }
        public RichTextBoxCommandBase SelectTableRowCommand { get; }
        public RichTextBoxCommandBase SelectTableCellCommand { get; }
        public RichTextBoxCommandBase SelectTableColumnCommand { get; }
        public RichTextBoxCommandBase InsertCommentCommand { get; }
        public RichTextBoxCommandBase ShowInsertHyperlinkDialogCommand { get; }
        public RichTextBoxCommandBase ExitHeaderFooterEditModeCommand { get; }
        public ChangePageMarginsTypeCommand ChangePageMarginsTypeCommand { get; }
        public ShowFindReplaceDialogCommand ShowFindReplaceDialogCommand { get; }
        public ToggleTrackChangesCommand ToggleTrackChangesCommand { get; }
        public ChangeParagraphBackgroundColorCommand ChangeParagraphBackgroundColorCommand { get; }
        public ShowTableBordersDialogCommand ShowTableBordersDialogCommand { get; }

        private static void ForParagraphs(RadRichTextBox box, Action<Paragraph> change)
        {
            var paragraphs = box.Document.Selection.GetSelectedParagraphs().ToList();
            var current = box.Document.CaretPosition.GetCurrentParagraph();
            if (paragraphs.Count == 0 && current != null) paragraphs.Add(current);
            paragraphs.ForEach(change);
        }

        private static void SelectCurrent(RadRichTextBox box, Func<DocumentPosition, DocumentElement> element)
        {
            var found = element(box.Document.CaretPosition);
            if (found == null) return;
            box.Document.Selection.Clear();
            box.Document.Selection.AddDocumentElementToSelection(found);
        }
    }
}

namespace Telerik.Windows.Documents.Proofing
{
    public interface ISpellChecker
    {
        bool CheckWordIsCorrect(string word);
        ICollection<string> GetSuggestions(string word);
        void AddWord(string word);
    }

    /// <summary>Checks words against the dictionaries added per culture; with none, every word is correct.</summary>
    public class DocumentSpellChecker : ISpellChecker
    {
        private readonly Dictionary<System.Globalization.CultureInfo, RadDictionary> _dictionaries = new Dictionary<System.Globalization.CultureInfo, RadDictionary>();
        private readonly HashSet<string> _added = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public void AddDictionary(RadDictionary dictionary, System.Globalization.CultureInfo culture) => _dictionaries[culture] = dictionary;

        public void RemoveDictionary(System.Globalization.CultureInfo culture) => _dictionaries.Remove(culture);

        public bool CheckWordIsCorrect(string word) =>
            _dictionaries.Count == 0 || _added.Contains(word) || _dictionaries.Values.Any(d => d.ContainsWord(word));

        /// <summary>
        /// Suggestions are always an empty list, even when dictionaries are loaded. Telerik's
        /// DocumentSpellChecker proposes corrections from its dictionaries.
        /// </summary>
        public ICollection<string> GetSuggestions(string word) => new List<string>();

        public void AddWord(string word) => _added.Add(word);
    }
}

namespace Telerik.Windows.Controls
{
    using Telerik.Windows.Documents.Proofing;

    public class ActiveDocumentEditorChangedEventArgs : EventArgs
    {
        public ActiveDocumentEditorChangedEventArgs(DocumentEditorType documentEditorType)
        {
            DocumentEditorType = documentEditorType;
        }

        public DocumentEditorType DocumentEditorType { get; }
    }

    /// <summary>Holds a document and edits it through a RadDocumentEditor; it draws nothing of the
    /// document itself.</summary>
    public class RadRichTextBox : Control, IUILayerContainer, IDocumentEditor
    {
        public static readonly DependencyProperty DocumentProperty =
            DependencyProperty.Register("Document", typeof(RadDocument), typeof(RadRichTextBox), new PropertyMetadata(null, OnDocumentChanged));

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(RadRichTextBox));

        public static readonly DependencyProperty IsSpellCheckingEnabledProperty =
            DependencyProperty.Register("IsSpellCheckingEnabled", typeof(bool), typeof(RadRichTextBox));

        public static readonly DependencyProperty LayoutModeProperty =
            DependencyProperty.Register("LayoutMode", typeof(DocumentLayoutMode), typeof(RadRichTextBox), new PropertyMetadata(DocumentLayoutMode.Paged));

        public static readonly DependencyProperty ScaleFactorProperty =
            DependencyProperty.Register("ScaleFactor", typeof(Size), typeof(RadRichTextBox), new PropertyMetadata(new Size(1, 1)));

        private IDocumentEditor _activeEditor;
        private int _layoutSuspended;

        public RadRichTextBox()
        {
            Commands = new RichTextBoxCommands(this);
            UILayers = new UILayerCollection();
            SpellChecker = new DocumentSpellChecker();
            Document = new RadDocument();
        }

        public event EventHandler DocumentChanged;
        public event EventHandler DocumentContentChanged;
        public event EventHandler<CommandExecutingEventArgs> CommandExecuting;
        public event EventHandler<CommandExecutedEventArgs> CommandExecuted;
        public event EventHandler<CommandErrorEventArgs> CommandError;
        public event EventHandler<ActiveDocumentEditorChangedEventArgs> ActiveDocumentEditorChanged;
        public event EventHandler SelectionChanged;

        public RadDocument Document
        {
            get { return (RadDocument)GetValue(DocumentProperty); }
            set { SetValue(DocumentProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public bool IsSpellCheckingEnabled
        {
            get { return (bool)GetValue(IsSpellCheckingEnabledProperty); }
            set { SetValue(IsSpellCheckingEnabledProperty, value); }
        }

        public DocumentLayoutMode LayoutMode
        {
            get { return (DocumentLayoutMode)GetValue(LayoutModeProperty); }
            set { SetValue(LayoutModeProperty, value); }
        }

        public Size ScaleFactor
        {
            get { return (Size)GetValue(ScaleFactorProperty); }
            set { SetValue(ScaleFactorProperty, value); }
        }

        public RichTextBoxCommands Commands { get; }
        public UILayerCollection UILayers { get; }
        public UILayersBuilder UILayersBuilder { get; set; } = new UILayersBuilder();
        public ISpellChecker SpellChecker { get; set; }
        public IDocumentEditor ActiveDocumentEditor => _activeEditor;
        public DocumentEditorType ActiveDocumentEditorType { get; private set; } = DocumentEditorType.Main;
        public IDocumentEditorPresenter ActiveEditorPresenter { get; } = new DocumentPrintLayoutPresenter();
        public bool IsTrackChangesEnabled { get; set; }
        public bool IsInHeaderFooterEditMode => ActiveDocumentEditorType == DocumentEditorType.Header || ActiveDocumentEditorType == DocumentEditorType.Footer;
        public Telerik.Windows.Controls.RichTextBoxUI.Dialogs.IFindReplaceDialog FindReplaceDialog { get; set; } = new Telerik.Windows.Controls.RichTextBoxUI.Dialogs.FindReplaceDialog();
        public bool ShowComments { get; set; }
        public bool IsSelectionEnabled { get; set; } = true;
        public double DpiX => 96;
        public double DpiY => 96;
        public double VerticalOffset { get; private set; }
        public double HorizontalOffset { get; private set; }

        public void Insert(string text) => _activeEditor.Insert(text);
        public void InsertInline(Inline inline) => _activeEditor.InsertInline(inline);
        public void InsertFragment(DocumentFragment fragment) => _activeEditor.InsertFragment(fragment);
        public void InsertField(Field field) => _activeEditor.InsertField(field);
        public void InsertField(Field field, FieldDisplayMode displayMode) => _activeEditor.InsertField(field, displayMode);
        public void ChangeAllFieldsDisplayMode(FieldDisplayMode displayMode) => _activeEditor.ChangeAllFieldsDisplayMode(displayMode);
        public void InsertBookmark(string bookmarkName) => _activeEditor.InsertBookmark(bookmarkName);
        public void DeleteBookmark(string bookmarkName) => _activeEditor.DeleteBookmark(bookmarkName);
        public void DeleteBookmark(BookmarkRangeStart bookmark) => _activeEditor.DeleteBookmark(bookmark);
        public void InsertAnnotationRange(AnnotationRangeStart start, AnnotationRangeEnd end) => _activeEditor.InsertAnnotationRange(start, end);
        public void DeleteAnnotationRange(AnnotationRangeStart start) => _activeEditor.DeleteAnnotationRange(start);
        public void DeleteHyperlink(HyperlinkRangeStart hyperlinkStart) => _activeEditor.DeleteHyperlink(hyperlinkStart);
        public void Delete(bool deletePrevious) => _activeEditor.Delete(deletePrevious);
        public void InsertTable(int rows, int columns) => _activeEditor.InsertTable(rows, columns);
        public void InsertTable(Table table) => _activeEditor.InsertTable(table);
        public void DeleteTable() => _activeEditor.DeleteTable();
        public void DeleteTable(Table table) => _activeEditor.DeleteTable(table);
        public void InsertTableRow() => _activeEditor.InsertTableRow();
        public void InsertTableRowAbove() => _activeEditor.InsertTableRowAbove();
        public void InsertTableColumn() => _activeEditor.InsertTableColumn();
        public void DeleteTableRow() => _activeEditor.DeleteTableRow();
        public void DeleteTableRow(TableRow row) => _activeEditor.DeleteTableRow(row);
        public void DeleteTableColumn() => _activeEditor.DeleteTableColumn();
        public void ChangeTableCellPadding(Padding padding) => _activeEditor.ChangeTableCellPadding(padding);
        public void ChangeTableCellHorizontalContentAlignment(RadTextAlignment alignment) => _activeEditor.ChangeTableCellHorizontalContentAlignment(alignment);
        public void ChangeTableCellBorders(TableCellBorders borders) => _activeEditor.ChangeTableCellBorders(borders);
        public void ChangeTableBorders(TableBorders borders) => _activeEditor.ChangeTableBorders(borders);
        public void ChangeStyleName(string styleName) => _activeEditor.ChangeStyleName(styleName);
        public void ChangeFontWeight(FontWeight fontWeight) => _activeEditor.ChangeFontWeight(fontWeight);
        public void ChangeFontStyle(FontStyle fontStyle) => _activeEditor.ChangeFontStyle(fontStyle);
        public void ChangeFontSize(double fontSize) => _activeEditor.ChangeFontSize(fontSize);
        public void ChangeTextForeColor(Color color) => _activeEditor.ChangeTextForeColor(color);
        public void ChangeParagraphBackground(Color color) => _activeEditor.ChangeParagraphBackground(color);
        public void ChangeTextAlignment(RadTextAlignment alignment) => _activeEditor.ChangeTextAlignment(alignment);
        public void ClearAllFormatting() => _activeEditor.ClearAllFormatting();
        public void AddTabStop(TabStop tabStop) => _activeEditor.AddTabStop(tabStop);
        public void ClearTabStops() => _activeEditor.ClearTabStops();
        public void BeginUndoGroup() => _activeEditor.BeginUndoGroup();
        public void EndUndoGroup(string displayText) => _activeEditor.EndUndoGroup(displayText);
        public void EndUndoGroup() => _activeEditor.EndUndoGroup();
        public void CancelUndoGroup() => _activeEditor.CancelUndoGroup();

        /// <summary>Puts the selected text on the clipboard.</summary>
        public void Copy()
        {
            // Only plain text reaches the clipboard, so formatting and structure are lost on copy.
            // Telerik also puts rich document content on the clipboard.
            var text = Document.Selection.GetSelectedText();
            if (!string.IsNullOrEmpty(text)) Clipboard.SetText(text);
        }

        public void Cut()
        {
            Copy();
            Delete(false);
        }

        /// <summary>Inserts the clipboard's content at the caret.</summary>
        public void Paste() => _activeEditor.Paste();

        /// <summary>
        /// The body is empty, so nothing is printed, unlike Telerik's Print.
        /// </summary>
        public void Print() { }

        public DocumentPosition GetPositionFromPoint(Point point) => ActiveEditorPresenter.GetDocumentPositionFromViewPoint(point);

        public void UpdateEditorLayout()
        {
            if (_layoutSuspended == 0) Document?.EnsureDocumentMeasuredAndArranged();
        }

        /// <summary>
        /// The focusCaret argument is ignored. Telerik also scrolls the caret into view when it is
        /// true.
        /// </summary>
        public void UpdateEditorLayout(bool focusCaret) => UpdateEditorLayout();

        public void InvalidateEditorLayout() => Document?.InvalidateLayout();

        public void SuspendUpdateLayout() => _layoutSuspended++;

        public void ResumeUpdateLayout()
        {
            if (_layoutSuspended > 0) _layoutSuspended--;
        }

        /// <summary>
        /// The waitRunningAsyncOperations argument is ignored here.
        /// </summary>
        public void ResumeUpdateLayout(bool waitRunningAsyncOperations) => ResumeUpdateLayout();

        /// <summary>
        /// The offset is only stored and nothing scrolls. Telerik moves the view to the offset.
        /// ScrollToHorizontalOffset below does the same for the horizontal offset.
        /// </summary>
        public void ScrollToVerticalOffset(double offset) => VerticalOffset = offset;

        public void ScrollToHorizontalOffset(double offset) => HorizontalOffset = offset;

        public bool IsSuitableSelection() => Document != null && !Document.Selection.IsEmpty;

        public void UpdateCommandUI() => CommandManager.InvalidateRequerySuggested();

        internal void OnCommandExecuting(CommandExecutingEventArgs e) => CommandExecuting?.Invoke(this, e);
        internal void OnCommandExecuted(CommandExecutedEventArgs e) => CommandExecuted?.Invoke(this, e);
        internal void OnCommandError(CommandErrorEventArgs e) => CommandError?.Invoke(this, e);

        private static void OnDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (RadRichTextBox)d;
            if (e.OldValue is RadDocument oldDocument)
            {
                oldDocument.DocumentContentChanged -= box.OnContentChanged;
                oldDocument.Selection.SelectionChanged -= box.OnSelectionChanged;
            }
            var document = (RadDocument)e.NewValue;
            box._activeEditor = document == null ? null : new RadDocumentEditor(document);
            if (document != null)
            {
                document.DocumentContentChanged += box.OnContentChanged;
                document.Selection.SelectionChanged += box.OnSelectionChanged;
            }
            ((DocumentPresenterBase)box.ActiveEditorPresenter).Document = document;
            box.DocumentChanged?.Invoke(box, EventArgs.Empty);
            box.ActiveDocumentEditorChanged?.Invoke(box, new ActiveDocumentEditorChangedEventArgs(DocumentEditorType.Main));
        }

        private void OnContentChanged(object sender, EventArgs e) => DocumentContentChanged?.Invoke(this, e);

        private void OnSelectionChanged(object sender, EventArgs e) => SelectionChanged?.Invoke(this, e);
    }
}
