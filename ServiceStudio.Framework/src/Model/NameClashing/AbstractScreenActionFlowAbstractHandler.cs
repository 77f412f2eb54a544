/*
 * Base class for screen action flow handlers, whose parent is a node. A flow's name clashes with
 * the names of same-type flows gathered inside that node. If a subclass overrides PreparationName
 * with a non-null value, that name is reserved as well.
 */
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.NameClashing
{
    public abstract class AbstractScreenActionFlowAbstractHandler<ConcreteType, ScreenActionFlowType> : AutoRegistryNameClashHandler<ConcreteType, ScreenActionFlowType, global::ServiceStudio.Model.AbstractNode>
        where ConcreteType : AbstractScreenActionFlowAbstractHandler<ConcreteType, ScreenActionFlowType>, new()
        where ScreenActionFlowType : Flows.AbstractScreenActionFlow
    {
        /// <summary>The name of the flow's preparation, reserved as well; null where the flow has none.</summary>
        protected virtual string PreparationName => null;

        public override IEnumerable<string> GetNamesToNameClash(ScreenActionFlowType clashAgainst, global::ServiceStudio.Model.AbstractNode parent)
        {
            IEnumerable<string> names = NameClashHandler.GetAllNamesInsideObjOfType<ScreenActionFlowType>(parent, clashAgainst);
            // PreparationName is read twice, so an override should return the same value on each
            // read.
            if (PreparationName != null)
            {
                names = names.Concat(new [] { PreparationName });
            }
            return names;
        }
    }
}
