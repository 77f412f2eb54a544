/*
 * Registers three UI-editor context-menu commands that strip link wrapping from widgets.
 * RemoveLink acts on a widget that behaves as a link and whose first child widget already holds
 * widgets; it removes the link and its placeholder but keeps those children. UnlinkWidget acts on
 * any widget whose parent behaves as a link. UnlinkWidgetFromTextSelection does the same for a
 * text widget being edited in place and keeps the user's text selection. Each command returns a
 * result that selects what remains after the removal.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.UIProviders;
using System.Linq;

namespace ServiceStudio.Commands.ContentEditor.NewRuntime
{
    public static class UnlinkNRWebWidget
    {
        /// <summary>
        /// Resolved once from WidgetFactory.Instance when the class is first initialised.
        /// </summary>
        static ILinkWidgetDescriptor LinkDescriptor = WidgetFactory.Instance.GetWidgetDescriptor<ILinkWidgetDescriptor>();

        [Command(Presenter.InteractionType.UIEditorContextMenu, "_Remove Link", "ServiceStudio.BuiltInBehaviors/Images/RemoveNRLink.ico")]
        public sealed class RemoveLink : AutoRegistryCommand<RemoveLink, AbstractTopLevelWidget>
        {
            protected override bool InnerAppliesTo(AbstractTopLevelWidget target)
            {
#pragma warning disable CS0612
                // The target itself must behave as a link widget, unlike the unlink commands,
                // which test the parent.
                if (!target.BehavesAs<ILinkWidgetDescriptor>())
#pragma warning restore CS0612
                    return false;

                // applies to widgets and placeholders that behave as LinkWidgets inside a LinkWidget and that
                // already have a placeholder inside them
                AbstractWidget linkedChild = target.GetDirectChildrenOfType<AbstractWidget>().FirstOrDefault();
                // Only the first direct child widget is examined. With no child widget, the
                // command does not apply.
                if (linkedChild == null)
                    return false;
                // Applies only when that child already has at least one widget of its own inside
                // it.
                return linkedChild.GetDirectChildrenOfType<AbstractWidget>().Any();
            }

            protected override CommandResult InnerExecute(AbstractTopLevelWidget target)
            {
                // The removal returns the children that were kept. They are cast to AbstractObject
                // so they can be selected.
                return CommandResult.Select(target.RemoveWidgetAndItsPlaceholderAndLeaveChildren().Cast<AbstractObject>());
            }
        }

        [Command(Presenter.InteractionType.UIEditorContextMenu, "_Unlink", "ServiceStudio.BuiltInBehaviors/Images/RemoveNRLink.ico")]
        public sealed class UnlinkWidget : AutoRegistryCommand<UnlinkWidget, AbstractTopLevelWidget>
        {
            protected override bool InnerAppliesTo(AbstractTopLevelWidget target)
            {
#pragma warning disable CS0612
                // Applies based only on the parent: any widget directly inside a link-behaving
                // widget can be unlinked.
                return target.GetParent().BehavesAs<ILinkWidgetDescriptor>();
#pragma warning restore CS0612
            }

            protected override CommandResult InnerExecute(AbstractTopLevelWidget target)
            {
                return CommandResult.Select(target.RemoveEnclosingWidgetAndItsPlaceholder());
            }
        }
        
        [Command(Presenter.InteractionType.UIEditorContextMenu, "_Unlink", "ServiceStudio.BuiltInBehaviors/Images/RemoveNRLink.ico")]
        public sealed class UnlinkWidgetFromTextSelection : AutoRegistryCommand<UnlinkWidgetFromTextSelection, IWidgetWithEditableTextInEditModeCommandTarget>
        {
            protected override bool InnerAppliesTo(IWidgetWithEditableTextInEditModeCommandTarget target)
            {
#pragma warning disable CS0612
                // Both checks are required: the edited widget must be a text widget, and its
                // parent must behave as a link.
                if (target.WidgetWithEditableText is Model.Interfaces.ITextWidget && target.WidgetWithEditableText.AsAbstractObject.GetParent().BehavesAs<ILinkWidgetDescriptor>())
                    return true;
#pragma warning restore CS0612

                return false;
            }

            protected override CommandResult InnerExecute(IWidgetWithEditableTextInEditModeCommandTarget target)
            {
                // Passes the current selection start and the selected text's length, so the same
                // text range stays selected after the enclosing link is removed.
                return CommandResult.Select(target.WidgetWithEditableText.AsAbstractWidget.RemoveEnclosingWidgetAndItsPlaceholder(), null, new Presenter.TextSelection(target.SelectionStart, target.SelectedText.Length));
            }
        }
    }
}
