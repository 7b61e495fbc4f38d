/*
 * Searches the primary tags taxonomy tree for the view model's search text and sets each node's
 * visual state from the result. Execute resets the shared search list, picks the core or the
 * extension hierarchy, and splits the text into terms. FindMatches then walks the tree
 * depth-first, appending each matching node's path to the list in pre-order and setting its
 * opacity and glow. Execute afterwards adds a silver glow to the root and its direct children when
 * they lie on a path to a match without matching themselves, and finally sets the header text from
 * the found index and the match count.
 */
using log4net;
using Unity;
using Data;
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

    public class SearchCommand : Command
    {
        private static ILog _log = LogManager.GetLogger(typeof(SearchCommand));

        private IUnityContainer _container;
        private TaxonomyViewModel _tvm;

        public SearchCommand(IUnityContainer container, TaxonomyViewModel tvm)
        {
            _container = container;
            _tvm = tvm;
        }

        public override bool CanExecute(object parameter)
        {
            // Whitespace-only text passes this check; it splits into no terms, and FindMatches
            // then treats every node as a match.
            return !String.IsNullOrEmpty(_tvm.SearchText);
        }

        public override void Execute(object parameter)
        {
            _log.Info("Search primary tags hierarchy.");

            // The list and its current node are reset before every search, so results from an
            // earlier search never mix with the new ones.
            _tvm.SearchLinkedList.Clear();
            _tvm.SearchLinkedListNode = null;

            _tvm.SearchFoundValue = 0;

            TaxonomyNode root = _tvm.ShouldShowCoreTaxonomyHierarchy ? _tvm.CorePresentation : _tvm.ExtensionPresentation;

            if (root != null)
            {
                String searchText = _tvm.SearchText;
                String[] searchTexts = SplitText(searchText);
                FindMatches(searchTexts, root, string.Empty);
                // This combination is exactly the state FindMatches leaves on a node that does not
                // match but has a matching descendant; only the root and its direct children get
                // this extra silver glow.
                if (root.GlowColor == Colors.Transparent && root.GlowSize == 0 && root.SearchOpacity == 1)
                {
                    root.GlowSize = 10;
                    root.GlowColor = Colors.Silver;
                }

                root.Children.Where(child => child.SearchOpacity == 1 && child.GlowColor == Colors.Transparent)
                  .ToList()
                  .ForEach(child =>
                  {
                      child.GlowColor = Colors.Silver;
                      child.GlowSize = 10;
                  });
            }

            if (_tvm.SearchLinkedList.Count > 0)
            {
                _tvm.PrimaryTagsHeaderText = string.Format(Resources.SearchCommandFoundPrimaryTags, _tvm.SearchFoundValue, _tvm.SearchLinkedList.Count);
            }
            else
            {
                _tvm.PrimaryTagsHeaderText = Resources.SearchCommandNotFoundPrimaryTags;
            }
        }

        private string[] SplitText(string str)
        {
            // For example, the text cash "total assets" matches "cash ", the quoted phrase and
            // empty strings; after trimming, dropping empties and stripping quotes, the terms are
            // cash and total assets.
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


        private bool FindMatches(string[] searchText, TaxonomyNode tn, string parentPath)
        {
            // Each visited node starts dimmed with no glow, so a node that neither matches nor
            // lies on a path to a match stays at 0.4 opacity.
            tn.SearchOpacity = 0.4;
            tn.GlowSize = 0;
            tn.GlowColor = Colors.Transparent;

            const string separator = @"\";

            // Paths join display labels with a backslash; for example, a node labelled Assets
            // under a root labelled Balance gets the path Balance\Assets.
            var path = string.IsNullOrEmpty(parentPath) ? tn.DisplayLabel : string.Concat(parentPath, separator, tn.DisplayLabel);

            var currentNodeMatch = true;
            // Every term must appear, ignoring case, in the display label or in the name; one
            // missing term rejects the node.
            foreach (string s in searchText)
                if (!tn.DisplayLabel.ToUpper().Contains(s.ToUpper()) && !tn.Name.ToUpper().Contains(s.ToUpper()))
                    currentNodeMatch = false;

            if (currentNodeMatch)
            {
                SearchLinkedListType slnk;
                // The flag is false only for a non-abstract node whose substitution group is not
                // Item; abstract nodes and Item nodes get true.
                if (tn.IsAbstract)
                    slnk = new SearchLinkedListType(path, true);
                else if (tn.SubstitutionGroup != SubstitutionGroupType.Item)
                    slnk = new SearchLinkedListType(path, false);
                else
                    slnk = new SearchLinkedListType(path, true);
                _tvm.SearchLinkedList.AddLast(slnk);
            }

            var matchingChild = false;
            // Every child is searched without stopping at the first match, so each descendant gets
            // its styling and every match is listed.
            foreach (TaxonomyNode n in tn.Children)
            {
                if (FindMatches(searchText, n, path))
                    matchingChild = true;
            }

            // Three outcomes: a path-only node gets full opacity with no glow, a match with
            // matching descendants glows silver, and a match with none glows gold.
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
