using System;
using System.Collections.Generic;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;
using System.Linq;

internal class SelectItemDialogHelper
{
    // List of actions the user can perform
    public const string CancelButton = "Cancel";
    public const string SelectButton = "Select";

    /// <summary>
    /// The dropdown shows at most three items before it scrolls.
    /// </summary>
    private const int DefaultMaxVisibleItems = 3;
    private const string DefaultYesActionText = "Ok";
    private const string DefaultNoActionText = "Cancel";
    
    /// <summary>
    /// Method that creates a Select and shows it in a dialog.
    /// <br/>
    /// User is only allowed to select one item from the list.
    /// </summary>
    /// <param name="topLevelPresenter"> Parent presenter </param>
    /// <param name="title"> Name of popup </param>
    /// <param name="dialogTelemetryReference"> Reference of the dialog in the telemetry </param>
    /// <param name="description"> List's description </param>
    /// <param name="selectLabel"> Select's label </param>
    /// <param name="selectItemsList"> List of items that the Select has </param>
    /// <param name="defaultSelectedValue"> First item selected </param>
    /// <param name="onItemSelected">
    /// Method that is called when an item on the select is selected
    /// </param>
    /// <param name="buttonText"> Submit button's label </param>
    /// <returns> Whether an item was selected </returns>
    public static bool ShowSelectItemDialog(
        ITopLevelPresenter topLevelPresenter,
        string title, string dialogTelemetryReference,
        string description, string selectLabel,
        IEnumerable<Item> selectItemsList, 
        Item? defaultSelectedValue,
        Action<Item> onItemSelected,
        string? buttonText = null
        )
    {
        var selectedItem = SelectItemPopup(
            topLevelPresenter, title, dialogTelemetryReference,
            description, selectLabel,
            selectItemsList, defaultSelectedValue,
            buttonText);

        // The callback fires only when the chosen item differs from the default, or when no
        // default was given. Picking the default still returns true but does not call
        // onItemSelected.
        if (selectedItem.HasValue && (!defaultSelectedValue.HasValue || (selectedItem?.key != defaultSelectedValue?.key && selectedItem?.key != null)))
        {
            onItemSelected.Invoke(selectedItem.Value);
        }

        // True whenever the dialog closed via Select, even if the item equals the default; false
        // on cancel or on closing the dialog any other way.
        return selectedItem.HasValue;
    }

    /// <summary>
    /// Method that creates a Select and shows it in a dialog, with Ok Cancel footer buttons.
    /// User is only allowed to select one item from the list
    /// </summary>
    /// <param name="topLevelPresenter"> Parent presenter </param>
    /// <param name="title"> Name of popup </param>
    /// <param name="dialogTelemetryReference"> Reference of the dialog in the telemetry </param>
    /// <param name="description"> List's description </param>
    /// <param name="selectLabel"> Select's label </param>
    /// <param name="selectItemsList"> List of items that the Select has </param>
    /// <param name="defaultSelectedValue"> First item selected </param>
    /// <param name="buttonText"> Submit button's label </param>
    /// <returns> The item selected in the dialog, or null if none was chosen</returns>
    private static Item? SelectItemPopup(
        ITopLevelPresenter topLevelPresenter,
        string title, string dialogTelemetryReference,
        string description, string selectLabel,
        IEnumerable<Item> selectItemsList, 
        Item? defaultSelectedValue,
        string? buttonText = null)
    {
        Item? returnVal = null;
        
        // The title is part of the id, so two dialogs opened with the same title share an id.
        var id = Constants.SelectComponentIdPrefix + title;
        var (dialog, dialogView, selectDialogView) =
            topLevelPresenter.CreateDialog<ISelectItemDialogView>(id,
                dialogTelemetryReference);
        selectDialogView.GetDescription += () => description;

        var selectItemPresenter = PresenterFactory.Current.CreateSelectItemPresenter(id, selectDialogView.SelectItemView.View,
            selectLabel, DefaultMaxVisibleItems, InputSize.normal, true, title, LoadItemsMode.AllItems);

        // With no default, the first item is preselected; an empty list yields a default Item
        // whose key is null, which keeps Select disabled.
        selectItemPresenter.SetItems(selectItemsList,
            defaultSelectedValue ?? selectItemsList.FirstOrDefault());

        // The footer is rebuilt on each change so the Select button's enabled state follows
        // whether the new item has a key.
        selectItemPresenter.SelectedItemChanged += newSelectedItem =>
        {
            dialogView.RefreshFooter();
        };

        dialogView.GetFooterActions += () =>
        {
            var footerActions = new[]
            {
                new DialogFooterAction
                {
                    id = SelectButton,
                    label = buttonText ?? DefaultYesActionText,
                    actionType = DialogFooterActionType.Normal,
                    alignment = DialogFooterActionAlignment.Right,
                    isEnabled = selectItemPresenter.SelectedItem.key != null
                },
                new DialogFooterAction
                {
                    id = DefaultNoActionText,
                    label = DefaultNoActionText,
                    actionType = DialogFooterActionType.Cancel,
                    alignment = DialogFooterActionAlignment.Right,
                    isEnabled = true
                }
            };

            return footerActions;
        };
        
        dialogView.FooterActionTriggered += actionId =>
        {
            // If user pressed Select button
            if (actionId == SelectButton)
            {
                // Check if item is not empty
                if (selectItemPresenter.SelectedItem.key != null)
                {
                    returnVal = selectItemPresenter.SelectedItem;
                    dialog.Close();
                }
            }
            // If user pressed Cancel button
            else if (actionId == CancelButton)
            {
                dialog.Close();
            }
        };

        selectDialogView.Load();

        // DisplayModal blocks until the dialog closes; returnVal is only set inside the Select
        // handler, so any other way of closing returns null.
        dialog.DisplayModal();

        return returnVal;
    }
}
