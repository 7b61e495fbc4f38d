/*
 * Lets the user edit the current document's table-rules exclusion list as free text and write it
 * back to the document. Initialize copies the document's list into ListText, and the dialog should
 * call it before it is shown. Saving normalises the text, stores it, marks the document dirty and
 * asks the dialog to close with true. When the author settings automate template totals and
 * subtotals, it then reprocesses the tables in the background under the main busy state and raises
 * selection-change notifications. Closing asks the dialog to close with false.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Commands;
using Common.Events;
using Common.Helpers;
using Common.ViewModelInfrastructure;
using Data;
using EnsureThat;
using Kent.Boogaart.HelperTrinity.Extensions;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts.Events;
using SuccincT.Functional;
using Calculations.Contracts;

namespace GalveRia.ValidationView
{
public sealed class DisableTableRulesViewModel : ViewModel
{
    #region Declarations

    private readonly ICurrentDocumentService _currentDocumentService;
    private readonly IDocumentTablesCalculationUpdateService _documentTablesCalculationUpdateService;
    /// <summary>
    /// The application menu view model, used after a save only to raise its selected-table-changed
    /// notification.
    /// </summary>
    private readonly ApplicationMenuViewModel _avm;
    private readonly IBusyService _busyService;
    private string _listText;

    /// <summary>
    /// Raised with Value true after a save and false on close, so the hosting dialog can tell the
    /// two apart.
    /// </summary>
    [field: NonSerialized] public event EventHandler<RequestCloseEventArgs> RequestClose;

    #endregion

    #region Construction

    public DisableTableRulesViewModel(
        ICurrentDocumentService currentDocumentService,
        IDocumentTablesCalculationUpdateService documentTablesCalculationUpdateService,
        ApplicationMenuViewModel avm,
        IBusyService busyService)
    {
        Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
        Ensure.That(documentTablesCalculationUpdateService,
                "documentTablesCalculationUpdateService")
            .IsNotNull();
        Ensure.That(avm, "avm").IsNotNull();
        Ensure.That(busyService, "busyService").IsNotNull();

        _currentDocumentService = currentDocumentService;
        _documentTablesCalculationUpdateService = documentTablesCalculationUpdateService;
        _avm = avm;
        _busyService = busyService;

        SaveCommand = new AsyncRelayCommand(DoSaveAsync);
        CloseCommand = new DelegateCommand(DoClose);
    }

    #endregion

    #region Properties

    public string ListText
    {
        get { return _listText; }
        set { SetValue(ref _listText, value); }
    }

    public ICommand SaveCommand { get; }
    public ICommand CloseCommand { get; }

    #endregion

    #region Methods

    public void Initialize()
    {
        ListText = _currentDocumentService.CurrentDocument.TableRulesExclusionList;
    }

    private async Task DoSaveAsync()
    {
        IRatDocument document = _currentDocumentService.CurrentDocument;
        // The previous list is kept before it is overwritten, because ProcessTables is given both
        // the old list and the updated document.
        var oldTableRulesExclusionList = document.TableRulesExclusionList;
        document.TableRulesExclusionList = GetTableRulesExclusionList(ListText);

        document.MakeDirty();

        // The close request is sent before any table reprocessing, so the dialog closes at once
        // while the slower work runs under the busy state.
        OnRequestClose(true);

        if (!document.AuthorSettings.ShouldAutomateTemplateTotalsAndSubtotals)
        {
            return;
        }

        // The busy token is disposed when the background processing finishes or throws, which ends
        // the busy state either way.
        using (this._busyService.GetBusyStateToken("MainBusyState", null))
        {
            await Task.Run(() =>
            {
                _documentTablesCalculationUpdateService.ProcessTables(
                    oldTableRulesExclusionList,
                    document);
            });
        }

        // These notifications run only after the tables have been reprocessed, so listeners see
        // the updated tables.
        _avm.RaiseSelectedTableChanged();
        DomainEvents.Raise(new ChangeSelectionRequestedEvent());
    }

    private void DoClose(object parameter)
    {
        OnRequestClose(false);
    }

    private static string GetTableRulesExclusionList(string text)
    {
        // Entries may be separated by newlines, tabs, spaces or commas, and empty pieces are
        // dropped; for example "a, b\tb" splits into "a", "b", "b", and Distinct reduces that to
        // "a", "b" before the join.
        return text.Split(new[] { Environment.NewLine, "\t", " ", "," }, StringSplitOptions.RemoveEmptyEntries)
            .Distinct()
            .Into(ValueListHelper.Join);
    }

    private void OnRequestClose(bool value)
    {
        RequestClose.Raise<RequestCloseEventArgs>(this, new RequestCloseEventArgs { Value = value });
    }

    #endregion
}
}
