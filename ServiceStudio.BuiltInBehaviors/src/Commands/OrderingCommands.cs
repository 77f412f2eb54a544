/*
 * Supplies two context-menu and toolbar commands that shift a model object one place among its
 * siblings. MoveUp and MoveDown use the same applicability test, ask the object whether the move
 * is possible, perform it, and return a result that keeps the moved object selected. Their label,
 * icon and shortcut depend on whether the target is an AbstractWidget. Widgets get before/after
 * wording, left/right icons and no shortcut. Every other object gets up/down wording and icons and
 * the mapped shortcut keys.
 */
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands
{
    public static class OrderingCommands
    {
        [Command(InteractionType.ContextMenu | InteractionType.Toolbar)]
        public sealed class MoveUp : AutoRegistryCommand<MoveUp, IObject>
        {
            protected override bool InnerAppliesTo(IObject target, IPresenter targetPresenter)
            {
                // The object must be orderable, visible to the user, writable and without special
                // ordering. A placeholder widget also qualifies only when the presenter cannot
                // display ESpace.Kind.Instance. For example, a visible, orderable, writable object
                // applies, but the same object marked read-only does not.
                return target.AsAbstractObject.IsOrderable && target.AsAbstractObject.IsUserVisible
                       && !target.AsAbstractObject.IsReadOnly && !target.HasSpecialOrdering()
                       && (!(target is IPlaceholderWidget) || !targetPresenter.CanDisplayKind(ESpace.Kind.Instance));
            }

            protected override bool InnerCanExecute(IObject target)
            {
                return target.CanMoveBefore();
            }

            protected override CommandResult InnerExecute(IObject target)
            {
                target.MoveBefore();
                // Selecting the object after the move keeps it focused at its new position, so the
                // user can press the command again.
                return CommandResult.Select(target.AsAbstractObject);
            }


            protected override string GetDisplayName(IObject target, IPresenter targetPresenter)
            {
                // The underscore marks the access-key letter in the menu label.
                return target is AbstractWidget ? "Move _Before" : "Move _Up";
            }
            protected override Icon GetIcon(IObject target, IPresenter targetPresenter)
            {
                return target is AbstractWidget ? "ServiceStudio.Common/Images/MoveLeft.ico".ToIcon() : "ServiceStudio.Common/Images/MoveUp.ico".ToIcon();
            }
            protected override ShortcutKey GetShortcutKey(IObject target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
            {
                // Widgets get no keyboard shortcut, so only non-widget objects respond to the
                // mapped up key.
                return target is AbstractWidget ? ShortcutKey.None : mappings.MoveUpShortcutKey;
            }
        }

        [Command(InteractionType.ContextMenu | InteractionType.Toolbar)]
        public sealed class MoveDown : AutoRegistryCommand<MoveDown, IObject>
        {
            protected override bool InnerAppliesTo(IObject target, IPresenter targetPresenter)
            {
                // This condition is identical to the one in MoveUp, so the two commands are
                // offered in exactly the same places.
                return target.AsAbstractObject.IsOrderable && target.AsAbstractObject.IsUserVisible
                && !target.AsAbstractObject.IsReadOnly && !target.HasSpecialOrdering()
                && (!(target is IPlaceholderWidget) || !targetPresenter.CanDisplayKind(ESpace.Kind.Instance));
            }

            protected override bool InnerCanExecute(IObject target)
            {
                // Enablement is decided by the object, so for example the last item in its list
                // reports that it cannot move after.
                return target.CanMoveAfter();
            }

            protected override CommandResult InnerExecute(IObject target)
            {
                target.MoveAfter();
                return CommandResult.Select(target.AsAbstractObject);
            }
            protected override string  GetDisplayName(IObject target, IPresenter targetPresenter)
            {
                return target is AbstractWidget ? "Move _After" : "Move _Down";
            }
            protected override Icon GetIcon(IObject target, IPresenter targetPresenter)
            {
                return target is AbstractWidget ? "ServiceStudio.Common/Images/MoveRight.ico".ToIcon() : "ServiceStudio.Common/Images/MoveDown.ico".ToIcon();
            }
            protected override ShortcutKey GetShortcutKey(IObject target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
            {
                // As with MoveUp, widgets have no shortcut and all other objects use the mapped
                // down key.
                return target is AbstractWidget ? ShortcutKey.None : mappings.MoveDownShortcutKey;
            }
        }
    }
}
