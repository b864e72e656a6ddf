using System;
using System.Collections.Generic;
using System.Linq;

namespace Bridario.MobileApp.Client.Shared.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Projects every item into a new list.
        /// </summary>
        public static List<TOut> ToCastedList<TIn, TOut>(this IEnumerable<TIn> source, Func<TIn, TOut> selector)
        {
            return source.Select(selector).ToList();
        }

        /// <summary>
        /// Keeps the first item of each key, in the original order.
        /// </summary>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            var seen = new HashSet<TKey>();
            foreach (var item in source)
            {
                if (seen.Add(keySelector(item)))
                    yield return item;
            }
        }
    }
}
