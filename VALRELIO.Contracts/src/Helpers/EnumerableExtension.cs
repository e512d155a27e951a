/*
 * LINQ extensions for random picking and shuffling, conversion to ObservableCollection, and
 * choosing the sort direction at run time. Random order comes from sorting by a random key drawn
 * from RandomSingleton for each element.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VALRELIO.Contracts.Model;

namespace VALRELIO.Contracts.Helpers
{
    public static class EnumerableExtension
    {
        // Picks one random element from elements
        public static T PickRandom<T>(this IEnumerable<T> source)
        {
            // Single throws when the source is empty.
            return source.PickRandom(1).Single();
        }

        // Picks N random elements from elements
        public static IEnumerable<T> PickRandom<T>(this IEnumerable<T> source, int count)
        {
            // Returns fewer than count elements when the source is shorter.
            return source.Shuffle().Take(count);
        }
        
        static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source)
        {
            // OrderBy is deferred, so every enumeration of the result draws new keys and gives a
            // new order; ShuffleToList fixes a single order.
            return source.OrderBy(x => RandomSingleton.Instance.Next());
        }

        public static List<T> ShuffleToList<T>(this IEnumerable<T> source)
        {
            return source.Shuffle().ToList();
        }

        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> enumeration)
        {
            return new ObservableCollection<T>(enumeration);
        }

        public static ObservableCollection<T> DeepCopy<T>(this IEnumerable<T> list)
            where T : ICloneable
        {
            // Clone returns object, so Cast<T> restores the element type; each element is copied
            // by its own Clone.
            return new ObservableCollection<T>(list.Select(x => x.Clone()).Cast<T>());
        }

        public static IOrderedEnumerable<TSource> OrderByDirection<TSource, TKey>(this IEnumerable<TSource> source, 
            Func<TSource, TKey> keySelector, 
            bool descending)
        {
            if (!descending)
            {
                return source.OrderBy(keySelector);
            }

            return source.OrderByDescending(keySelector);
        }
    }
}
