/*
 * Context-menu commands for the content editor that wrap widgets in an If widget, remove an
 * enclosing If, remove an If while keeping its content, or swap an If's branches. Each nested
 * command handles one kind of target: a single widget, a text widget in edit mode, a multiple
 * selection, a caret position, or the If widget itself. Many commands share one step: when a
 * widget is the lone child of a link widget, the link becomes the target, so the If is added
 * around or removed from the link as a whole. Execution repeats the checks its AppliesTo makes,
 * and the result selects the affected objects or places the caret next to them.
 */
using System;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands.ContentEditor;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Commands.ContentEditor {
	public static class IfCommands {
		static Icon iconNR = new Icon("ServiceStudio.BuiltInBehaviors/Images/RemoveNRIf.ico", true);
		static Icon iconCR = new Icon("ServiceStudio.BuiltInBehaviors/Images/RemoveIf.ico", true);

		/// <summary>
		/// Gives the remove commands their icon: iconNR when the target's owning eSpace reports
		/// IsNewRuntime, iconCR otherwise.
		/// </summary>
		static Icon PickRemoveIfIcon(AbstractWidget target) {
			return target.OwnerESpace.IsNewRuntime ? iconNR : iconCR;
		}

		#region SwapBranches_Command

		[Command(InteractionType.UIEditorContextMenu, "_Swap Content", "ServiceStudio.Framework/Images/If.ico")]
		public sealed class SwapBranches : AutoRegistryCommand<SwapBranches, IIfWidget> {

			protected override CommandResult InnerExecute(IIfWidget target) {
				// Moving the false branch in front of the true branch exchanges the displayed
				// content; both branches then get a preview bump of their own and a view refresh,
				// since only their positions changed.
				target.FalseBranch.MoveBefore();
				target.TrueBranch.IncreasePreviewGeneration(ContentObjectChangeType.Self);
				target.TrueBranch.AsAbstractObject.ForceViewRefresh();
				target.FalseBranch.IncreasePreviewGeneration(ContentObjectChangeType.Self);
				target.FalseBranch.AsAbstractObject.ForceViewRefresh();
				return null;
			}
		}

		#endregion

		#region RemoveEnclosingIfFromChildWidget_Command

		[Command(InteractionType.UIEditorContextMenu, "_Remove Enclosing If", "ServiceStudio.BuiltInBehaviors/Images/RemoveIf.ico")]
		public sealed class RemoveEnclosingIfFromChildWidget : AutoRegistryCommand<RemoveEnclosingIfFromChildWidget, AbstractWidget> {
			/// <summary>
			/// Applies when the widget sits directly in an If branch, or is the lone child of a
			/// link that sits in one.
			/// </summary>
			protected override bool InnerAppliesTo(AbstractWidget target) {
				// Comment and If widgets are excluded; an If is removed through RemoveIfFromIf
				// instead.
				if (target is ICommentWidget || target is IIfWidget) {
					return false;
				}

				if (target.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == target) {
					target = linkWidget.AsAbstractWidget;
				}

				return target.GetParent() is IIfBranchWidget;
			}

			protected override CommandResult InnerExecute(AbstractWidget target) {
				// The link substitution is repeated because reassigning the parameter inside
				// InnerAppliesTo has no effect on the value passed here.
				if (target.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == target) {
					target = linkWidget.AsAbstractWidget;
				}

				// Selects whatever RemoveEnclosingWidget returns.
				return CommandResult.Select((AbstractObject) target.RemoveEnclosingWidget());
			}

			protected override Icon GetIcon(AbstractWidget target, IPresenter targetPresenter) {
				return PickRemoveIfIcon(target);
			}
		}

		#endregion

		#region RemoveEnclosingIfFromTextWidgetInEditMode_Command

		[Command(InteractionType.UIEditorContextMenu, "_Remove Enclosing If", "ServiceStudio.BuiltInBehaviors/Images/RemoveIf.ico")]
		public sealed class RemoveEnclosingIfFromTextWidgetInEditMode : AutoRegistryCommand<RemoveEnclosingIfFromTextWidgetInEditMode, IWidgetWithEditableTextInEditModeCommandTarget> {
			protected override bool InnerAppliesTo(IWidgetWithEditableTextInEditModeCommandTarget target) {
				if (target.WidgetWithEditableText is ICommentWidget) {
					return false;
				}

				var ourParent = target.WidgetWithEditableText.AsAbstractWidget;

				if (ourParent.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == ourParent) {
					ourParent = linkWidget.AsAbstractWidget;
				}

				return ourParent.GetParent() is IIfBranchWidget;
			}

			protected override CommandResult InnerExecute(IWidgetWithEditableTextInEditModeCommandTarget target) {

				// The original widget is kept because removing the If can replace it with a new
				// object, which is then found through TryGetReplacement.
				var oldParent = target.WidgetWithEditableText.AsAbstractWidget;
				var ourParent = oldParent;


				if (ourParent.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == ourParent) {
					ourParent = linkWidget.AsAbstractWidget;
				}

				ourParent.RemoveEnclosingWidget();


				// The replacement of the edited widget is looked up, not that of the link, so the
				// text selection is restored inside the text. For example, SelectionStart 4 with
				// "abc" selected gives TextSelection(4, 3).
				ourParent = (AbstractWidget) oldParent.TryGetReplacement().AndCheckNotNull<AbstractObject>();

				return CommandResult.Select(ourParent, null, new TextSelection(target.SelectionStart, target.SelectedText.Length));
			}

			protected override Icon GetIcon(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter) {
				return PickRemoveIfIcon(target.WidgetWithEditableText.AsAbstractWidget);
			}
		}

		#endregion

		#region RemoveEnclosingIfFromMultipleSelection_Command

		[Command(InteractionType.UIEditorContextMenu, "_Remove Enclosing If", "ServiceStudio.BuiltInBehaviors/Images/RemoveIf.ico")]
		public sealed class RemoveEnclosingIfFromMultipleSelection : AutoRegistryCommand<RemoveEnclosingIfFromMultipleSelection, MultipleSelectionCommandTarget> {
			protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target) {
				// Only the first contiguous widget's parent is checked, and an empty result means
				// the command does not apply.
				var widgets = target.Objects.TryGetContiguousWidgets();
				return !widgets.IsEmpty() && widgets.First().GetParent() is IIfBranchWidget;
			}

			protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target) {

				var widgets = target.Objects.TryGetContiguousWidgets();
				// The If is removed through the first selected widget. The same number of widgets,
				// counted from the returned widget's index in its new parent, is then reselected.
				// For example, if the returned widget lands at index 2 and three widgets were
				// selected, children 2, 3 and 4 are selected.
				var parentWidget = widgets.First().RemoveEnclosingWidget();

				var children = parentWidget.GetParent().GetDirectChildrenOfType<AbstractWidget>();
				var indexInParentSequence = parentWidget.GetIndexInParentSequence();
				var widgetsToSelect = children.Skip(indexInParentSequence).Take(widgets.Count());

				return CommandResult.Select(widgetsToSelect);
			}

			protected override Icon GetIcon(MultipleSelectionCommandTarget target, IPresenter targetPresenter) {
				var iconWidget = target.Objects.TryGetContiguousWidgets().First().AsAbstractWidget();

				return PickRemoveIfIcon(iconWidget);
			}
		}

		#endregion

		#region RemoveIfFromCaretPosition_Command

		[Command(InteractionType.UIEditorContextMenu, "_Remove Enclosing If", "ServiceStudio.BuiltInBehaviors/Images/RemoveIf.ico")]
		public sealed class RemoveIfFromCaretPosition : AutoRegistryCommand<RemoveIfFromCaretPosition, WidgetCaretPosition> {

			protected override bool InnerAppliesTo(WidgetCaretPosition target) {
				var ourParent = target.Widget;

				if (ourParent.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == ourParent) {
					ourParent = linkWidget.AsAbstractWidget;
				}

				return (ourParent.GetParent() is IIfBranchWidget);
			}


			/// <summary>
			/// The caret-position variant resolves a possible enclosing link in the same way as the
			/// single-widget command.
			/// </summary>
			protected override CommandResult InnerExecute(WidgetCaretPosition target) {
				var ourParent = target.Widget;

				if (ourParent.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == ourParent) {
					ourParent = linkWidget.AsAbstractWidget;
				}

				ourParent.RemoveEnclosingWidget();
				// The replacement is looked up for target.Widget rather than the link, so the
				// caret lands beside the original widget's successor on the side given by
				// target.After.
				ourParent = (AbstractWidget) target.Widget.TryGetReplacement().AndCheckNotNull<AbstractObject>();

				if (target.After) {
					return CommandResult.PutCaretAfterWidget(ourParent);
				}

				return CommandResult.PutCaretBeforeWidget(ourParent);
			}

			protected override Icon GetIcon(WidgetCaretPosition target, IPresenter targetPresenter) {
				return PickRemoveIfIcon(target.Widget);
			}
		}

		#endregion

		#region RemoveIfFromIf_Command

		[Command(InteractionType.UIEditorContextMenu, "_Remove If", "ServiceStudio.BuiltInBehaviors/Images/RemoveIf.ico")]
		public sealed class RemoveIfFromIf : AutoRegistryCommand<RemoveIfFromIf, IIfWidget> {
			protected override bool InnerAppliesTo(IIfWidget target) {
				// Only offered when at least one branch has child widgets to keep.
				return target.TrueBranch.AsAbstractWidget.GetChildWidgets().Any() || target.FalseBranch.AsAbstractWidget.GetChildWidgets().Any();
			}

			protected override CommandResult InnerExecute(IIfWidget target) {
				// Every child left behind by the removal is selected.
				return CommandResult.Select(target.AsAbstractWidget.RemoveAndLeaveChildren().Cast<AbstractObject>());
			}

			protected override Icon GetIcon(IIfWidget target, IPresenter targetPresenter) {
				return PickRemoveIfIcon(target.AsAbstractWidget);
			}
		}

		#endregion

		#region EncloseWidgetIn_Command

		[Command(InteractionType.UIEditorContextMenu, "_Enclose in If", "ServiceStudio.Framework/Images/If.ico")]
		public sealed class EncloseWidgetInIf : AutoRegistryCommand<EncloseWidgetInIf, AbstractWidget> {
			/// <summary>
			/// Refuses comments and Ifs, widgets whose owner is not an IContentNode, and node kinds
			/// with no If widget kind.
			/// </summary>
			protected override bool InnerAppliesTo(AbstractWidget target, IPresenter targetPresenter) {
				if (target is ICommentWidget || target is IIfWidget) {
					return false;
				}

				if (!(target.Owner is IContentNode owner)) {
					return false;
				}

				var ifWidget = owner.CommonContentNodeKind.IfWidgetKind;
				if (ifWidget == null) {
					return false;
				}

				if (target.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == target) {
					target = linkWidget.AsAbstractWidget;
				}


				// A widget that is already the only child of an If branch
				// (RemoveEnclosingIfFromChildWidget applies and it is the single direct child) is
				// not offered for wrapping.
				if (RemoveEnclosingIfFromChildWidget.Instance.AppliesTo(target, targetPresenter) && target.GetParent().GetDirectChildrenOfType<AbstractWidget>().FirstIfSingleOrDefault() == target) {
					return false;
				}

				// Finally the If kind must be allowed in the parent of the widget or link that
				// would be wrapped.
				return ifWidget.AsAbstractObjectKind.IsAllowedIn(target.GetParent());
			}

			protected override CommandResult InnerExecute(AbstractWidget target) {
				// Casts the owner to IContentNode and reads IfWidgetKind, relying on
				// InnerAppliesTo having accepted both.
				var ifWidget = ((IContentNode) target.Owner).CommonContentNodeKind.IfWidgetKind;

				if (target.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == target) {
					target = linkWidget.AsAbstractWidget;
				}

				return CommandResult.Select((AbstractObject) target.EncloseIn(ifWidget));
			}
		}

		#endregion

		#region EncloseTextWidgetInEditModeInIf_Command

		[Command(InteractionType.UIEditorContextMenu, "_Enclose in If", "ServiceStudio.Framework/Images/If.ico")]
		public sealed class EncloseTextWidgetInEditModeInIf : AutoRegistryCommand<EncloseTextWidgetInEditModeInIf, IWidgetWithEditableTextInEditModeCommandTarget> {
			protected override bool InnerAppliesTo(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter) {
				if (!(target.WidgetWithEditableText.Owner is IContentNode owner)) {
					return false;
				}

				if (target.WidgetWithEditableText is ICommentWidget) {
					return false;
				}

				var ifWidget = owner.CommonContentNodeKind.IfWidgetKind;
				if (ifWidget == null) {
					return false;
				}

				var node = target.WidgetWithEditableText.AsAbstractWidget;

				// When the text is a link's lone child, the link is wrapped instead. That case is
				// refused if any text is selected, since the partial-selection path splits the
				// text.
				if (node.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == node) {
					if (!target.SelectedText.IsEmpty()) {
						return false;
					}

					node = linkWidget.AsAbstractWidget;
				}

				// The same single-child-of-an-If-branch rule as for plain widgets applies, checked
				// on the link when there is one.
				if (RemoveEnclosingIfFromChildWidget.Instance.AppliesTo(node, targetPresenter) && node.GetParent().GetDirectChildrenOfType<AbstractWidget>().FirstIfSingleOrDefault() == node) {
					return false;
				}

				return ifWidget.AsAbstractObjectKind.IsAllowedIn(node.GetParent());
			}

			protected override CommandResult InnerExecute(IWidgetWithEditableTextInEditModeCommandTarget target) {
				// With a non-empty selection the text is split first. The widget is read only
				// after Split, so what gets enclosed is whatever WidgetWithEditableText holds
				// afterwards.
				if (!target.SelectedText.IsEmpty()) {
					target.Split();
				}

				var node = target.WidgetWithEditableText.AsAbstractWidget;

				if (node.GetParent() is ILinkWidget linkWidget && linkWidget.AsAbstractWidget.GetChildWidgets().FirstIfSingleOrDefault() == node) {
					node = linkWidget.AsAbstractWidget;
				}

				var owner = (IContentNode) target.WidgetWithEditableText.Owner;
				var ifWidget = owner.CommonContentNodeKind.IfWidgetKind;

				return CommandResult.Select((AbstractObject) node.EncloseIn(ifWidget));
			}
		}

		#endregion

		#region EncloseMultipleSelectionInIf_Command

		[Command(InteractionType.UIEditorContextMenu, "_Enclose in If", "ServiceStudio.Framework/Images/If.ico")]
		public sealed class EncloseMultipleSelectionInIf : AutoRegistryCommand<EncloseMultipleSelectionInIf, MultipleSelectionCommandTarget> {
			protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target, IPresenter targetPresenter) {
				// Only the first selected object is checked for being a widget and for its owner
				// kind.
				var widget = target.Objects.First() as AbstractWidget;

				if (widget == null) {
					return false;
				}

				if (!(widget.Owner is IContentNode owner)) {
					return false;
				}

				// It's a server content node and the parent cannot receive the container widget
				if (owner is IServerContentNode server && !server.ServerContentNodeKind.ContainerWidgetKind.AsAbstractObjectKind.IsAllowedIn(widget.GetParent())) {
					return false;
				}

				// A selection that does not form a contiguous run of widgets yields an empty set
				// and is refused.
				var contiguousWidgets  = target.Objects.TryGetContiguousWidgets();
				
				if (contiguousWidgets.IsEmpty()) {
					return false;
				}
					

				var parent = widget.GetParent();

				// Refused when the selection covers the whole of an If branch. For example, if a
				// branch holds three widgets and all three are selected, the remove command
				// applies and the counts match.
				if (RemoveEnclosingIfFromMultipleSelection.Instance.AppliesTo(target, targetPresenter) && parent.GetDirectChildrenOfType<AbstractWidget>().CountEquals(contiguousWidgets.Count())) {
					return false;
				}

				var ifWidget = owner.CommonContentNodeKind.IfWidgetKind;

				// The If kind may be missing for this node type, so it is null-checked here,
				// unlike in the single-widget command.
				return ifWidget != null && ifWidget.AsAbstractObjectKind.IsAllowedIn(parent);
			}

			protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target) {

				var owner = (IContentNode) ((AbstractWidget) target.Objects.First()).Owner;
				var ifWidget = owner.CommonContentNodeKind.IfWidgetKind;

				// All contiguous widgets are enclosed together in one If, and the result is
				// selected.
				return CommandResult.Select((AbstractObject) target.Objects.TryGetContiguousWidgets().EncloseIn(ifWidget));
			}
		}

		#endregion
	}
}
