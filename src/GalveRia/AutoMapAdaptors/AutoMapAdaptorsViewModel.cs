/*
 * Builds auto-map codes for table cells from an optional table prefix plus a row or column cell
 * code, and keeps a live preview in ExampleString. The constructor captures the table code, the
 * filing indicator and one example cell, then each option setter that really changes a value
 * recomputes the preview through GetAutoMapCode, the same method callers use for real cells.
 * Unknown enum values for Axis or PrefixType throw ArgumentOutOfRangeException.
 */
using System;
using System.Linq;
using Common.Extensions;
using Common.Interaction;
using Data;
using Services.Contracts.CurrentDocument;
using Data.Interfaces;
using Services.Contracts;
using TaxonomyData;
using System.Text.RegularExpressions;

namespace GalveRia.AutoMapAdaptors
{
   public sealed class AutoMapAdaptorsViewModel : ConfirmationDialogViewModelBase
   {
      /// <summary>
      /// Drops every leading non-digit character and keeps the rest from the first digit on, so
      /// "r0010" gives "0010"; a code with no digit fails to match and yields an empty group value.
      /// </summary>
      private static readonly Regex CellCodeWithoutPrefixRegex = new Regex(@"^\D*(\d+.*)$", RegexOptions.Compiled);

      private readonly string _tableCode;
      private readonly string _filingIndicator;
      private readonly ITableDataCellItem _exampleCell;

      private AutoMapAxis _axis;
      private bool _shouldUseTablePrefix = true;
      private AutoMapPrefixType _prefixType = AutoMapPrefixType.TableGroup;
      private string _exampleString = string.Empty;
      private bool _shouldUseRcPrefix = true;

      public AutoMapAdaptorsViewModel(TaxonomyNodeBase dimensionNode, ITableEditor tableEditor, IDocumentTaxonomyFinder documentTaxonomyFinder, ICurrentDocumentService currentDocumentService)
      {
         DimensionName = dimensionNode.DisplayLabel;
         _exampleCell = GetExampleCell(tableEditor);
         _tableCode = tableEditor.Definition.TableCode;
         // GetFilingIndicator throws InvalidOperationException when no include matches, so
         // construction fails for such a table.
         _filingIndicator = GetFilingIndicator(documentTaxonomyFinder, currentDocumentService, _tableCode);

         // Fills the preview once at construction, since setters only refresh it when a value
         // changes.
         UpdateExampleString();
      }

      public AutoMapAxis Axis
      {
         get { return _axis; }
         set
         {
            // SetValue returns false when the new value equals the old one, which skips a needless
            // preview rebuild.
            if (!SetValue(ref _axis, value))
            {
               return;
            }
            UpdateExampleString();
         }
      }

      public bool ShouldUseTablePrefix
      {
         get { return _shouldUseTablePrefix; }
         set
         {
            if (!SetValue(ref _shouldUseTablePrefix, value))
            {
               return;
            }
            UpdateExampleString();
         }
      }

      public AutoMapPrefixType PrefixType
      {
         get { return _prefixType; }
         set
         {
            if (!SetValue(ref _prefixType, value))
            {
               return;
            }
            UpdateExampleString();
         }
      }

      public bool ShouldUseRcPrefix
      {
         get { return _shouldUseRcPrefix; }
         set
         {
            if (!SetValue(ref _shouldUseRcPrefix, value))
            {
               return;
            }
            UpdateExampleString();
         }
      }

      public string ExampleString
      {
         get { return _exampleString; }
         private set { SetValue(ref _exampleString, value); }
      }

      public string DimensionName { get; }

      /// <summary>
      /// Concatenates the prefix and the cell code, e.g. prefix "T1_" with Rows and row code "0010"
      /// gives "T1_r0010".
      /// </summary>
      public string GetAutoMapCode(ITableDataCellItem cell)
      {
         return GetPrefix() + GetCellCodeWithPrefix(cell);
      }

      private static ITableDataCellItem GetExampleCell(ITableEditor tableEditor)
      {
         // Picks the cell with the smallest DisplayableX, ties broken by DisplayableY; First
         // throws if the table has no cells.
         return tableEditor.Cells.OrderBy(c => c.DisplayableX).ThenBy(c => c.DisplayableY).First();
      }

      private void UpdateExampleString()
      {
         ExampleString = GetAutoMapCode(_exampleCell);
      }

      /// <summary>
      /// With the table prefix turned off the code is just the cell part; otherwise the table code
      /// or the filing indicator is followed by an underscore.
      /// </summary>
      private string GetPrefix()
      {
         if (!ShouldUseTablePrefix)
         {
            return string.Empty;
         }

         switch (PrefixType)
         {
            case AutoMapPrefixType.TableCode:
               return _tableCode + "_";
            case AutoMapPrefixType.TableGroup:
               return _filingIndicator + "_";
            default:
               throw new ArgumentOutOfRangeException(nameof(PrefixType), PrefixType, null);
         }
      }

      /// <summary>
      /// The local functions read Axis at call time, so the current axis choice decides both which
      /// code is taken and which letter, "r" or "c", is used.
      /// </summary>
      private string GetCellCodeWithPrefix(ITableDataCellItem cell)
      {
         string GetCellCode()
         {
            switch (Axis)
            {
               case AutoMapAxis.Rows:
                  // First throws InvalidOperationException if the cell has no code on the chosen
                  // axis.
                  return cell.CellCodes.First(c => c.Axis == Data.Axis.Row).Code;
               case AutoMapAxis.Columns:
                  return cell.CellCodes.First(c => c.Axis == Data.Axis.Column).Code;
               default:
                  throw new ArgumentOutOfRangeException(nameof(Axis), Axis, null);
            }
         }

         string GetCellCodePrefix()
         {
            switch (Axis)
            {
               case AutoMapAxis.Rows:
                  return "r";
               case AutoMapAxis.Columns:
                  return "c";
               default:
                  throw new ArgumentOutOfRangeException(nameof(Axis), Axis, null);
            }
         }

         string cellCode = GetCellCode();

         // A code starting with a digit carries no letter prefix, so the letter is added only when
         // requested: Rows with "0010" gives "r0010", or "0010" without it.
         if (char.IsDigit(cellCode[0]))
         {
            return ShouldUseRcPrefix ? GetCellCodePrefix() + cellCode : cellCode;
         }
         
         // A code starting with a non-digit already has a prefix, so it is kept as is, or stripped
         // by the regex: "r0010" becomes "0010".
         return ShouldUseRcPrefix ? cellCode : CellCodeWithoutPrefixRegex.Match(cellCode).Groups[1].Value;
      }

      /// <summary>
      /// Walks the taxonomy's filing-indicator automatic includes in order and returns the Value of
      /// the first one that either lists the table code explicitly or, when TableCodes yields no
      /// list, has a ConditionValue that the table code starts with.
      /// </summary>
      private static string GetFilingIndicator(IDocumentTaxonomyFinder documentTaxonomyFinder, ICurrentDocumentService currentDocumentService, string tableCode)
      {
         ApplicationTaxonomy taxonomy = documentTaxonomyFinder.GetTaxonomy(currentDocumentService.CurrentDocument);

         foreach (AutomaticInclude automaticInclude in taxonomy.AutomaticIncludes.Where(ai => ai.ConditionType == AutomaticIncludeConditionType.FilingIndicator))
         {
            System.Collections.Generic.List<string> tableCodes;
            if (automaticInclude.TableCodes.Match(out tableCodes))
            {
               if (tableCodes.Contains(tableCode))
               {
                  return automaticInclude.Value;
               }
            }
            else
            {
               if (tableCode.StartsWith(automaticInclude.ConditionValue))
               {
                  return automaticInclude.Value;
               }
            }
         }

         throw new InvalidOperationException("Can't find filing indicator for table " + tableCode);
      }
   }
}
