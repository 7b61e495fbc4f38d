/*
 * Builds summation validation rules from monetary anchors selected in the current document and
 * adds them to that document's rule collection. Initialize must run first: it records the
 * selection, the table cells it touches and their row and column indices, and decides whether
 * per-row and per-column rules are offered. The OK command then creates one sum-all rule, one
 * total-versus-addends rule, or one such rule per row or column. Afterwards it reports the count,
 * reinitializes the custom validation view model, marks the document dirty and raises
 * RequestClose. The Name indexer sets FormIsValid, which gates the OK command, and
 * OnPropertyChanged keeps the three total-mode flags exclusive.
 */
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using Kent.Boogaart.HelperTrinity.Extensions;
using Prism.Logging;
using Common;
using Common.Collections;
using Common.DevExpressExtensions;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using Data.Interfaces;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Validation.Contracts.CustomValidation;
using Validation.Contracts.ExpressionCalculator;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace GalveRia.AutoGenerateValidationsDialog
{
    public class AutoGenerateValidationsViewModel : ViewModel, IDataErrorInfo
    {
        #region FIELDS

        private readonly CustomValidation.CustomValidationViewModel _cVvm;
        private readonly IMessageService _messageService;
        private readonly IExpressionDataService _expressionDataService;
        private readonly ICustomValidationRuleFactory _customValidationRuleFactory;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ILoggerFacade _logger;
        /// <summary>
        /// Parallel to _columnIndices, with one entry per collected table cell and duplicates kept;
        /// both stay null until Initialize runs.
        /// </summary>
        private ICollection<int> _rowIndices;
        private ICollection<int> _columnIndices;
        private IReadOnlyCollection<ITagAnchor> _selectedMonetaryDataObjects;
        /// <summary>
        /// Can hold the same cell more than once when several selections start in one row; lookups
        /// use FirstOrDefault and the index checks use Distinct, so duplicates change no result.
        /// </summary>
        private ICollection<TableCell> _selectedTableCells = new List<TableCell>();
        private string _name;
        private bool _isPerRow;
        private bool _isPerColumn;
        private bool _isEnabledPerRow;
        private bool _isEnabledPerColumn;
        private bool _isLastObjectTheTotal;
        private bool _isFirstObjectTheTotal;
        private bool _isSumAll;

        #endregion FIELDS

        #region INITIALIZATION

        public AutoGenerateValidationsViewModel(
            IMessageService msgService,
            IExpressionDataService expressionDataService,
            CustomValidation.CustomValidationViewModel cVvm,
            ICustomValidationRuleFactory customValidationRuleFactory,
            ICurrentDocumentService currentDocumentService,
            ILoggerFacade logger)
        {
            Ensure.That(msgService, "msgService").IsNotNull();
            Ensure.That(expressionDataService, "expressionDataService").IsNotNull();
            Ensure.That(cVvm, "cVvm").IsNotNull();
            Ensure.That(customValidationRuleFactory, "customValidationRuleFactory").IsNotNull();
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(logger, "logger").IsNotNull();

            _cVvm = cVvm;
            _messageService = msgService;
            _expressionDataService = expressionDataService;
            _customValidationRuleFactory = customValidationRuleFactory;
            _currentDocumentService = currentDocumentService;
            _logger = logger;

            // Last-as-total is the default mode; setting it through the property clears the
            // sum-all and first-as-total flags.
            IsLastObjectTheTotal = true;
            OkCommand = new DelegateCommand(ExecuteOkCommand, CanExecuteOkCommand);
        }

        /// <summary>
        /// FormIsValid starts false and changes only when the Name indexer runs, so OK stays
        /// disabled until Name has been validated.
        /// </summary>
        public bool CanExecuteOkCommand(object parameter)
        {
            return FormIsValid;
        }

        public void ExecuteOkCommand(object parameter)
        {
            ICollection<string> anchorIdsToUseForRule = GetAnchorIdsToUseForRule();
            // For every mode except sum-all, this call already creates the rules and adds them to
            // the document; sum-all returns 0 and is handled below.
            int rulesCreatedCount = GetCreatedRulesCount(anchorIdsToUseForRule);

            if (IsSumAll)
            {
                ICustomValidationRuleViewModel customValidationRuleViewModel = _customValidationRuleFactory.Create();

                customValidationRuleViewModel.Name = Name;
                customValidationRuleViewModel.AnchorIds.AddRange(anchorIdsToUseForRule);
                customValidationRuleViewModel.IsActive = true;
                IExpressionDataBag expressionDataBag = _expressionDataService.GetExpressionData(anchorIdsToUseForRule, _currentDocumentService.CurrentDocument);
                // Identity delegates give a plain sum with no total subtracted: ids a, b, c yield
                // "a+b+c". Unlike the other modes, there is no minimum anchor count here.
                string invariantExpression = GenerateInvariantExpressionForAnchorIds(anchorIdsToUseForRule, id => id, exp => exp);

                // The rule keeps both the id-based invariant expression and the form the
                // expression service derives from it with the data bag.
                customValidationRuleViewModel.RuleExpression = _expressionDataService.ConvertToExpressionWithAnchorNames(invariantExpression, expressionDataBag);
                customValidationRuleViewModel.InvariantExpression = invariantExpression;
                _currentDocumentService.CurrentDocument.CustomValidationRules.Add(customValidationRuleViewModel);
                customValidationRuleViewModel.StartChangeTracking();
                // Overrides the 0 returned for sum-all, so the message reports the single rule
                // just added.
                rulesCreatedCount = 1;
            }

            // The singular message is used for both 0 and 1, and the plural one from 2 upward.
            _messageService.ShowInformation(rulesCreatedCount <= 1 ?
                string.Format(Properties.Resources.AutoGenerateCustomValidationRuleViewModelNumberOfRuleGeneratedMessage, rulesCreatedCount) :
                string.Format(Properties.Resources.AutoGenerateCustomValidationRuleViewModelNumberOfRulesGeneratedMessage, rulesCreatedCount));
            // These steps run only after every rule has been added, so the refreshed validation
            // list and the dirty flag cover them all; raising RequestClose closes the dialog.
            _cVvm.Initialize();
            _currentDocumentService.CurrentDocument.MakeDirty();
            RequestClose.Raise(this, new EventArgs());
            _logger.Info("Validation rule " + Name + " auto-generated.");
        }

        private ICollection<string> GetAnchorIdsToUseForRule()
        {
            // Duplicates are removed so each anchor appears once in the expression, and ToList
            // yields a mutable list that the single-rule path shrinks with Remove.
            return _selectedMonetaryDataObjects.Select(ob => ob.Id).Distinct().ToList();
        }

        private int GetCreatedRulesCount(ICollection<string> anchorIdsToUseForRule)
        {
            if (IsSumAll)
            {
                return 0;
            }

            // The per-row or per-column path wins over the single-rule path, and it still uses the
            // first-or-last total setting.
            if (IsPerRow || IsPerColumn)
            {
                return CreateCustomValidationRuleForLastOrFirstObjectAsTotal();
            }

            return CreateCustomValidationRuleNotPerRowOrColumn(anchorIdsToUseForRule);
        }

        /// <summary>
        /// Builds one rule over every selected anchor. AnchorIds is filled before the total is
        /// removed, so it keeps all ids in selection order, the total included.
        /// </summary>
        private int CreateCustomValidationRuleNotPerRowOrColumn(ICollection<string> anchorIdsToUseForRule)
        {
            // A rule needs at least two anchors: one total and one addend.
            if (anchorIdsToUseForRule.Count < 2)
            {
                return 0;
            }

            ICustomValidationRuleViewModel customValidationRuleViewModel = _customValidationRuleFactory.Create();

            customValidationRuleViewModel.Name = Name;
            customValidationRuleViewModel.AnchorIds.AddRange(anchorIdsToUseForRule);
            customValidationRuleViewModel.IsActive = true;
            // The data bag is fetched while the list still holds the total, so the total's data is
            // in the bag for the expression conversion.
            IExpressionDataBag expressionDataBag = _expressionDataService.GetExpressionData(anchorIdsToUseForRule, _currentDocumentService.CurrentDocument);
            // Removing the total from the shared list also changes the caller's collection, so the
            // sum-all branch must not use this list afterwards; it doesn't, because the two modes
            // exclude each other.
            string anchorIdToRemove = IsLastObjectTheTotal ? anchorIdsToUseForRule.Last() : anchorIdsToUseForRule.First();

            // The ids are distinct at this point, so Remove drops exactly the total.
            anchorIdsToUseForRule.Remove(anchorIdToRemove);
            // Example with ids a, b, c and last as total: "(a+b)-c". With first as total:
            // "a-(b+c)". The remaining list always holds at least one id.
            string invariantExpression = GenerateInvariantExpressionForAnchorIds(anchorIdsToUseForRule, id => "(" + id, exp => IsLastObjectTheTotal ? exp + ")-" + anchorIdToRemove : anchorIdToRemove + "-" + exp + ")");

            customValidationRuleViewModel.RuleExpression = _expressionDataService.ConvertToExpressionWithAnchorNames(invariantExpression, expressionDataBag);
            customValidationRuleViewModel.InvariantExpression = invariantExpression;
            _currentDocumentService.CurrentDocument.CustomValidationRules.Add(customValidationRuleViewModel);
            customValidationRuleViewModel.StartChangeTracking();
            return 1;
        }

        private int CreateCustomValidationRuleForLastOrFirstObjectAsTotal()
        {
            // The loops walk the bounding rectangle of the selected cells. In per-column mode the
            // outer loop runs over columns and the inner one over rows; in per-row mode the
            // variable named col holds row indices and ro holds cell indices. Example: cells in
            // rows 1–3 and columns 0–2, per row: the outer loop runs 1..3 and the inner one 0..2.
            // If both flags are set, per-column wins. Min and Max throw on empty lists, so at
            // least one table cell must have been collected.
            int colStartIndex = IsPerColumn ? _columnIndices.Min() : _rowIndices.Min();
            int rowStartIndex = IsPerColumn ? _rowIndices.Min() : _columnIndices.Min();
            int colEndIndex = IsPerColumn ? _columnIndices.Max() : _rowIndices.Max();
            int rowEndIndex = IsPerColumn ? _rowIndices.Max() : _columnIndices.Max();
            // Grows on every outer step, even one that makes no rule, so a rule is numbered by its
            // position in the rectangle: the third selected row is "Row 3" even if row 2 produced
            // nothing.
            int rowOrColIndex = 0;
            int rulesCreatedCount = 0;
            Document doc = _currentDocumentService.CurrentDocument.CurrentSegment.NewContent;

            for (int col = colStartIndex; col <= colEndIndex; col++)
            {
                rowOrColIndex++;
                List<string> anchorIdsPerRowOrColumn = new List<string>();

                for (int ro = rowStartIndex; ro <= rowEndIndex; ro++)
                {
                    // Row.Index is the row's position and c.Index the cell's position in its row.
                    // Rectangle positions with no selected cell give null and are skipped.
                    TableCell cell = _selectedTableCells.FirstOrDefault(c =>
                        c.Row.Index == (IsPerColumn ? ro : col) &&
                        c.Index == (IsPerColumn ? col : ro));

                    if (cell != null)
                    {
                        // Takes the anchor bookmarks inside the cell's range and keeps only ids
                        // that belong to the selected monetary objects, so other anchors in the
                        // same cell are ignored.
                        IEnumerable<string> IdsInCell = doc.GetFromCurrentSubDocument(sd => sd.Bookmarks.Get(cell.Range).Where(b => b.IsAnchorBookmark())
                                                                               .Select(b => b.GetTagAnchorId()).Where(id => _selectedMonetaryDataObjects.Any(it => it.Id == id)).ToList());

                        anchorIdsPerRowOrColumn.AddRange(IdsInCell);
                    }
                }

                // At least two ids are needed, one total and one addend; a row or column with
                // fewer makes no rule but still uses up its number.
                if (anchorIdsPerRowOrColumn.Count > 1)
                {
                    IExpressionDataBag expressionDataBag = _expressionDataService.GetExpressionData(anchorIdsPerRowOrColumn, _currentDocumentService.CurrentDocument);
                    // The last id comes from the cell farthest along the inner loop: the rightmost
                    // cell per row, or the bottom cell per column.
                    string anchorIdToRemove = IsLastObjectTheTotal ? anchorIdsPerRowOrColumn.Last() : anchorIdsPerRowOrColumn.First();

                    anchorIdsPerRowOrColumn.Remove(anchorIdToRemove);
                    string invariantExpression = GenerateInvariantExpressionForAnchorIds(anchorIdsPerRowOrColumn, id => "(" + id, exp => IsLastObjectTheTotal ? exp + ")-" + anchorIdToRemove : anchorIdToRemove + "-" + exp + ")");
                    ICustomValidationRuleViewModel customValidationRuleViewModel = _customValidationRuleFactory.Create();

                    // The total is appended after the addends, so here AnchorIds always ends with
                    // the total, whichever end was chosen.
                    customValidationRuleViewModel.AnchorIds.AddRange(anchorIdsPerRowOrColumn);
                    customValidationRuleViewModel.AnchorIds.Add(anchorIdToRemove);
                    // Example: Name "Totals", per column, third column gives "Totals - Column 3",
                    // or "Totals - Column 3(1)" if that name is taken.
                    customValidationRuleViewModel.Name = GetNewRuleName(Name, IsPerColumn ? "Column" : "Row", rowOrColIndex);
                    customValidationRuleViewModel.IsActive = true;
                    customValidationRuleViewModel.InvariantExpression = invariantExpression;
                    customValidationRuleViewModel.RuleExpression = _expressionDataService.ConvertToExpressionWithAnchorNames(invariantExpression, expressionDataBag);
                    _currentDocumentService.CurrentDocument.CustomValidationRules.Add(customValidationRuleViewModel);
                    customValidationRuleViewModel.StartChangeTracking();
                    rulesCreatedCount++;
                }
            }

            return rulesCreatedCount;
        }

        /// <summary>
        /// The first id goes through getExpressionStart, each later id is appended after "+", and
        /// finalizeExpression wraps the result. Example with x, y and total t as last: "(x", then
        /// "(x+y", then "(x+y)-t".
        /// </summary>
        private static string GenerateInvariantExpressionForAnchorIds(IEnumerable<string> anchorIds, Func<string, string> getExpressionStart, Func<string, string> finalizeExpression)
        {
            return finalizeExpression(anchorIds.Aggregate(string.Empty, (current, id) => string.IsNullOrEmpty(current) ? getExpressionStart(id) : current + "+" + id));
        }

        /// <summary>
        /// Tries the plain name, then suffixes (1), (2) and so on until no existing rule has that
        /// name. Rules from earlier iterations of the same run are already in the collection, so
        /// they are checked too.
        /// </summary>
        private string GetNewRuleName(string ruleName, string rowOrColumn, int rowOrColumnIndex)
        {
            bool appendedIndex = false;
            int copyNum = 0;

            while (true)
            {
                string newRuleName = !appendedIndex ? string.Format("{0} - {1} {2}", ruleName, rowOrColumn, rowOrColumnIndex) : string.Format("{0} - {1} {2}({3})", ruleName, rowOrColumn, rowOrColumnIndex, copyNum);

                if (!_currentDocumentService.CurrentDocument.CustomValidationRules.Items.Any(rule => rule.Name == newRuleName))
                {
                    return newRuleName;
                }

                appendedIndex = true;
                copyNum++;
            }
        }

        #endregion INITIALIZATION

        #region PROPERTIES

        /// <summary>
        /// Set only by the Name indexer, which also raises its change notification.
        /// </summary>
        public bool FormIsValid { get; private set; }

        public string Name
        {
            get { return _name; }
            set { SetValue(ref _name, value, () => Name); }
        }

        public bool IsPerRow
        {
            get { return _isPerRow; }
            set { SetValue(ref _isPerRow, value, () => IsPerRow); }
        }

        public bool IsPerColumn
        {
            get { return _isPerColumn; }
            set { SetValue(ref _isPerColumn, value, () => IsPerColumn); }
        }

        public bool IsEnabledPerRow
        {
            get { return _isEnabledPerRow; }
            set { SetValue(ref _isEnabledPerRow, value, () => IsEnabledPerRow); }
        }

        public bool IsEnabledPerColumn
        {
            get { return _isEnabledPerColumn; }
            set { SetValue(ref _isEnabledPerColumn, value, () => IsEnabledPerColumn); }
        }

        public bool IsLastObjectTheTotal
        {
            get { return _isLastObjectTheTotal; }
            set { SetValue(ref _isLastObjectTheTotal, value, () => IsLastObjectTheTotal); }
        }

        public bool IsFirstObjectTheTotal
        {
            get { return _isFirstObjectTheTotal; }
            set { SetValue(ref _isFirstObjectTheTotal, value, () => IsFirstObjectTheTotal); }
        }

        public bool IsSumAll
        {
            get { return _isSumAll; }
            set { SetValue(ref _isSumAll, value, () => IsSumAll); }
        }

        public ICommand OkCommand { get; set; }

        #endregion PROPERTIES

        #region METHODS

        /// <summary>
        /// Raised once the rules are created; the dialog's handler closes the window.
        /// </summary>
        public event EventHandler<EventArgs> RequestClose;

        /// <summary>
        /// Must be called before the OK command, since it sets the selection and index lists that
        /// command reads.
        /// </summary>
        public void Initialize(IReadOnlyCollection<ITagAnchor> selectedMonetaryDataObjects, bool selectionSpansMultipleParagraphs)
        {
            _rowIndices = new List<int>();
            _columnIndices = new List<int>();
            _selectedMonetaryDataObjects = selectedMonetaryDataObjects;
            Document doc = _currentDocumentService.CurrentDocument.CurrentSegment.NewContent;
            SelectionCollection searchSelections = _currentDocumentService.CurrentDocument.CurrentSegment.NewContent.Selections;

            foreach (DocumentRange searchSelection in searchSelections)
            {
                TableCell cell;

                // For each selection that starts inside a table cell, adds every cell of that
                // cell's row whose start lies in any selection. Rows in which no selection starts
                // contribute no cells.
                if (doc.TryGetTableCell(searchSelection.Start).Match(out cell))
                {
                    _selectedTableCells.AddRange(searchSelections.SelectMany(s => cell.Row.Cells.Where(c => s.Contains(c.Range.Start))));
                }
            }

            foreach (TableCell tableCell in _selectedTableCells)
            {
                _rowIndices.Add(tableCell.Row.Index);
                _columnIndices.Add(tableCell.Index);
            }

            // The indices are still collected, but with a multi-paragraph selection the per-row
            // and per-column options stay off.
            if (selectionSpansMultipleParagraphs)
            {
                IsEnabledPerRow = false;
                IsEnabledPerColumn = false;
                return;
            }

            // The cells must span at least two distinct rows and two distinct columns; a single
            // row of three cells, for example, leaves both options disabled.
            IsEnabledPerRow = _rowIndices.Distinct().Count() >= 2 && !(_columnIndices.Distinct().Count() < 2);
            IsEnabledPerColumn = IsEnabledPerRow;
        }

        /// <summary>
        /// Setting one mode flag to true clears the other two. Setting a flag to false changes
        /// nothing else, so the cascade ends and all three can be false; the rule paths then take
        /// the first id as the total.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsLastObjectTheTotal":
                    if (IsLastObjectTheTotal)
                    {
                        IsFirstObjectTheTotal = false;
                        IsSumAll = false;
                    }
                    break;
                case "IsFirstObjectTheTotal":
                    if (IsFirstObjectTheTotal)
                    {
                        IsLastObjectTheTotal = false;
                        IsSumAll = false;
                    }
                    break;
                case "IsSumAll":
                    if (IsSumAll)
                    {
                        IsFirstObjectTheTotal = false;
                        IsLastObjectTheTotal = false;
                    }
                    break;
            }

            // The cascaded setters raise their notifications first, so listeners see the cleared
            // flags before the flag that caused them.
            base.OnPropertyChanged(e);
        }

        #region IDataErrorInfo

        /// <summary>
        /// There is no object-level error; validation is done per property in the indexer.
        /// </summary>
        public string Error { get { return null; } }

        /// <summary>
        /// Only Name is validated. As a side effect, each validation sets FormIsValid and raises
        /// its notification, which is how the OK command's enabled state follows the name.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                string error = string.Empty;

                if (propertyName == "Name")
                {
                    // Empty names and names already used by a rule fail alike and share one
                    // message.
                    if (_currentDocumentService.CurrentDocument.CustomValidationRules.Items.Any(d => d.Name == Name) || string.IsNullOrEmpty(Name))
                    {
                        FormIsValid = false;
                        error = Properties.Resources.AutoGenerateCustomValidationRuleViewModelNameEmptyErrorMessage;
                    }
                    else
                    {
                        FormIsValid = true;
                    }

                    // Raised on every validation of Name, even when the value did not change.
                    OnPropertyChanged("FormIsValid");
                }

                return error;
            }
        }

        #endregion IDataErrorInfo

        #endregion METHODS
    }
}
