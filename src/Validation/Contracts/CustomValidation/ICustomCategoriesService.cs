/*
 * Contract for listing the data objects' custom categories as expression editor category models,
 * taking an optional anchor id.
 */
using Telerik.Windows.Controls.Expressions;

using System.Collections.Generic;

namespace Validation.Contracts.CustomValidation
{
    public interface ICustomCategoriesService
    {
        IReadOnlyCollection<EditorCategorySourceModel> GetDataObjectsCustomCategories(string ignorableAnchorId = null);
    }
}
