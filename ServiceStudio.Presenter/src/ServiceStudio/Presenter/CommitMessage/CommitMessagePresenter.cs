/*
 * Presenter for the commit-message dialog. It limits the view's input to 500 characters and tracks
 * whether the message holds any non-whitespace text. It offers Confirm and Cancel footer actions,
 * and Confirm is enabled only while such text is present. It raises ActionsUpdated only when that
 * state flips, and both actions report through Confirmed: (true, message) on commit, (false, null)
 * on cancel.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.CommitMessage;

public class CommitMessagePresenter : ICommitMessagePresenter, IDialogActionsProvider
{
    private const int MAX_CHARACTERS = 500;
    
    private readonly ICommitMessageView _view;
    /// <summary>
    /// Starts false, so Confirm is disabled until the first non-blank text arrives.
    /// </summary>
    private bool           _isEnabled;
    public event Action    ActionsUpdated;
    public event Action<bool, string> Confirmed;

    public CommitMessagePresenter(ICommitMessageView view)
    {
        _view = view;
        _view.MaxChars = MAX_CHARACTERS;
        _view.OnMessageChanged += OnMessageChanged;
    }

    private void OnMessageChanged(string message)
    {
        // "   " trims to length 0 and gives false, while " a " gives true. Further typing in a
        // message that already has text raises nothing.
        bool isEnabled = message.Trim().Length > 0;

        if (_isEnabled != isEnabled)
        {
            _isEnabled = isEnabled;
            
            ActionsUpdated?.Invoke();
        }
    }

    /// <summary>
    /// Iterator: each enumeration builds new actions that read the current _isEnabled, so
    /// re-querying after ActionsUpdated gives the updated Confirm state.
    /// </summary>
    public IEnumerable<DialogAction> GetDialogActions()
    {
        yield return new DialogAction
                     {
                         Label      = StringResources.LookupString(240366),
                         Tooltip    = null,
                         IsEnabled  = _isEnabled,
                         Alignment  = DialogFooterActionAlignment.Right,
                         ActionType = DialogFooterActionType.Confirm,
                         Action     = CommitChanges,
                         TelemetryData = default
                     };

        yield return new DialogAction
                     {
                         Label      = StringResources.LookupString(240358),
                         Tooltip    = null,
                         IsEnabled  = true,
                         Alignment  = DialogFooterActionAlignment.Right,
                         ActionType = DialogFooterActionType.Cancel,
                         Action     = CloseDialog,
                         TelemetryData = default
                     };
    }
    
    private void CommitChanges()
    {
        // The message is read from the view at click time and is passed untrimmed.
        Confirmed?.Invoke(true, _view.GetMessage());
    }
    
    private void CloseDialog()
    {
        Confirmed?.Invoke(false, null);
    }
}
