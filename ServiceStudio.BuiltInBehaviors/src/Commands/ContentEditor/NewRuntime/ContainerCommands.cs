/*
 * Context-menu commands that add or remove the built-in container widget in the UI editor, with
 * one command per kind of target: a single widget, a text widget being edited, a contiguous
 * multiple selection, a caret position, or the container itself. Every removal command decides
 * applicability through CanRemoveContainer, which tests whether the given object (usually the
 * target's parent) behaves as a container. Every enclosing command first requires the widget's
 * owner to be a content node. Each InnerAppliesTo gates its InnerExecute, which edits the model
 * and returns a CommandResult telling the editor what to select or where to put the caret. Display
 * names, and the enclosing commands' icons, are read from one shared container descriptor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Presenter;
using ServiceStudio.UIProviders;
using PluginAPI = ServiceStudio.PluginAPI;

namespace ServiceStudio.Commands.ContentEditor.NewRuntime
{
    public static class ContainerCommands
    {
        /// <summary>
        /// Fetched once when the class is initialized and shared by every command below; Icon and
        /// ContainerDisplayName query it again on each access rather than caching their results.
        /// </summary>
        private static readonly PluginAPI.Descriptors.Builtin.IContainerWidgetDescriptor ContainerDescriptor = WidgetFactory.Instance.GetWidgetDescriptor<PluginAPI.Descriptors.Builtin.IContainerWidgetDescriptor>();
        private static Icon Icon => ((PluginAPI.Descriptors.ICustomWidgetDescriptor)ContainerDescriptor).GetIcon().ToIcon();
        private static string ContainerDisplayName => ((PluginAPI.Descriptors.ICustomWidgetDescriptor)ContainerDescriptor).GetDisplayName();

        /// <summary>
        /// True only when target is a widget that behaves as the container descriptor; a null
        /// target, or one that is not a widget, gives false. Most callers pass the parent of the
        /// selected widget, so the check asks whether that widget sits directly inside a container.
        /// </summary>
        static bool CanRemoveContainer(PluginAPI.Model.UI.IObjectWithWidgets target)
        {
            if (target == null) { return false; }
            return target is PluginAPI.Model.UI.IWidget self && self.BehavesAs<PluginAPI.Descriptors.Builtin.IContainerWidgetDescriptor>();
        }

        [Command(InteractionType.UIEditorContextMenu, Icon = "ServiceStudio.BuiltInBehaviors/Images/RemoveNRContainer.ico")]
        public sealed class RemoveEnclosingContainerFromChildWidget : AutoRegistryCommand<RemoveEnclosingContainerFromChildWidget, IWidget, NewRuntimeApplier>
        {
            /// <summary>
            /// The parent is cast with 'as', so a parent that is not an IObjectWithWidgets becomes
            /// null and the command is not offered.
            /// </summary>
            protected override bool InnerAppliesTo(IWidget target) => CanRemoveContainer(((PluginAPI.Model.IModelObject)target).GetParent() as PluginAPI.Model.UI.IObjectWithWidgets);

            protected override CommandResult InnerExecute(IWidget target)
            {
                // Unlike the text and caret variants, the target is not looked up again through
                // TryGetReplacement; whatever RemoveContainingWidget returns becomes the
                // selection.
                return CommandResult.Select(target.RemoveContainingWidget<PluginAPI.Descriptors.Builtin.IContainerWidgetDescriptor>().AsAbstractObject);
            }

            protected override string GetDisplayName(IWidget target, IPresenter targetPresenter) => "_Remove Enclosing " + ContainerDisplayName;
        }

        [Command(InteractionType.UIEditorContextMenu, Icon = "ServiceStudio.BuiltInBehaviors/Images/RemoveNRContainer.ico")]
        public sealed class RemoveEnclosingContainerFromTextWidgetInEditMode : AutoRegistryCommand<RemoveEnclosingContainerFromTextWidgetInEditMode, IWidgetWithEditableTextInEditModeCommandTarget, NewRuntimeApplier>
        {
            /// <summary>
            /// Same rule as for a plain widget, applied to the abstract widget behind the text
            /// being edited.
            /// </summary>
            protected override bool InnerAppliesTo(IWidgetWithEditableTextInEditModeCommandTarget target)
                => CanRemoveContainer(target.WidgetWithEditableText.AsAbstractWidget.GetParent() as PluginAPI.Model.UI.IObjectWithWidgets);

            protected override CommandResult InnerExecute(IWidgetWithEditableTextInEditModeCommandTarget target)
            {
                var widget = target.WidgetWithEditableText.AsAbstractWidget;
                // After removal, selection goes to the widget's replacement from
                // TryGetReplacement, with a text selection rebuilt from SelectionStart and the
                // selected text length. For example, start 4 with 3 selected characters reselects
                // characters 4 to 6, so editing continues at the same place.
                widget.RemoveContainingWidget<PluginAPI.Descriptors.Builtin.IContainerWidgetDescriptor>();
                return CommandResult.Select(widget.TryGetReplacement().AndCheckNotNull(), null, new TextSelection(target.SelectionStart, target.SelectedText.Length));
            }

            protected override string GetDisplayName(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter) => "_Remove Enclosing " + ContainerDisplayName;
        }

        [Command(InteractionType.UIEditorContextMenu, Icon = "ServiceStudio.BuiltInBehaviors/Images/RemoveNRContainer.ico")]
        public sealed class RemoveEnclosingContainerFromMultipleSelection : AutoRegistryCommand<RemoveEnclosingContainerFromMultipleSelection, MultipleSelectionCommandTarget, NewRuntimeApplier>
        {
            protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target)
            {
                // The IsEmpty check comes first so that First is never called on an empty result.
                // Only the first widget's parent is tested for the rest of the contiguous run.
                var selectedWidgets = target.Objects.TryGetContiguousWidgets();
                return !selectedWidgets.IsEmpty() && CanRemoveContainer(selectedWidgets.First().GetParent() as PluginAPI.Model.UI.IObjectWithWidgets);
            }

            protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target)
            {
                IEnumerable<AbstractWidget> selectedWidgets = target.Objects.TryGetContiguousWidgets();
                // The returned container's parent and its index in that parent are used below to
                // find the widgets that now fill its old slot.
                Model.Interfaces.IWidget container = selectedWidgets.First().RemoveContainingWidget<PluginAPI.Descriptors.Builtin.IContainerWidgetDescriptor>();

                // Selects the parent's direct children starting at the container's index, as many
                // as were selected. For example, a container at index 2 around 3 selected widgets
                // yields the parent's children 2, 3 and 4.
                return CommandResult.Select(((PluginAPI.Model.IModelObject)container).GetParent().AsAbstractObject()
                                                .GetDirectChildrenOfType<AbstractWidget>().Skip(container.GetIndexInParentSequence())
                                                .Take(selectedWidgets.Count()));
            }

            protected override string GetDisplayName(MultipleSelectionCommandTarget target, IPresenter targetPresenter) => "_Remove Enclosing " + ContainerDisplayName;
        }

        [Command(InteractionType.UIEditorContextMenu, Icon = "ServiceStudio.BuiltInBehaviors/Images/RemoveNRContainer.ico")]
        public sealed class RemoveContainerFromCaretPosition : AutoRegistryCommand<RemoveContainerFromCaretPosition, WidgetCaretPosition, NewRuntimeApplier>
        {
            /// <summary>
            /// Offered when the widget at the caret sits directly inside a container.
            /// </summary>
            protected override bool InnerAppliesTo(WidgetCaretPosition target) => CanRemoveContainer(target.Widget.GetParent() as PluginAPI.Model.UI.IObjectWithWidgets);

            protected override CommandResult InnerExecute(WidgetCaretPosition target)
            {
                AbstractWidget source = target.Widget;
                source.RemoveContainingWidget<PluginAPI.Descriptors.Builtin.IContainerWidgetDescriptor>();
                // The widget is read again through TryGetReplacement after removal. The caret then
                // goes after or before that replacement according to target.After, so it stays on
                // the same side of the widget as before.
                source = (AbstractWidget)target.Widget.TryGetReplacement().AndCheckNotNull();

                return target.After ? CommandResult.PutCaretAfterWidget(source) : CommandResult.PutCaretBeforeWidget(source);
            }

            protected override string GetDisplayName(WidgetCaretPosition target, IPresenter targetPresenter) => "_Remove " + ContainerDisplayName;
        }

        [Command(InteractionType.UIEditorContextMenu, Icon = "ServiceStudio.BuiltInBehaviors/Images/RemoveNRContainer.ico")]
        public sealed class RemoveContainerFromContainer : AutoRegistryCommand<RemoveContainerFromContainer, AbstractTopLevelWidget, NewRuntimeApplier>
        {
            /// <summary>
            /// Offered on a top-level widget that is itself a container, whereas the variants above
            /// look at a child's parent.
            /// </summary>
            protected override bool InnerAppliesTo(AbstractTopLevelWidget target)
                => target.BehavesAs<PluginAPI.Descriptors.Builtin.IContainerWidgetDescriptor>() && CanRemoveContainer(target as PluginAPI.Model.UI.IObjectWithWidgets);

            protected override CommandResult InnerExecute(AbstractTopLevelWidget target)
            {
                // The widgets returned by RemoveAndLeaveChildren become the new selection, cast to
                // AbstractObject for CommandResult.Select.
                IEnumerable<AbstractWidget> removedWidgets = target.RemoveAndLeaveChildren();
                return CommandResult.Select(removedWidgets.Cast<AbstractObject>());
            }

            protected override string GetDisplayName(AbstractTopLevelWidget target, IPresenter targetPresenter) => "_Remove " + ContainerDisplayName;
        }

        [Command(InteractionType.UIEditorContextMenu)]
        public sealed class EncloseWidgetInContainer : AutoRegistryCommand<EncloseWidgetInContainer, AbstractTopLevelWidget, NewRuntimeApplier>
        {
            /// <summary>
            /// Two conditions apply: the owner must be a content node, and the container descriptor
            /// must allow placement in the widget's current parent. The second argument to
            /// IsAllowedIn is true here but false in the multiple-selection variant.
            /// </summary>
            protected override bool InnerAppliesTo(AbstractTopLevelWidget target, IPresenter targetPresenter)
            {
                // if target's parent is not a content node, enclose in container cannot be used
                if (!(target.Owner is Model.Interfaces.IContentNode))
                {
                    return false;
                }
                return WidgetFactory.Instance.GetWidgetDescriptor<PluginAPI.Descriptors.Builtin.IContainerWidgetDescriptor>()
                    .IsAllowedIn(target.GetParent(), true);
            }

            protected override CommandResult InnerExecute(AbstractTopLevelWidget target)
            {
                // EncloseIn returns the new container, which becomes the selection instead of the
                // original widget.
                PluginAPI.Model.UI.IWidget container = target.EncloseIn<PluginAPI.Descriptors.Builtin.IContainerWidgetDescriptor>(true);
                return CommandResult.Select(((PluginAPI.Model.ICustomObject)container).AsAbstractObject());
            }

            protected override string GetDisplayName(AbstractTopLevelWidget target, IPresenter targetPresenter) => "_Enclose in " + ContainerDisplayName;

            protected override Icon GetIcon(AbstractTopLevelWidget target, IPresenter targetPresenter) => Icon;
        }

        [Command(InteractionType.UIEditorContextMenu)]
        public sealed class EncloseTextWidgetInEditModeInContainer : AutoRegistryCommand<EncloseTextWidgetInEditModeInContainer, IWidgetWithEditableTextInEditModeCommandTarget, NewRuntimeApplier>
        {
            /// <summary>
            /// Only the owner check is made; this variant makes no IsAllowedIn call for the edited
            /// text widget.
            /// </summary>
            protected override bool InnerAppliesTo(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                // if target's parent is not a content node, enclose in container cannot be used
                if (!(target.WidgetWithEditableText.Owner is Model.Interfaces.IContentNode))
                {
                    return false;
                }
                return true;
            }

            protected override CommandResult InnerExecute(IWidgetWithEditableTextInEditModeCommandTarget target)
            {
                //When new text is inserted in the middle of existing one and then enclosed in container, 
                //existing text is split and container is placed in between the first and second part.
                if (!target.SelectedText.IsEmpty())
                {
                    target.Split();
                }
                // The widget behind the edited text is enclosed after any split, and the returned
                // container becomes the selection.
                return CommandResult.Select(((PluginAPI.Model.ICustomObject)target.WidgetWithEditableText.AsAbstractWidget.EncloseIn<PluginAPI.Descriptors.Builtin.IContainerWidgetDescriptor>(true)).AsAbstractObject());
            }

            protected override string GetDisplayName(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter) => "_Enclose in " + ContainerDisplayName;

            protected override Icon GetIcon(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter) => Icon;
        }

        [Command(InteractionType.UIEditorContextMenu)]
        public sealed class EncloseMultipleSelectionInContainer : AutoRegistryCommand<EncloseMultipleSelectionInContainer, MultipleSelectionCommandTarget, NewRuntimeApplier>
        {
            /// <summary>
            /// Type, owner and parent are checked on the first selected object only; contiguity of
            /// the whole selection is tested last.
            /// </summary>
            protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                if (!(target.Objects.First() is PluginAPI.Model.UI.IWidget widget))
                {
                    return false;
                }

                // if target's parent is not a content node, enclose in container cannot be used
                if (!(widget.Owner is Model.Interfaces.IContentNode))
                {
                    return false;
                }
                if (!ContainerDescriptor.IsAllowedIn(widget.GetParent(), false))
                {
                    return false;
                }
                // InnerExecute encloses exactly this contiguous sequence, so an empty result here
                // keeps the command from running with nothing to enclose.
                if (target.Objects.TryGetContiguousWidgets().IsEmpty())
                {
                    return false;
                }
                return true;
            }

            protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target)
            {
                // The contiguous run is computed again rather than reused from InnerAppliesTo, and
                // the whole run is enclosed in a single new container, which is selected.
                return CommandResult.Select(((PluginAPI.Model.ICustomObject)target.Objects.TryGetContiguousWidgets().EncloseIn<PluginAPI.Descriptors.Builtin.IContainerWidgetDescriptor>(true)).AsAbstractObject());
            }

            protected override string GetDisplayName(MultipleSelectionCommandTarget target, IPresenter targetPresenter) => "_Enclose in " + ContainerDisplayName;

            protected override Icon GetIcon(MultipleSelectionCommandTarget target, IPresenter targetPresenter) => Icon;
        }
    }
}
