namespace Services.CalculationAdaptor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Common.Extensions;

    using Data;
    using Data.Interfaces;

    using EnsureThat;

    /// <summary>
    ///     The implementation of topological sorting of a directed acyclic graph (DAG).
    /// </summary>
    /// <seealso cref="ITopologicalSortService" />
    internal sealed class TopologicalSortService : ITopologicalSortService
    {
        private readonly ICustomValidationRuleFactory _customValidationRuleFactory;

        /// <summary>
        ///     Initializes a new instance of the <see cref="TopologicalSortService" /> class.
        /// </summary>
        /// <param name="customValidationRuleFactory">
        ///     The custom validation rule factory.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="customValidationRuleFactory" /> is <see langword="null" />.
        /// </exception>
        public TopologicalSortService(ICustomValidationRuleFactory customValidationRuleFactory)
        {
            Ensure.That(customValidationRuleFactory, nameof(customValidationRuleFactory))
                .IsNotNull();

            _customValidationRuleFactory = customValidationRuleFactory;
        }

        /// <summary>
        ///     Creates the topological sort from the ids of calculation (validation rule) tag anchors.
        /// </summary>
        /// <param name="document">
        ///     The document containing the whole directed graphs of calculaiton tag anchors.
        /// </param>
        /// <param name="anchorIds">
        ///     The ids of calculation tag anchors to sort.
        /// </param>
        /// <returns>
        ///     The result of topological sorting containing the ordering of the calculation ids and ids of the ones that could not
        ///     be sorted.
        /// </returns>
        /// <remarks>
        ///     The topological sort is returned to indicate which calculations rules should be evaluated first.
        /// </remarks>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="document" /> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="anchorIds" /> is <see langword="null" />.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        ///     No calculation definition is fond for an object with id <paramref name="anchorIds" />.
        /// </exception>
        public TopologicalSortResult CreateTopologicalSort(
            IRatDocument document,
            IReadOnlyCollection<string> anchorIds)
        {
            return CreateTopologicalSort(document, anchorIds, null, null);
        }

        /// <summary>
        ///     Creates the topological sort from the ids of calculation (validation rule) tag anchors.
        /// </summary>
        /// <param name="document">
        ///     The document containing the whole directed graphs of calculaiton tag anchors.
        /// </param>
        /// <param name="anchorIds">
        ///     The ids of calculation tag anchors to sort.
        /// </param>
        /// <param name="overrideAnchorId">
        ///     The id of the calculation (validation rule) tag anchor whose calculation definition is overriden
        ///     by <paramref name="overrideRule" />.
        /// </param>
        /// <param name="overrideRule">
        ///     The calculation (validation rule) definition that overrides the existing calculation for an anchor
        ///     with id <paramref name="overrideAnchorId" />
        /// </param>
        /// <returns>
        ///     The result of topological sorting containing the ordering of the calculation ids and ids of the ones that could not
        ///     be sorted.
        /// </returns>
        /// <remarks>
        ///     The topological sort is returned to indicate which calculations rules should be evaluated first.
        /// </remarks>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="document" /> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="anchorIds" /> is <see langword="null" />.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        ///     No calculation definition is fond for an object with id <paramref name="anchorIds" />.
        /// </exception>
        public TopologicalSortResult CreateTopologicalSort(
            IRatDocument document,
            IReadOnlyCollection<string> anchorIds,
            string overrideAnchorId,
            ICustomValidationRuleViewModel overrideRule)
        {
            Ensure.That(document, nameof(document)).IsNotNull();
            Ensure.That(anchorIds, nameof(anchorIds)).IsNotNull();

            // Starting from the requested anchors, this walks every calculation they refer to,
            // transitively, so a dependency that was not requested is still ordered before the
            // rules that use it.
            Dictionary<string, ICustomValidationRuleViewModel> calculationRulesById =
                GetRulesForCalculationObjects(document, anchorIds);

            // The override replaces or adds the rule for one anchor, so its dependencies, not the
            // stored ones, decide where that anchor is placed.
            AddOverridenRule(calculationRulesById, overrideAnchorId, overrideRule);

            // This is taken after the override is added, so anchors that only the override rule
            // references are looked up too and end up in found or missing anchors.
            IReadOnlyCollection<string> allAnchorIdsInCalculations =
                GetAllAnchorIdsInCalculations(calculationRulesById);

            IReadOnlyCollection<string> missingAnchorIds;

            IReadOnlyCollection<ITagAnchor> calculationObjects =
                GetCalculationObjects(document, allAnchorIdsInCalculations, out missingAnchorIds);

            // References to anchors absent from the document are dropped here, so a missing
            // operand never blocks a rule from being sorted.
            RuleDependencies ruleDependencies =
                GetRuleDependencies(calculationRulesById, calculationObjects, missingAnchorIds);

            return Sort(ruleDependencies);
        }

        private Dictionary<string, ICustomValidationRuleViewModel> GetRulesForCalculationObjects(
            IRatDocument document,
            IEnumerable<string> anchorIds)
        {
            // This is a breadth-first walk: each calculation anchor is queued once, and the
            // anchors its rule references are queued in turn.
            var rulesToProcess = new Queue<RuleInfo>(
                GetCalculationObjects(document, anchorIds).Select(GetRuleInfo));

            var rulesById = new Dictionary<string, ICustomValidationRuleViewModel>();

            while (rulesToProcess.Any())
            {
                RuleInfo currentRuleInfo = rulesToProcess.Dequeue();
                rulesById.Add(currentRuleInfo.Id, currentRuleInfo.Rule);

                // Only referenced anchors of the calculation adaptor type are followed; other
                // anchors a rule refers to are plain operands and have no rule of their own.
                foreach (ITagAnchor calculationObject in GetCalculationObjects(document, currentRuleInfo.Rule.AnchorIds)
                )
                {
                    if (!rulesById.ContainsKey(calculationObject.Id))
                    {
                        // This queue check keeps an id from being queued twice before it is
                        // processed; without it, the Add above would throw on a duplicate key.
                        if (!rulesToProcess.Any(r => r.Id == calculationObject.Id))
                        {
                            rulesToProcess.Enqueue(GetRuleInfo(calculationObject));
                        }
                    }
                }
            }

            return rulesById;
        }

        private IReadOnlyCollection<ITagAnchor> GetCalculationObjects(
            IRatDocument document,
            IEnumerable<string> anchorIds)
        {
            return document.TagAnchors.GetAnchorsByAdaptorType(typeof(CalculationDataAdaptor).FullName, anchorIds);
        }

        private RuleInfo GetRuleInfo(ITagAnchor calculationObject)
        {
            ICustomValidationRuleViewModel rule =
                _customValidationRuleFactory.FromXml(calculationObject.Data.Configuration["Calculation"]);

            if (rule == null)
            {
                throw new InvalidOperationException("Calculation is not defined for object " + calculationObject.Id);
            }

            return new RuleInfo(calculationObject.Id, rule);
        }

        /// <summary>
        /// The result holds each rule's own id plus every id it references, deduplicated by the
        /// set, so each anchor is looked up once.
        /// </summary>
        private IReadOnlyCollection<string> GetAllAnchorIdsInCalculations(
            IDictionary<string, ICustomValidationRuleViewModel> rulesDictionary)
        {
            var allAnchorIdsInCalculations = new HashSet<string>();

            foreach (KeyValuePair<string, ICustomValidationRuleViewModel> calculation in rulesDictionary)
            {
                allAnchorIdsInCalculations.Add(calculation.Key);
                allAnchorIdsInCalculations.UnionWith(calculation.Value.AnchorIds);
            }

            return allAnchorIdsInCalculations.ToReadOnly();
        }

        private void AddOverridenRule(
            IDictionary<string, ICustomValidationRuleViewModel> rulesById,
            string overrideAnchorId,
            ICustomValidationRuleViewModel overrideRule)
        {
            // Both an id and a rule are needed; if either is absent, the call does nothing and the
            // stored rules are used.
            if (string.IsNullOrWhiteSpace(overrideAnchorId) || overrideRule == null)
            {
                return;
            }

            rulesById[overrideAnchorId] = overrideRule;
        }

        /// <summary>
        /// Each id ends up in exactly one of the two lists: the found anchors or the missing ids.
        /// </summary>
        private IReadOnlyCollection<ITagAnchor> GetCalculationObjects(
            IRatDocument document,
            IEnumerable<string> allAnchorIdsInCalculations,
            out IReadOnlyCollection<string> missingAnchorIds)
        {
            var foundTagAnchors = new List<ITagAnchor>();
            var tempMissingAnchorIds = new List<string>();

            foreach (string id in allAnchorIdsInCalculations)
            {
                ITagAnchor foundAnchor = document.TagAnchors.TryFind(id);
                if (foundAnchor != null)
                {
                    foundTagAnchors.Add(foundAnchor);
                }
                else
                {
                    tempMissingAnchorIds.Add(id);
                }
            }

            missingAnchorIds = tempMissingAnchorIds.ToReadOnly();
            return foundTagAnchors.ToReadOnly();
        }

        /// <summary>
        /// Direct dependencies map a rule to the ids it needs; inverse dependencies map an id to
        /// the rules that need it, so satisfied edges can be removed without a search.
        /// </summary>
        private RuleDependencies GetRuleDependencies(
            IReadOnlyDictionary<string, ICustomValidationRuleViewModel> rulesDictionary,
            IEnumerable<ITagAnchor> calculationObjects,
            IReadOnlyCollection<string> missingAnchorIds)
        {
            var directDependecies = new Dictionary<string, IList<string>>();
            var inverseDependencies = new Dictionary<string, IList<string>>();

            // Found anchors that are plain operands get an empty dependency list, so they are
            // sorted in the first round, before any rule that uses them.
            foreach (ITagAnchor calculationObject in calculationObjects)
            {
                IList<string> calculationAcrossIds = GetCalculationAdaptorDependencyIds(
                    calculationObject.Id,
                    rulesDictionary,
                    missingAnchorIds);

                directDependecies.Add(calculationObject.Id, calculationAcrossIds);

                foreach (string dependencyId in calculationAcrossIds)
                {
                    if (!inverseDependencies.TryGetValue(dependencyId, out IList<string> dependentIds))
                    {
                        dependentIds = new List<string>();
                        inverseDependencies.Add(dependencyId, dependentIds);
                    }

                    dependentIds.Add(calculationObject.Id);
                }
            }

            return new RuleDependencies(directDependecies, inverseDependencies);
        }

        private IList<string> GetCalculationAdaptorDependencyIds(
            string anchorId,
            IReadOnlyDictionary<string, ICustomValidationRuleViewModel> rules,
            IReadOnlyCollection<string> missingAnchorIds)
        {
            // An anchor with no rule has no dependencies.
            if (!rules.ContainsKey(anchorId))
            {
                return new List<string>();
            }

            // Missing anchors are filtered out. For example, a rule on A that references B and a
            // missing C depends only on B.
            return rules[anchorId]
                   .AnchorIds
                   .Where(anc => !missingAnchorIds.Contains(anc))
                   .ToList();
        }

        /// <summary>
        /// This is a Kahn-style sort done in rounds. Every id whose dependencies are all satisfied
        /// is emitted in the same round, so ids within one round have no set order among them.
        /// </summary>
        private TopologicalSortResult Sort(RuleDependencies ruleDependencies)
        {
            // The rounds remove edges and entries, so they work on a copy to keep the caller's
            // dependencies intact.
            RuleDependencies remainingDependencies = ruleDependencies.Clone();

            var sortedIds = new List<string>();
            var cycledIds = new List<string>();

            while (remainingDependencies.DirectDependecies.Any())
            {
                var idsWithoutDependencies = new List<string>(remainingDependencies.DirectDependecies.Count);
                var idsWithDependencies = new List<string>();

                // find all ids without a direct dependency
                // the ids with a direct dependency are not sorted due to cycles
                // whose causing ids will be sort later and thus removed 
                foreach (KeyValuePair<string, IList<string>> kvp in remainingDependencies.DirectDependecies)
                {
                    if (!kvp.Value.Any())
                    {
                        idsWithoutDependencies.Add(kvp.Key);

                        // Removing edges while looping lets an id later in this same round, which
                        // depended only on this one, be emitted in this round as well.
                        RemoveOutboundEdges(kvp.Key, remainingDependencies);
                    }
                    else
                    {
                        idsWithDependencies.Add(kvp.Key);
                    }
                }

                // A round with no id free of dependencies means every remaining id is in a cycle
                // or depends on one.
                if (!idsWithoutDependencies.Any())
                {
                    // no dependencies removed, ie. there are no new ids that could be sorted
                    // this means there are cycles
                    cycledIds.AddRange(idsWithDependencies);
                    break;
                }

                foreach (string id in idsWithoutDependencies)
                {
                    // Removal waits until after the loop because the dictionary cannot change
                    // while it is being enumerated.
                    remainingDependencies.DirectDependecies.Remove(id);
                }

                sortedIds.AddRange(idsWithoutDependencies);
            }

            return new TopologicalSortResult(sortedIds, cycledIds);
        }

        private void RemoveOutboundEdges(string id, RuleDependencies ruleDependencies)
        {
            if (!ruleDependencies.InverseDependencies.TryGetValue(id, out IList<string> idsWithDepsUponId))
            {
                return;
            }

            foreach (string idsWithDependency in idsWithDepsUponId)
            {
                // Every id in the inverse map came from the direct map, and direct entries are
                // removed only after their own edges are cleared, so this lookup always finds its
                // key.
                ruleDependencies.DirectDependecies[idsWithDependency].Remove(id);
            }
        }
    }

    /// <summary>
    ///     The result of topological sorting of rule ids.
    /// </summary>
    public sealed class TopologicalSortResult
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="TopologicalSortResult" /> class.
        /// </summary>
        /// <param name="sortedIds">
        ///     The sorted ids of rules.
        /// </param>
        /// <param name="cycledIds">
        ///     The ids of rules that could not be sorted.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="sortedIds" /> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="cycledIds" /> is <see langword="null" />.
        /// </exception>
        public TopologicalSortResult(IEnumerable<string> sortedIds, IEnumerable<string> cycledIds)
        {
            Ensure.That(sortedIds, nameof(sortedIds)).IsNotNull();

            Ensure.That(cycledIds, nameof(cycledIds)).IsNotNull();

            // The inputs are copied, so later changes to the caller's lists do not affect the
            // result.
            SortedIds = sortedIds.ToList();
            CycledIds = cycledIds.ToList();
        }

        /// <summary>
        ///     Gets the ids of rules sorted in topological order.
        /// </summary>
        /// <value>
        ///     The sorted ids.
        /// </value>
        public IReadOnlyCollection<string> SortedIds { get; }

        /// <summary>
        ///     Gets the ids of rules that could not be sorted.
        /// </summary>
        /// <value>
        ///     The cycled ids.
        /// </value>
        public IReadOnlyCollection<string> CycledIds { get; }
    }
}
