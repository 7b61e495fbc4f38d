/*
 * Mapping column with a generated GUID-string id, header text and a deletable flag that defaults
 * to false.
 */
using System;

namespace Data
{
    public class MappingColumn : ICloneable
    {
        public string UniqueId { get; set; }
        public string HeaderText { get; set; }
        public bool IsDeletable { get; set; }

        public MappingColumn()
        {
            UniqueId = Guid.NewGuid().ToString();
            IsDeletable = false;
        }

        /// <summary>
        /// Copies the id too, so a clone keeps the same identity as its source.
        /// </summary>
        public object Clone()
        {
            return new MappingColumn()
            {
                UniqueId = UniqueId,
                HeaderText = HeaderText,
                IsDeletable = IsDeletable
            };
        }
    }
}
