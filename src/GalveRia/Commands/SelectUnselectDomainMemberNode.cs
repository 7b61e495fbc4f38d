/*
 * Logs and forwards a request to select or unselect a domain member node. Execute builds a log
 * message naming the member and either the contextually selected tags or the taxonomy's selected
 * node. It then passes the node to the application menu's secondary-tags tree when a document is
 * open and that split button is open, and to the taxonomy tree otherwise.
 */
using log4net;
using Unity;
using Data;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using System.Linq;

namespace GalveRia.Commands
{
    public class SelectUnselectDomainMemberNode : Command
    {
        private IUnityContainer _container;
        private TaxonomyViewModel _tvm = null;
        private ApplicationMenuViewModel _avm = null;
        private static readonly ILog _log = LogManager.GetLogger(typeof(SelectUnselectDomainMemberNode));

        public SelectUnselectDomainMemberNode(IUnityContainer container, TaxonomyViewModel tvm, ApplicationMenuViewModel avm)
        {
            _container = container;
            _tvm = tvm;
            _avm = avm;
        }

        public override bool CanExecute(object parameter)
        {
            // The command is disabled while the main window is closing.
            return !_avm.IsInWindowClosingProcess;
        }

        public override void Execute(object parameter)
        {

            var domainMemberNode = parameter as TaxonomyData.IDomainMemberNode;
            // domainMemberNode may be null when the parameter is not a domain member; the message
            // then has an empty name.
            var message = "Select/unselect \"" + domainMemberNode?.Name + "\" domain member node";

            // Contextually selected tags take precedence in the message; the taxonomy's selected
            // node is named only when no such tags exist.
            if (_avm.ContextualSelectedTags.IsNotEmpty())
            {
                var tagNames = string.Join(", ", _avm.ContextualSelectedTags.Select(t => t.ElementName));
                message += " for \"" + tagNames + "\" tag(s).";
            }
            else
            {
                var node = _tvm.SelectedNode;
                if (node != null)
                {
                    message += " for \"" + node.Name + "\" taxonomy node.";
                }
            }

            _log.Info(message);

            // With no document open, the taxonomy tree always receives the node, whatever the
            // state of the split button.
            if (_avm.CurrentDocument == null)
            {
                _tvm.SelectTreeViewItem(domainMemberNode);
            }
            else
            {
                if (_avm.IsApplicationMenuSecondaryTagsSplitButtonOpen)
                {
                    _avm.SelectApplicationMenuSecondaryTagsTreeViewItem(domainMemberNode);
                }
                else
                {
                    _tvm.SelectTreeViewItem(domainMemberNode);
                }
            }
        }
    }
}
