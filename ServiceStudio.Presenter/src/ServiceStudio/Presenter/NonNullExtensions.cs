using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Filters that drop the null entries of a sequence.
    /// </summary>
    public static class NonNullExtensions
    {
        public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> source)
        {
            return source.Where(item => item != null);
        }
    }
}
