/*
 * Holds settable flags for showing negative and zero numeric items, plus the text shown for zero
 * values outside tables, and an Initialize step.
 */
namespace Services.Contracts
{
    public interface INonPositiveValuesDisplayingSettings
    {
        bool DisplayNegativeNumericItems { get; set; }

        bool DisplayZeroValueNumericItems { get; set; }

        string DisplayZeroValueNumericItemsOutsideTablesAs { get; set; }

        void Initialize ();
    }
}
