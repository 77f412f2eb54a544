/*
 * Adds two System Event commands that create system client actions in an eSpace, reusing
 * AddSystemAction from the other NewESpaceChildCommands class. Each command supplies its object
 * kind and creates the matching instance on the target; the start command creates an
 * OnApplicationReady.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.SystemClientActions;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.Flows;

namespace ServiceStudio.Commands.NewRuntime
{ 
    public static partial class NewESpaceChildCommands
    {
        [Command(ParentDisplayName = "System Event")]
        public sealed class AddOnApplicationStart : ServiceStudio.Commands.NewESpaceChildCommands.AddSystemAction<AddOnApplicationStart>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get => AbstractSystemClientActionKind<OnApplicationReady.Kind>.Instance;
            }

            protected override AbstractSystemAction CreateNewInstance(ESpace target)
            {
                return new OnApplicationReady(target);
            }
        }
        
        [Command(ParentDisplayName = "System Event")]
        public sealed class AddOnApplicationResume : ServiceStudio.Commands.NewESpaceChildCommands.AddSystemAction<AddOnApplicationResume>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get => AbstractSystemClientActionKind<OnApplicationResume.Kind>.Instance;
            }

            protected override AbstractSystemAction CreateNewInstance(ESpace target)
            {
                return new OnApplicationResume(target);
            }

            /// <summary>
            /// The resume event is offered only when the owning eSpace is a mobile one; the start
            /// event has no such restriction here.
            /// </summary>
            protected override bool InnerAppliesTo(ESpace target)
            {
                return target.OwnerESpace.IsMobileEspace;
            }
        }
    }
}
