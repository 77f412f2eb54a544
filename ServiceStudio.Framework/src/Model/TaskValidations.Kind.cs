/*
 * Describes the TaskValidations element type: it supplies the element's tag and display name,
 * creates TaskValidations objects from a key when loading or merging, allows the element only
 * under a Task node or a SubTask tutorial widget, and treats the message property as its default.
 */
using BridaNia.Model;
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Internal.Db;

namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        public sealed partial class TaskValidations : AbstractTaskValidations
        {

            /// <summary>
            /// Represents the kind of the TaskValidations.
            /// </summary>
            public sealed partial class Kind : AbstractTaskValidationsKind<Kind>
            {
                public override string TagName { get { return "ScriptFlows.TaskValidations"; } }

                public override string DisplayName { get { return "Task Validations"; } }

                public override bool ExcludeFromAutoDoc => true;

                /// <summary>
                /// Builds a new instance of the class.
                /// </summary>
                /// <param name="key">The key of the new instance.</param>
                /// <returns>The new universe element instance.</returns>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    // Loading and merging both build a plain TaskValidations from the given key.
                    return new TaskValidations(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new TaskValidations(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Both the base check and one of the two parent kinds must pass. The object
                    // casts force a reference comparison against each kind's singleton Instance,
                    // bypassing any overloaded equality, so any other parent kind is refused.
                    return BaseIsAllowedInKind(parentKind) && ((object)parentKind == (object)global::ServiceStudio.Model.Nodes.AbstractContentNodeKind<ScriptNodes.Task.Kind>.Instance || (object)parentKind == (object)AbstractTutorialWidgetKind<TutorialWidgets.SubTask.Kind>.Instance);
                }

                public sealed override PropertyDescriptor DefaultPropertyForKind
                {
                    // The Message property is this kind's default property.
                    get { return TaskValidations.MessagePropertyDescriptor; }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.ServerAction;
            }
        }
    }
}
