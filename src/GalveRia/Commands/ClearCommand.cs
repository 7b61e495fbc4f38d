/*
 * Resets the taxonomy search in the Primary Tags panel. It empties the search text and pushes it
 * to the viewer, then restores every node under the currently shown root to full opacity with no
 * glow. Finally it clears the header text, the list of search matches and the match count.
 */
using Unity;
using TaxonomyData;
using System.Windows.Media;

namespace GalveRia.Commands
{
    public class ClearCommand : Common.ViewModelInfrastructure.Command
    {
        #region Private Members
        private IUnityContainer _container;
        private TaxonomyViewModel _tvm;
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(ClearCommand));
        #endregion

        #region Constructor
        public ClearCommand(IUnityContainer container, TaxonomyViewModel tvm)
        {
            _container = container;
            _tvm = tvm;
        }
        #endregion

        #region ICommand Members

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            _log.Info("Clear Primary Tags panel search textbox");
            _tvm.SearchText = "";
            _tvm.SetSearchTextInTaxonomyViewer();
            // Only the hierarchy currently on screen is reset: the core root when
            // ShouldShowCoreTaxonomyHierarchy is true, otherwise the extension root.
            TaxonomyNode currentRoot = (_tvm.ShouldShowCoreTaxonomyHierarchy)
                ? _tvm.CoreRootNode
                : _tvm.ExtensionRootNode;

            // The root node itself is not passed to ClearOpacity, only its subtrees; a null root
            // or a null child collection skips the node reset.
            if (currentRoot != null && currentRoot.Children != null) foreach (TaxonomyNode tn in currentRoot.Children) { ClearOpacity(tn); }
            _tvm.PrimaryTagsHeaderText = string.Empty;
            _tvm.SearchLinkedList.Clear();
            _tvm.SearchFoundValue = 0;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Walks the subtree depth-first, setting opacity to 1, glow size to 0 and a transparent
        /// glow on each node before recursing into its children.
        /// </summary>
        private void ClearOpacity(TaxonomyNode tn)
        {
            tn.SearchOpacity = 1;
            tn.GlowSize = 0;
            tn.GlowColor = Colors.Transparent;

            foreach (TaxonomyNode child in tn.Children)
            {
                ClearOpacity(child);
            }
            _tvm.PrimaryTagsHeaderText = string.Empty;
            _tvm.SearchLinkedList.Clear();
            _tvm.SearchFoundValue = 0;
        }
        #endregion
    }
}
