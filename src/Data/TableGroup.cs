/*
 * A labelled group of table ids. Clone puts the ids into a new list, so editing one group's list
 * leaves the other untouched; a null TableIds makes Clone throw.
 */
using System;
using System.Collections.Generic;

namespace Data
{
    public class TableGroup : ICloneable
    {
        public string GroupLabel { get; set; }

        public List<string> TableIds { get; set; }

        public object Clone()
        {
            return new TableGroup
            {
                GroupLabel = GroupLabel,
                TableIds = new List<string>(TableIds)
            };
        }
    }
}
