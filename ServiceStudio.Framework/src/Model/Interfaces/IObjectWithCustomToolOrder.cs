/*
 * Customizes the order of a tool list, with kindGetter mapping each entry to its kind.
 */
using System;
using System.Collections.Generic;
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithCustomToolOrder
    {
        void CustomizeToolsOrder(List<IDraggableKind> entries, Func<IDraggableKind, AbstractObjectKind> kindGetter);
    }
}
