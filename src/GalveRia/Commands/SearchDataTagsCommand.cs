/*
 * Searches the data tags hierarchy for the panel view model's search text and works like the
 * primary tags search, but on TaxonomyNodeSlim nodes. Execute resets the shared search list,
 * splits the text into terms and walks the tree from DataTagsPresentation. FindMatches appends
 * each match's backslash-joined path in pre-order and sets each node's opacity and glow, and the
 * header text is built from the found index and the match count. Unlike the primary tags search,
 * only display labels are compared, and no extra glow is added near the root.
 */
using log4net;
using Unity;
using Data;
using GalveRia.DataTagsPanel;
using GalveRia.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Media;
using TaxonomyData;

namespace GalveRia.Commands
{
    using Common.ViewModelInfrastructure;

    public class SearchDataTagsCommand : Command
    {
        private static ILog _log = LogManager.GetLogger(typeof(SearchDataTagsCommand));

        private IUnityContainer _container;
        private DataTagsPanelViewModel _dtvm;

        public SearchDataTagsCommand(IUnityContainer container, DataTagsPanelViewModel dtvm)
        {
            _container = container;
            _dtvm = dtvm;
        }

        public override bool CanExecute(object parameter)
        {
            // The presentation check is what keeps Execute from walking a null tree, since Execute
            // does no null test of its own.
            return !String.IsNullOrEmpty(_dtvm.SearchText) && _dtvm.DataTagsPresentation != null;
        }

        public override void Execute(object parameter)
        {
            _log.Info("Search Data Tags hierarchy");

            // Reset before every search, so earlier results never mix with the new ones.
            _dtvm.SearchLinkedList.Clear();
            _dtvm.SearchLinkedListNode = null;

            _dtvm.SearchFoundValue = 0;
            String searchText = _dtvm.SearchText;
            String[] searchTexts = SplitText(searchText);
            FindMatches(searchTexts, _dtvm.DataTagsPresentation, string.Empty);

            if (_dtvm.SearchLinkedList.Count > 0)
            {
                // The header reuses the primary tags resource strings, filled with the found index
                // and the number of matches.
                _dtvm.DataTagsHeaderText = string.Format(Resources.SearchCommandFoundPrimaryTags, _dtvm.SearchFoundValue, _dtvm.SearchLinkedList.Count);
            }
            else
            {
                _dtvm.DataTagsHeaderText = Resources.SearchCommandNotFoundPrimaryTags;
            }
        }
        private string[] SplitText(string str)
        {
            string pattern = "((\"[^\"]*\")|( ?[^ \"]* ?))"; // a quoted phrase, or a word with one optional preceding and succeeding space

            MatchCollection mc = Regex.Matches(str, pattern);
            List<string> parts = new List<string>();
            foreach (var m in mc)
            {
                var txt = m.ToString().Trim();
                if (!String.IsNullOrEmpty(txt))
                {
                    if (txt[0] == '"') // means that contains phrase
                        txt = txt.Substring(1, txt.Length - 2); // remove quotes
                    parts.Add(txt);
                }
            }

            return parts.ToArray();
        }

        private bool FindMatches(string[] searchText, TaxonomyNodeSlim tn, string parentPath)
        {
            tn.SearchOpacity = 0.4;
            tn.GlowSize = 0;
            tn.GlowColor = Colors.Transparent;

            const string separator = @"\";

            var path = string.IsNullOrEmpty(parentPath) ? tn.DisplayLabel : string.Concat(parentPath, separator, tn.DisplayLabel);

            var currentNodeMatch = true;
            // Only the display label is tested, and every term must appear in it, ignoring case;
            // for example, the text revenue tax matches a label that contains both words in either
            // order.
            foreach (string s in searchText)
                if (!tn.DisplayLabel.ToUpper().Contains(s.ToUpper()))
                    currentNodeMatch = false;

            if (currentNodeMatch)
            {
                SearchLinkedListType slnk;

                // Usable nodes get false and all other nodes get true, the reverse sense of
                // IsUsable.
                if (tn.IsUsable)
                    slnk = new SearchLinkedListType(path, false);
                else
                    slnk = new SearchLinkedListType(path, true);

                _dtvm.SearchLinkedList.AddLast(slnk);
            }

            var matchingChild = false;
            // Every child is searched without stopping early, so each descendant is styled and
            // every match is listed.
            foreach (TaxonomyNodeSlim n in tn.Children)
            {
                if (FindMatches(searchText, n, path))
                    matchingChild = true;
            }

            // A path-only node gets full opacity with no glow, a match with matching descendants
            // glows silver, and a match with none glows gold.
            if (!currentNodeMatch & matchingChild)
            {
                tn.SearchOpacity = 1;
                tn.GlowSize = 0;
                tn.GlowColor = Colors.Transparent;
            }
            if (currentNodeMatch & matchingChild)
            {
                tn.SearchOpacity = 1;
                tn.GlowSize = 10;
                tn.GlowColor = Colors.Silver;
            }
            if (currentNodeMatch & !matchingChild)
            {
                tn.SearchOpacity = 1;
                tn.GlowSize = 10;
                tn.GlowColor = Colors.Gold;
            }

            // True when this node or any descendant matched, which tells the parent that it lies
            // on a path to a match.
            return matchingChild | currentNodeMatch;
        }
    }
}
