/*
 * Commands that add activity callbacks (On Close, On Skip, On Open, On Ready and On Start) to a
 * parent of callbacks. The shared base allows a command only when the target has no direct child
 * callback of that command's own kind, so each kind appears at most once per parent. Each concrete
 * command supplies its kind and builds the callback under the target. It then creates the
 * callback's standard nodes and opens it. On Skip adds a further check on the activity itself.
 */
using System.Linq;
 
using ServiceStudio.Model;
using static ServiceStudio.Model.ProcessNodes;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Flows;

namespace ServiceStudio.Commands
{
    #region ActivityCallback Commands

    public static class ActivityCallbackCommands
    {
        /// <summary>
        /// Abstract class with logic common to Add ActivityCallbacks Commands
        /// </summary>
        /// <typeparam name="ConcreteCommandType">Concrete type of the command, to be defined on a derived class</typeparam>
        public abstract class ActivityCallbackCommand<ConcreteCommandType> : NewObjectChildCommand<ConcreteCommandType, IParent<AbstractActivityCallback>>
            where ConcreteCommandType : ActivityCallbackCommand<ConcreteCommandType>,
            new()
        {
            /// <summary>
            /// Compares kinds rather than .NET types. AbstractObjectKind is the kind overridden by
            /// the concrete command, so an existing On Close blocks Add On Close but not Add On
            /// Open.
            /// </summary>
            protected override bool InnerCanExecute(IParent<AbstractActivityCallback> target)
            {
                var callbackList = target.AsAbstractObject.GetDirectChildrenOfType<AbstractActivityCallback>();
                // A null child list is treated the same as a list with no callbacks.
                return callbackList == null || !callbackList.Any(activityAction => activityAction.AbstractObjectKind == AbstractObjectKind);
            }
        }

        /// <summary>
        /// Command for inserting a Activity On Close
        /// </summary>
        public sealed class AddOnClose : ActivityCallbackCommand<AddOnClose>
        {
            /// <summary>
            /// This kind is what the base check looks for among the existing callbacks.
            /// </summary>
            protected override AbstractObjectKind AbstractObjectKind => AbstractActivityCallbackKind<OnClose.Kind>.Instance;
            protected override CommandResult InnerExecute(IParent<AbstractActivityCallback> target)
            {
                var onSave = new OnClose(target);
                // Standard nodes are created before the callback is returned, so it opens with
                // them already in place.
                onSave.CreateStandardNodes();
                return CommandResult.OpenNew(onSave);
            }
        }

        /// <summary>
        /// Command for inserting a Activity On Skip
        /// </summary>
        public sealed class AddOnSkip : ActivityCallbackCommand<AddOnSkip>
        {
            protected override AbstractObjectKind AbstractObjectKind => AbstractActivityCallbackKind<OnSkip.Kind>.Instance;

            /// <summary>
            /// On Skip needs both the base uniqueness check and an activity that is skippable.
            /// </summary>
            protected override bool InnerCanExecute(IParent<AbstractActivityCallback> target)
            {
                if (base.InnerCanExecute(target))
                {
                    // A target that is not an AbstractProcessActivity never qualifies, even when
                    // it has no On Skip yet.
                    if(target is AbstractProcessActivity a)
                    {
                        return a.GetSkippable();
                    }
                }
                return false;
            }
            protected override CommandResult InnerExecute(IParent<AbstractActivityCallback> target)
            {
                // Follows the same build, create-nodes and open sequence as the other callbacks.
                var onSkip = new OnSkip(target);
                onSkip.CreateStandardNodes();
                return CommandResult.OpenNew(onSkip);
            }
        }
        
        /// <summary>
        /// Command for inserting a Activity On Open
        /// </summary>
        public sealed class AddOnOpen : ActivityCallbackCommand<AddOnOpen>
        {
            protected override AbstractObjectKind AbstractObjectKind => AbstractActivityCallbackKind<OnOpen.Kind>.Instance;

            /// <summary>
            /// The base check alone decides availability, as it does for On Close, On Ready and On
            /// Start.
            /// </summary>
            protected override CommandResult InnerExecute(IParent<AbstractActivityCallback> target)
            {
                var onOpen = new OnOpen(target);
                onOpen.CreateStandardNodes();
                return CommandResult.OpenNew(onOpen);
            }
        }
        
        /// <summary>
        /// Command for inserting a Activity On Ready
        /// </summary>
        public sealed class AddOnReady : ActivityCallbackCommand<AddOnReady>
        {
            protected override AbstractObjectKind AbstractObjectKind => AbstractActivityCallbackKind<OnReady.Kind>.Instance;

            protected override CommandResult InnerExecute(IParent<AbstractActivityCallback> target)
            {
                var onReady = new OnReady(target);
                onReady.CreateStandardNodes();
                return CommandResult.OpenNew(onReady);
            }
        }

        /// <summary>
        /// Command for inserting a Activity On Start
        /// </summary>
        public sealed class AddOnStart : ActivityCallbackCommand<AddOnStart>
        {
            protected override AbstractObjectKind AbstractObjectKind => AbstractActivityCallbackKind<OnStart.Kind>.Instance;

            protected override CommandResult InnerExecute(IParent<AbstractActivityCallback> target)
            {
                var onStart = new OnStart(target);
                onStart.CreateStandardNodes();
                return CommandResult.OpenNew(onStart);
            }
        }
    }
    #endregion
}
