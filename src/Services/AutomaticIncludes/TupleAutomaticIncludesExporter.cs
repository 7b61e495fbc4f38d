/*
 * Adds empty tuple containers to an export document, one for each tuple-type automatic include in
 * the taxonomy that the document does not already cover. The filtering is lazy, so each include is
 * checked only when the loop reaches it, after the containers added for earlier includes. An
 * include is skipped when a tuple with its unique id, or any tuple with its element name, already
 * exists. New containers take the include's id and element name plus the taxonomy's schema
 * reference, schema name and id.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using EnsureThat;
using TaxonomyParser.TaxonomyConfiguration.Enums;
using SuccincT.Functional;
using EnsureThat;

namespace Services.AutomaticIncludes
{
    internal sealed class TupleAutomaticIncludesExporter : ITupleAutomaticIncludesExporter, IAutomaticIncludesExporter
    {
        public void InsertIncludes(ApplicationTaxonomy taxonomy, IRatDocument exportDocument)
        {
            EnsureThat.Ensure.That(taxonomy, "taxonomy").IsNotNull();
            EnsureThat.Ensure.That(exportDocument, "exportDocument").IsNotNull();

            foreach (var include in GetTupleAutomaticIncludes(taxonomy, exportDocument))
            {
                exportDocument.XbrlTuples.Add(CreateTupleContainerFromAutomaticInclude(include, taxonomy));
            }
        }

        private static IEnumerable<AutomaticInclude> GetTupleAutomaticIncludes(ApplicationTaxonomy taxonomy,
            IRatDocument document) =>
            GetAllTupleAutomaticIncludes(taxonomy)
                .Into(ais => GetMissingTupleAutomaticIncludes(ais, document));

        private static IEnumerable<AutomaticInclude> GetAllTupleAutomaticIncludes(ApplicationTaxonomy taxonomy) =>
            taxonomy.AutomaticIncludes
                .Where(ai => ai.Type == AutomaticIncludeType.Tuple);

        private static IEnumerable<AutomaticInclude> GetMissingTupleAutomaticIncludes(
            IEnumerable<AutomaticInclude> tupleAutomaticIncludes, IRatDocument document) => tupleAutomaticIncludes
            .Where(ai =>
                document.XbrlTuples.TryFind(ai.UniqueID) == null &&
                !document.XbrlTuples.GetTuplesByElementName(ai.ElementName).Any());

        /// <summary>
        /// Only identity and taxonomy fields are set; no tuple members are created here.
        /// </summary>
        private static XbrlTupleContainer CreateTupleContainerFromAutomaticInclude(
            AutomaticInclude include, ApplicationTaxonomy taxonomy) =>
            new XbrlTupleContainer(include.UniqueID)
            {
                ElementName = include.ElementName,
                TaxonomySchemaReference = taxonomy.SchemaReference,
                TaxonomySchemaName = taxonomy.SchemaName,
                TaxonomyId = taxonomy.UniqueId
            };
    }
}
