/*
 * Combines the refered-by-name and model-object descriptor contracts and adds a query that lists
 * the destinations a screen flow node can reach, filtered by a predicate the caller supplies.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public interface IDestinationPropertyDescriptor : IReferedByNamePropertyDescriptor, IModelObjectPropertyDescriptor
    {
        IEnumerable<IDestination> GetPossibleDestinations(IScreenFlowNode screenFlowNode, Func<IDestination, bool> isValidDestination);
    }
}
