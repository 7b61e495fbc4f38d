/*
 * Provides shared Excel behaviour for multi-adaptor configuration view models, and leaves row
 * loading and the adaptor type to subclasses. When a grid is assigned, its selection changes
 * become anchor ids that are raised as a scroll-to-anchors request. Connection lists come from the
 * data service's generic connections for the Excel provider type, converted through the injected
 * factory, while the connection picker stays hidden.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using Services.Contracts.Data;
using Services.Contracts.Tagging;
using Services.Presentation.Contracts;
using Telerik.Windows.Controls;
using Common;
using Common.Interfaces;
using Data;
using EnsureThat;

namespace Excel
{
    public abstract class ExcelBaseMultiAdaptorConfigurationViewModel : BaseMultiAdaptorConfigurationViewModel
    {
        private ExcelConnectionProvider _provider;
        private RadGridView _grid;
        private readonly IExcelDataConnectionFactory _excelDataConnectionFactory;

        protected ExcelBaseMultiAdaptorConfigurationViewModel(IDataService dataService, IExcelDataConnectionFactory excelDataConnectionFactory, IDocumentEditorState documentEditorState,
            IAnchorPositionService anchorPositionService) 
            : base(dataService, documentEditorState)
        {
            Ensure.That(excelDataConnectionFactory, nameof(excelDataConnectionFactory)).IsNotNull();
            Ensure.That(anchorPositionService, nameof(anchorPositionService)).IsNotNull();

            _excelDataConnectionFactory = excelDataConnectionFactory;
        }

        

        public abstract override void LoadRows(CancellationToken ct);

        /// <summary>
        /// Excel multi-adaptor views name no single connection, and the connection selector below
        /// is collapsed.
        /// </summary>
        public override string SelectedConnectionName
        {
            get { return string.Empty; }
        }

        public override Visibility ConnectionsVisibility
        {
            get { return Visibility.Collapsed; }
        }

        public override RadGridView Grid
        {
            get { return _grid; }
            set
            {
                // The handler is detached from the previous grid first, so a grid that has been
                // swapped out no longer raises scroll requests here; the weak manager also keeps
                // the grid from holding this view model alive.
                if (_grid != null)
                {
                    WeakEventManager<RadGridView, SelectionChangeEventArgs>.RemoveHandler(_grid, nameof(RadGridView.SelectionChanged), SelectionChanged);
                }
                _grid = value;
                if (_grid != null)
                {
                    WeakEventManager<RadGridView, SelectionChangeEventArgs>.AddHandler(_grid, nameof(RadGridView.SelectionChanged), SelectionChanged);
                }
                OnPropertyChanged(nameof(Grid));
            }
        }

        internal IEnumerable<ExcelDataConnection> GetConnections()
        {
            // Filters by the Excel provider's assembly-qualified type name, converts each generic
            // connection through the factory, and materializes the result with ToList so callers
            // get a fixed snapshot.
            return GetGenericConnectionsSortedByName(typeof(ExcelConnectionProvider).AssemblyQualifiedName).Select(_excelDataConnectionFactory.FromGenericConnection).ToList();
        }

        internal ExcelConnectionProvider Provider
        {
            get
            {
                // Fetched from the data service on first access and cached after that; the
                // explicit cast throws if the registered provider is of another type.
                return _provider ?? (_provider = (ExcelConnectionProvider)DataService.GetConnectionProvider(ExcelConnectionProvider.ConnectionType));
            }
        }

        public ICommand FindAndReplaceCommand { get; set; }

        public abstract override string AdaptorType { get; }

        /// <summary>
        /// Handles the SelectionChanged event of the grid.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangeEventArgs" /> instance containing the event data.</param>
        private void SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            // Every selected item must be an IProcessableRow, or the cast throws; for example, two
            // selected rows yield a list of their two anchor ids.
            var anchorIds = Grid.SelectedItems.Select(item => ((IProcessableRow) item).AnchorId).ToList();

            RaiseScrollToAnchors(new ScrollToAnchorEventArgs { AnchorIds = anchorIds });
        }
    }
}
