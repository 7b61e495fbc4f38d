/*
 * Resets the data tags panel search: empties the search text, passes it to the taxonomy viewer,
 * and walks every node of the presentation tree to restore full opacity and remove the glow
 * highlight. CanExecute is always true.
 */
using log4net;

using Unity;

using Common.ViewModelInfrastructure;
using GalveRia.DataTagsPanel;
using TaxonomyData;

namespace GalveRia.Commands
{
	public class ClearDataTagsCommand : Command
	{
		#region Fields
		private IUnityContainer _container;
		private DataTagsPanelViewModel _dtvm;
		#endregion

		#region Constructor
		public ClearDataTagsCommand(IUnityContainer container, DataTagsPanelViewModel dtvm)
		{
			_container = container;
			_dtvm = dtvm;
		}
		#endregion

		#region Public Methods

		public override bool CanExecute(object parameter)
		{
			return true;
		}

		public override void Execute(object parameter)
		{
			_log.Info("Clear Data Tags panel search textbox");
			_dtvm.SearchText = string.Empty;
			_dtvm.SetSearchTextInTaxonomyViewer();

			foreach (var node in _dtvm.DataTagsPresentation.Children)
			{
				ClearOpacity(node);
			}
		}

		/// <summary>
		/// Depth-first recursion that resets a node before its children; the panel's header text,
		/// search list and found count are reset at every visited node, always to the same values.
		/// </summary>
		private void ClearOpacity(TaxonomyNodeSlim tn)
		{
			tn.SearchOpacity = 1.0;
			tn.GlowSize = 0;
			tn.GlowColor = System.Windows.Media.Colors.Transparent;
			foreach (var child in tn.Children)
			{
				ClearOpacity(child);
			}
			_dtvm.DataTagsHeaderText = string.Empty;
			_dtvm.SearchLinkedList.Clear();
			_dtvm.SearchFoundValue = 0;
		}

		#endregion

		#region Fields
		private static ILog _log = LogManager.GetLogger(typeof(ClearDataTagsCommand));
		#endregion
	}
}
