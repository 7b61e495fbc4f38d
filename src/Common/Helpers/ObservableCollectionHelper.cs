/*
 * Keeps each IIndexable element's Order equal to its position in an ObservableCollection.
 * InitializeIndexableCollection numbers every element once when the collection is created. When
 * OnIndexableCollectionChanged is attached as the collection's CollectionChanged handler, it
 * renumbers only the range that a change can shift.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Common.Helpers
{
   public static class ObservableCollectionHelper
   {
      public static ObservableCollection<T> InitializeIndexableCollection<T>(
         this IEnumerable<T> elements)
         where T : class, IIndexable
      {
         var collection = new ObservableCollection<T>(elements);

         for (int i = 0; i < collection.Count; i++)
            collection[i].Order = i;

         return collection;
      }


      public static void OnIndexableCollectionChanged<T>(object sender, NotifyCollectionChangedEventArgs e)
         where T : class, IIndexable
      {
         var collection = sender as ObservableCollection<T>;

         if (collection == null)
            return;

         switch (e.Action)
         {
            case NotifyCollectionChangedAction.Add:
               // An insertion shifts every later element, so numbering runs from the insert point
               // to the end. For example, adding at index 2 in what is now a 5-item list renumbers
               // 2..4.
               UpdateIndices(collection, e.NewStartingIndex, collection.Count - 1);
               break;
            case NotifyCollectionChangedAction.Move:
               // A move shifts only the items between its two positions. Moving an item from 1 to
               // 4 renumbers 1..4 and leaves the rest alone.
               UpdateIndices(collection, Math.Min(e.NewStartingIndex, e.OldStartingIndex), Math.Max(e.NewStartingIndex, e.OldStartingIndex));
               break;
            case NotifyCollectionChangedAction.Remove:
               // Removing pulls later items up. Removing the last item makes start greater than
               // end, so the loop does nothing.
               UpdateIndices(collection, e.OldStartingIndex, collection.Count - 1);
               break;
            case NotifyCollectionChangedAction.Replace:
               // Items around a replaced slot keep their positions, so only the new item needs its
               // Order.
               collection[e.NewStartingIndex].Order = e.NewStartingIndex;
               break;
         }
      }


      private static void UpdateIndices(
         IReadOnlyList<IIndexable> indexableElements,
         int startIndex,
         int endIndex)
      {
         for (int i = startIndex; i <= endIndex; i++)
            indexableElements[i].Order = i;
      }
   }
}
