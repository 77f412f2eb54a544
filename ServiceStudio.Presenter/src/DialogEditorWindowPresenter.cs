/*
 * Wraps one child editor presenter inside a dialog window so the editor can be shown as a
 * standalone dialog. The constructor builds the child through a factory and keeps it in
 * _presenter. Nearly every editor member then forwards to that child: events, scroll positions,
 * text selection, in-edition state, commands and shortcuts. The dialog presenter keeps only window
 * concerns: it activates its own view before the child, and it uses the refresh rule of the class
 * above StandaloneDialogPresenter rather than that class's own rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;
using TextSelection = ServiceStudio.Presenter.TextSelection;
using IContext = ServiceStudio.PluginAPI.Model.IContext;

/// <summary>
/// Encapsulates the presenter for an editor inside a dialog.
/// </summary>
internal class DialogEditorWindowPresenter : StandaloneDialogPresenter, IDialogEditorWindowPresenter, IPresenterWithEditorWithSelectionPresenter {
    private readonly IEditorPresenter _presenter;
    private readonly IDialogWindowView _view;

    /// <summary>
    /// Initializes a new instance of the <see cref="DialogEditorWindowPresenter"/> class.
    /// </summary>
    /// <param name="name">The name of the standalone editor.</param>
    /// <param name="parent">The parent of this node.</param>
    /// <param name="view">The view for the void editor.</param>
    /// <param name="child">The child editor to display in this view.</param>
    public DialogEditorWindowPresenter(string name, IPresenter parent, IDialogWindowView view, Func<IPresenter, IEditorPresenter> child) : base(name, parent.AsPresenter(), MergeContext.None, view) {
        // The base constructor runs first. The child factory is called last and gets this dialog
        // as its parent argument, so _presenter is set only once the factory returns.
        this._view = view;
        this._presenter = child(this);
    }

    #region IDialogEditorWindowPresenter Members

    /// <summary>
    /// Subscribers are attached straight to the child's event, so they hear the child's activation
    /// and not a separate event of the dialog.
    /// </summary>
    public override event Action<bool> Activated {
        add { this._presenter.Activated += value; }
        remove { this._presenter.Activated -= value; }
    }

    public override bool CanDisplayKind(AbstractObjectKind kind) {
        return this._presenter.CanDisplayKind(kind);
    }

    public override bool CanDisplayProperties {
        get {
            return this._presenter.CanDisplayProperties;
        }
    }

    public override ICommandTarget CommandTarget {
        get {
            return this._presenter.CommandTarget;
        }
    }

    public override IDropTarget DefaultDropTarget {
        get {
            return this._presenter.DefaultDropTarget;
        }
    }

    protected override IContext GetContextFor(AbstractObject obj) {
        return this._presenter.GetContextFor(obj);
    }

    public override IEnumerable<InteractionItem> GetSpecialInteractionItems(InteractionType interactionType) {
        return this._presenter.GetSpecialInteractionItems(interactionType);
    }

    protected override bool InnerShouldStoreState {
        get {
            // The children are tested before the null check. If there are no children, or none
            // needs its state stored, the result is false whatever the child is.
            return this.ChildPresenters.Any(AbstractPresenter.ShouldPresenterStoreState) && this._presenter != null;
        }
    }

    public override double HorizontalScrollPosition {
        get { return this._presenter.HorizontalScrollPosition; }
        set { this._presenter.HorizontalScrollPosition = value; }
    }

    public override bool IsInEdition(AbstractObject obj, PropertyDescriptor prop) {
        // Both checks compare by reference with the child's current object and property. An object
        // that is in edition under a different property gives false.
        return this._presenter.ObjectInEdition == obj && this._presenter.PropertyInEdition == prop;
    }

    public override AbstractObject ObjectInEdition {
        get { return this._presenter.ObjectInEdition; }
    }

    public override void OnAfterNewObjectChild(CommandResult cmdResult) {
        this._presenter.OnAfterNewObjectChild(cmdResult);
    }

    public override PropertyDescriptor PropertyInEdition {
        get { return this._presenter.PropertyInEdition; }
    }

    public override InteractionType ShortcutKeysInteractionType {
        get { return this._presenter.ShortcutKeysInteractionType; }
    }

    public override void StartInPlaceTextEditingOnSelectedObject() {
        this._presenter.StartInPlaceTextEditingOnSelectedObject();
    }

    public override bool SupportsInPlaceTextEditing {
        get { return this._presenter.SupportsInPlaceTextEditing; }
    }

    public override TextSelection TextSelection {
        get { return this._presenter.TextSelection; }
        set { this._presenter.TextSelection = value; }
    }

    public override double VerticalScrollPosition {
        get { return this._presenter.VerticalScrollPosition; }
        set { this._presenter.VerticalScrollPosition = value; }
    }

    #endregion
    #region IPresenterWithEditorWithSelectionPresenter Members

    /// <summary>
    /// Gives null when the child is not an AbstractEditorWithSelectionPresenter.
    /// </summary>
    AbstractEditorWithSelectionPresenter IPresenterWithEditorWithSelectionPresenter.SelectionPresenter => this._presenter as AbstractEditorWithSelectionPresenter;

    #endregion

    internal override bool AllowsStateRestore() {
        // Replaces StandaloneDialogPresenter's unconditional true with the decision of the class
        // above it. InnerRefreshView uses this decision to gate refreshes.
        return this.IsRefreshAllowedByBase();
    }

    /// <summary>
    /// Only a child that is an AbstractEditorPresenter can handle the result. Any other child makes
    /// the dialog report the command as not handled.
    /// </summary>
    public override bool HandleCommandComplete(CommandResult result) {
        AbstractEditorPresenter ep = this._presenter as AbstractEditorPresenter;
        if (ep != null) {
            return AbstractEditorPresenter.HandleCommandCompleteInPresenter(ep, result);
        }

        return false;
    }

    public override void Activate() {
        // The dialog window is activated before the editor inside it.
        this._view.Activate();
        this._presenter.Activate();
    }

    public override void SelectInside(BridaNia.RuntimeCommon.Pair<AbstractObject,
                                          PropertyDescriptor> propPair,
                                      TextSelection textSelection) {
        // A child that supports inner selection takes the whole request. Otherwise the base
        // behaviour is used with the same arguments.
        IPresenterWithInnerSelectedEditorPresenter ep = this._presenter as IPresenterWithInnerSelectedEditorPresenter;
        if (ep != null) {
            ep.SelectInside(propPair, textSelection);
            return;
        }

        base.SelectInside(propPair, textSelection);
    }
}
