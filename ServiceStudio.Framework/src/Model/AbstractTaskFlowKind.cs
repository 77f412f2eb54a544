/*
 * Intermediate task flow kind between script action flows and tutorials. It adds no overrides, so
 * it keeps the Tutorials tab and SupportsValidations false.
 */
using ServiceStudio.DragDrop;
using BridaNia.ObjectKeys;
using ServiceStudio.Properties;
using ServiceStudio.Expressions;
using BridaNia.Internal.Db;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    partial class ScriptFlows
    {
        public abstract class AbstractTaskFlowKind : AbstractScriptActionFlowKind
        {
            protected AbstractTaskFlowKind()
            {
            }
        }

        public abstract class AbstractTaskFlowKind<ConcreteKindType> : AbstractTaskFlowKind
            where ConcreteKindType : AbstractTaskFlowKind<ConcreteKindType>, new()
        {
            protected AbstractTaskFlowKind()
            {
            }

            /// <summary>
            /// Created when this closed generic type initializes, through the new() constraint.
            /// </summary>
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
