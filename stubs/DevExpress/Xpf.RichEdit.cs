// Stands in for DevExpress's WPF rich edit control and its menus (DevExpress.Xpf.RichEdit, .Menu, .UI,
// DevExpress.Xpf.Bars, DevExpress.Xpf.Ribbon). The control holds a document server, its options and
// services. It shows its document's text in a plain text box: typing edits the document and completes
// a history operation, a selection sets the document's selection and raises SelectionChanged, and a
// right click raises PopupMenuShowing and shows the menu the handlers leave as a WPF context menu.
// Nothing is formatted or laid out.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Layout;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Internal;
using DevExpress.XtraRichEdit.Model;
using IBarItem = DevExpress.Xpf.Bars.IBarItem;
using TextBox = System.Windows.Controls.TextBox;

namespace DevExpress.Xpf.RichEdit
{
    /// <summary>The editor control: a WPF control over a document server.</summary>
    public class RichEditControl : Control, IRichEditControl, IRichEditDocumentServer, IInnerRichEditControlOwner, DevExpress.XtraPrinting.IBasePrintable
    {
        public static readonly DependencyProperty HorizontalRulerVisibilityProperty =
            DependencyProperty.Register(nameof(HorizontalRulerVisibility), typeof(RichEditRulerVisibility), typeof(RichEditControl));

        public static readonly DependencyProperty VerticalRulerVisibilityProperty =
            DependencyProperty.Register(nameof(VerticalRulerVisibility), typeof(RichEditRulerVisibility), typeof(RichEditControl));

        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();
        private InnerRichEditControl _innerControl;
        private TextBox _text;
        private bool _isShowingDocument;

        public RichEditControl()
        {
            // The editor's selection is in the document's body, the one part the text box shows.
            DocumentModel.Selection = new Selection(DocumentModel.MainPieceTable);
            AddService<DevExpress.XtraRichEdit.Services.IRichEditCommandFactoryService>(new CommandFactoryService());
            AllowDrop = true;
            Template = new ControlTemplate(typeof(RichEditControl)) { VisualTree = new FrameworkElementFactory(typeof(DocumentTextBox), "PART_Text") };
        }

        /// <summary>There are no rulers here; the values are kept.</summary>
        public RichEditRulerVisibility HorizontalRulerVisibility
        {
            get => (RichEditRulerVisibility)GetValue(HorizontalRulerVisibilityProperty);
            set => SetValue(HorizontalRulerVisibilityProperty, value);
        }

        public RichEditRulerVisibility VerticalRulerVisibility
        {
            get => (RichEditRulerVisibility)GetValue(VerticalRulerVisibilityProperty);
            set => SetValue(VerticalRulerVisibilityProperty, value);
        }

        public InnerRichEditControl InnerControl => _innerControl ?? (_innerControl = CreateInnerControl());

        protected virtual InnerRichEditControl CreateInnerControl() => new InnerRichEditControl(this);

        public Document Document => InnerControl.Document;
        public DocumentModel DocumentModel => InnerControl.DocumentModel;
        public DevExpress.XtraRichEdit.API.Layout.DocumentLayout DocumentLayout { get; } = new DevExpress.XtraRichEdit.API.Layout.DocumentLayout();
        /// <summary>The screen's resolution, which the inner control takes from its owner.</summary>
        public float DpiX { get; } = 96f;
        public float DpiY { get; } = 96f;
        /// <summary>
        /// Kept but not applied in this stub: the text box stays editable, while in DevExpress a
        /// read-only control blocks edits.
        /// </summary>
        public bool ReadOnly { get; set; }
        public bool Modified { get; set; }
        public CommentOptions CommentOptions { get; } = new CommentOptions();
        public DocumentCapabilitiesOptions DocumentCapabilitiesOptions { get; } = new DocumentCapabilitiesOptions();

        /// <summary>
        /// Never raised in this stub; DevExpress raises it when a DOCVARIABLE field is updated.
        /// </summary>
        public event CalculateDocumentVariableEventHandler CalculateDocumentVariable;
        /// <summary>
        /// Never raised in this stub, which paints no pages; DevExpress raises it before each page
        /// is drawn.
        /// </summary>
        public event BeforePagePaintEventHandler BeforePagePaint;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event EventHandler SelectionChanged;

        public T GetService<T>() where T : class => _services.TryGetValue(typeof(T), out var service) ? (T)service : null;

        public void ReplaceService<T>(T service) where T : class => _services[typeof(T)] = service;

        public void AddService<T>(T service) where T : class => _services[typeof(T)] = service;

        public void RemoveService<T>() where T : class => _services.Remove(typeof(T));

        public void CreateNewDocument()
        {
            InnerControl.CreateNewDocument();
            ShowDocument();
        }

        /// <summary>
        /// Loading does not refresh the text box in this stub, which shows the new text only after
        /// Refresh, EndUpdate, CreateNewDocument or keyboard focus; DevExpress shows the loaded
        /// document at once.
        /// </summary>
        public bool LoadDocument(string fileName) => InnerControl.LoadDocument(fileName);
        public bool LoadDocument(string fileName, DocumentFormat documentFormat) => InnerControl.LoadDocument(fileName, documentFormat);
        public bool LoadDocument(System.IO.Stream stream, DocumentFormat documentFormat) => InnerControl.LoadDocument(stream, documentFormat);
        public void SaveDocument(string fileName, DocumentFormat documentFormat) => InnerControl.SaveDocument(fileName, documentFormat);
        public void SaveDocument(System.IO.Stream stream, DocumentFormat documentFormat) => InnerControl.SaveDocument(stream, documentFormat);

        void IDisposable.Dispose()
        {
        }
        public bool CreateNewDocument(bool raiseDocumentClosing)
        {
            CreateNewDocument();
            return true;
        }


        public DocumentModel Model => DocumentModel;
        public RichEditView ActiveView => InnerControl.ActiveView;
        public DevExpress.Xpf.Bars.BarManager BarManager { get; set; }
        public DevExpress.Xpf.Ribbon.RibbonControl Ribbon { get; set; }
        public DevExpress.Office.DocumentUnit Unit { get => InnerControl.Unit; set => InnerControl.Unit = value; }
        public BookmarkOptions BookmarkOptions { get; } = new BookmarkOptions();
        public RichEditUICommandProvider CommandProvider { get; } = new RichEditUICommandProvider();
        public bool IsSelectionInComment { get; set; }
        public bool IsSelectionInHeaderOrFooter { get; set; }
        public bool IsSelectionInTextBox { get; set; }
        public System.Windows.Controls.Primitives.ScrollBar VerticalScrollBar { get; } = new System.Windows.Controls.Primitives.ScrollBar();
        public System.Windows.Controls.Primitives.ScrollBar HorizontalScrollBar { get; } = new System.Windows.Controls.Primitives.ScrollBar();
        public Visibility VerticalScrollBarVisibility { get; set; }
        public Visibility HorizontalScrollBarVisibility { get; set; }
        private Window Window => Window.GetWindow(this);

        /// <summary>
        /// Always false in this stub; DevExpress tells whether the selection is in a table.
        /// </summary>
        public bool IsSelectionInTable() => false;
        public void BeginUpdate() => InnerControl.BeginUpdate();

        public void EndUpdate()
        {
            InnerControl.EndUpdate();
            if (InnerControl.Document.UpdateLevel == 0)
            {
                ShowDocument();
            }
        }

        public void ClearUndo() => DocumentModel.History.Clear();
        /// <summary>
        /// DeselectAll and ScrollToCaret do nothing in this stub; DevExpress collapses the
        /// selection and scrolls the caret into view.
        /// </summary>
        public void DeselectAll() { }
        public void ScrollToCaret() { }
        public void Refresh() => ShowDocument();
        public void UpdateCommandUI() { }
        /// <summary>
        /// The arguments are ignored in this stub, so the shortcut is not removed; DevExpress
        /// removes it, so the key no longer runs its command.
        /// </summary>
        public void RemoveShortcutKey(System.Windows.Forms.Keys key, System.Windows.Forms.Keys modifier) { }

        /// <summary>There is no layout here, so no point maps to a position.</summary>
        public DocumentPosition GetPositionFromPoint(System.Drawing.PointF clientPoint) => null;

        /// <summary>There is no layout here, so a position has no bounds.</summary>
        public System.Drawing.Rectangle GetLayoutPhysicalBoundsFromPosition(DocumentPosition pos) => System.Drawing.Rectangle.Empty;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _text = (TextBox)GetTemplateChild("PART_Text");
            _text.ContextMenu = new ContextMenu();
            _text.TextChanged += OnTextChanged;
            _text.SelectionChanged += OnTextSelectionChanged;
            // The text box opens its menu itself, marking the event handled.
            _text.AddHandler(ContextMenuOpeningEvent, new ContextMenuEventHandler(OnTextContextMenuOpening), true);
            _text.GotKeyboardFocus += (s, e) => ShowDocument();
            ShowDocument();
        }

        /// <summary>Puts the document's text in the text box, unless it is there already.</summary>
        private void ShowDocument()
        {
            if (_text == null || _text.Text == InnerControl.Document.Text)
            {
                return;
            }

            _isShowingDocument = true;
            _text.Text = InnerControl.Document.Text;
            _isShowingDocument = false;
        }

        /// <summary>A change typed in the text box is made in the document, as one history operation.</summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (_isShowingDocument)
            {
                return;
            }

            foreach (var change in e.Changes)
            {
                InnerControl.Document.Delete(InnerControl.Document.CreateRange(change.Offset, change.RemovedLength));
                InnerControl.Document.InsertText(InnerControl.Document.CreatePosition(change.Offset), _text.Text.Substring(change.Offset, change.AddedLength));
            }

            Modified = true;
            DocumentModel.History.RaiseOperationCompleted();
        }

        private void OnTextSelectionChanged(object sender, RoutedEventArgs e)
        {
            var selection = InnerControl.Document.CreateRange(_text.SelectionStart, _text.SelectionLength);
            InnerControl.Document.Selection = selection;
            InnerControl.Document.CaretPosition = InnerControl.Document.CreatePosition(_text.CaretIndex);
            var selections = (DevExpress.XtraRichEdit.API.Native.Implementation.NativeSelectionCollection)InnerControl.Document.Selections;
            selections.Clear();
            selections.Add(selection);
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The menu starts with the editor's own clipboard items; PopupMenuShowing's handlers change
        /// them and add their customizations, which follow them.
        /// </summary>
        private void OnTextContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var menu = new DevExpress.Xpf.RichEdit.Menu.RichEditPopupMenu();
            menu.Items.Add(new DevExpress.Xpf.RichEdit.Menu.RichEditMenuItem { Content = "Cut", Command = ApplicationCommands.Cut });
            menu.Items.Add(new DevExpress.Xpf.RichEdit.Menu.RichEditMenuItem { Content = "Copy", Command = ApplicationCommands.Copy });
            menu.Items.Add(new DevExpress.Xpf.RichEdit.Menu.RichEditMenuItem { Content = "Paste", Command = ApplicationCommands.Paste });
            var args = new PopupMenuShowingEventArgs(menu)
            {
                MenuType = _text.SelectionLength > 0 ? RichEditMenuType.TextSelection : RichEditMenuType.Text
            };
            PopupMenuShowing?.Invoke(this, args);

            _text.ContextMenu.Items.Clear();
            foreach (var item in menu.Items.Concat(args.Customizations.OfType<IBarItem>()))
            {
                AddMenuItem(_text.ContextMenu.Items, item);
            }
        }

        private static void AddMenuItem(ItemCollection items, IBarItem item)
        {
            if (item is DevExpress.Xpf.Bars.BarItemSeparator)
            {
                items.Add(new Separator());
                return;
            }

            var barItem = (DevExpress.Xpf.Bars.BarItem)item;
            if (!barItem.IsVisible)
            {
                return;
            }

            var menuItem = new MenuItem
            {
                Header = barItem.Content,
                Command = barItem.Command,
                CommandParameter = barItem.CommandParameter,
                IsEnabled = barItem.IsEnabled,
                Icon = barItem.Glyph == null ? null : new Image { Source = barItem.Glyph, Width = 16, Height = 16 }
            };
            foreach (var child in (barItem as DevExpress.Xpf.Bars.BarSubItem)?.Items ?? Enumerable.Empty<IBarItem>())
            {
                AddMenuItem(menuItem.Items, child);
            }

            items.Add(menuItem);
        }

        /// <summary>The control's own command factory: the stand-in has no built-in editor commands, so it makes none.</summary>
        private sealed class CommandFactoryService : DevExpress.XtraRichEdit.Services.IRichEditCommandFactoryService
        {
            public DevExpress.XtraRichEdit.Commands.RichEditCommand CreateCommand(DevExpress.XtraRichEdit.Commands.RichEditCommandId id) => null;
        }

        /// <summary>The text box the control shows its document in; drags and drops go on to the editor's handlers.</summary>
        private sealed class DocumentTextBox : TextBox
        {
            public DocumentTextBox()
            {
                AcceptsReturn = true;
                AcceptsTab = true;
                TextWrapping = TextWrapping.Wrap;
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                // The editor's border shows the segment's background through it.
                Background = Brushes.Transparent;
            }

            protected override void OnDragEnter(DragEventArgs e)
            {
            }

            protected override void OnDragOver(DragEventArgs e)
            {
            }

            protected override void OnDrop(DragEventArgs e)
            {
            }

            /// <summary>Enter ends a paragraph with '\r', as the document's paragraphs end; the box's own would type "\r\n".</summary>
            protected override void OnPreviewKeyDown(KeyEventArgs e)
            {
                if (e.Key == Key.Enter && Keyboard.Modifiers == ModifierKeys.None)
                {
                    SelectedText = "\r";
                    Select(SelectionStart + 1, 0);
                    e.Handled = true;
                    return;
                }

                base.OnPreviewKeyDown(e);
            }
        }
    }

    public enum ConflictNameAction { Skip, Rename, Keep }

    public enum RichEditBookmarkVisibility { Auto, Visible, Hidden }

    public class BookmarkOptions
    {
        public RichEditBookmarkVisibility Visibility { get; set; }
        public System.Windows.Media.Color Color { get; set; }

        public ConflictNameAction ConflictNameResolution { get; set; }
    }

    /// <summary>The editor's UI commands by name; each does nothing here.</summary>
    public class RichEditUICommandProvider
    {
        public ICommand ShowWhitespace { get; } = DevExpress.Xpf.RichEdit.RichEditUICommand.ToggleShowWhitespace;

        public ICommand Cut { get; } = ApplicationCommands.Cut;
        public ICommand Copy { get; } = ApplicationCommands.Copy;
        public ICommand InsertTable { get; } = DevExpress.Xpf.RichEdit.RichEditUICommand.InsertTable;
        public ICommand Undo { get; } = ApplicationCommands.Undo;
        public ICommand Redo { get; } = ApplicationCommands.Redo;
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    /// <summary>The editor's context menu as it is about to show: its items and the changes to make to it.</summary>
    public class PopupMenuShowingEventArgs : RoutedEventArgs
    {
        public PopupMenuShowingEventArgs(DevExpress.Xpf.RichEdit.Menu.RichEditPopupMenu menu)
        {
            Menu = menu;
        }

        public DevExpress.Xpf.RichEdit.Menu.RichEditPopupMenu Menu { get; }
        public DevExpress.Xpf.Bars.BarManagerActionCollection Customizations { get; } = new DevExpress.Xpf.Bars.BarManagerActionCollection();
        public DevExpress.XtraRichEdit.RichEditMenuType MenuType { get; set; }
    }
}

namespace DevExpress.XtraRichEdit
{
    [Flags]
    public enum RichEditMenuType { None = 0, Text = 1, TextSelection = 2, Header = 4, Footer = 8, TableCell = 16, Picture = 32, Hyperlink = 64, Comment = 128 }
}

namespace DevExpress.Xpf.RichEdit.Menu
{
    public class RichEditPopupMenu : DevExpress.Xpf.Bars.PopupMenu
    {
    }

    public class RichEditMenuItem : DevExpress.Xpf.Bars.BarButtonItem
    {
    }
}

namespace DevExpress.Xpf.RichEdit
{
    /// <summary>The editor's built-in UI commands; each is a routed command the control answers.</summary>
    public static class RichEditUICommand
    {
        public static readonly RoutedUICommand ToggleShowWhitespace = new RoutedUICommand("Show Whitespace", nameof(ToggleShowWhitespace), typeof(RichEditUICommand));
        public static readonly RoutedUICommand InsertTable = new RoutedUICommand("Insert Table", nameof(InsertTable), typeof(RichEditUICommand));
        public static readonly RoutedUICommand EditPasteSpecial = new RoutedUICommand("Paste Special", nameof(EditPasteSpecial), typeof(RichEditUICommand));
    }
}

namespace DevExpress.Xpf.Bars
{
    public interface IBarManagerControllerAction
    {
    }

    public interface IBarItem
    {
    }

    /// <summary>An item of a bar or menu: its content, glyph and command.</summary>
    public abstract class BarItem : FrameworkContentElement, IBarItem, IBarManagerControllerAction
    {
        public object Content { get; set; }
        public ImageSource Glyph { get; set; }
        public ICommand Command { get; set; }
        public object CommandParameter { get; set; }
        public bool IsVisible { get; set; } = true;
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarSubItem : BarItem
    {
        public CommonBarItemCollection Items { get; } = new CommonBarItemCollection();
    }

    public class BarItemSeparator : BarItem
    {
    }

    /// <summary>The items of a menu, in order.</summary>
    public class CommonBarItemCollection : ObservableCollection<IBarItem>
    {
    }

    public class BarManagerActionCollection : ObservableCollection<IBarManagerControllerAction>
    {
    }

    public class PopupMenu : ContentControl
    {
        public CommonBarItemCollection Items { get; } = new CommonBarItemCollection();
    }

    public class BarManager : Control
    {
    }
}

namespace DevExpress.Xpf.Ribbon
{
    public class RibbonControl : Control
    {
        /// <summary>
        /// Setting this selects no page in this stub; DevExpress selects the ribbon page with that
        /// name.
        /// </summary>
        public string SelectedPageName { get; set; }

        /// <summary>
        /// Neither this event nor SelectedPageChanged is ever raised in this stub, while DevExpress
        /// raises them when a ribbon popup menu opens or the selected page changes.
        /// </summary>
        public event System.EventHandler<RibbonPopupMenuShowingEventArgs> RibbonPopupMenuShowing;

        public event RibbonPropertyChangedEventHandler SelectedPageChanged;
    }

    public class RibbonPage : FrameworkContentElement
    {
        public object Caption { get; set; }
        public bool IsVisible { get; set; } = true;
    }

    public class RibbonPageGroup : FrameworkContentElement
    {
        public object Caption { get; set; }
        public bool IsVisible { get; set; } = true;
    }
}

namespace DevExpress.Xpf.Editors
{
    /// <summary>
    /// Has no template in this stub, so it shows no color picker, and IsReadOnly is only kept.
    /// </summary>
    public class ColorEdit : Control
    {
        public System.Windows.Media.Color Color { get; set; }

        public bool IsReadOnly { get; set; }
    }
}

