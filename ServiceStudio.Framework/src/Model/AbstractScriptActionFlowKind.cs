/*
 * Base for tutorial script flow kinds, shown under Tutorials. These kinds have no text resources,
 * no scripting metadata and no validations unless a subclass says otherwise.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Properties;
using BridaNia.Internal.Db;

namespace ServiceStudio.Model
{
    partial class ScriptFlows
    {
        public abstract class AbstractScriptActionFlowKind : Flows.AbstractFlowWithScopeKind
        {
            public override string ESpaceTreeTab => "Tutorials";

            /// <summary>
            /// This is a virtual default; AbstractTaskValidationsKind overrides it to true.
            /// </summary>
            public virtual bool SupportsValidations => false;

            public override bool StoresTextResources => false;

            public override bool GenerateScriptingMetadata => false;

            protected AbstractScriptActionFlowKind()
            {
            }
        }

        public abstract class AbstractScriptActionFlowKind<ConcreteKindType> : AbstractScriptActionFlowKind
            where ConcreteKindType : AbstractScriptActionFlowKind<ConcreteKindType>, new()
        {
            protected AbstractScriptActionFlowKind()
            {
            }

            /// <summary>
            /// Each closed generic type has its own static field, so each concrete kind has exactly
            /// one Instance.
            /// </summary>
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
