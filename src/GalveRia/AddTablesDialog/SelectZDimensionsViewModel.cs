/*
 * Lets the user pick one member for each Z dimension of a table layout and turns the picks into
 * table references in the parent view model's SelectedTables. Initialise builds one child view
 * model for each TableZDimension and relays their add-dimension requests upward. TableDefinition,
 * ParentViewModel and ExistingTableReferences must be set before the commands are queried or run,
 * because the enable checks and CanSave read them. Every add path rejects a constraint set that
 * matches an existing reference. Closing goes through RequestClose, whose true or false value the
 * dialog turns into its DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.ComponentModel;
using System.Text;
using Unity;

using log4net;
using Common.Extensions;
using Kent.Boogaart.HelperTrinity.Extensions;

namespace GalveRia.AddTablesDialog
{
    /// <summary>
    /// SelectZDimensionsViewModel class
    /// </summary>	
    public class SelectZDimensionsViewModel : Common.ViewModelInfrastructure.ViewModel
    {
        /// <summary>
        /// Used only by Initialise, to resolve one ZDimensionViewModel for each dimension.
        /// </summary>
        private IUnityContainer _container;

        private Services.Application.Contracts.MessageService.IMessageService _messageService;

        private readonly FixedFormatTables.Contracts.ITableReferenceGenerationService _tableReferenceGenerationService;
        private readonly Services.Contracts.CurrentDocument.ICurrentDocumentService _currentDocumentService;

        private static readonly ILog _log = LogManager.GetLogger(typeof(SelectZDimensionsViewModel));

        /// <summary>
        /// Raised with true by add-and-close, and with false by cancel, add-all and a relayed
        /// add-dimension request.
        /// </summary>
        public event EventHandler<Data.RequestCloseEventArgs> RequestClose;
        /// <summary>
        /// Re-raised from a child view model when its special add-dimension-member entry is chosen.
        /// </summary>
        public event EventHandler<Data.TypedDomainEventArgs> AddTableDimension;

        public ICommand AddAllCommand { get; private set; }

        public ICommand AddAnotherCommand { get; private set; }

        public ICommand AddAndCloseCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public List<Data.TableZDimension> TableZDimensions { get; set; }

        public ObservableCollection<ZDimensionViewModel> Dimensions { get; private set; }

        /// <summary>
        /// Rebuilt from the current selections on every read, so it always reflects the latest
        /// choice in each dimension.
        /// </summary>
        public List<Data.TableAxisConstraint> SelectedConstraints
        {
            get { return GetSelectedConstraints(); }
        }

        /// <summary>
        /// Passes the selected member's name from each dimension, in Dimensions order, to the
        /// consolidated Z-code display helper.
        /// </summary>
        public string SelectedMemberNames
        {
            get
            {
                return Data.CellCodeStringHelper.GetConsolidatedZCodeDisplayString(Dimensions.Select(dim => dim.SelectedDimensionMember.Name));
            }
        }

        /// <summary>
        /// Holds one cell code for each dimension, in order; it expects every dimension to have a
        /// selected member.
        /// </summary>
        public List<Data.CellCode> SelectedCellCodes
        {
            get { return GetSelectedCellCodes(); }
        }

        /// <summary>
        /// CanSave compares against this list, and it must not be null when an add runs. Each add
        /// refreshes it from the parent, so later adds also see the tables just added.
        /// </summary>
        public List<Data.Interfaces.ITableReference> ExistingTableReferences { get; set; }

        public AddTablesViewModel ParentViewModel { get; set; }

        public Data.TableLayoutDefinition TableDefinition { get; set; }

        public SelectZDimensionsViewModel(IUnityContainer container, Services.Application.Contracts.MessageService.IMessageService messageService, FixedFormatTables.Contracts.ITableReferenceGenerationService tableReferenceGenerationService, Services.Contracts.CurrentDocument.ICurrentDocumentService currentDocumentService)
        {
            _container = container;
            _messageService = messageService;

            _tableReferenceGenerationService = tableReferenceGenerationService;
            _currentDocumentService = currentDocumentService;

            Dimensions = new ObservableCollection<ZDimensionViewModel>();

            AddAndCloseCommand = new Common.ViewModelInfrastructure.DelegateCommand(ExecuteAddAndCloseCommand, CanExecuteAddAndCloseCommand);
            CancelCommand = new Common.ViewModelInfrastructure.DelegateCommand(ExecuteCancelCommand, CanExecuteCancelCommand);
            AddAnotherCommand = new Common.ViewModelInfrastructure.DelegateCommand(ExecuteAddAnotherCommand, CanExecuteAddAnotherCommand);
            AddAllCommand = new Common.ViewModelInfrastructure.DelegateCommand(ExecuteAddAllCommand, CanExecuteAddAllCommand);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine(">>> OnPropertyChanged('{0}')", (object)e.PropertyName);

            base.OnPropertyChanged(e);
        }

        #region AddAllCommand
        /// <summary>
        /// Restricts the command only when the definition is both typed dimensional and a typed
        /// sheet. In that case it needs at least one selected constraint and a selected member in
        /// every dimension. The add-and-close and add-another checks apply the same rule.
        /// </summary>
        public bool CanExecuteAddAllCommand(object parameter)
        {
            bool can = true;
            if (TableDefinition.IsTypedDimensional && TableDefinition.IsTypedSheet)
            {
                if (this.SelectedConstraints.Count == 0 || (Dimensions != null && Dimensions.Any(dim => dim.SelectedDimensionMember == null)))
                    can = false;
            }
            return can;
        }

        private void ExecuteAddAllCommand(object parameter)
        {
            // Generates a reference for every combination of Z members, using the current
            // document's typed domain items, then keeps only those whose constraints match no
            // existing reference.
            List<Data.Interfaces.ITableReference> dimensionReferences = _tableReferenceGenerationService.CreateTableReferencesForAllZDimensionCombinations(TableDefinition, ParentViewModel.Taxonomy, _currentDocumentService.CurrentDocument.TypedDomainItems)
                .Where(t => CanSave(t.Constraints.ToList()))
                .ToList();
            ParentViewModel.SelectedTables.AddRange(dimensionReferences);

            // Refreshes the existing list after adding, so a later add-another or add-all treats
            // these tables as duplicates.
            ExistingTableReferences = ParentViewModel.GetExistingReferences(TableDefinition.DefinitionId);

            ParentViewModel.ForceSelectedTablesUpdate();

            // An empty result means every combination already exists; for example, 4 combinations
            // with all 4 present leaves 0 to add. In that case a warning is shown and the dialog
            // stays open.
            if (!dimensionReferences.Any())
            {
                _messageService.ShowWarning(GalveRia.Properties.Resources.SelectZDimensionsViewModelAllTablesExistMessage, GalveRia.Properties.Resources.SelectZDimensionsViewModelDuplicateTableCaption);
                return;
            }

            // Closes with false even though tables were added, because the additions already sit
            // in ParentViewModel.SelectedTables.
            OnRequestClose(false);
        }

        #endregion

        #region AddAndCloseCommand

        private bool CanExecuteAddAndCloseCommand(object parameter)
        {
            bool can = true;
            if (TableDefinition.IsTypedDimensional && TableDefinition.IsTypedSheet)
            {
                if (this.SelectedConstraints.Count == 0 || (Dimensions != null && Dimensions.Any(dim => dim.SelectedDimensionMember == null)))
                    can = false;
            }
            return can;
        }

        /// <summary>
        /// Unlike add-another, this adds nothing to the parent; it only closes with true when the
        /// current constraints are not a duplicate.
        /// </summary>
        private void ExecuteAddAndCloseCommand(object parameter)
        {
            if (CanSave(SelectedConstraints))
                OnRequestClose(true);
            else
                _messageService.ShowWarning(GalveRia.Properties.Resources.SelectZDimensionsViewModelDuplicateTableMessage, GalveRia.Properties.Resources.SelectZDimensionsViewModelDuplicateTableCaption);
        }
        #endregion

        #region CancelCommand

        /// <summary>
        /// Cancel is always enabled and closes with false.
        /// </summary>
        private bool CanExecuteCancelCommand(object parameter)
        {
            return true;
        }

        private void ExecuteCancelCommand(object parameter)
        {
            OnRequestClose(false);
        }
        #endregion

        #region AddAnotherCommand
        private bool CanExecuteAddAnotherCommand(object parameter)
        {
            bool can = true;
            if (TableDefinition.IsTypedDimensional && TableDefinition.IsTypedSheet)
            {
                if (this.SelectedConstraints.Count == 0 || (Dimensions != null && Dimensions.Any(dim => dim.SelectedDimensionMember == null)))
                    can = false;
            }
            return can;
        }

        /// <summary>
        /// Keeps the dialog open, so the user can choose another member combination after each add.
        /// </summary>
        private void ExecuteAddAnotherCommand(object parameter)
        {
            if (CanSave(SelectedConstraints))
            {
                // Builds the combination from each dimension's selected member, in Dimensions
                // order, together with the table code.
                Data.TableZDimensionsCombination dims = new Data.TableZDimensionsCombination(
                    Dimensions.Select(d => d.SelectedDimensionMember).ToList(), 
                    TableDefinition.TableCode);
                Data.Interfaces.ITableReference tableReference = _tableReferenceGenerationService.CreateZDimensionalTableReference(TableDefinition, dims, ParentViewModel.Taxonomy);
                ParentViewModel.SelectedTables.Add(tableReference);

                // Refreshing here makes choosing the same members again fail CanSave with the
                // duplicate warning.
                ExistingTableReferences = ParentViewModel.GetExistingReferences(TableDefinition.DefinitionId);
                ParentViewModel.ForceSelectedTablesUpdate();
            }
            else
                _messageService.ShowWarning(GalveRia.Properties.Resources.SelectZDimensionsViewModelDuplicateTableMessage, GalveRia.Properties.Resources.SelectZDimensionsViewModelDuplicateTableCaption);
        }
        #endregion

        /// <summary>
        /// Call after TableZDimensions is set. If it is null, Dimensions stays empty; otherwise
        /// each call appends one child for each dimension without clearing Dimensions first.
        /// </summary>
        public void Initialise()
        {
            if (TableZDimensions != null)
            {
                foreach (Data.TableZDimension dim in TableZDimensions)
                {
                    var vm = _container.Resolve<ZDimensionViewModel>();
                    // Dimension must be assigned before the child's Initialise, which loads its
                    // members from it and preselects the first one.
                    vm.Dimension = dim;
                    vm.Initialise();

                    vm.AddTableDimension += vm_AddTableDimension;

                    Dimensions.Add(vm);
                }
            }
        }

        /// <summary>
        /// Forwards the child's typed-domain request to this view model's subscribers, then closes
        /// the dialog with false.
        /// </summary>
        private void vm_AddTableDimension(object sender, Data.TypedDomainEventArgs e)
        {
            AddTableDimension.Raise(this, e);

            OnRequestClose(false);
        }

        private void OnRequestClose(bool value)
        {
            RequestClose.Raise(this, new Data.RequestCloseEventArgs { Value = value });
        }

        /// <summary>
        /// Dimensions with no selection are skipped; each selected member contributes a clone of
        /// its constraints.
        /// </summary>
        private List<Data.TableAxisConstraint> GetSelectedConstraints()
        {
            List<Data.TableAxisConstraint> constraints = new List<Data.TableAxisConstraint>();
            foreach (var viewModel in Dimensions)
            {
                if (viewModel.SelectedDimensionMember != null)
                {
                    constraints.AddRange(viewModel.SelectedDimensionMember.Constraints.Clone());
                }
            }
            return constraints;
        }

        /// <summary>
        /// Expects every dimension to have a selected member, since it reads CellCode from each
        /// one.
        /// </summary>
        private List<Data.CellCode> GetSelectedCellCodes()
        {
            List<Data.CellCode> cellCodes = new List<Data.CellCode>();
            foreach (var viewModel in Dimensions)
            {
                cellCodes.Add(viewModel.SelectedDimensionMember.CellCode);
            }
            return cellCodes;
        }

        /// <summary>
        /// Joins the items with single spaces; for example, ["A","B"] gives "A B".
        /// </summary>
        private string GetName(IList<string> list)
        {
            StringBuilder builder = new StringBuilder();
            foreach (string member in list)
            {
                if (list.IndexOf(member) > 0)
                {
                    builder.Append(" ");
                }
                builder.Append(member);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Treats the two sets as equal when their counts match and each left value has a right
        /// constraint with the same Value; order is ignored, so {x,y} equals {y,x}.
        /// </summary>
        private bool AreEqual(IEnumerable<Data.TableAxisConstraint> left, IEnumerable<Data.TableAxisConstraint> right)
        {
            bool areEqual = true;
            areEqual &= left.Count() == right.Count();

            foreach (var leftMember in left)
            {
                var matchingMember = right.Where(member => member.Value == leftMember.Value).FirstOrDefault();
                areEqual &= (matchingMember != null);
            }
            return areEqual;
        }

        /// <summary>
        /// Returns true when there are no existing references. Otherwise it returns false if any
        /// existing reference's constraints equal the given ones.
        /// </summary>
        private bool CanSave(List<Data.TableAxisConstraint> constraints)
        {
            bool canSave = true;
            if (ExistingTableReferences.Count > 0)
            {
                canSave = !ExistingTableReferences.Any(reference => AreEqual(reference.Constraints, constraints));
            }
            return canSave;
        }
    }
}
