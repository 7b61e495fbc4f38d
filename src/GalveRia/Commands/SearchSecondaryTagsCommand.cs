/*
 * Searches the secondary-tags tree for nodes whose display label or name contains every search
 * term. It records each hit's backslash-separated path in the view model's result list and sets
 * opacity and glow on every node it visits. Execute clears the earlier results and splits the
 * search text into terms with SplitText. It then walks each parent node's children through the
 * FindMatches overloads, which call one another down through dimensions, typed dimensions and
 * their domain members, each returning whether the node or a descendant matched so its caller can
 * choose its own highlight. Execute then sets the header text from the result count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Media;
using Unity;
using log4net;
using Data;
using Common.ViewModelInfrastructure;
using TaxonomyData;

namespace GalveRia.Commands
{
    public class SearchSecondaryTagsCommand : Command
    {
        private IUnityContainer _container;
        private TaxonomyViewModel _tvm = null;
        private static readonly ILog _log = LogManager.GetLogger(typeof(SearchSecondaryTagsCommand));

        public SearchSecondaryTagsCommand(IUnityContainer container, TaxonomyViewModel tvm)
        {
            _container = container;
            _tvm = tvm;
        }

        public override bool CanExecute(object parameter)
        {
            // Text made only of spaces still passes this check; SplitText then yields no terms, so
            // every node counts as a match.
            return !string.IsNullOrEmpty(this._tvm.SearchTextSecondaryTree);
        }

        public override void Execute(object parameter)
        {
            _log.Info("Search Secondary Tags hierarchy.");

            // FindMatches only appends to the result list, so the results of the previous search
            // are dropped before the walk starts.
            this._tvm.SearchLinkedListSecondary.Clear();
            this._tvm.SearchLinkedListNodeSecondary = null;
            this._tvm.SearchFoundValueSecondary = 0;
            var str = this._tvm.SearchTextSecondaryTree;

            var searchText = SplitText(str);

            // The empty path passed here is replaced inside FindMatches by each parent's label, so
            // every recorded path starts with a parent's label; the returned flag is not used.
            FindMatches(searchText, this._tvm.PrimaryTagsForDimensions.ToList(), string.Empty);

            // With at least one match, the header is formatted from the found value (reset to 0
            // above) and the number of recorded paths; otherwise a fixed text is shown.
            if (_tvm.SearchLinkedListSecondary.Count > 0)
            {
                //search found matches in {0}
                _tvm.SecondaryTagsHeaderText = string.Format(GalveRia.Properties.Resources.SearchCommandFoundPrimaryTags,
                                                          this._tvm.SearchFoundValueSecondary,
                                                          this._tvm.SearchLinkedListSecondary.Count);
            }
            else
            {
                //search found no matches
                _tvm.SecondaryTagsHeaderText = GalveRia.Properties.Resources.SearchCommandNotFoundPrimaryTags;
            }
        }

        /// <summary>
        /// Turns the search text into terms: a quoted phrase is kept as one term without its
        /// quotes, and other text is split at spaces; for example tax "net income" gives the terms
        /// tax and net income.
        /// </summary>
        private string[] SplitText(string str)
        {
            // The first alternative takes a whole quoted run; the second takes a run without
            // spaces or quotes, with at most one space on each side, and it can also match
            // zero-length text.
            var pattern = "((\"[^\"]*\")|( ?[^ \"]* ?))";
            var matches = Regex.Matches(str, pattern);

            var splits = new List<string>();

            foreach (var match in matches)
            {
                // Trimming removes the spaces the second alternative can take; the zero-length
                // matches become empty strings and are skipped below.
                var split = match.ToString().Trim();

                if (!string.IsNullOrEmpty(split))
                {
                    // A term that starts with a quote came from the quoted alternative, so its
                    // first and last characters are cut off; a bare pair "" gives an empty term,
                    // which every label contains.
                    if (split[0] == '\"')
                    {
                        split = split.Substring(1, split.Length - 2);
                    }

                    splits.Add(split);
                }
            }

            return splits.ToArray();
        }

        /// <summary>
        /// Entry level of the walk: each parent node's children are tested and highlighted, and
        /// their Dimensions are searched recursively. The parent nodes themselves are never tested
        /// or highlighted.
        /// </summary>
        private bool FindMatches(string[] searchText, List<SecondaryTagParentNodeViewModel> nodes, string parentPath)
        {
            var retval = false;

            foreach (var parentNode in nodes)
            {
                // Each parent's label becomes the path prefix for its own children, so the
                // incoming parentPath value is never used.
                parentPath = parentNode.PrimaryTagNode.DisplayLabel;
                
                foreach (var tn in parentNode.Children)
                {
                    // Every visited node is dimmed first; the checks after the child search raise
                    // it again only if the node or one of its descendants matched.
                    tn.SearchOpacity = .2;
                    tn.GlowSize = 0;
                    tn.GlowColor = Colors.Transparent;

                    var sep = @"\";
                    // For example, the parent "Income" and a child "Revenue" give the path
                    // Income\Revenue.
                    var currentNodePath = string.IsNullOrEmpty(parentPath) ? tn.DisplayLabel : string.Format("{0}{1}{2}", parentPath, sep, tn.DisplayLabel);

                    var foundMatch = true;

                    // All terms must match, each in the label or in the name, compared in upper
                    // case so the search ignores case; a single missing term clears foundMatch,
                    // and nothing sets it back.
                    foreach (var s in searchText)
                    {
                        if (!tn.DisplayLabel.ToUpper().Contains(s.ToUpper()) && !tn.Name.ToUpper().Contains(s.ToUpper()))
                        {
                            foundMatch = false;
                        }
                    }

                    if (foundMatch)
                    {
                        // A node's path is appended before its descendants are searched, so
                        // results are in pre-order: parent first, then its matching descendants.
                        SearchLinkedListType slm = null;
                        slm = new SearchLinkedListType(currentNodePath, true);
                        this._tvm.SearchLinkedListSecondary.AddLast(slm);
                    }

                    var localChildMatchFound = false;

                    tn.Dimensions.ToList().ForEach((TaxonomyData.IDimensionNode child) =>
                    {
                        var childMatchFound = false;

                        // Exact type comparisons are used, so a child of any other runtime type,
                        // including a subclass of these two, is not searched and does not count as
                        // a match.
                        if (child.GetType() == typeof(TaxonomyData.DimensionNode))
                        {
                            TaxonomyData.DimensionNode childNode = child as TaxonomyData.DimensionNode;
                            childMatchFound = FindMatches(searchText, childNode, currentNodePath);
                        }

                        if (child.GetType() == typeof(TaxonomyData.TypedDimensionNode))
                        {
                            TaxonomyData.TypedDimensionNode childNode = child as TaxonomyData.TypedDimensionNode;
                            childMatchFound = FindMatches(searchText, childNode, currentNodePath);
                        }

                        if (childMatchFound)
                        {
                            localChildMatchFound = true;
                        }
                    });

                    // Highlight rules: only descendants matched gives full opacity without glow;
                    // the node and descendants matched gives a silver glow; only the node matched
                    // gives a gold glow; nothing matched leaves it dimmed.
                    if (!foundMatch && localChildMatchFound)
                    {
                        tn.SearchOpacity = 1;
                        tn.GlowSize = 0;
                        tn.GlowColor = Colors.Transparent;
                    }

                    if (foundMatch && localChildMatchFound)
                    {
                        tn.SearchOpacity = 1;
                        tn.GlowSize = 10;
                        tn.GlowColor = Colors.Silver;
                    }

                    if (foundMatch && !localChildMatchFound)
                    {
                        tn.SearchOpacity = 1;
                        tn.GlowSize = 10;
                        tn.GlowColor = Colors.Gold;
                    }

                    // The flag is overwritten for each child visited, so the value returned comes
                    // from the last child handled.
                    retval = localChildMatchFound || foundMatch;
                }
            }

            return retval;
        }

        /// <summary>
        /// Handles a typed dimension: tests and highlights it with the same rules as the entry
        /// level, then searches its typed domain members below its own path.
        /// </summary>
        private bool FindMatches(string[] searchText, TaxonomyData.TypedDimensionNode tn, string parentPath)
        {
            tn.SearchOpacity = .2;
            tn.GlowSize = 0;
            tn.GlowColor = Colors.Transparent;

            var sep = @"\";
            var currentNodePath = string.IsNullOrEmpty(parentPath) ? tn.DisplayLabel : string.Format("{0}{1}{2}", parentPath, sep, tn.DisplayLabel);

            var foundMatch = true;

            foreach (var s in searchText)
            {
                if (!tn.DisplayLabel.ToUpper().Contains(s.ToUpper()) && !tn.Name.ToUpper().Contains(s.ToUpper()))
                {
                    foundMatch = false;
                }
            }

            if (foundMatch)
            {
                SearchLinkedListType slm = null;
                slm = new SearchLinkedListType(currentNodePath, true);
                this._tvm.SearchLinkedListSecondary.AddLast(slm);
            }

            var localChildMatchFound = false;

            foreach (var d in tn.Domains)
            {
                // Each domain must be a TypedDomainMemberNode, or the cast throws
                // InvalidCastException and the search stops.
                var child = (TaxonomyData.TypedDomainMemberNode)d;
                if (FindMatches(searchText, child, currentNodePath))
                {
                    localChildMatchFound = true;
                }
            }

            if (!foundMatch && localChildMatchFound)
            {
                tn.SearchOpacity = 1;
                tn.GlowSize = 0;
                tn.GlowColor = Colors.Transparent;
            }

            if (foundMatch && localChildMatchFound)
            {
                tn.SearchOpacity = 1;
                tn.GlowSize = 10;
                tn.GlowColor = Colors.Silver;
            }

            if (foundMatch && !localChildMatchFound)
            {
                tn.SearchOpacity = 1;
                tn.GlowSize = 10;
                tn.GlowColor = Colors.Gold;
            }

            return localChildMatchFound || foundMatch;
        }

        /// <summary>
        /// Handles a typed domain member and recurses through its children, so the search depth
        /// follows the depth of the member tree.
        /// </summary>
        private bool FindMatches(string[] searchText, TaxonomyData.TypedDomainMemberNode tn, string parentPath)
        {
            tn.SearchOpacity = .2;
            tn.GlowSize = 0;
            tn.GlowColor = Colors.Transparent;

            var sep = @"\";
            var currentNodePath = string.IsNullOrEmpty(parentPath) ? tn.DisplayLabel : string.Format("{0}{1}{2}", parentPath, sep, tn.DisplayLabel);

            var foundMatch = true;

            foreach (var s in searchText)
            {
                if (!tn.DisplayLabel.ToUpper().Contains(s.ToUpper()) && !tn.Name.ToUpper().Contains(s.ToUpper()))
                {
                    foundMatch = false;
                }
            }

            if (foundMatch)
            {
                SearchLinkedListType slm = null;
                // Unlike dimension entries, domain member entries are created with false as the
                // second argument.
                slm = new SearchLinkedListType(currentNodePath, false);
                this._tvm.SearchLinkedListSecondary.AddLast(slm);
            }

            var localChildMatchFound = false;

            foreach (var c in tn.Children)
            {
                var child = (TaxonomyData.TypedDomainMemberNode)c;
                if (FindMatches(searchText, child, currentNodePath))
                {
                    localChildMatchFound = true;
                }
            }

            if (!foundMatch && localChildMatchFound)
            {
                tn.SearchOpacity = 1;
                tn.GlowSize = 0;
                tn.GlowColor = Colors.Transparent;
            }

            if (foundMatch && localChildMatchFound)
            {
                tn.SearchOpacity = 1;
                tn.GlowSize = 10;
                tn.GlowColor = Colors.Silver;
            }

            if (foundMatch && !localChildMatchFound)
            {
                tn.SearchOpacity = 1;
                tn.GlowSize = 10;
                tn.GlowColor = Colors.Gold;
            }

            return localChildMatchFound || foundMatch;
        }

        /// <summary>
        /// Handles a dimension the same way as the typed overload, but its domains are searched as
        /// DomainMemberNode.
        /// </summary>
        private bool FindMatches(string[] searchText, TaxonomyData.DimensionNode tn, string parentPath)
        {
            tn.SearchOpacity = .2;
            tn.GlowSize = 0;
            tn.GlowColor = Colors.Transparent;

            var sep = @"\";
            var currentNodePath = string.IsNullOrEmpty(parentPath) ? tn.DisplayLabel : string.Format("{0}{1}{2}", parentPath, sep, tn.DisplayLabel);

            var foundMatch = true;

            foreach (var s in searchText)
            {
                if (!tn.DisplayLabel.ToUpper().Contains(s.ToUpper()) && !tn.Name.ToUpper().Contains(s.ToUpper()))
                {
                    foundMatch = false;
                }
            }

            if (foundMatch)
            {
                SearchLinkedListType slm = null;
                slm = new SearchLinkedListType(currentNodePath, true);
                this._tvm.SearchLinkedListSecondary.AddLast(slm);
            }

            var localChildMatchFound = false;

            foreach (var d in tn.Domains)
            {
                // Each domain must be a DomainMemberNode, or the cast throws InvalidCastException.
                var child = (TaxonomyData.DomainMemberNode)d;
                if (FindMatches(searchText, child, currentNodePath))
                {
                    localChildMatchFound = true;
                }
            }

            if (!foundMatch && localChildMatchFound)
            {
                tn.SearchOpacity = 1;
                tn.GlowSize = 0;
                tn.GlowColor = Colors.Transparent;
            }

            if (foundMatch && localChildMatchFound)
            {
                tn.SearchOpacity = 1;
                tn.GlowSize = 10;
                tn.GlowColor = Colors.Silver;
            }

            if (foundMatch && !localChildMatchFound)
            {
                tn.SearchOpacity = 1;
                tn.GlowSize = 10;
                tn.GlowColor = Colors.Gold;
            }

            return localChildMatchFound || foundMatch;
        }

        /// <summary>
        /// Handles a domain member: it is tested and highlighted, then each of its children is
        /// searched under the path built here.
        /// </summary>
        private bool FindMatches(string[] searchText, TaxonomyData.DomainMemberNode tn, string parentPath)
        {
            tn.SearchOpacity = .2;
            tn.GlowSize = 0;
            tn.GlowColor = Colors.Transparent;

            var sep = @"\";
            var currentNodePath = string.IsNullOrEmpty(parentPath) ? tn.DisplayLabel : string.Format("{0}{1}{2}", parentPath, sep, tn.DisplayLabel);

            var foundMatch = true;

            foreach (var s in searchText)
            {
                if (!tn.DisplayLabel.ToUpper().Contains(s.ToUpper()) && !tn.Name.ToUpper().Contains(s.ToUpper()))
                {
                    foundMatch = false;
                }
            }

            if (foundMatch)
            {
                SearchLinkedListType slm = null;
                slm = new SearchLinkedListType(currentNodePath, false);
                this._tvm.SearchLinkedListSecondary.AddLast(slm);
            }

            var localChildMatchFound = false;

            foreach (var c in tn.Children)
            {
                // Each child must be a DomainMemberNode, or the cast throws InvalidCastException.
                var child = (TaxonomyData.DomainMemberNode)c;
                if (FindMatches(searchText, child, currentNodePath))
                {
                    localChildMatchFound = true;
                }
            }

            if (!foundMatch && localChildMatchFound)
            {
                tn.SearchOpacity = 1;
                tn.GlowSize = 0;
                tn.GlowColor = Colors.Transparent;
            }

            if (foundMatch && localChildMatchFound)
            {
                tn.SearchOpacity = 1;
                tn.GlowSize = 10;
                tn.GlowColor = Colors.Silver;
            }

            if (foundMatch && !localChildMatchFound)
            {
                tn.SearchOpacity = 1;
                tn.GlowSize = 10;
                tn.GlowColor = Colors.Gold;
            }

            return localChildMatchFound || foundMatch;
        }
    }
}
