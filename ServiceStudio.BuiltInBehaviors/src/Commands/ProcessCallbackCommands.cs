/*
 * Adds callback actions to a Process, with one command per callback kind. The generic base class
 * gives every command the same label and the same rule that a process may hold only one callback
 * of each kind. Each sealed subclass names its kind and builds that callback when run. Running a
 * command constructs the callback on the target process, creates its standard nodes, and returns a
 * result that opens the new callback for editing.
 */
using System.Linq;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands
{
    public static class ProcessCallbackCommands
    {
        /// <summary>
        /// The self-referencing generic parameter lets NewObjectChildCommand work with the concrete
        /// command type. Each subclass only needs to supply AbstractObjectKind and InnerExecute.
        /// </summary>
        public abstract class ProcessCallbackCommand<ConcreteCommandType> : NewObjectChildCommand<ConcreteCommandType, Process>
            where ConcreteCommandType : ProcessCallbackCommand<ConcreteCommandType>, new()
        {
            protected override bool InnerCanExecute(Process target)
            {
                // The command is disabled when any existing callback on the process has this
                // command's kind. For example, once an OnProcessStart exists, AddOnProcessStart is
                // greyed out, while the other kinds stay available.
                return !target.ProcessCallbacks.Any(activityAction => activityAction.AbstractObjectKind == AbstractObjectKind);
            }

            protected override string GetParentDisplayName(Process target, IPresenter targetPresenter)
            {
                // Every callback command returns the same parent label, which groups them under
                // one heading.
                return "Add Callback Action";
            }

            protected override string GetDisplayName(Process target, IPresenter targetPresenter)
            {
                // The item's own label is the display name of the callback kind the subclass
                // returns.
                return AbstractObjectKind.DisplayName;
            }
        }

        public sealed class AddOnProcessStart : ProcessCallbackCommand<AddOnProcessStart>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                // The kind returned here drives both the duplicate check in InnerCanExecute and
                // the displayed name, so it must match the type built in InnerExecute.
                get { return AbstractProcessCallbackKind<OnProcessStart.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(Process target)
            {
                // The callback is constructed with the process as its owner, which attaches it to
                // target.
                var callback = new OnProcessStart(target);
                // Standard nodes are created before the callback is returned, so the opened editor
                // shows a ready-made flow instead of an empty one.
                callback.CreateStandardNodes();
                // OpenNew hands the fresh callback to the presenter to be opened.
                return CommandResult.OpenNew(callback);
            }
        }
        public sealed class AddOnActivityClose : ProcessCallbackCommand<AddOnActivityClose>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractProcessCallbackKind<OnActivityClose.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(Process target)
            {
                // The steps match AddOnProcessStart: construct on the process, add standard nodes,
                // then open.
                var callback = new OnActivityClose(target);
                callback.CreateStandardNodes();
                return CommandResult.OpenNew(callback);
            }
        }
        public sealed class AddOnActivitySkip : ProcessCallbackCommand<AddOnActivitySkip>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractProcessCallbackKind<OnActivitySkip.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(Process target)
            {
                var callback = new OnActivitySkip(target);
                callback.CreateStandardNodes();
                return CommandResult.OpenNew(callback);
            }
        }
        public sealed class AddOnActivityOpen : ProcessCallbackCommand<AddOnActivityOpen>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractProcessCallbackKind<OnActivityOpen.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(Process target)
            {
                var callback = new OnActivityOpen(target);
                callback.CreateStandardNodes();
                return CommandResult.OpenNew(callback);
            }
        }

        public sealed class AddOnActivityReady : ProcessCallbackCommand<AddOnActivityReady>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractProcessCallbackKind<OnActivityReady.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(Process target)
            {
                var callback = new OnActivityReady(target);
                callback.CreateStandardNodes();
                return CommandResult.OpenNew(callback);
            }
        }
        public sealed class AddOnActivityStart : ProcessCallbackCommand<AddOnActivityStart>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractProcessCallbackKind<OnActivityStart.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(Process target)
            {
                // The last subclass follows the same pattern, so a new callback kind needs only
                // its own kind property and constructor call.
                var callback = new OnActivityStart(target);
                callback.CreateStandardNodes();
                return CommandResult.OpenNew(callback);
            }
        }
    }
}
