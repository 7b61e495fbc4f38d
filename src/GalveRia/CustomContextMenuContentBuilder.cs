using GalveRia.Commands.Contracts;
using DocumentSegments.Contracts;
using EnsureThat;
using GalveRia.Commands;
using GalveRia.Commands.Suppression;
using GalveRia.Commands.Tables;
using Common.Enums;
using Common.TelerikExtensions;
using Data.Interfaces;
using GalveRia.Properties;
using Services.Presentation.Contracts;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.RichTextBoxUI.Menus;
using Telerik.Windows.Documents.UI;
using Unity;

namespace GalveRia
{
    public class CustomContextMenuContentBuilder :  ContextMenuContentBuilder
    {
        private const string ImageRelativePath = "/GalveRia.Professional;component/Images/Small/";

        private readonly IUnityContainer _container;
        private readonly ApplicationMenuViewModel _avm;
        private readonly TaxonomyViewModel _tvm;
        private readonly ITableSelectionStatusService _tableSelectionStatusService;
        private readonly IDocumentEditorState _documentEditorState;
        private readonly ICommand _suggestTagsCommand;
        private readonly ICommand _findThisDataObjectOrTagsCommand;
        private readonly ICommand _beginningInsertionPointCommand;
        private readonly ICommand _endInsertionPointCommand;
        private readonly ICommand _insertSuppressionMarkerCommand;
        private readonly ICommand _editSuppressionMarkerCommand;
        private readonly ICommand _deleteSuppressionMarkerCommand;
        private readonly ICommand _duplicateRowBelowCommand;
        private readonly ICommand _deleteTableRowsCommand;
        private readonly ICommand _deleteTableColumnsCommand;
        private readonly IDocumentEditorTypeService _documentEditorTypeService;

        /// <summary>
        /// Creates an instance of <see cref="CustomContextMenuContentBuilder"/>
        /// </summary>
        /// <param name="container">IUnityContainer object</param>
        public CustomContextMenuContentBuilder(IUnityContainer container)
        {
            Ensure.That(container, nameof(container)).IsNotNull();

            _container = container;
            // All dependencies are resolved once, when the builder is created, so menus built
            // later reuse these instances. The split-segment command is the exception: it is
            // resolved anew each time that item is built.
            _avm = _container.Resolve<ApplicationMenuViewModel>();
            _tvm = _container.Resolve<TaxonomyViewModel>();
            _tableSelectionStatusService = _container.Resolve<ITableSelectionStatusService>();
            _documentEditorState = _container.Resolve<IDocumentEditorState>();
            _findThisDataObjectOrTagsCommand = _container.Resolve<FindThisDataObjectOrTagsCommand>();
            _beginningInsertionPointCommand = _container.Resolve<BeginningInsertionPointCommand>();
            _endInsertionPointCommand = _container.Resolve<EndInsertionPointCommand>();
            // This is the only command built locally rather than resolved, because its execute and
            // can-execute logic lives in this class (see ExecuteSuggestTagsCommand and
            // CanExecuteSuggestTagsCommand).
            _suggestTagsCommand = new DelegateCommand(ExecuteSuggestTagsCommand, CanExecuteSuggestTagsCommand);
            _insertSuppressionMarkerCommand = _container.Resolve<IInsertContentSuppressionMarkerCommand>();
            _editSuppressionMarkerCommand = _container.Resolve<IEditContentSuppressionMarkerCommand>();
            _deleteSuppressionMarkerCommand = _container.Resolve<IDeleteContentSuppressionMarkerCommand>();
            _duplicateRowBelowCommand = _container.Resolve<DuplicateRowBelowCommand>();
            _deleteTableRowsCommand = _container.Resolve<IDeleteTableRowsCommand>();
            _deleteTableColumnsCommand = _container.Resolve<IDeleteTableColumnsCommand>();
            _documentEditorTypeService = _container.Resolve<IDocumentEditorTypeService>();
        }

        /// <summary>
        /// Hyperlink not used in GalveRia
        /// </summary>
        /// <param name="addSecondSeparator">Not used</param>
        /// <returns>New ContextMenuGroup </returns>
        protected override ContextMenuGroup CreateHyperlinkCommands(bool addSecondSeparator)
        {
            // An empty group is returned so that no hyperlink items appear in the menu.
            return new ContextMenuGroup();
        }

        /// <summary>
        /// Overrides creating context menu items for text editing
        /// We add our tagging, validation, suppression and split segment items
        /// </summary>
        /// <returns></returns>
        protected override ContextMenuGroup CreateTextEditCommands()
        {
            var group = new ContextMenuGroup(ContextMenuGroupType.TextEditCommands, "Text/Tags,CustomValidations");

            var textFormat = new RadMenuItem
            {
                Header = Properties.Resources.CustomContextMenuBuilderTextLabel,
                Icon = "pack://application:,,,/Telerik.Windows.Controls.RichTextBoxUI;component/Images/MSOffice/16/FontProperties.png"
            };

            // add the default text edit commands
            textFormat.AddRange(base.CreateTextEditCommands());

            group.Add(textFormat);

            // This separator is added even for non-rich editors, so in source views it ends the
            // group with nothing after it.
            group.Add(new RadMenuItem { IsSeparator = true });

            //do not allow these menu items to show in source views
            if (_documentEditorTypeService.EditorType == DocumentEditorType.Main)
            {
                // get up our taggingSubMenu - this is where we add the menu items to the main action items
                group.Add(GetTagsMenuStructure());

                group.Add(new RadMenuItem { IsSeparator = true });

                // add our rules separator and menu item
                group.Add(GetRulesMenuStructure());

                // The suppression submenu is added only when the caret is inside a table, because
                // row and column suppression need a table cell as their target.
                if (_tableSelectionStatusService.IsCaretPositionInsideTable)
                {
                    group.Add(GetSuppressionMenuStructure());
                }

                group.Add(CreateSplitDocumentSegmentMenuItem());
            }

            // Styling runs after all items are added, so every nested item, including the Telerik
            // text items, gets the app's template and style.
            return ApplyMenuItemStyleAndIconTemplate(group);
        }

        /// <summary>
        /// Creates the custom rules menu structure.
        /// </summary>
        /// <returns>RadMenuItem for the Rules menu structure</returns>
        private RadMenuItem GetRulesMenuStructure()
        {
            var rulesMenuItem = new RadMenuItem
            {
                Header = Properties.Resources.CustomContextMenuBuilderCustomValidationHeader,
                Icon = ImageRelativePath + "Barcode Scanner Configuration.png"
            };

            // Documents linked to a template still show the Rules item, but it is disabled.
            if (_documentEditorState.IsCurrentDocumentLinkedToTemplate)
            {
                rulesMenuItem.IsEnabled = false;
            }

            return rulesMenuItem;
        }

        /// <summary>
        /// Creates the custom suppression menu structure.
        /// </summary>
        /// <returns>RadMenuItem for the suppression menu structure</returns>
        private RadMenuItem GetSuppressionMenuStructure()
        {
            var suppressContentMenuItem = new RadMenuItem
                                              {
                                                  Header = Properties.Resources.CustomContextMenuBuilderSuppressContent,
                                                  Icon = ImageRelativePath + "Right Red.png",
                                              };

            // Disable this menu item for taxonomy documents. Taxonomy documents are read-only.
            if (!_documentEditorState.IsCurrentSegmentEditable)
            {
                suppressContentMenuItem.IsEnabled = false;
                return suppressContentMenuItem;
            }

            // Suppress Row
            var suppressRowMenuItem = new RadMenuItem
                                          {
                                              Header = Properties.Resources.CustomContextMenuBuilderSuppressRow,
                                              Icon = ImageRelativePath + "Suppress Row.png",
                                              Command = _insertSuppressionMarkerCommand,
                                              CommandParameter = ContentSuppressionType.RowSuppression
                                          };

            var editRowSuppressionMenuItem = new RadMenuItem
                                                 {
                                                     Header = Properties.Resources.CustomContextMenuBuilderEditRowSuppression,
                                                     Icon = ImageRelativePath + "Suppress Row Edit.png",
                                                     Command = _editSuppressionMarkerCommand,
                                                     CommandParameter = ContentSuppressionType.RowSuppression
                                                 };

            var removeRowSuppressionMenuItem = new RadMenuItem
                                                   {
                                                       Header = Properties.Resources.CustomContextMenuBuilderRemoveRowSuppression,
                                                       Icon = ImageRelativePath + "Suppress Row Remove.png",
                                                       Command = _deleteSuppressionMarkerCommand,
                                                       CommandParameter = ContentSuppressionType.RowSuppression
                                                   };
            // Row and column items share the same three commands and differ only by the
            // ContentSuppressionType parameter, so each command must branch on that value.
            suppressContentMenuItem.AddRange(suppressRowMenuItem, editRowSuppressionMenuItem,
                                             removeRowSuppressionMenuItem);
            suppressContentMenuItem.Items.Add(new RadMenuItem { IsSeparator = true });

            // Suppress Column
            var suppressColumnMenuItem = new RadMenuItem
                                              {
                                                  Header = Properties.Resources.CustomContextMenuBuilderSuppressColumn,
                                                  Icon = ImageRelativePath + "Suppress Column.png",
                                                  Command = _insertSuppressionMarkerCommand,
                                                  CommandParameter = ContentSuppressionType.ColumnSuppression
                                              };

            var editColumnSuppressionMenuItem = new RadMenuItem
                                                    {
                                                        Header = Properties.Resources.CustomContextMenuBuilderEditColumnSuppression,
                                                        Icon = ImageRelativePath + "Suppress Column Edit.png",
                                                        Command = _editSuppressionMarkerCommand,
                                                        CommandParameter = ContentSuppressionType.ColumnSuppression
                                                    };

            var removeColumnSuppressionMenuItem = new RadMenuItem
                                                      {
                                                          Header = Properties.Resources.CustomContextMenuBuilderRemoveColumnSuppression,
                                                          Icon = ImageRelativePath + "Suppress Column Remove.png",
                                                          Command = _deleteSuppressionMarkerCommand,
                                                          CommandParameter = ContentSuppressionType.ColumnSuppression
                                                      };
            suppressContentMenuItem.AddRange(suppressColumnMenuItem, editColumnSuppressionMenuItem,
                                             removeColumnSuppressionMenuItem);

            return suppressContentMenuItem;
        }

        /// <summary>
        /// Creates the split document segment menu item.
        /// </summary>
        /// <returns>RadMenuItem for the split document segment</returns>
        private RadMenuItem CreateSplitDocumentSegmentMenuItem()
        {
            return new RadMenuItem
                       {
                           Header = Properties.Resources.CustomContextMenuBuilderSplitDocumentSegment,
                           Icon = ImageRelativePath + "SplitDocumentSegment.png",
                           Command = _container.Resolve<ISplitDocumentSegmentCommand>(),
                           IsEnabled = _documentEditorState.EditorMode == DocumentEditorMode.Editable,
                       };
        }

        /// <summary>
        /// Makes the custom tagging menu structure.
        /// </summary>
        /// <returns>RadMenuItem for the Beginning and End Tagging menu structure</returns>
        private RadMenuItem GetTagsMenuStructure()
        {
            var taggingSubMenu = new RadMenuItem
            {
                Header = Properties.Resources.CustomContextMenuBuilderTagsLabel,
                Icon = ImageRelativePath + "Barcode.png"
            };

            var beginningMenu = new RadMenuItem
                                    {
                                        Header = (Properties.Resources.CustomContextMenuContentBuilderBeginningInsertionPoint ?? ""),
                                        Command = _beginningInsertionPointCommand,
                                        Icon = ImageRelativePath + "Insert Begining.png"
                                    };

            var endMenu = new RadMenuItem
                              {
                                  Header = (Properties.Resources.CustomContextMenuContentBuilderEndInsertionPoint ?? ""),
                                  Command = _endInsertionPointCommand,
                                  Icon = ImageRelativePath + "Insert End.png"
                              };

            // Beginning and End Tag Menu Items upper section begin
            // First two menu items in workflow
            taggingSubMenu.Items.Add(beginningMenu);
            taggingSubMenu.Items.Add(endMenu);
            taggingSubMenu.Items.Add(new RadMenuItem {IsSeparator = true});

            // Auto tag table content
            if (_tableSelectionStatusService.IsSelectionInsideSingleTable)
            {
                taggingSubMenu.Items.Add(new RadMenuItem
                                             {
                                                 Header = Properties.Resources.AutoTagTableContentButtonText,
                                                 Command = _avm.AutoTagTableContentCommand,
                                                 Icon = "/GalveRia.Professional;component/Images/AutoTag_Small.png"
                                             });

            }                               

            //Suggest Tags menu item
            taggingSubMenu.Items.Add(new RadMenuItem
                                         {
                                             Header = Properties.Resources.CustomContextMenuContentBuilderSuggestTagsText + " (Ctrl+Shift+S)",
                                             Command = _suggestTagsCommand,
                                             Icon = "/GalveRia.Professional;component/Images/Barcode Search.png"
                                         });

            taggingSubMenu.Items.Add(new RadMenuItem {IsSeparator = true});

            //Find This My Tags In Panel menu item
            taggingSubMenu.Items.Add(new RadMenuItem
                                         {
                                             Header = Properties.Resources.CustomContextMenuBuilderSelectInTagsPanel,
                                             Command = _findThisDataObjectOrTagsCommand,
                                             Icon = "/GalveRia.Professional;component/Images/Small/Select.png"
                                         });

            return taggingSubMenu;
        }

        /// <summary>
        /// Overrides the CreateClipboardCommands. This method creates context menu items for clipboard
        /// commands as provided by Telerik. An override is required because we need to provide visual
        /// indications for menu icons.
        /// </summary>
        /// <returns>ContextMenuGroup</returns>
        protected override ContextMenuGroup CreateClipboardCommands()
        {
            // The Telerik items are kept as they are; only the app's style and icon template are
            // added to them.
            return ApplyMenuItemStyleAndIconTemplate(base.CreateClipboardCommands());
        }

        /// <summary>
        /// Overrides the CreateFieldCommands. This method creates context menu items for field commands as
        /// provided by Telerik. An override is required because we need to provide visual indications for menu
        /// icons.
        /// </summary>
        /// <returns>ContextMenuGroup</returns>
        protected override ContextMenuGroup CreateFieldCommands()
        {
            return ApplyMenuItemStyleAndIconTemplate(base.CreateFieldCommands());
        }

        /// <summary>
        /// Overrides the CreateFloatingBlockCommands. This method creates context menu items for floating
        /// block commands as provided by Telerik. An override is required because we need to provide visual
        /// indications for menu icons.
        /// </summary>
        /// <returns>ContextMenuGroup</returns>
        protected override ContextMenuGroup CreateFloatingBlockCommands()
        {
            return ApplyMenuItemStyleAndIconTemplate(base.CreateFloatingBlockCommands());
        }

        /// <summary>
        /// Overrides the CreateHeaderFooterCommands. This method creates context menu items for header/footer
        /// commands as provided by Telerik. An override is required because we need to provide visual
        /// indications for menu icons.
        /// </summary>
        /// <returns>ContextMenuGroup</returns>
        protected override ContextMenuGroup CreateHeaderFooterCommands(bool forHeader)
        {
            return ApplyMenuItemStyleAndIconTemplate(base.CreateHeaderFooterCommands(forHeader));
        }

        /// <summary>
        /// Overrides the CreateImageCommands. This method creates context menu items for image
        /// commands as provided by Telerik. An override is required because we need to provide visual
        /// indications for menu icons.
        /// </summary>
        /// <returns>ContextMenuGroup</returns>
        protected override ContextMenuGroup CreateImageCommands()
        {
            return ApplyMenuItemStyleAndIconTemplate(base.CreateImageCommands());
        }

        /// <summary>
        /// Overrides the CreateSpellCheckingSuggestions. This method creates context menu items for spell checking
        /// commands as provided by Telerik. An override is required because we need to provide visual
        /// indications for menu icons.
        /// </summary>
        /// <returns>ContextMenuGroup</returns>
        protected override ContextMenuGroup CreateSpellCheckingSuggestions()
        {
            return ApplyMenuItemStyleAndIconTemplate(base.CreateSpellCheckingSuggestions());
        }

        /// <summary>
        /// Overrides creating context menu items for table commands
        /// This method modifies the default table context menu to add the
        /// expand row and duplicate row commands, replaces the delete row and
        /// delete column commands with our own, and disables editing items
        /// for read-only content.
        /// </summary>
        /// <returns></returns>
        protected override ContextMenuGroup CreateTableCommands()
        {
            var tableGroup = new ContextMenuGroup(ContextMenuGroupType.TableCommands, "Table");

            var tableMenu = new RadMenuItem
            {
                Header = Properties.Resources.CustomContextMenuBuilderTableLabel,
                Icon = "pack://application:,,,/Telerik.Windows.Controls.RichTextBoxUI;component/Images/MSOffice/16/InsertTable.png"
            };

            var separator = new RadMenuItem { IsSeparator = true };

            bool duplicateRowIsAdded = false;

            foreach (RadMenuItem tableMenuItem in base.CreateTableCommands())
            {
                // Add expand row and duplicate row menu items to the first 'Insert' item in the set
                if (!string.IsNullOrEmpty(tableMenuItem.Header?.ToString()) && tableMenuItem.Header.ToString().Contains("Insert") && !duplicateRowIsAdded)
                {
                    var topSeparator = new RadMenuItem { IsSeparator = true };

                    var expandRowsForCST = new RadMenuItem
                    {
                        Header = Properties.Resources.CustomContextMenuBuilderExpandRowUsingCSTHeader,
                        Icon = ImageRelativePath + "Expand Row using CST.png",
                        Command = _avm.ExpandRowUsingCSTCommand,
                        CommandParameter = null
                    };

                    var duplicateBelowMenuItem = new RadMenuItem
                    {
                        Header = Properties.Resources.CustomContextMenuBuilderDuplicateRowBelowHeader,
                        Icon = ImageRelativePath + "InsertTableRowBelow.png",
                        Command = _duplicateRowBelowCommand
                    };

                    // AddRange appends, so the separator, the CST expansion item and the duplicate
                    // item always sit below Telerik's own insert entries.
                    tableMenuItem.AddRange(topSeparator, expandRowsForCST, duplicateBelowMenuItem);

                    duplicateRowIsAdded = true;
                }

                tableMenu.Items.Add(tableMenuItem);
            }

            // Telerik builds these items with localized headers, so items are located by looking
            // up the localized text for a resource key and matching it as a substring of the
            // header. A header that merely contains that text also matches, and FirstOrDefault
            // returns only the first hit.
            var deleteMenuItem = FindMenuItem(tableMenu.Items, "Documents_ContextMenu_Table_Delete");
            // FindMenuItem can return null. If the Delete item is not found, deleteMenuItem.Items
            // throws here, unlike DisableMenuItemForReadOnlyContent, which checks for null. The
            // Telerik command and header are replaced in place, so the item keeps its position in
            // the submenu.
            ReplaceMenuItemCommand(deleteMenuItem.Items, "Documents_ContextMenu_Table_DeleteRow", _deleteTableRowsCommand, Properties.Resources.ApplicationMenuViewTableDeleteRows);
            ReplaceMenuItemCommand(deleteMenuItem.Items, "Documents_ContextMenu_Table_DeleteColumn", _deleteTableColumnsCommand, Properties.Resources.ApplicationMenuViewTableDeleteColumns);

            DisableMenuItemForReadOnlyContent(tableMenu.Items, "Documents_ContextMenu_Table_Insert");
            DisableMenuItemForReadOnlyContent(tableMenu.Items, "Documents_ContextMenu_Table_Delete");
            DisableMenuItemForReadOnlyContent(tableMenu.Items, "Documents_ContextMenu_Table_AutoFit");
            DisableMenuItemForReadOnlyContent(tableMenu.Items, "Documents_ContextMenu_Table_CellAlignment");

            // insert a separator after the first menu item for any table AT ALL times
            tableMenu.Items.Insert(1, separator);

            tableGroup.Add(tableMenu);

            return ApplyMenuItemStyleAndIconTemplate(tableGroup);
        }

        private void ReplaceMenuItemCommand(System.Collections.IEnumerable items, string headerKey, ICommand command,
                                            string header)
        {
            // Sets Command and Header without a null check, so a headerKey that matches nothing
            // throws a NullReferenceException.
            var menuItem = FindMenuItem(items, headerKey);
            menuItem.Command = command;
            menuItem.Header = header;
        }

        private void DisableMenuItemForReadOnlyContent(System.Collections.IEnumerable items, string headerKey)
        {
            var menuItem = FindMenuItem(items, headerKey);
            // A missing item is skipped here, so a header key that is absent from this editor's
            // menu leaves the menu unchanged.
            if (menuItem != null && !_documentEditorState.IsCurrentSegmentEditable)
            {
                menuItem.IsEnabled = false;
            }
        }

        /// <summary>
        /// Returns null when no item's header contains the localized string for headerKey. Items
        /// that are not RadMenuItem make Cast throw.
        /// </summary>
        private RadMenuItem FindMenuItem(System.Collections.IEnumerable items, string headerKey)
        {
            return items.Cast<RadMenuItem>().FirstOrDefault(i => i.Header != null &&
                                                    i.Header.ToString().Contains(LocalizationManager.GetString(headerKey)));
        }

        /// <summary>
        /// Determines whether the command handler can be fired
        /// </summary>
        private bool CanExecuteSuggestTagsCommand(object parameter)
        {
            // The && order matters: the segment lookup runs only after CurrentDocument is non-null
            // and the taxonomy is loaded. A null CurrentSegment would throw here rather than
            // return false.
            return _avm.CurrentDocument != null &&
                _tvm.TaxonomyLoaded &&
                _avm.CurrentDocument.CurrentSegment.Content.Selection.Ranges.First != null;
        }

        /// <summary>
        /// Execute command to show suggested tags
        /// </summary>
        private void ExecuteSuggestTagsCommand(object parameter)
        {
            // Running the command only moves focus to the suggested tags pane; this builder does
            // not compute the tags itself.
            _avm.SetFocusCommand.Execute(SetFocusTo.SuggestedTagsPane);
        }

        private ContextMenuGroup ApplyMenuItemStyleAndIconTemplate(ContextMenuGroup contextMenuGroup)
        {
            // The template and style are looked up on every call; a missing resource key makes
            // FindResource throw.
            ApplyMenuItemStyleAndIconTemplate(contextMenuGroup, (DataTemplate)RadRichTextBox.FindResource("ContextMenuIconTemplate"), (Style)RadRichTextBox.FindResource("ContextMenuItemStyle"));
            return contextMenuGroup;
        }

        private static void ApplyMenuItemStyleAndIconTemplate(System.Collections.Generic.IEnumerable<RadMenuItem> menuItems, DataTemplate iconTemplate, Style menuItemStyle)
        {
            foreach (var menuItem in menuItems)
            {
                // The icon template is given only to items whose Icon is a string path, as set
                // throughout this class; items with any other Icon value keep their own template.
                if (menuItem.Icon is string)
                {
                    menuItem.IconTemplate = iconTemplate;
                }

                menuItem.Style = menuItemStyle;

                // Recursion goes through every level of submenu. OfType skips any child that is
                // not a RadMenuItem, so those children keep their default style.
                ApplyMenuItemStyleAndIconTemplate(menuItem.Items.OfType<RadMenuItem>(), iconTemplate, menuItemStyle);
            }
        }
    }
}
