/*
 * Sorts a bound collection's default view ascending by the property names given in the converter
 * parameter, and turns on live sorting where the view supports it, then returns the collection
 * itself unchanged. Convert gets the view, splits the parameter into names, adds one sort
 * description per name, and registers the same names as live sorting properties. The view is
 * changed in place, so the binding target sees the sorting through the collection it receives.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Common.Converters
{
    public class CollectionToLiveSortedViewConverter : ValueConverterBase<CollectionToLiveSortedViewConverter>
    {
        public override Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var view = GetCollectionView(value);
            // GetDefaultView returns null for a null value, so a null binding passes straight
            // through with nothing sorted.
            if (view == null) return value;
            
            var propertyNames = GetPropertyNames(parameter as string);

            AddSortDescriptions(view, propertyNames);
            EnableLiveSorting(view, propertyNames);

            return value;
        }

        #region ctor

        /// <summary>
        /// Any of these characters separates property names; e.g. "Name, Age" yields Name and Age,
        /// because the empty entry between comma and space is dropped.
        /// </summary>
        public readonly Char[] PropertyNamesListSeparators = { ',', ';', '|', ' ' };

        #endregion ctor

        #region Private methods

        private ICollectionView GetCollectionView(Object value)
        {
            return CollectionViewSource.GetDefaultView(value);
        }

        private IReadOnlyList<String> GetPropertyNames(String propertyList)
        {
            // A null, empty or whitespace parameter gives an empty list, so no sort descriptions
            // or live properties are added.
            return String.IsNullOrWhiteSpace(propertyList)
                ? new List<String>()
                : propertyList.Split(PropertyNamesListSeparators, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        private void AddSortDescriptions(ICollectionView view, IReadOnlyList<String> propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                view.SortDescriptions.Add(new SortDescription(propertyName, ListSortDirection.Ascending));
            }
        }

        private void EnableLiveSorting(ICollectionView view, IReadOnlyList<String> propertyNames)
        {
            // Live sorting is switched on only for views implementing ICollectionViewLiveShaping
            // that pass this capability check; other views keep just the static sort added above.
            if (view is ICollectionViewLiveShaping liveShapingView && liveShapingView.CanChangeLiveFiltering)
            {
                liveShapingView.IsLiveSorting = true;
                foreach (var propertyName in propertyNames)
                {
                    liveShapingView.LiveSortingProperties.Add(propertyName);
                }
            }
        }

        #endregion Private methods
    }
}
