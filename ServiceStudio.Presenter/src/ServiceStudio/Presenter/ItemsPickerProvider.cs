using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.View;
using ServiceStudio.Presenter.DialogWindows;

namespace ServiceStudio.Presenter
{

public static class ItemsPickerProvider
{
	public const string FooterActionHelpId = @"help";
	public const string FooterActionConfirmId = @"confirm";
	public const string FooterActionCancelId = @"cancel";

	private static ValueTuple<IDialogPresenter, IItemsPickerPresenter> BuildPicker(ITopLevelPresenter topLevelPresenter, string presenterId, string pickerTitle, IEnumerable<IPickerElement> rootElements, IEnumerable<IPickerElement> initialSelection, string filterPlaceholder, TreeType treeType, bool allowMultipleSelection, bool rootsAlwaysVisible, bool canRootsCollapse, string? telemetryArea, string? telemetryLabel, string? elementsName, int helpId, Func<IPickerElement, string>? confirmActionLabel)
	{
		(IDialogPresenter dialogPresenter, IDialogView dialog, ITreeView treeView) = topLevelPresenter.CreateDialog<ITreeView>(presenterId, pickerTitle);
		treeView.IsPadded = true;
		dialog.Type = DialogType.Left;
		IItemsPickerPresenter pickerPresenter = PresenterFactory.Current.CreateItemsPickerPresenter(presenterId, treeView, rootElements, initialSelection, filterPlaceholder, treeType, allowMultipleSelection, rootsAlwaysVisible, canRootsCollapse, telemetryArea, telemetryLabel, elementsName);

		// Holds the live selection for confirm checks and footer state. It is replaced on every
		// SelectionChanged. A null initial selection becomes empty, so the confirm button starts
		// disabled and Enter does nothing.
		IEnumerable<IPickerElement> selectedElements = initialSelection ?? Enumerable.Empty<IPickerElement>();

		void ConfirmSelection()
		{
			// Enter, the confirm button and the picker's own confirm event all route here. A
			// selection with no pickable element therefore never closes the dialog, even if the
			// footer button state is stale.
			if (selectedElements.Any(x => x.IsPickable)) // Asserts that the selection is valid when pressing Enter
			{
				dialogPresenter.Close(true);
			}
		}

		pickerPresenter.SelectionChanged += () =>
		{
			// The footer must be refreshed after each selection change. Otherwise the confirm
			// button's enabled state and its custom label keep reflecting the previous selection.
			selectedElements = pickerPresenter.SelectedItems;
			dialog.RefreshFooter();
		};
		pickerPresenter.SelectionConfirmed += ConfirmSelection;

		dialog.SetupDefaultKeyboardAction(ConfirmSelection, true);

		dialog.GetFooterActions += () => RetrieveFooterActionsForDialog(selectedElements, helpId, confirmActionLabel);
		dialog.FooterActionTriggered += actionId => FooterActionTriggeredCallback(actionId, dialogPresenter, ConfirmSelection, topLevelPresenter, helpId);

		// Initial refresh, so the footer reflects initialSelection before any selection change
		// fires.
		dialog.RefreshFooter();

		return (dialogPresenter, pickerPresenter);
	}

	private static DialogFooterAction[] RetrieveFooterActionsForDialog(IEnumerable<IPickerElement> selectedElements, int helpId, Func<IPickerElement, string>? confirmActionLabel)
	{
		bool isOkEnabled = selectedElements.Any(x => x.IsPickable);
		const bool isCancelable = true;
		// A helpId of zero (the default) means no help topic, so no help button is shown.
		bool hasHelp = helpId != 0;
		// The custom confirm label is computed from the first selected element only. With an empty
		// selection it is invoked with null, so confirmActionLabel must tolerate a null argument.
		return GetDialogFooterActions(isOkEnabled, isCancelable, hasHelp, confirmContent: confirmActionLabel?.Invoke(selectedElements?.FirstOrDefault()!)).ToArray();
	}

	private static void FooterActionTriggeredCallback(string actionId, IDialogPresenter dialogPresenter, Action confirmSelection, ITopLevelPresenter topLevelPresenter, int helpId)
	{
		// Unknown action ids are ignored.
		switch (actionId)
		{
			case FooterActionConfirmId:
			{
				confirmSelection();
				break;
			}
			case FooterActionCancelId:
			{
				dialogPresenter.Close(false);
				break;
			}
			case FooterActionHelpId:
			{
				PresenterExtensions.ShowHelpTopic(topLevelPresenter, helpId);
				break;
			}
		}
	}

	/// <summary>
	/// Method used to pick a single element from a given tree
	/// </summary>
	/// <param name="presenterId">The id of the presenter to be created</param>
	/// <param name="topLevelPresenter">the TopLevelPresenter of the Application</param>
	/// <param name="rootElements">The root elements of the tree view</param>
	/// <param name="initialSelection">Which elements are pinned as selected by default when the picker is opened.</param>
	/// <param name="filterPlaceholder">The text of the filter field</param>
	/// <param name="treeType">The type of tree view to be used in the dialog (uses <see cref="TreeType.Browse"/> by default).</param>
	/// <param name="allowMultipleSelection">Select to allow multiple selection in the dialog presenter</param>
	/// <param name="rootsAlwaysVisible">
	/// If true, presents the <see cref="rootElements"/> as top-level purposefully-styled structural entries, only exposed when the filter allows.
	/// <para/>
	/// If false, present the <see cref="rootElements"/> inline along with all visible child elements.
	/// </param>
	/// <param name="canRootsCollapse">Select if the root elements of the treeview can be collapsed to hide its children.</param>
	public static IPickerElement? PickElement(ITopLevelPresenter topLevelPresenter, string presenterId, string pickerTitle, IEnumerable<IPickerElement> rootElements, IEnumerable<IPickerElement> initialSelection, string filterPlaceholder, TreeType treeType = TreeType.Browse, bool allowMultipleSelection = false, bool rootsAlwaysVisible = false, bool canRootsCollapse = false, string? telemetryArea = null, string? telemetryLabel = null, string? elementsName = null, int helpId = default, Func<IPickerElement, string>? confirmActionLabel = null)
	{
		(IDialogPresenter dialogPresenter, IItemsPickerPresenter pickerPresenter) = BuildPicker(topLevelPresenter, presenterId, pickerTitle, rootElements, initialSelection, filterPlaceholder, treeType, allowMultipleSelection, rootsAlwaysVisible, canRootsCollapse, telemetryArea, telemetryLabel, elementsName, helpId, confirmActionLabel);
		// Both presenters are disposed whether the dialog is confirmed, cancelled or throws. The
		// picker is disposed before the dialog that hosts its tree view.
		try
		{
			return PickElement(dialogPresenter, pickerPresenter, initialSelection);
		}
		finally
		{
			(pickerPresenter as IDisposable)?.Dispose();
			(dialogPresenter as IDisposable)?.Dispose();
		}
	}

	public static IPickerElement? PickElement(IDialogPresenter dialogPresenter, IItemsPickerPresenter pickerPresenter, IEnumerable<IPickerElement> initialSelection)
	{
		// Tracks the selection separately from the builder's own handler. It starts from
		// initialSelection, so if the selection never changes, a confirmed dialog returns the
		// first pinned element.
		IEnumerable<IPickerElement> selectedElements = initialSelection;
		pickerPresenter.SelectionChanged += () => selectedElements = pickerPresenter.SelectedItems;

		// A false result covers cancel and any other non-confirmed close. In that case nothing is
		// returned, regardless of the selection.
		if (!dialogPresenter.DisplayModal())
		{
			return null;
		}

		// Only the first selected element is returned, even when allowMultipleSelection lets the
		// user select several.
		return selectedElements.FirstOrDefault();
	}

	/// <summary>
	/// Yields footer actions in this order: help (start-aligned, only when hasHelp), confirm, then
	/// cancel (only when cancelable).
	/// </summary>
	public static IEnumerable<DialogFooterAction> GetDialogFooterActions(bool isOkEnabled, bool isCancelable, bool hasHelp, string? confirmContent = null)
	{
		if (hasHelp)
		{
			yield return new DialogFooterAction
			{
				id = FooterActionHelpId,
				actionType = DialogFooterActionType.External,
				alignment = DialogFooterActionAlignment.Start,
				isEnabled = true
			};
		}

		// Confirm is always present. confirmContent overrides the default label, and the default
		// label depends on whether a cancel action accompanies it.
		yield return new DialogFooterAction
		{
			id = FooterActionConfirmId,
			label = confirmContent ?? (isCancelable ? StringResources.LookupString(56459) : StringResources.LookupString(56433)),
			actionType = DialogFooterActionType.Primary,
			alignment = DialogFooterActionAlignment.End,
			isEnabled = isOkEnabled
		};

		if (isCancelable)
		{
			yield return new DialogFooterAction
			{
				id = FooterActionCancelId,
				label = StringResources.LookupString(56453),
				actionType = DialogFooterActionType.Secondary,
				alignment = DialogFooterActionAlignment.End,
				isEnabled = true
			};
		}
	}
}

}
