/*
 * Shows a modal confirmation dialog where the user picks attributes of the given entities. The
 * dialog is titled for either a paste or an add, and the picked attribute names come back grouped
 * per entity. The aggregator creates the dialog and its view, a presenter is built over that view,
 * and the presenter's close-button event is wired to close the dialog before it is shown.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Model;
using ServiceStudio.View;

internal class ClientEntityDialogHelper
{
    private const string PasteOperation = "Paste";
    private const string AddOperation = "Add";
    private const string LocalEntityFromDatabase = "Local Entity From Database";

    private static string GetDialogName(bool isPaste)
    {
        return (isPaste ? StringResources.LookupString(19203) : StringResources.LookupString(19215)) + StringResources.LookupString(19205);
    }

    public static IDictionary<string, ICollection<string>> ShowAttributeSelectionDialog(IEnumerable<AbstractEntity> entities, bool isPaste, IAggregatorPresenter aggregatorPresenter)
    {
        // Declared before the lambda so the lambda captures the variable; it is assigned below
        // before the dialog is displayed, so the handler closes the real dialog.
        IDialogPresenter dialogPresenter = null;

        Action<bool> ExecuteOnCloseButtonClicked = (close) => { dialogPresenter.Close(close); };

        var dialogName = GetDialogName(isPaste);

        var dialogId = Guid.NewGuid().ToString();

        var clientContentId = Guid.NewGuid().ToString();

        var clientDialog = PresenterExtensions.Aggregator(aggregatorPresenter).CreateDialog<IClientEntityFromServerView>(clientContentId, dialogName);

        dialogPresenter = clientDialog.Item1;
        var Content = clientDialog.Item2;
        var View = clientDialog.Item3;

        Content.Type = DialogType.Confirmation;
        var clientEntityPresenter = PresenterFactory.Current.CreateClientEntityFromServerPresenter(dialogId, dialogPresenter.AsEditorPresenter(), View, entities, isPaste);
        // Register events
        clientEntityPresenter.CloseButtonClicked += ExecuteOnCloseButtonClicked;

        // A false result means the dialog was not confirmed, and callers receive null instead of a
        // selection.
        if (!dialogPresenter.DisplayModal(false, null))
        {
            return null;
        }

        return clientEntityPresenter.GetSelectedAttributeNamesPerEntity();
    }
}
