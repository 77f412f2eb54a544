/*
 * Kind for pointer nodes in tutorial scripts. These nodes are allowed only inside the
 * task-preparation or task-validations flows, are listed in the Tutorials tab of the tree, and are
 * excluded from scripting metadata.
 */
using ServiceStudio.Properties;
using ServiceStudio.DragDrop;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    partial class ScriptNodes
    {
        public abstract class AbstractPointerKind : AbstractNodeKind
        {
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // After the base check, the parent kind must be one of two Instance singletons:
                // the TaskPreparation flow kind or the TaskValidations kind. Any other script flow
                // kind fails.
                return BaseIsAllowedInKind(parentKind) && ((parentKind == ScriptFlows.AbstractScriptActionFlowKind<ScriptFlows.TaskPreparation.Kind>.Instance) || (parentKind == ScriptFlows.AbstractTaskValidationsKind<ScriptFlows.TaskValidations.Kind>.Instance));
            }

            public override string ESpaceTreeTab => "Tutorials";

            public override bool IsShownInESpaceTree => true;

            public override bool GenerateScriptingMetadata => false;

            protected AbstractPointerKind()
            {
            }
        }

        public abstract class AbstractPointerKind<ConcreteKindType> : AbstractPointerKind
            where ConcreteKindType : AbstractPointerKind<ConcreteKindType>, new()
        {
            protected AbstractPointerKind()
            {
            }

            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
