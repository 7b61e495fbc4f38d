/*
 * Clears the secondary tags search in the taxonomy view model and removes search highlighting from
 * each selected hypercube and its dimension trees. Execute resets the search text and viewer, then
 * resets each hypercube's own visuals and sends every dimension, by its exact runtime type, to a
 * ClearOpacity overload that recurses through domains and their children. The header text, result
 * list and found count are reset once at the end.
 */
using System.Linq;

using log4net;

using Unity;

using Common.ViewModelInfrastructure;
using TaxonomyData;

namespace GalveRia.Commands
{
	public class ClearSecondaryTagsCommand : Command
	{
		#region Fields
		private IUnityContainer _container;
		private TaxonomyViewModel _tvm;
		#endregion

		#region Constructor
		public ClearSecondaryTagsCommand(IUnityContainer container, TaxonomyViewModel tvm)
		{
			_container = container;
			_tvm = tvm;
		}
		#endregion

		#region Public Methods

		public override bool CanExecute(object parameter)
		{
			return true;
		}

		public override void Execute(object parameter)
		{
			_log.Info("Clear Secondary Tags search textbox.");
			_tvm.SearchTextSecondaryTree = string.Empty;
			_tvm.SetSearchTextInSecondaryTagsTaxonomyViewer();

			foreach (var node in _tvm.SelectedTagsHypercubes)
			{
				node.SearchOpacity = 1.0;
				node.GlowSize = 0;
				node.GlowColor = System.Windows.Media.Colors.Transparent;
				node.Dimensions.ToList().ForEach(t =>
				{
					// The exact type comparison means a subclass of either node type matches
					// neither branch and keeps its highlighting.
					if (t.GetType() == typeof(TypedDimensionNode))
					{
						ClearOpacity(t as TypedDimensionNode);
					}
					if (t.GetType() == typeof(DimensionNode))
					{
						ClearOpacity(t as DimensionNode);
					}
				});
			}
			_tvm.SecondaryTagsHeaderText = string.Empty;
			_tvm.SearchLinkedListSecondary.Clear();
			_tvm.SearchFoundValueSecondary = 0;
		}

		private void ClearOpacity(TypedDimensionNode tn)
		{
			tn.SearchOpacity = 1.0;
			tn.GlowSize = 0;
			tn.GlowColor = System.Windows.Media.Colors.Transparent;
			foreach (var domain in tn.Domains)
			{
				// Every domain under a typed dimension is cast to TypedDomainMemberNode, so a
				// domain of any other type throws InvalidCastException.
				ClearOpacity((TypedDomainMemberNode)domain);
			}
		}

		private void ClearOpacity(TypedDomainMemberNode tn)
		{
			tn.SearchOpacity = 1.0;
			tn.GlowSize = 0;
			tn.GlowColor = System.Windows.Media.Colors.Transparent;
			foreach (var child in tn.Children)
			{
				// Children are cast the same way and reset depth-first, each node before its
				// subtree.
				ClearOpacity((TypedDomainMemberNode)child);
			}
		}

		private void ClearOpacity(DimensionNode tn)
		{
			tn.SearchOpacity = 1.0;
			tn.GlowSize = 0;
			tn.GlowColor = System.Windows.Media.Colors.Transparent;
			foreach (var domain in tn.Domains)
			{
				// Untyped dimensions follow the same pattern with DomainMemberNode casts.
				ClearOpacity((DomainMemberNode)domain);
			}
		}

		private void ClearOpacity(DomainMemberNode tn)
		{
			tn.SearchOpacity = 1.0;
			tn.GlowSize = 0;
			tn.GlowColor = System.Windows.Media.Colors.Transparent;
			foreach (var child in tn.Children)
			{
				ClearOpacity((DomainMemberNode)child);
			}
		}

		#endregion

		#region Fields
		private static ILog _log = LogManager.GetLogger(typeof(ClearSecondaryTagsCommand));
		#endregion
	}
}
