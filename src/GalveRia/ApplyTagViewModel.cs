/*
 * Applies a taxonomy node to table cell anchors by forwarding to the tables document editor's
 * PerformDropTag. ApplyTagToSelection takes the node and the value-update setting from the data
 * tags panel, and the anchors from the editor's selected cells.
 */
using System.Collections.Generic;
using System.Linq;
using Unity;
using Data.Interfaces;
using Common.ViewModelInfrastructure;
using GalveRia.DataTagsPanel;
using TaxonomyData;

namespace GalveRia
{
	using global::Controls.TableEditor.Interfaces;

	internal sealed class ApplyTagViewModel : ViewModel, IApplyTag
	{
		private readonly TablesDocumentEditorViewModel _tablesDocumentEditor;
		private readonly IUnityContainer _container;

		public ApplyTagViewModel(TablesDocumentEditorViewModel tablesDocumentEditor, IUnityContainer container)
		{
			_tablesDocumentEditor = tablesDocumentEditor;
			_container = container;
		}

		public void ApplyTagToSelection()
		{
			// The panel view model is resolved from the container on every call rather than
			// stored, so its current selection is used.
			var dataTagsPanelViewModel = _container.Resolve<DataTagsPanelViewModel>();

			// The panel's "value updating disabled" flag is inverted to form the updateValue parameter.
			ApplyTag(dataTagsPanelViewModel.SelectedNode, _tablesDocumentEditor.SelectedCellAnchorIds, !dataTagsPanelViewModel.IsDataAdaptorValueUpdatingDisabled);
		}
		
		public void ApplyTag(TaxonomyNodeBase taxonomyNode, IEnumerable<string> anchorIds, bool updateValue)
		{
			// The anchor ids are copied into a list before the call, so a lazy sequence is
			// enumerated once here.
			_tablesDocumentEditor.PerformDropTag(taxonomyNode, anchorIds.ToList(), updateValue);
		}
	}
}
