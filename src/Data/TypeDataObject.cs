/*
 * Holds one row's choices for column kind and period category. The constructor fills the option
 * lists shown to the user and preselects the first entry of each. Only the previous-period
 * category depends on the constructor flag.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Common.Helpers;

namespace Data
{
    public class TypeDataObject
    {
        /// <summary>
        /// Each value carries a resource key used to look up its localized display text.
        /// </summary>
        public enum TypeOfColumn
        {
            [LocalizableDescription("TypeDataObjectEnumMonetary")]
            Monetary,
            [LocalizableDescription("TypeDataObjectEnumNumber")]
            Number,
            [LocalizableDescription("TypeDataObjectEnumOther")]
            Other
        }

        public ObservableCollection<TypeOfColumn> Type { get; set; }
        public ObservableCollection<int> CategoryId { get; set; }
        public TypeOfColumn ColumnType { get; set; }
        public int CategoryType { get; set; }
        public int RowNumber { get; set; }

        /// <summary>
        /// When isOnlyCurrentPeriod is true, the category list holds just the current-period id.
        /// Otherwise it also holds the previous-period id.
        /// </summary>
        public TypeDataObject(bool isOnlyCurrentPeriod)
        {
            Type = new ObservableCollection<TypeOfColumn>();
            Type.Add(TypeOfColumn.Monetary);
            Type.Add(TypeOfColumn.Number);
            Type.Add(TypeOfColumn.Other);

            CategoryId = new ObservableCollection<int>();
            CategoryId.Add(XbrlPeriod.CurrentPeriodCategoryId);
            if (isOnlyCurrentPeriod == false)
                CategoryId.Add(XbrlPeriod.PreviousPeriodCategoryId);
            // The current-period id is always added first, so it is always the initial selection.
            CategoryType = CategoryId.ElementAt(0);

            ColumnType = TypeOfColumn.Monetary;

            RowNumber = 1;
        }
    }
}
