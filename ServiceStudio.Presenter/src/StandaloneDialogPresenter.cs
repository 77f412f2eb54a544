/*
 * Base presenter for editors hosted in a dialog window. It handles close-by-key, swallows tab
 * switching and skips refreshes once the window is closing. It maps IDialogPresenter calls onto
 * the window view, where a plain Close counts as a positive result. Footer actions come from
 * registered providers through a DialogFooterController, which is created the first time actions
 * are sent to a dialog view.
 */
using System;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;
using System.Collections.Generic;
using System.Linq;
using TextSelection = ServiceStudio.Presenter.TextSelection;

/// <summary>
/// Encapsulates the presenter for an editor inside a dialog.
/// </summary>
internal partial class StandaloneDialogPresenter : AbstractStandaloneEditorPresenter, IDialogPresenter, IClosablePresenter {
    private const int CloseDialogKeyCode = 49;

    public event Action<ClosingEventArgs> Closing {
        add { this.View.Closing += value; }
        remove { this.View.Closing -= value; }
    }

    private DialogFooterController _dialogActions;

    /// <summary>
    /// Creates a new instance of <see cref="StandaloneDialogPresenter"/>.
    /// </summary>
    /// <param name="name">The name of the standalone editor.</param>
    /// <param name="parent">The parent of this node.</param>
    /// <param name="view">The view for the void editor.</param>
    internal StandaloneDialogPresenter(string name, AbstractPresenter parent,
                                       IDialogWindowView view) : this(name,
                                                                      parent,
                                                                      MergeContext.None,
                                                                      view) {
    }

    /// <summary>
    /// A dialog's window shows the title its view was created with, so the editor caption is the
    /// presenter name and the dialog has no caption icon.
    /// </summary>
    internal StandaloneDialogPresenter(string name, AbstractPresenter parent, MergeContext mergeContext,
                                       IDialogWindowView view) : base(name, parent, mergeContext, () => name, () => ServiceStudio.Model.Icon.Empty, view) {
    }

    /// <summary>
    /// A key whose integer value equals CloseDialogKeyCode closes the dialog with a false result.
    /// The next- and previous-tab shortcuts are consumed and do nothing, so tab switching never
    /// reaches the base or the parent.
    /// </summary>
    internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent) {
        if ((int)key == CloseDialogKeyCode) {
            this.CloseWithResult(false);
            return true;
        }

        ShortcutKeysMappings mappings = ShortcutKeysMappings.Current;
        if (key.IsOneOf(mappings.SelectNextTab, mappings.SelectPreviousTab)) {
            return true;
        }

        return base.InnerOnKeyPressed(key, checkParent);
    }

    protected override void InnerRefreshView() {
        // No refresh runs while the window is closing or already closed, or when a subclass's
        // AllowsStateRestore says no.
        if (!this.View.IsClosingOrClosed && this.AllowsStateRestore()) {
            base.InnerRefreshView();
        }
    }

    /// <summary>
    /// The getter always gives null and the setter ignores its value. Subclasses such as
    /// DialogEditorWindowPresenter override this to forward to their editor.
    /// </summary>
    public override TextSelection TextSelection {
        get {
            return null;
        }

        set {
        }
    }

    #region IDialogPresenter

    void IDialogPresenter.Close() {
        this.CloseWithResult(true);
    }

    void IDialogPresenter.Close(bool dialogResult) {
        this.CloseWithResult(dialogResult);
    }

    void IDialogPresenter.DisableClose() {
        this.View.DisableClose();
    }

    void IDialogPresenter.EnableClose() {
        this.View.EnableClose();
    }

    #endregion

    internal override bool AllowsStateRestore() {
        return true;
    }

    protected bool IsRefreshAllowedByBase() {
        return base.AllowsStateRestore();
    }

    public IDialogWindowView View {
        get {
            return (IDialogWindowView)base.View;
        }
    }

    /// <summary>
    /// Each call adds another handler to ActionsUpdated. The current actions are pushed at once, so
    /// the footer is filled before any update arrives.
    /// </summary>
    public void RegisterDialogActionsProvider(IDialogActionsProvider provider) {
        provider.ActionsUpdated += () => {
            this.UpdateActionsInParentDialog(provider.GetDialogActions());
        };

        this.UpdateActionsInParentDialog(provider.GetDialogActions());
    }

    public override bool ReadOnlyMode {
        get {
            // With no children this gives true, because All over an empty sequence is true.
            return this.ChildPresenters.All(presenter => presenter.ReadOnlyMode);
        }

        set {
            this.ChildPresenters.Apply(presenter => presenter.ReadOnlyMode = value);
        }
    }

    private void UpdateActionsInParentDialog(IEnumerable<DialogAction> actions) {
        // Actions are ignored when the window's inner view is not an IDialogView. One controller
        // is kept for the presenter's lifetime and reused on every update.
        if (this.View.InnerView is IDialogView dialogView) {
            if (this._dialogActions == null) {
                this._dialogActions = new DialogFooterController(dialogView);
            }

            this._dialogActions.SetActions(actions);
        }
    }
}
