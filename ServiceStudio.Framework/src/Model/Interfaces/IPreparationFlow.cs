/*
 * Preparation flow that exposes itself as a scoped flow and lists the nodes that can be referred
 * to in scope from outside it.
 */
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;

namespace ServiceStudio.Model.Interfaces
{
    public interface IPreparationFlow : IObject
    {
        ServiceStudio.Model.Flows.AbstractFlowWithScope AsAbstractFlowWithScope { get; }
        IEnumerable<IReferedInScope> GetNodesVisibleFromOutside();    
    }
}
