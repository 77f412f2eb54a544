/*
 * Base for commands that add a child object of the kind given by AbstractObjectKind under an
 * IObject target; its attribute offers it in every abstract-object tree context menu. It applies
 * only when the target is writable, the target's kind permits importing the child kind, and the
 * presenter can display that kind. It names and decorates the menu item from that kind, and after
 * execution it hands the result to the presenter.
 */
using System;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Commands
{
    using ServiceStudio.Import;

    [Command(InteractionType = InteractionType.AllAbstractObjectTreesContextMenus)]
    public abstract class NewObjectChildCommand<
            ConcreteCommandType, TargetType> :
        AutoRegistryCommand<ConcreteCommandType, TargetType>
        where ConcreteCommandType :
            NewObjectChildCommand<ConcreteCommandType, TargetType>,
            new()
        where TargetType : class, IObject
    {
        protected override bool InnerAppliesTo(TargetType target, IPresenter targetPresenter)
        {
            // All three checks must pass before the base rules are consulted, and the lambda given
            // to AllowImportOf returns null for every tag name.
            if (!target.AsAbstractObject.IsReadOnly &&
                target.AsAbstractObject.AbstractObjectKind.AllowImportOf(target.AsAbstractObject, AbstractObjectKind,
                    tagName => null) &&
                targetPresenter.CanDisplayKind(AbstractObjectKind))
            {
                return base.InnerAppliesTo(target, targetPresenter);
            }

            return false;
        }

        protected override string GetDisplayName(TargetType target, IPresenter targetPresenter)
        {
            // Exactly one level carries the word Add. With no parent name and kind name Entity the
            // item reads "Add Entity", while with parent name Data the parent reads "Add Data" and
            // the item reads just "Entity".
            return (StringUtils.IsEmpty(GetParentDisplayName(target, targetPresenter)) ? "Add " : String.Empty) +
                AbstractObjectKind.DisplayName;
        }

        protected override string GetParentDisplayName(TargetType target, IPresenter targetPresenter)
        {
            var result = base.GetParentDisplayName(target, targetPresenter);
            if (!StringUtils.IsEmpty(result))
            {
                return "Add " + result;
            }
            return null;
        }

        protected override Icon GetIcon(TargetType target, IPresenter targetPresenter)
        {
            return AbstractObjectKind.Icon;
        }

        protected override CommandResult InnerExecute(TargetType target, IPresenter targetPresenter)
        {
            var result = base.InnerExecute(target, targetPresenter);
            // The presenter is notified with whatever the base execution returned, and that same
            // result is then returned to the caller.
            targetPresenter.OnAfterNewObjectChild(result);
            return result;
        }

        protected abstract AbstractObjectKind AbstractObjectKind { get; }
    }
}
