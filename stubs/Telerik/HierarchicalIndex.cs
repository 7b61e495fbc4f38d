// Stands in for Telerik UI for WPF (not served by any registry here): HierarchicalIndex of
// Telerik.Windows.Documents, the place of a layout box's element in its document tree as the
// child indexes from the root down, compared in reading order.
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Documents
{
    public class HierarchicalIndex : IComparable<HierarchicalIndex>
    {
        private readonly int[] _indexArray;

        public HierarchicalIndex(int[] indexArray, int positionInInline = 0)
        {
            _indexArray = indexArray.Concat(new[] { positionInInline }).ToArray();
        }

        public static HierarchicalIndex GetHierarchicalIndexByBox(LayoutBox box)
        {
            var indexes = new List<int>();
            for (var element = box.AssociatedDocumentElement; element?.Parent != null; element = element.Parent)
            {
                indexes.Insert(0, element.Parent.Children.IndexOf(element));
            }

            return new HierarchicalIndex(indexes.ToArray());
        }

        public int CompareTo(HierarchicalIndex other)
        {
            for (var i = 0; i < Math.Min(_indexArray.Length, other._indexArray.Length); i++)
            {
                var compared = _indexArray[i].CompareTo(other._indexArray[i]);
                if (compared != 0)
                {
                    return compared;
                }
            }

            return _indexArray.Length.CompareTo(other._indexArray.Length);
        }
    }
}
