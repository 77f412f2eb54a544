using System;
using System.Collections.Generic;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.CommitMessage;

public class CommitMessagePresenter : ICommitMessagePresenter, IDialogActionsProvider
{
    private const int MAX_CHARACTERS = 500;
    
    private readonly ICommitMessageView _view;
    private bool           _isEnabled;
    public event Action    ActionsUpdated;
    public event Action<bool, string> Confirmed;

    public CommitMessagePresenter(ICommitMessageView view)
    {
        _view = view;
        _view.MaxChars = MAX_CHARACTERS;
        _view.OnMessageChanged += OnMessageChanged;
    }

    /// <summary>
    /// Fires ActionsUpdated only when Save's enabled state flips, not on every keystroke.
    /// </summary>
    private void OnMessageChanged(string message)
    {
        // Whitespace-only text counts as blank, so Save stays disabled.
        bool isEnabled = message.Trim().Length > 0;

        if (_isEnabled != isEnabled)
        {
            _isEnabled = isEnabled;
            
            ActionsUpdated?.Invoke();
        }
    }

    /// <summary>
    /// Enabled state is read when enumerated, so callers must re-query after ActionsUpdated.
    /// </summary>
    public IEnumerable<DialogAction> GetDialogActions()
    {
        yield return new DialogAction
                     {
                         Label      = StringResources.LookupString(240366),
                         IsEnabled  = _isEnabled,
                         ActionType = DialogFooterActionType.Confirm,
                         Action     = CommitChanges
                     };

        yield return new DialogAction
                     {
                         Label      = StringResources.LookupString(240358),
                         ActionType = DialogFooterActionType.Cancel,
                         Action     = CloseDialog
                     };
    }
    
    private void CommitChanges()
    {
        Confirmed?.Invoke(true, _view.GetMessage());
    }
    
    private void CloseDialog()
    {
        // Cancel reports false with a null message; handlers must not read the text.
        Confirmed?.Invoke(false, null);
    }
}
