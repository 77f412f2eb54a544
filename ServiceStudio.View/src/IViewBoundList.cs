/*
 * List bound to a view that adds a Move from one index to another.
 */
using System.Collections.Generic;

namespace ServiceStudio.View
{
    public interface IViewBoundList<Type> : IList<Type>
    {
        void Move(int from, int to);
    }
}
