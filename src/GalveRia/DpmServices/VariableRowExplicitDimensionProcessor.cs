/*
 * Resolves the explicit dimension cells of one imported row, reading one cell per dimension
 * starting at columnIndex. Each cell text is turned into a dimension label, appended to
 * domainCombination as ",Constraint-label" and checked against the allowed labels. Processing
 * stops at the first empty cell, which sets cancelImport, or at the first unknown label, which
 * records a validation message and clears areDimensionsValid. True comes back only when every
 * dimension resolves, with columnIndex moved past all of them.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using GalveRia.Properties;
using TaxonomyData;

namespace GalveRia.DpmServices
{
    internal sealed class VariableRowExplicitDimensionProcessor : IVariableRowExplicitDimensionProcessor
    {
        public bool ProcessExplicitDimensions(
            Models.IVariableRowContext context, 
            ref int columnIndex,
            IReadOnlyList<TableExplicitDimensionInfo> explicitDimensions,
            List<bool> cellNotNullFound,
            List<TablesImportRowValidationData> validationData,
            ref bool processValuesBeyondCst,
            ref bool cancelImport,
            ref bool areDimensionsValid,
            ref string domainCombination)
        {
            foreach (var tableExplicitDimension in explicitDimensions)
            {
                var nameVar = context.TryGetCellValue(columnIndex);

                // Text that is not already a label is tried first as a value, ignoring case, then
                // as a zero-based position; e.g. "1" with three possible values picks the second
                // label, while "5" stays as typed and fails the label check below.
                if (tableExplicitDimension.ExplicitPossibleValues.All(
                    val => val.Label != nameVar))
                {
                    var value = tableExplicitDimension.ExplicitPossibleValues
                        .FirstOrDefault(d => string.Equals(d.Value, nameVar, System.StringComparison.OrdinalIgnoreCase));

                    if (value != null)
                    {
                        nameVar = value.Label;
                    }
                    else if (int.TryParse(nameVar, out var valueIndex))
                    {
                        if (0 <= valueIndex && valueIndex < tableExplicitDimension.ExplicitPossibleValues.Count)
                        {
                            nameVar = tableExplicitDimension.ExplicitPossibleValues[valueIndex].Label;
                        }
                    }
                }

                var domainMember = tableExplicitDimension.Constraint + "-" + nameVar;
                // This is appended before the empty and label checks, so a failing dimension still
                // shows in the combination, e.g. as ",X-" for an empty cell of constraint X.
                domainCombination += "," + domainMember;

                processValuesBeyondCst = !string.IsNullOrEmpty(nameVar);

                if (processValuesBeyondCst)
                {
                    cellNotNullFound.Add(true);

                    if (tableExplicitDimension.ExplicitPossibleValues.All(val => val.Label != nameVar))
                    {
                        validationData.Add(new TablesImportRowValidationData(
                            context.GetCellName(columnIndex),
                            Resources.TablesDocumentEditorViewModelImportingFromTemplateInvalidExplicitDimensionsMessage));

                        areDimensionsValid = false;
                        
                        return false;
                    }

                    // Advancing only after success leaves columnIndex on the failing cell, which
                    // is also the cell named in the validation record.
                    columnIndex++;
                }
                else
                {
                    cellNotNullFound.Add(false);

                    cancelImport = true;
                    return false;
                }
            }

            return true;
        }
    }
}
