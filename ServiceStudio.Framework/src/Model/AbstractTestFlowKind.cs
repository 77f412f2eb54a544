/*
 * Standalone action flow kind for tests, placed in the Tests tab; AbstractTestCaseKind builds on
 * it. The generic form adds a singleton Instance per concrete kind type.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Properties;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Merge;
using ServiceStudio.Commands;
using BridaNia.Internal.Db;

namespace ServiceStudio.Model
{
    partial class TestFlows
    {
        public abstract class AbstractTestFlowKind : Flows.AbstractStandaloneActionFlowKind
        {
            public override string ESpaceTreeTab => "Tests";

            protected AbstractTestFlowKind()
            {
            }
        }

        public abstract class AbstractTestFlowKind<ConcreteKindType> : AbstractTestFlowKind
            where ConcreteKindType : AbstractTestFlowKind<ConcreteKindType>, new()
        {
            protected AbstractTestFlowKind()
            {
            }

            /// <summary>
            /// Needs the concrete type's public parameterless constructor, which the new()
            /// constraint enforces.
            /// </summary>
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
