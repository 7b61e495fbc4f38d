/*
 * Table groups for one language code. Clone builds a new list from the result of the Clone
 * extension applied to TableGroups, so the copy's list is separate from the source's.
 */
using System;
using System.Collections.Generic;
using Common.Extensions;

namespace Data
{
    public class TableGroupInfo : ICloneable
    {
        public string LanguageCode { get; set; }

        public List<TableGroup> TableGroups { get; set; }

        public object Clone()
        {
            return new TableGroupInfo
            {
                LanguageCode = LanguageCode,
                TableGroups = new List<TableGroup>(TableGroups.Clone())
            };
        }
    }
}
