using System;
using System.Collections.Generic;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Reorders a bound list in place, through the given move, so that its items follow the order of another
    /// sequence.
    /// </summary>
    public static class ListOrderExtensions
    {
        /// <summary>
        /// Items of orderList that match no item are skipped; items that match none of orderList stay after the
        /// matched ones. Returns true when any item moved.
        /// </summary>
        public static bool SetOrderTo<T1, T2>(this IList<T1> list, IEnumerable<T2> orderList, Func<T1, T2, bool> equals, Action<int, int> move)
        {
            bool changed = false;
            int target = 0;
            foreach (T2 wanted in orderList)
            {
                int current = -1;
                for (int i = target; i < list.Count; i++)
                {
                    if (equals(list[i], wanted))
                    {
                        current = i;
                        break;
                    }
                }

                if (current < 0)
                    continue;

                if (current != target)
                {
                    move(current, target);
                    changed = true;
                }

                target++;
            }

            return changed;
        }
    }
}
