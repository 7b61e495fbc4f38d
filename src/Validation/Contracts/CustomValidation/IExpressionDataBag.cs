/*
 * Contract for a bag of anchor values, each stored with its id, name and data type, that can map
 * anchor ids to names and return a value by anchor name.
 */
using Data.Enums;

using System.Collections.Generic;

namespace Validation.Contracts.CustomValidation
{
    public interface IExpressionDataBag
    {
        void AddValue(string anchorId, string anchorName, string anchorValue, DataType type, string description = "");

        IDictionary<string, string> GetNamesByAnchorIdMap();

        object GetValueByAnchorName(string anchorName);
    }
}
