/*
 * Builds generic "add child object" commands whose child kind comes from the subclass's
 * AbstractObjectKind. Each command is offered both on a parent object and on the tree folder where
 * that kind lives. The outer class supplies the label, the icon and the applicability test.
 * FromObject targets the parent object directly. FromFolder maps a folder back to its parent and
 * accepts it only when the folder name matches the kind's folder. Both nested commands put "Add "
 * in front of the running command description when a parent label exists, because the item label
 * then leaves that word out.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using ServiceStudio.Properties;

namespace ServiceStudio.Commands {

    public abstract partial class NewObjectChildWithFolderCommand<ConcreteCommandType, TargetType>
        : MultipleTargetCommand<ConcreteCommandType, TargetType>
        where ConcreteCommandType : NewObjectChildWithFolderCommand<ConcreteCommandType, TargetType>, new()
        where TargetType : class, IObject
    {
        /// <summary>
        /// The base constructor reads this property, so overrides must not depend on state set in a
        /// derived constructor.
        /// </summary>
        protected abstract AbstractObjectKind AbstractObjectKind { get; }

        protected override string GetDisplayName(TargetType target, IPresenter targetPresenter) {
            // With no parent label, the verb goes in front: kind "Entity" with no label override
            // gives "Add Entity". With a parent label, the item shows only "Entity" plus any
            // suffix, since the parent already reads "Add …".
            return (StringUtils.IsEmpty(GetParentDisplayName(target, targetPresenter))
                ? (AbstractObjectKind.LabelOverrideForCreateOperation ?? "Add") + " "
                : string.Empty)
                + AbstractObjectKind.DisplayName
                + (StringUtils.IsEmpty(AbstractObjectKind.LabelOverrideForCreateOperationSuffix)
                    ? string.Empty
                    : AbstractObjectKind.LabelOverrideForCreateOperationSuffix);
        }

        protected override string GetParentDisplayName(TargetType target, IPresenter targetPresenter) {
            string parentDisplayName = base.GetParentDisplayName(target, targetPresenter);
            // An empty base parent label becomes null, which GetDisplayName treats as empty;
            // otherwise the verb is put in front, so "Structure" becomes "Add Structure".
            return StringUtils.IsEmpty(parentDisplayName)
                ? null
                : (AbstractObjectKind.LabelOverrideForCreateOperation ?? "Add") + " " + parentDisplayName;
        }

        protected override Icon GetIcon(TargetType target, IPresenter targetPresenter) {
            return AbstractObjectKind.Icon;
        }

        public NewObjectChildWithFolderCommand() {
            // Every concrete command must map its kind to a non-empty tree folder name, looked up
            // with no eSpace, or construction fails.
            if (StringUtils.IsEmpty(AbstractObjectKind.GetESpaceTreeFolderForObject(null))) {
                throw new System.InvalidOperationException();
            }
        }

        /// <summary>
        /// Rejects read-only targets and kinds that the target's own kind will not accept as
        /// children; the additional-data lookup answers null for every tag.
        /// </summary>
        protected override bool InnerAppliesTo(TargetType target) {
            return
                ! target.AsAbstractObject.IsReadOnly
                && target.AsAbstractObject.AbstractObjectKind.AllowImportOf(
                    target.AsAbstractObject,
                    AbstractObjectKind,
                    tagName => null as IImportAdditionalData);
        }

        [Command(InteractionType = InteractionType.AllAbstractObjectTreesContextMenus)]
        public sealed class FromObject : InnerCommand<FromObject, TargetType> {

            /// <summary>
            /// Root objects of the presenter are excluded unless unit tests are running.
            /// </summary>
            protected override bool InnerAppliesTo(TargetType target, IPresenter targetPresenter) {
                return base.InnerAppliesTo(target, targetPresenter)
                    && (Runtime.Instance.RunningUnitTests || ! targetPresenter.IsRoot(target.AsAbstractObject));
            }

            protected override TargetType GetRealTarget(TargetType target, IPresenter targetPresenter) {
                return target;
            }

            protected override CommandResult InnerExecute(TargetType target, IPresenter targetPresenter) {
                // When a parent label exists the item label lacks the verb, so the verb is added
                // to the command description here.
                if (! StringUtils.IsEmpty(MultipleTargetCommand.GetParentDisplayName(target, targetPresenter))) {
                    Command.ChangeCurrentCommandDescription(targetPresenter.Aggregator, "Add " + Command.GetCurrentCommandDescription(targetPresenter.Aggregator));
                }

                return base.InnerExecute(target, targetPresenter);
            }
        }

        [Command(InteractionType = InteractionType.AllAbstractObjectTreesContextMenus)]
        public class FromFolder : InnerCommand<FromFolder, IFolder> {

            protected override TargetType GetRealTarget(IFolder target, IPresenter targetPresenter) {
                // Returns null when the parent is not TargetType; InnerAppliesTo rejects that case
                // before execution.
                return target.Parent as TargetType;
            }

            protected override bool InnerAppliesTo(IFolder target, IPresenter targetPresenter) {
                // The folder's parent must be TargetType and the folder name must equal the kind's
                // folder name for the folder's eSpace; then the outer applicability test runs on
                // that parent.
                return
                    target.Parent is TargetType targetParent
                    && target.Name == MultipleTargetCommand.AbstractObjectKind.GetESpaceTreeFolderForObject(target.OwnerESpace)
                    && MultipleTargetCommand.InnerAppliesTo(targetParent, targetPresenter);
            }

            protected override CommandResult InnerExecute(IFolder target, IPresenter targetPresenter) {
                if (! StringUtils.IsEmpty(MultipleTargetCommand.GetParentDisplayName(GetRealTarget(target, targetPresenter), targetPresenter))) {
                    Command.ChangeCurrentCommandDescription(targetPresenter.Aggregator, "Add " + Command.GetCurrentCommandDescription(targetPresenter.Aggregator));
                }

                CommandResult result = base.InnerExecute(target, targetPresenter);

                // Only a non-null result is reported to the presenter as a new child.
                if (result != null) {
                    targetPresenter.OnAfterNewObjectChild(result);
                }

                return result;
            }
        }
    }
}
