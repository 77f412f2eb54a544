/*
 * Finds the first exception of a requested type among an exception and its nested inner
 * exceptions, including the members of any AggregateException met on the way. GetAllExceptions
 * yields the outer exception and then the lazily walked chain from GetInnerExceptions, and the
 * type queries are built on that sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.PluginAPI
{
    public static class ExceptionExtensions
    {
        public static bool ContainsExceptionOfType<T>(this Exception e, out T targetException)
        {
            // The search starts with the outer exception and then goes inward, so the outermost
            // match wins.
            targetException = GetInnerExceptionOfType<T>(e);
            return targetException != null;
        }

        public static T GetInnerExceptionOfType<T>(this Exception e)
        {
            return e.GetAllExceptions().OfType<T>().FirstOrDefault();
        }

        public static bool ContainsExceptionOfType<T>(this Exception e)
        {
            return ContainsExceptionOfType(e, out T t);
        }

        public static IEnumerable<Exception> GetAllExceptions(this Exception e)
        {
            yield return e;

            foreach (var ex in e.GetInnerExceptions())
                yield return ex;
        }

        private static IEnumerable<Exception> GetInnerExceptions(this Exception e)
        {
            while (e.InnerException != null)
            {
                e = e.InnerException;
                yield return e;

                if (e is AggregateException aggregateException)
                {
                    aggregateException = aggregateException.Flatten();

                    foreach (var aggregate in aggregateException.InnerExceptions)
                    {
                        // The member equal to e.InnerException is skipped because the while loop
                        // moves to it next. For an aggregate with inners A and B, the order is the
                        // aggregate, then B and B's chain, then A and A's chain.
                        if (aggregate != e.InnerException)
                        {
                            yield return aggregate;

                            foreach (var ex in GetInnerExceptions(aggregate))
                                yield return ex;
                        }
                    }
                }
            }
        }
    }
}
