using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Data
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Method to convert an IEnumerable of one data type to an observable collection of the same data type. 
        /// This is to be able to bind a WP7 list element to an AtoZCollection that is inherited from  
        /// an ObservableCollection.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this System.Collections.Generic.List<T>input)
        {
            // This List<T> overload wins over the IEnumerable<T> one when a List<T> is passed.
            // Elements are added in their original order. A null input throws when enumerated.
            var newCollection = new ObservableCollection<T>();
            foreach (var element in input )
            {
                newCollection.Add(element);
            }
            return newCollection;
        }

        public static ObservableCollection<TSource> ToObservableCollection<TSource>(
           this IEnumerable<TSource> source)
        {
            ObservableCollection<TSource> collection = new ObservableCollection<TSource>();

            foreach (TSource s in source)
            {
                collection.Add(s);
            }

            return collection;
        }

        /// <summary>
        /// Builds a new collection in reverse order and leaves the source unchanged. Example: [a,
        /// b, c] gives [c, b, a]. An empty source gives an empty result.
        /// </summary>
        public static ObservableCollection<T> Flip<T>(this ObservableCollection<T> source)
        {
            int count = source.Count;

            var newCollection = new ObservableCollection<T>();

            var index = count - 1;
            while (index >= 0)
            {
                newCollection.Add(source[index--]);
            }
            
            return newCollection;
        }

        public static List<T> Flip<T>(this List<T> source)
        {
            int count = source.Count;

            // The capacity is preset to count, so the list never has to grow while it fills.
            var newCollection = new List<T>(count);

            var index = count - 1;
            while (index >= 0)
            {
                newCollection.Add(source[index--]);
            }

            return newCollection;
        }
   
    }

}
