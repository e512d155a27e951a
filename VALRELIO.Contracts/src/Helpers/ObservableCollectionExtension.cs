/*
 * Sorts an ObservableCollection in place into ascending order, using Move calls so observers
 * receive move notifications rather than a rebuilt collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace VALRELIO.Contracts.Helpers
{
    public static class ObservableCollectionExtension
    {
        public static void Sort<T>(this ObservableCollection<T> collection) where T : IComparable
        {
            var sorted = collection.OrderBy(x => x).ToList();
            // Searching from i skips positions already placed, so each of several equal items is
            // moved only once.
            for(int i = 0; i < sorted.Count();i++)
                collection.Move(collection.ToList().IndexOf(sorted[i], i), i);
        }
    }
}
