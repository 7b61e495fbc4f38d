/*
 * Static helpers used by the tagging screens, grouped by concern. They resolve taxonomy enum
 * members for a table axis, switch hypercube nodes on and off, and pick a colour style for a tag
 * anchor from the periods of the tags that reference it. They build display labels for tags, find
 * data-tag annotation ranges around a position in the rich text document, and gather elements from
 * a document's body, headers and footers. They also compute ordering keys for tables and cells,
 * enumerate Z-dimension member combinations, and derive unique Excel sheet names. For sheet names
 * the call path runs from GetUniqueExcelSheetName to GetZDimensionsOrderValue for each table
 * sharing the code, then to GetFinalSheetNames, which renames duplicates through ModifySheetNames
 * and its truncation helpers. No state is kept between calls; only GetTagVisualStyle reaches
 * outside its arguments, through the service locator.
 */
namespace GalveRia.TaggingInfrastructure
{
    #region Namespaces
    using AddTablesDialog;
    using Common;
    using Data;
    using Data.Interfaces;
    using FixedFormatTables.Contracts;
    using CommonServiceLocator;
    using Unity;
    using Properties;
    using Services.Contracts.Taxonomy;
    using Services.Contracts.Tagging;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Windows.Media;
    using TaxonomyData;
    using Telerik.Windows.Documents;
    using Telerik.Windows.Documents.Model;
    using TaxonomyData.Enums;
    using ITaxonomyService = Services.Contracts.Taxonomy.ITaxonomyService;
    using DevEx = DevExpress.XtraRichEdit.API.Native;
    #endregion Namespaces

    /// <summary>
    /// Helper class for tagging related validations and checks
    /// </summary>
    public static class TaggingHelper
    {
        #region GetExplicitElementsInfo method

        /// <summary>
        /// Gets the explicit elements information.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <param name="taxonomy">The taxonomy.</param>
        /// <param name="tableLayoutDefinition">The Table Layout Definition.</param>
        /// <returns></returns>
        internal static List<TableExplicitDimensionInfo> GetExplicitElementsInfo(Axis axis, ApplicationTaxonomy taxonomy, ITableLayoutDefinition tableLayoutDefinition)
        {
            List<TableExplicitDimensionInfo> returnData = new List<TableExplicitDimensionInfo>();
            // Each key/value pair returned for the axis becomes one entry: the key is the
            // constraint and the value is the list of enum element names resolved against the
            // taxonomy.
            foreach (var explicitValuedimension in tableLayoutDefinition.GetExplicitDimensionConstraintValuesByType(axis))
            {
                TableExplicitDimensionInfo exAx = new TableExplicitDimensionInfo();
                foreach (string explicitValueEnumName in explicitValuedimension.Value)
                {
                    EnumMember explicitValueEnumMember = taxonomy.TryGetEnumMemberLabelByElementName(explicitValueEnumName);
                    // Names the taxonomy cannot resolve are skipped silently, so an entry can end
                    // up with no possible values and is still added with its constraint.
                    if (explicitValueEnumMember != null)
                    {
                        exAx.ExplicitPossibleValues.Add(explicitValueEnumMember);
                    }
                }
                exAx.Constraint = explicitValuedimension.Key;
                returnData.Add(exAx);
            }

            return returnData;
        } 
        #endregion GetExplicitElementsInfo method

        #region HypercubeChanged method

        /// <summary>
        /// Hypercubes the changed.
        /// </summary>
        /// <param name="h">HypercubeNode</param>
        /// <param name="collectionhypercubes">The observable collection of Hypercubes</param>
        /// <returns>An observable collection HypercubeNodes</returns>
        internal static ObservableCollection<HypercubeNode> HypercubeChanged(
                HypercubeNode h, 
                ObservableCollection<HypercubeNode> collectionhypercubes)
        {
            var stateChangedNode = h;
            // True when the node whose state changed has at least one dimension in
            // ExplicitComplete state; that single node then becomes the only enabled one.
            var isAnyDimNodeEnabled = stateChangedNode.Dimensions.Any(dim => dim.State == DimensionState.ExplicitComplete);

            // Every hypercube is re-enabled first, so a lock left by an earlier change is cleared
            // when the changed node no longer has an explicitly completed dimension.
            collectionhypercubes.ToList().ForEach(hc => { hc.IsEnabled = true; });

            if (isAnyDimNodeEnabled)
            {
                collectionhypercubes.ToList().ForEach(
                    hc =>
                    {
                        // Comparison is by reference, so only the exact instance passed in stays
                        // enabled.
                        if (hc != stateChangedNode)
                        {
                            hc.IsEnabled = false;
                        }
                    });
            }

            // The same collection instance is mutated in place and returned; no copy is made.
            return collectionhypercubes;
        } 
        #endregion HypercubeChanged method

        #region ValidateMinimumOneCompleteHypercube methods

        /// <summary>
        /// Validates the minimum one complete hypercube.
        /// </summary>
        /// <param name="observableCollection">The observable collection.</param>
        /// <returns></returns>
        internal static HypercubeNode ValidateMinimumOneCompleteHypercube(this IEnumerable<HypercubeNode> observableCollection)
        {
            // Passes returnNull as false, so when no hypercube is enabled the caller gets a new
            // empty HypercubeNode instead of null.
            return ValidateMinimumOneCompleteHypercube(observableCollection, false);
        }

        /// <summary>
        /// Returns the first enabled hypercube whose dimensions are all inherited or enabled
        /// </summary>
        /// <param name="observableCollection"></param>
        /// <param name="returnNull"></param>
        /// <returns></returns>
        internal static HypercubeNode ValidateMinimumOneCompleteHypercube(IEnumerable<HypercubeNode> observableCollection, bool returnNull)
        {
            HypercubeNode returnData = null;
            // Only enabled nodes are considered; disabled ones never count as complete.
            var hypercubes = observableCollection.Where(hcNode => hcNode.IsEnabled).ToList();
            if (hypercubes.Count > 0)
            {
                foreach (var h in hypercubes)
                {
                    // The single bar is a non-short-circuit OR on two bools and gives the same
                    // result as a short-circuit one. A hypercube with no dimensions satisfies All
                    // trivially and is returned as complete.
                    if (h.Dimensions.All(node => node.State == DimensionState.DefaultComplete | node.State == DimensionState.ExplicitComplete))
                    {
                        returnData = h;
                        break;
                    }
                }
            }
            else
            {
                // Result cases: enabled hypercubes exist and one is complete gives that node;
                // enabled hypercubes exist but none is complete gives null whatever returnNull is;
                // no enabled hypercubes gives null only when returnNull is true, otherwise a fresh
                // node.
                returnData = returnNull ? null : new HypercubeNode();
            }

            return returnData;
        } 
        #endregion ValidateMinimumOneCompleteHypercube methods

        #region GetTagVisualStyle method

        /// <summary>
        /// Gets the tag visual style.
        /// </summary>
        /// <param name="TagIdRef">The tag identifier reference.</param>
        /// <returns></returns>
        internal static TagVisualStyle GetTagVisualStyle(string TagIdRef)
        {
            // The current document is reached through the menu view model from the service
            // locator, so the container must be configured and CurrentDocument set before this
            // runs.
            var menu = ServiceLocator.Current.GetInstance<ApplicationMenuViewModel>();
            // This starting style is what gets returned when the anchor has more than one distinct
            // period, when the single period's category is neither 1 nor 2, or when its type
            // matches none of the cases below.
            TagVisualStyle tagVisualStyle = new TagVisualStyle
                                                {
                                                    Color1 = (Color) ColorConverter.ConvertFromString("#A8F0B4"),
                                                    Color2 = (Color) ColorConverter.ConvertFromString("#0DF233"),
                                                    Color3 = (Color) ColorConverter.ConvertFromString("#00CC22"),
                                                    Color4 = (Color) ColorConverter.ConvertFromString("#006611"),
                                                    FontColor = (Color) ColorConverter.ConvertFromString("#FFFFFF")
                                                };

            // Collects the distinct periods of all tags anchored at TagIdRef; the number of
            // distinct periods decides which branch below picks the colours.
            List<XbrlPeriod> referencedPeriods = menu.CurrentDocument.XbrlTags.GetTagsByAnchorRef(TagIdRef)
                .Select(tag => tag.PeriodReference).Distinct()
                .ToList();
            // No tag references the anchor, so a separate style replaces the starting one.
            if (referencedPeriods.Count == 0)
            {
                tagVisualStyle = new TagVisualStyle
                                    {
                                        Color1 = (Color) ColorConverter.ConvertFromString("#E5E5E5"),
                                        Color2 = (Color) ColorConverter.ConvertFromString("#999999"),
                                        Color3 = (Color) ColorConverter.ConvertFromString("#666666"),
                                        Color4 = (Color) ColorConverter.ConvertFromString("#333333"),
                                        FontColor = (Color) ColorConverter.ConvertFromString("#FFFFFF")
                                    };
            }
            else
            {
                var categoryIds = referencedPeriods.Select(period => period.CategoryId).Distinct().ToList();
                // Continues only when exactly one distinct period exists; one period also means
                // one category. For example, two tags on the same anchor with different periods
                // give a count of 2 and keep the starting style.
                if (!(categoryIds.Count > 1 | referencedPeriods.Count > 1))
                {
                    var category = categoryIds[0];
                    switch (category)
                    {
                        case 1:
                            switch (referencedPeriods[0].Type)
                            {
                                // Instant and Duration overwrite the colours on the existing style
                                // object, while NotApplicable replaces the object; either way the
                                // returned colours are the ones listed in that case.
                                case PeriodType.Instant:
                                    tagVisualStyle.Color1 = (Color) ColorConverter.ConvertFromString("#FFCC99");
                                    tagVisualStyle.Color2 = (Color) ColorConverter.ConvertFromString("#FFB266");
                                    tagVisualStyle.Color3 = (Color) ColorConverter.ConvertFromString("#FF9933");
                                    tagVisualStyle.Color4 = (Color) ColorConverter.ConvertFromString("#FF8000");
                                    tagVisualStyle.FontColor = (Color) ColorConverter.ConvertFromString("#000000");
                                    break;
                                case PeriodType.Duration:
                                    tagVisualStyle.Color1 = (Color) ColorConverter.ConvertFromString("#FAAD9E");
                                    tagVisualStyle.Color2 = (Color) ColorConverter.ConvertFromString("#F7856E");
                                    tagVisualStyle.Color3 = (Color) ColorConverter.ConvertFromString("#F55C3D");
                                    tagVisualStyle.Color4 = (Color) ColorConverter.ConvertFromString("#F2330D");
                                    tagVisualStyle.FontColor = (Color) ColorConverter.ConvertFromString("#000000");
                                    break;
                                case PeriodType.NotApplicable:
                                    tagVisualStyle = new TagVisualStyle
                                                        {
                                                            Color1 = (Color) ColorConverter.ConvertFromString("#FFEE99"),
                                                            Color2 = (Color) ColorConverter.ConvertFromString("#FFE666"),
                                                            Color3 = (Color) ColorConverter.ConvertFromString("#FFD500"),
                                                            Color4 = (Color) ColorConverter.ConvertFromString("#CCAA00"),
                                                            FontColor = (Color) ColorConverter.ConvertFromString("#000000")
                                                        };
                                    break;
                            }

                            break;
                        case 2:
                            // Category 2 uses its own colours for each period type, all set on the
                            // existing style object.
                            switch (referencedPeriods[0].Type)
                            {
                                case PeriodType.Instant:
                                    tagVisualStyle.Color1 = (Color) ColorConverter.ConvertFromString("#BDDBD6");
                                    tagVisualStyle.Color2 = (Color) ColorConverter.ConvertFromString("#59A699");
                                    tagVisualStyle.Color3 = (Color) ColorConverter.ConvertFromString("#339988");
                                    tagVisualStyle.Color4 = (Color) ColorConverter.ConvertFromString("#04574B");
                                    tagVisualStyle.FontColor = (Color) ColorConverter.ConvertFromString("#FFFFFF");
                                    break;
                                case PeriodType.Duration:
                                    tagVisualStyle.Color1 = (Color) ColorConverter.ConvertFromString("#DFDBF0");
                                    tagVisualStyle.Color2 = (Color) ColorConverter.ConvertFromString("#7E70C2");
                                    tagVisualStyle.Color3 = (Color) ColorConverter.ConvertFromString("#3D29A3");
                                    tagVisualStyle.Color4 = (Color) ColorConverter.ConvertFromString("#180A5C");
                                    tagVisualStyle.FontColor = (Color) ColorConverter.ConvertFromString("#FFFFFF");
                                    break;
                                case PeriodType.NotApplicable:
                                    tagVisualStyle.Color1 = (Color) ColorConverter.ConvertFromString("#CFE5FC");
                                    tagVisualStyle.Color2 = (Color) ColorConverter.ConvertFromString("#3D99F5");
                                    tagVisualStyle.Color3 = (Color) ColorConverter.ConvertFromString("#0066CC");
                                    tagVisualStyle.Color4 = (Color) ColorConverter.ConvertFromString("#0A335C");
                                    tagVisualStyle.FontColor = (Color) ColorConverter.ConvertFromString("#FFFFFF");
                                    break;
                            }
                            break;
                    }
                }
            }

            return tagVisualStyle;
        } 
        #endregion GetTagVisualStyle method
        
        #region Tag Display Helpers

        /// <summary>
        /// Returns the display text for the primary part of a tag (the concept name, or dimensional value)
        /// </summary>
        /// <param name="document">The document containing the tag</param>
        /// <param name="tagId">Tag anchor identfiier</param>
        /// <param name="taxonomyService">The taxonomy service</param>
        /// <returns>Display label for the primary element</returns>
        internal static string GetPrimaryTagDisplayValue(IRatDocument document, string tagId, ITaxonomyService taxonomyService)
        {
            // A missing or empty id and an unknown tag both return the "not tagged" resource text,
            // unlike the secondary display helper, which returns an empty string for these cases.
            if (string.IsNullOrEmpty(tagId))
            {
                return Resources.TaggingHelperNotTaggedText;
            }

            IXbrlTag tag = document.XbrlTags.TryFind(tagId);
            if (tag == null)
            {
                return Resources.TaggingHelperNotTaggedText;
            }

            // Delegates to the overload that works on the tag as a display item, which resolves
            // its taxonomy.
            return GetPrimaryTagDisplayValue(tag, taxonomyService);
        }

        /// <summary>
        /// Returns the display text for the primary part of a tag (the concept name, or dimensional value)
        /// </summary>
        /// <param name="item">The tag</param>
        /// <param name="taxonomyService">The taxonomy service</param>
        /// <returns>Display label for the primary element</returns>
        internal static string GetPrimaryTagDisplayValue(IXbrlDisplayItem item, ITaxonomyService taxonomyService)
        {
            // When the tag's taxonomy cannot be found, the result is an empty string. Otherwise
            // the label is looked up by element name, label role and core section node id
            // together.
            var taxonomy = taxonomyService.GetTaxonomy(item.TaxonomyId);
            if (taxonomy == null)
            {
                return string.Empty;
            }
            
            return taxonomy.GetLabelByElementNameAndRole(item.ElementName, item.LabelRole, item.CoreSectionNodeId);
        }

        /// <summary>
        /// Returns the label for the standard label of an element name + role, or the default label if
        /// no standard label is found.
        /// </summary>
        /// <param name="item">The tag</param>
        /// <param name="taxonomyService">The taxonomy service</param>
        /// <returns>Standard label</returns>
        internal static string GetPrimaryTagStandardLabelOrDefault(IXbrlDisplayItem item, ITaxonomyService taxonomyService)
        {
            // Same lookup path as the primary display value, but asks the taxonomy for the
            // standard label, falling back to its default.
            var taxonomy = taxonomyService.GetTaxonomy(item.TaxonomyId);
            if (taxonomy == null)
            {
                return string.Empty;
            }

            return taxonomy.GetStandardLabelOrDefaultByElementNameAndRole(item.ElementName, item.LabelRole, item.CoreSectionNodeId);
        }

        /// <summary>
        /// Returns the display text for the secondary parts of a tag (the segment and scenario dimensional references)
        /// </summary>
        /// <param name="document">The document containing the tag</param>
        /// <param name="tagId">Tag anchor identfiier</param>
        /// <param name="taxonomyService">The taxonomy service</param>
        /// <returns>Display label for the secondary element</returns>
        internal static string GetSecondaryTagsDisplayValue(IRatDocument document, string tagId, ITaxonomyService taxonomyService)
        {
            // Returning an empty string rather than a placeholder lets callers append the result
            // to other text unchanged.
            if (string.IsNullOrEmpty(tagId))
            {
                return string.Empty;
            }

            IXbrlTag tag = document.XbrlTags.TryFind(tagId);
            if (tag == null)
            {
                return string.Empty;
            }
            else
            {
                return GetSecondaryTagsDisplayValue(tag, document, taxonomyService);
            }
        }

        /// <summary>
        /// Returns the display text for the secondary parts of a tag (the segment and scenario dimensional references)
        /// </summary>
        /// <param name="tag">The tag</param>
        /// <param name="document">The document containing the tag</param>
        /// <param name="taxonomyService">The taxonomy service</param>
        /// <returns>Display label for the secondary element</returns>
        internal static string GetSecondaryTagsDisplayValue(IXbrlTag tag, IRatDocument document, ITaxonomyService taxonomyService)
        {
            StringBuilder sb = new StringBuilder();
            // A null tag, or a tag without a taxonomy id, produces an empty string because nothing
            // is appended to the builder.
            if (tag != null && !string.IsNullOrEmpty(tag.TaxonomyId))
            {
                var taxonomy = taxonomyService.GetTaxonomy(tag.TaxonomyId);
                if (taxonomy == null)
                {
                    return string.Empty;
                }

                int memberCount = 0;
                // Segment and scenario references are merged with Union, which drops references
                // that compare equal, so a member present in both appears once.
                foreach (BaseDomainMemberReference memberReference in tag.SegmentContent.Union(tag.ScenarioContent))
                {
                    // The counter advances for every visited reference, and a separator is
                    // prefixed for every reference after the first whose label is appended.
                    memberCount++;
                    if (memberReference is ExplicitDomainMemberReference)
                    {
                        ExplicitDomainMemberReference explicitReference = (ExplicitDomainMemberReference)memberReference;

                        // Explicit members are labelled through the taxonomy's domain member
                        // lookup; the label is appended as returned.
                        string memberLabel = taxonomy.GetDomainMemberNodeDisplayLabelByName(explicitReference);

                        if (memberCount > 1)
                        {
                            sb.Append(", ");
                        }

                        sb.Append(memberLabel);
                    }

                    if (memberReference is TypedDomainMemberReference)
                    {
                        TypedDomainMemberReference typedReference = (TypedDomainMemberReference)memberReference;
                        // Typed members are resolved through the document's typed domain items by
                        // object id; the null-conditional access sends a missing item to the else
                        // branch instead of throwing.
                        ITypedDomainItem typedDomainItem = document.TypedDomainItems.TryFind(typedReference.TypedReferenceObjectId);
                        if (!string.IsNullOrEmpty(typedDomainItem?.DisplayName))
                        {
                            if (memberCount > 1)
                            {
                                sb.Append(", ");
                            }

                            sb.Append(typedDomainItem.DisplayName);
                        }
                        else
                        {
                            string.Format("TypeDomainMemberReference {0} does not exist in file!", typedReference.TypedReferenceObjectId);
                        }

                    }
                }
            }

            return sb.ToString();
        }

        #endregion Tag Display Helpers

        #region ContainingAnnotation helpers

        internal static DataTagAnnotationRangeStart GetContainingAnnotation(RadDocument document)
        {
            // Defaults to the innermost annotation at the caret.
            return GetContainingAnnotation(document, false);
        }

        internal static DataTagAnnotationRangeStart GetContainingAnnotation(RadDocument document, bool outerMostAnnotation)
        {
            // Uses the document's current caret position as the position to test.
            return GetContainingAnnotation(document, outerMostAnnotation, document.CaretPosition);
        }

        internal static DataTagAnnotationRangeStart GetContainingAnnotation(RadDocument document, bool outerMostAnnotation, DocumentPosition position)
        {
            DataTagAnnotationRangeStart tagAnchor = null;
            try
            {
                // Asks the document for the data-tag annotation ranges that enclose the inline at
                // the position.
                var preorderedAnnotations = document.GetContainingAnnotationRanges<DataTagAnnotationRangeStart>(position.GetCurrentInline(), true);
                if (outerMostAnnotation)
                {
                    // Ordering by start position puts the range that opens earliest first, which
                    // is taken as the outermost enclosing annotation.
                    var orderedList = preorderedAnnotations.OrderBy(inline => inline.Start());
                    // DefaultIfEmpty with FirstOrDefault yields null when no annotation encloses
                    // the position.
                    var outerMostInline = orderedList.DefaultIfEmpty(null).FirstOrDefault();
                    if (outerMostInline != null)
                    {
                        tagAnchor = outerMostInline;
                    }
                }
                else
                {
                    // Descending order puts the range that opens latest first, which is taken as
                    // the innermost annotation.
                    var orderedList = preorderedAnnotations.OrderByDescending(inline => inline.Start());
                    var innerMostInline = orderedList.DefaultIfEmpty(null).FirstOrDefault();
                    if (innerMostInline != null)
                    {
                        tagAnchor = innerMostInline;
                    }
                }
            }
            catch
            {
                // Any exception during the lookup is swallowed and reported as null, so callers
                // cannot tell a failure from "no annotation here".
                tagAnchor = null;
            }

            return tagAnchor;
        }

        internal static IEnumerable<DataTagAnnotationRangeStart> GetContainingAnnotations(RadDocument document, DocumentPosition position)
        {
            // Unlike GetContainingAnnotation, this neither orders the ranges nor catches
            // exceptions; the enclosing ranges are returned as the document gives them.
            Inline inline = position.GetCurrentInline();
            return document.GetContainingAnnotationRanges<DataTagAnnotationRangeStart>(inline, true);
        }

        #endregion ContainingAnnotation Helpers

        #region EnumerateChildrenOfType

        internal static IEnumerable<T1> EnumerateChildrenOfType<T1>(RadDocument radDocument) where T1 : DocumentElement
        {
            // Results are gathered in order: main document first, then for each section its
            // default, even and first header bodies, then the same three footer bodies.
            List<T1> returnValue = new List<T1>();

            // Get elements from the Main document
            returnValue.AddRange(radDocument.EnumerateChildrenOfType<T1>());

            // The sections are copied to an array before the loop runs over them.
            radDocument.Sections.ToArray().ToList().ForEach(section =>
            {
                // Get element from section Headers
                if (!section.Headers.IsEmpty)
                {
                    // Each header and footer body is null-checked separately because a section can
                    // define only some of the three variants.
                    if (section.Headers.Default.Body != null)
                    {
                        returnValue.AddRange(section.Headers.Default.Body.EnumerateChildrenOfType<T1>());
                    }

                    if (section.Headers.Even.Body != null)
                    {
                        returnValue.AddRange(section.Headers.Even.Body.EnumerateChildrenOfType<T1>());
                    }

                    if (section.Headers.First.Body != null)
                    {
                        returnValue.AddRange(section.Headers.First.Body.EnumerateChildrenOfType<T1>());
                    }
                }

                // Get elements from section Footers
                if (!section.Footers.IsEmpty)
                {
                    if (section.Footers.Default.Body != null)
                    {
                        returnValue.AddRange(section.Footers.Default.Body.EnumerateChildrenOfType<T1>());
                    }

                    if (section.Footers.Even.Body != null)
                    {
                        returnValue.AddRange(section.Footers.Even.Body.EnumerateChildrenOfType<T1>());
                    }

                    if (section.Footers.First.Body != null)
                    {
                        returnValue.AddRange(section.Footers.First.Body.EnumerateChildrenOfType<T1>());
                    }
                }
            });

            return returnValue;
        }

        #endregion EnumerateChildrenOfType

        #region GetLastPositionInDocument method

        /// <summary>
        /// Gets the last position in document.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        internal static DevEx.DocumentPosition GetLastPositionInDocument(DevEx.Document document)
        {
            // This returns the end of the document's main range. The position created on the next
            // line is not used.
            var returnVal = document.Range.End;
            var position = document.CreatePosition(int.MaxValue);
            return returnVal;
        } 

        internal static DocumentPosition GetLastPositionInDocument(RadDocument document)
        {
            // Works on a copy of the caret position, so moving it to the end leaves the real caret
            // where it was.
            DocumentPosition returnVal = new DocumentPosition(document.CaretPosition);
            returnVal.MoveToLastPositionInDocument();
            return returnVal;
        }
        #endregion GetLastPositionInDocument method

        #region GetShortTableName
        /// <summary>
        /// Gets the short table name.
        /// </summary>
        /// <param name="longTableName">Name of the long table.</param>
        /// <returns></returns>
        public static string GetShortTableName(string longTableName)
        {
            string shortName = longTableName;
            // Splits on both the normal space and the non-breaking space. Consecutive separators
            // produce empty tokens, so "A  B" gives "A", "", "B" and the short name becomes "A ".
            string[] splittedName = longTableName.Split(new[] { ' ', '\u00A0' });
            if (splittedName.Count() > 1)
            {
                // Keeps only the first two tokens joined by one space; for example "Table A
                // Detail" becomes "Table A". A name with no separator is returned unchanged.
                shortName = string.Format("{0} {1}", splittedName[0], splittedName[1]);
            }

            return shortName;
        }
        #endregion GetShortTableName

        #region GetTableOrderValue
        /// <summary>
        /// Gets the table order value, which is:
        ///      Position of the table as defined in the taxonomy 
        ///      + a special value that determines the order of the cells based on their z-axis cells.
        /// </summary>
        /// <param name="targetTableReference">The table to get the order from</param>
        /// <param name="taxonomyService">The taxonomy service</param>
        /// <returns>The table ordering value</returns>
        public static TableOrder GetTableOrderValue(ITableReference targetTableReference, ITaxonomyService taxonomyService)
        {
            var taxonomy = taxonomyService.GetTaxonomy(targetTableReference.TaxonomyId);
            // Single throws when the reference's definition id is missing from the taxonomy or
            // occurs more than once, so every later step can rely on one matching definition.
            var definition = taxonomy.TableDefinitions.Where(def => def.DefinitionId == targetTableReference.DefinitionId).Single();
            // The table's position in the taxonomy's definition list is the primary sort key; it
            // is found after Single has succeeded, so it is never -1 here.
            var taxonomyOrder = taxonomy.TableDefinitions.Select(def => def.DefinitionId).ToList().IndexOf(targetTableReference.DefinitionId);
            StringBuilder zOrder = new StringBuilder();
            if (targetTableReference.IsMultiDimensional)
            {
                // Only the reference's Z-axis codes contribute to the secondary key; X and Y codes
                // are ignored.
                var zCodesFromTarget = targetTableReference.CellCodes.Where(code => code.Axis == Axis.Z);

                // Only the first Z header definition of the table is scanned for matching cells.
                var zAxisCells = definition.ZAxis[0].HeaderCells.ToList();
                foreach (var zCode in zCodesFromTarget)
                {
                    // A header cell matches when its cell code or its first label equals the Z
                    // code, the same rule HaveSameCode applies.
                    var zAxisCell = zAxisCells.Where(cell => cell.CellCode == zCode.Code || (cell.Labels != null && cell.Labels.Count > 0 && cell.Labels[0] == zCode.Code)).FirstOrDefault();
                    if (zAxisCell != null)
                    {
                        // Indexes are padded to four digits with a trailing space so the string
                        // sorts numerically. For example, matches at 7 and 12 give "0007 0012 ".
                        zOrder.Append(zAxisCells.IndexOf(zAxisCell).ToString("D4") + " ");
                    }
                    else
                    {
                        // A Z code with no matching header cell is appended as its raw code, so it
                        // sorts by text among the padded numbers.
                        zOrder.Append(zCode.Code + " ");
                    }
                }
            }

            // Tables that are not multidimensional get an empty Z-order string, so only the
            // taxonomy position orders them.
            return new TableOrder(taxonomyOrder, zOrder.ToString());
        } 
        #endregion GetTableOrderValue

        #region GetTableCellOrderValue
        /// <summary>
        /// Gets the table cell order value, which is:
        ///     Position of the table as defined in the taxonomy (x1000)
        ///     Includes a special value that determines the order of the cells based on their x (rows) and y (columns) cell count.
        /// </summary>
        /// <param name="targetTableReference">The target table to get the order from</param>
        /// <param name="targetCell">The cell to get the order of from the table</param>
        /// <param name="taxonomyService">The taxonomy service</param>
        /// <returns>The table cell ordering value</returns>
        public static TableCellOrder GetTableCellOrderValue(ITableReference targetTableReference, ITableDataCellItem targetCell, ITaxonomyService taxonomyService)
        {
            var tableOrderValue = GetTableOrderValue(targetTableReference, taxonomyService);
            // Cell position is X times 1000 plus Y; for example X 3 and Y 15 give 3015. Rows stay
            // separated only while DisplayableY is below 1000.
            int cellPosition = (targetCell.DisplayableX * 1000) + targetCell.DisplayableY;
            return new TableCellOrder(tableOrderValue, cellPosition);
        } 
        #endregion GetTableCellOrderValue

        /// <summary>
        /// Returns whether both lists contain the same axis constraints
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        private static bool ConstraintsListsEqual(List<TableAxisConstraint> left, List<TableAxisConstraint> right)
        {
            // Lists of different length are unequal. Otherwise both are sorted by Type and Values
            // are compared pair by pair; two empty lists are equal.
            bool isEqual = true;
            if (left.Count == right.Count)
            {
                List<TableAxisConstraint> sortedLeft = left.OrderBy(item => item.Type).ToList();
                List<TableAxisConstraint> sortedRight = right.OrderBy(item => item.Type).ToList();

                for (int i = 0; i < sortedLeft.Count; i++)
                {
                    // The types of each pair are not compared, only their position after sorting
                    // and their values.
                    isEqual &= sortedLeft[i].Value == sortedRight[i].Value;
                }
            }
            else
            {
                isEqual = false;
            }

            return isEqual;
        }

        #region GetZDimensionCombinations

        public static List<IEnumerable<TableZDimensionMember>> GetZDimensionCombinations(ObservableCollection<ZDimensionViewModel> dimensions)
        {
            // The accumulator starts as null, so the first dimension yields single-member
            // combinations and each later dimension is crossed with those. An empty dimensions
            // collection returns null.
            List<IEnumerable<TableZDimensionMember>> cross = null;
            foreach (var dimension in dimensions)
            {
                // The placeholder "add" member is filtered out before crossing. ToList
                // materialises each step so the next dimension crosses a fixed list. A dimension
                // with no remaining members makes the result empty from then on.
                cross = Cross(dimension.DimensionMembers.Where(dim => dim.Equals(TableZDimensionMember.AddDimensionMember()) == false), cross).ToList();
            }

            return cross;
        }

        /// <summary>
        /// Yields x followed by the members of ys; a null ys yields x alone, which seeds the first
        /// combinations.
        /// </summary>
        private static IEnumerable<T> Pre<T>(T x, IEnumerable<T> ys)
        {
            yield return x;
            if (ys != null)
            {
                foreach (var y in ys)
                {
                    yield return y;
                }
            }
        }

        /// <summary>
        /// The new dimension's members form the outer loop and are prefixed to each existing
        /// combination. For example, A with a1 and a2 crossed by B with b1 and b2 gives [b1,a1],
        /// [b1,a2], [b2,a1], [b2,a2], so the last dimension's member comes first.
        /// </summary>
        private static IEnumerable<IEnumerable<T>> Cross<T>(IEnumerable<T> xs, IEnumerable<IEnumerable<T>> yss)
        {
            foreach (var x in xs)
            {
                if (yss == null)
                {
                    yield return Pre(x, null);
                }
                else
                {
                    foreach (var ys in yss)
                    {
                        yield return Pre(x, ys);
                    }
                }
            }
        }

        #endregion GetZDimensionCombinations

        public static string GetConstraintsListAsString(IEnumerable<TableAxisConstraint> list, bool useDisplayLabel = false)
        {
            StringBuilder listDetails = new StringBuilder();
            if (useDisplayLabel == false)
            {
                // Descending order on the bool puts "concept" constraints first, then the others
                // sorted by type. Each entry is written as "Type : Value, ", so the result keeps a
                // trailing comma and space.
                foreach (var constraint in list.OrderByDescending(item => item.Type == "concept").ThenBy(item => item.Type).ToList())
                {
                    listDetails.AppendFormat("{0} : {1}, ", constraint.Type, constraint.Value);
                }
            }
            else
            {
                // Label mode joins the labels with ", " and leaves no trailing separator, unlike
                // the type/value form.
                return string.Join(", ", list.Select(c => c.Label));
            }

            return listDetails.ToString();
        }

        /// <summary>
        /// This method returns the values that will be used to determine a specific sheet index and column number
        /// to create a specific cell in a Excel Table Sheet
        /// </summary>
        /// <param name="tableReference">Represent a Table on a specific Taxonomy</param>
        /// <param name="tableDefinition">Represent the Table's data</param>
        /// <returns>DPMTableToExcelSheetInfo</returns>
        internal static DPMTableToExcelSheetInfo GetZDimensionsOrderValue(ITableReference tableReference, ITableLayoutDefinition tableDefinition)
        {
            // The sheet info starts with the table code and one slot per Z header definition; a
            // table that is not multidimensional keeps it as created.
            DPMTableToExcelSheetInfo returnInfo = new DPMTableToExcelSheetInfo(tableReference.TableCode, tableDefinition.ZAxis.Count);

            //// if not multidimensional, no breakdowns! Return an empty reference should work.
            if (!tableReference.IsMultiDimensional)
            {
                return returnInfo;
            }

            var tableZCodes = tableReference.CellCodes.Where(code => code.Axis == Axis.Z);
            int currZCodeIndex = 0;
            // Marks which Z header definitions have already been claimed, so two codes cannot map
            // to the same Z dimension.
            bool[] alreadyMatchedZDimIndices = new bool[tableDefinition.ZAxis.Count];
            // Greedy matching: each Z code is tried against the unclaimed headers in order. The
            // first header with a matching cell records that cell's index; otherwise the first
            // header that has typed cells records the code as a typed name.
            foreach (var zCode in tableZCodes)
            {
                for (int i = 0; i < tableDefinition.ZAxis.Count; i++)
                {
                    if (!alreadyMatchedZDimIndices[i])         // Has this ZDimension object already been matched to any of the z-dimension codes?
                    {                                           // If not, continue with the matching                                
                        var zDimension = tableDefinition.ZAxis[i];

                        int zCellIndex = TryFindZCellIndex(zDimension, zCode);
                        if (zCellIndex != -1)
                        {
                            alreadyMatchedZDimIndices[i] = true;
                            // The cell index is written with the invariant culture so the sheet
                            // name does not vary by locale.
                            returnInfo.AddZDimensionNames(currZCodeIndex, zCode.Code, zCellIndex.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
                            break;
                        }
                        else if (HasTypedCells(zDimension))
                        {
                            alreadyMatchedZDimIndices[i] = true;
                            returnInfo.AddZTypedDimensionName(currZCodeIndex, zCode.Code);
                            break;
                        }          
                    }
                }

                // The slot index advances even when a code matched nothing, keeping slot positions
                // aligned with the order of the codes.
                currZCodeIndex++;
            }

            return returnInfo;
        }

        /// <summary>
        /// This method take a list of tables with the info about their postion on excel file and
        /// updates that names, to satisfy Excel rules for Sheet name
        /// </summary>
        /// <param name="possibleSheetNames">A Dictionary with a Table and is values that represent a sheet on Excel</param>
        /// <returns>A dictionary of the tables and their Excel sheet info</returns>
        internal static IDictionary<ITableEditor, DPMTableToExcelSheetInfo> GetFinalSheetNames(IDictionary<ITableEditor, DPMTableToExcelSheetInfo> possibleSheetNames)
        {
            Dictionary<ITableEditor, DPMTableToExcelSheetInfo> finalDictionary = new Dictionary<ITableEditor, DPMTableToExcelSheetInfo>();

            var values = possibleSheetNames.Select(info => info.Value.SheetName).ToList();
            var uniqueNames = values.Distinct();
            // When every sheet name is already distinct, the input dictionary itself is returned.
            // Otherwise a new dictionary is built group by group, with duplicates renamed in place
            // through their info objects.
            if (values.Count != uniqueNames.Count())
            {
                foreach (var nameGrouping in possibleSheetNames.GroupBy(info => info.Value.SheetName))
                {
                    // Groups of one are copied unchanged; only names shared by two or more tables
                    // are rewritten.
                    if (nameGrouping.Count() > 1)
                    {
                        ModifySheetNames(nameGrouping);
                    }

                    foreach (var keyValuePair in nameGrouping)
                    {
                        finalDictionary.Add(keyValuePair.Key, keyValuePair.Value);
                    }
                }
            }
            else
            {
                return possibleSheetNames;
            }

            return finalDictionary;
        }

        private static void ModifySheetNames(IGrouping<string, KeyValuePair<ITableEditor, DPMTableToExcelSheetInfo>> duplicateTablesGroup)
        {
            //// Must modify the Z or Typed Dimension in the name
            string duplicateSheetName = duplicateTablesGroup.First().Value.SheetName;
            // The sheet name is taken as the table code, one opening character, the dimension text
            // and one closing character. For example, code "T1" and sheet name "T1[ABC]" give
            // Substring(3, 3), which is "ABC".
            int tableCodeLength = duplicateTablesGroup.First().Value.TableCode.Length;

            //// To get the real duplicate name, we must remove the OpenBrackets and CloseBrackets
            //// Also, we mustn't considered the first value, that represents the opened Brackets
            string duplicateDimensionsName = duplicateSheetName.Substring(tableCodeLength + 1, duplicateSheetName.Length - tableCodeLength - 2);
            int duplicateNameSize = duplicateDimensionsName.Length;

            //// if OldTemplate, just consider the ZDim, that is the first
            //// if DataPoint, we should do a process on each ZDim but first check if Dim TypedDimension
            bool isOldTemplateTable = duplicateTablesGroup.First().Value.IsOldTemplateSupportRequired;
            // Old-template tables number their duplicates 1, 2, 3 in group order by overwriting
            // the tail of the first Z name; for example "ABC" becomes "AB1", "AB2".
            if (isOldTemplateTable)
            {
                int counter = 0;
                foreach (var keyValuePair in duplicateTablesGroup)
                {
                    counter++;

                    string modifiedDimName = GetTruncatedZName(duplicateDimensionsName, counter);

                    keyValuePair.Value.UpdateSheetName(0, modifiedDimName);
                }
            }
            else
            {
                // When the group's first entry has no typed Z dimension, the group is returned
                // without renaming.
                if (duplicateTablesGroup.First().Value.HasZTypedDimension == false)
                {
                    return;
                }

                int counter = 0;
                foreach (var keyValuePair in duplicateTablesGroup)
                {
                    counter++;

                    int totalZDimensionsLengt = keyValuePair.Value.GetTotalZDimensionIndexedBasedValueLength();
                    int totalNumberOfCommas = keyValuePair.Value.GetTotalNumberOfCommasInSheetName();
                    int numberOfCharsThatNotConsideredForCalculation = totalZDimensionsLengt + totalNumberOfCommas;
                    // Space left for typed names equals the dimension text length minus the
                    // indexed values and commas; for example 20 minus 4 minus 2 leaves 14.
                    int availableLength = duplicateNameSize - numberOfCharsThatNotConsideredForCalculation;
                    ModifyTypedDimensionsNames(counter, keyValuePair, availableLength);
                }
            }
        }

        private static string GetTruncatedZName(string duplicateZName, int valueToAdjustInText)
        {
            // The counter's digits replace the same number of characters at the end of the name,
            // so the length is kept; for example "ABCD" with 12 becomes "AB12".
            string returnValue = duplicateZName;
            var size = duplicateZName.Length;
            var stringSize = valueToAdjustInText.ToString().Length;
            int removeIndex = size - stringSize;
            // When the counter has more digits than the name has characters, the name is returned
            // unchanged; for example "A" with 10 stays "A", and an empty name stays empty.
            if (removeIndex < 0)
            {
                return returnValue;
            }

            returnValue = returnValue.Remove(removeIndex);
            returnValue = returnValue.Insert(removeIndex, valueToAdjustInText.ToString());

            return returnValue;
        }

        private static void ModifyTypedDimensionsNames(int counter, KeyValuePair<ITableEditor, DPMTableToExcelSheetInfo> table, int availableLength)
        {
            //// Number of existing Z Dimensions
            int numberOfNames = table.Value.ZTypedDimensionNameCount;
            // The available length is shared evenly and rounded up; for example 14 over 3 names
            // gives 5 each. The caller reaches this only when the group's first entry reports a
            // typed Z dimension, and a zero name count would make the decimal division throw.
            int truncatedLength = (int)Math.Ceiling((Decimal)availableLength / numberOfNames);
            var currZDimNames = table.Value.ZTypedDimensionNames;
            for (int i = 0; i < currZDimNames.Count; i++)
            {
                var currZDimName = currZDimNames[i];
                // Null entries are skipped, but the index is kept so UpdateTypedName still
                // addresses the right slot.
                if (currZDimName == null)
                {
                    continue;
                }

                // The length is kept between zero and the name's own length.
                string newName = currZDimName.Substring(0, Math.Max(0, Math.Min(truncatedLength, currZDimName.Length)));
                // Each name is cut to the shared length, with a negative available length clamped
                // to an empty string, and then receives the group counter at its end.
                string modifiedDimName = GetTruncatedZName(newName, counter);
                table.Value.UpdateTypedName(i, modifiedDimName);
            }
        }

        /// <summary>
        /// Get the last portion of text in the name of a Excel Table.
        /// This portion of text could be a Z Dimension or a TypedDimension
        /// </summary>
        /// <param name="tab">Class representing the relevant Excel info</param>
        /// <param name="allTables">A list with all tables on a taxonomy</param>
        /// <returns>string</returns>
        public static string GetUniqueExcelSheetName(ITableEditor tab, IReadOnlyCollection<ITableEditor> allTables)
        {
            string returnValue = tab.Reference.TableCode;

            // If not multidimensional, return the table code
            if (!tab.Reference.IsMultiDimensional)
            {
                // Tables that are not multidimensional use their table code as the sheet name with
                // no suffix.
                return returnValue;
            }

            // Get all tables which share te same table code (Multidimensional version)
            var sharedTables = allTables.Where(t => t.Reference.TableCode == returnValue).ToList();

            // Dictionary with Z Dimensions Info
            var possibleNames = new Dictionary<ITableEditor, DPMTableToExcelSheetInfo>();

            foreach (var table in sharedTables)
            {
                // Sheet info is computed for every table sharing the code, because duplicates can
                // only be detected across the whole group.
                var info = GetZDimensionsOrderValue(table.Reference, table.Definition);

                possibleNames.Add(table, info);
            }

            // updatedTokens updates the names with an unique value
            var updatedTokens = GetFinalSheetNames(possibleNames);

            // tab must be one of allTables; otherwise it has no entry in the final dictionary and
            // this lookup throws.
            returnValue = updatedTokens[tab].SheetName;
            return returnValue;
        }

        private static int TryFindZCellIndex(TableHeaderDefinition zHeader, CellCode zCode)
        {
            // Linear scan that returns the first header cell matching the code, or -1 when none
            // does.
            for (int zCellIndex = 0; zCellIndex < zHeader.HeaderCells.Count; zCellIndex++)
            {
                if (HaveSameCode(zHeader.HeaderCells[zCellIndex], zCode))
                {
                    return zCellIndex;
                }
            }

            return -1;
        }

        private static bool HaveSameCode(TableHeaderCellDefinition cell, CellCode zCode)
        {
            // A cell matches on its own code or, when it has labels, on its first label.
            return cell.CellCode == zCode.Code || (cell.Labels != null && cell.Labels.Count > 0 && cell.Labels[0] == zCode.Code);
        }

        private static bool HasTypedCells(TableHeaderDefinition zHeader)
        {
            // Returns true as soon as any constraint of any header cell has the type
            // "typed-dimension", compared with ordinal case-sensitive equality.
            for (int zCellIndex = 0; zCellIndex < zHeader.HeaderCells.Count; zCellIndex++)
            {
                var headerCell = zHeader.HeaderCells[zCellIndex];
                for (int constraintIndex = 0; constraintIndex < headerCell.Constraints.Count; constraintIndex++)
                {
                    TableAxisConstraintBase constraint = headerCell.Constraints[constraintIndex];
                    if (string.Equals(constraint.Type, "typed-dimension", StringComparison.Ordinal))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
