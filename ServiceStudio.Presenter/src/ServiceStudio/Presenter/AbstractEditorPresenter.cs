/*
 * Forms the common base for editor presenters: it tracks text-selection mode from view events,
 * saves and restores scroll positions as part of presenter state, and tells the aggregator when
 * the editor is activated or disposed. The constructor subscribes to the view's selection events
 * and Dispose removes those subscriptions, so each instance must be disposed to release them.
 * While text is being selected, the presenter itself becomes the command target, sending copy,
 * paste and cut to the view's browser. Derived editors override the virtual members to report the
 * object and property in edition, help ids, context and command completion handling.
 */
using System;
using ServiceStudio.Common.WeakReferences;
using ServiceStudio.Model;
using ServiceStudio.Commands;
using ServiceStudio.Framework.Commands;
using ServiceStudio.View;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Common;
using Newtonsoft.Json;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using IContext = ServiceStudio.PluginAPI.Model.IContext;

namespace ServiceStudio.Presenter
{
    public abstract class AbstractEditorPresenter: AbstractPresenter, IEditorPresenter, ITextSelectionCommandTarget, IObjectCommandTarget
    {
        private readonly IEditorView view;

        public AbstractEditorPresenter(String id, IPresenter parentPresenter, MergeContext mergeContext, IEditorView view)
            : base(id, parentPresenter, mergeContext, view)
        {
            this.view = view;
            view.TextSelectionStarted += OnTextSelectionStarted;
            view.TextSelectionEnded += OnTextSelectionEnded;
        }
        
        private void OnTextSelectionStarted()
        {
            IsInTextSelectionMode = true;
        }

        private void OnTextSelectionEnded()
        {
            IsInTextSelectionMode = false;
        }

        /// <summary>
        /// Returns false for Backspace and for the current select-all, delete, paste, copy and cut
        /// shortcuts including their alternatives, and true for every other key. The current
        /// mappings are read on each call, so remapped shortcuts are honoured.
        /// </summary>
        protected static Boolean HandleBuiltinTextEditionShortcut(ShortcutKey key)
        {
            if (key.IsOneOf(ShortcutKey.Backspace, ShortcutKeysMappings.Current.SelectAllElementsShortcutKey, ShortcutKeysMappings.Current.DeleteShortcutKey,
                ShortcutKeysMappings.Current.DeleteAlternativeShortcutKey, ShortcutKeysMappings.Current.PasteShortcutKey, 
                    ShortcutKeysMappings.Current.PasteAlternativeShortcutKey, ShortcutKeysMappings.Current.CopyShortcutKey, 
                    ShortcutKeysMappings.Current.CopyAlternativeShortcutKey, ShortcutKeysMappings.Current.CutShortcutKey, 
                    ShortcutKeysMappings.Current.CutAlternativeShortcutKey))
                return false;
            return true;
        }

        #region ObjectInEdition Synchronization

        public virtual AbstractObject ObjectInEdition { get { return null; } }

        public virtual PropertyDescriptor PropertyInEdition { get { return null; } }

        public virtual void StartInPlaceTextEditingOnSelectedObject()
        {
            throw new InvalidOperationException();
        }

        public virtual Boolean SupportsInPlaceTextEditing { get { return false; } }

        public event Action ObjectInEditionChanged;
        /// <summary>
        /// Raises ObjectInEditionChanged only when there are subscribers.
        /// </summary>
        protected void OnObjectInEditionChanged()
        {
            if (ObjectInEditionChanged != null)
                ObjectInEditionChanged();
        }
        #endregion

        #region IPresenter Members

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void DoIgnoringEvents(Action action)
        {
            // The handlers are swapped for DoNothing while the action runs, so
            // ObjectInEditionChanged raised inside it reaches no subscribers. The finally block
            // puts the original handlers back even if the action throws.
            var oldAction = ObjectInEditionChanged;
            ObjectInEditionChanged = DoNothing;
            try
            {
                base.DoIgnoringEvents(action);
            }
            finally
            {
                ObjectInEditionChanged = oldAction;
            }
        }
        #endregion

        #region IEditorPresenter Members

        /// <summary>
        /// Shows the type name followed by the display path of the object and property in edition,
        /// or nothing after the bracket when no object is in edition.
        /// </summary>
        public override String ToString() { return GetType().Name + "[" + ((ObjectInEdition != null) ? MultipleEditorsPresenter2.GetIconAndDisplayPath(ObjectInEdition, PropertyInEdition, true).Second : ""); }

        [Serializable]
        public class State : AbstractPresenter.State
        {
            [JsonProperty]
            public Double HorizontalScrollPosition { get; private set; }

            [JsonProperty]
            public Double VerticalScrollPosition { get; private set; }

            /// <summary>
            /// Parameterless constructor used when the state is deserialized from JSON; the private
            /// setters are filled through the JsonProperty attributes.
            /// </summary>
            [JsonConstructor]
            internal State()
            { }

            public State(AbstractEditorPresenter presenter, AbstractPresenter activeEditor)
                : base(presenter, activeEditor)
            {
                HorizontalScrollPosition = presenter.HorizontalScrollPosition;
                VerticalScrollPosition = presenter.VerticalScrollPosition;
            }
        }
        protected override AbstractPresenter.State GetCurrentState(AbstractPresenter activeEditor)
        {
            return new State(this, activeEditor);
        }

        protected override AbstractPresenter RestoreState(IPresenterState state)
        {
            // The cast requires the state to be this class's State; any other state type throws
            // here. Scroll positions are applied before the base restore runs.
            var editorState = (State)state;
            HorizontalScrollPosition = editorState.HorizontalScrollPosition;
            VerticalScrollPosition = editorState.VerticalScrollPosition;
            return base.RestoreState(state);
        }

        #endregion

        #region IPresenterState Members

        /// <summary>
        /// Runs the base activation first, then informs the aggregator that this editor became
        /// active and whether the user caused it.
        /// </summary>
        protected override void OnActivated(Boolean byUser)
        {
            base.OnActivated(byUser);
            Aggregator.HandleChildEditorActivation(this, byUser);
        }

        /// <summary>
        /// Captures state with no active editor, unlike GetCurrentState calls that pass one.
        /// </summary>
        internal IPresenterState CaptureState() { return GetCurrentState(null); }
        internal void ApplyState(IPresenterState state) { RestoreState((AbstractPresenter.State)state); }
        internal virtual Boolean AllowsStateRestore() { return true; }
        #endregion

        public virtual Double HorizontalScrollPosition { get { return view.HorizontalScrollPosition; } set { view.HorizontalScrollPosition = value; } }

        public virtual Double VerticalScrollPosition { get { return view.VerticalScrollPosition; } set { view.VerticalScrollPosition = value; } }
        public virtual Boolean HasHorizontalScroll { get { return view.HasHorizontalScroll; } }

        public virtual Boolean HasVerticalScroll { get { return view.HasVerticalScroll; } }

        public virtual Int32 HelpIdForSuggestions { get { return HelpId; } }

        public override Int32 HelpId
        {
            get
            {
                // The object's help id is only used when there is no merge context. Tree editor
                // presenters and editors with no object in edition get 0, and so do objects whose
                // own help id is 0; in those cases the base presenter's help id is returned. For
                // example, an object reporting 42 yields 42, while one reporting 0 falls through
                // to base.HelpId.
                if (MergeContext.IsNone())
                {
                    var result = (this as IAbstractObjectTreeEditorPresenter != null)
                        || (ObjectInEdition == null) ? 0 : ObjectInEdition.GetHelpId();
                    if (result != 0)
                        return result;
                }
                return base.HelpId;
            }
        }

        /// <summary>
        /// Matches only the exact object in edition; a null prop matches only when no property is
        /// in edition, otherwise the descriptors are compared with Equals.
        /// </summary>
        public virtual Boolean IsInEdition(AbstractObject obj, PropertyDescriptor prop) { return obj == ObjectInEdition && (prop == null ? PropertyInEdition == null : prop.Equals(PropertyInEdition)); }

        public virtual event Action ScrollPositionChanged
        {
            // Handlers are attached to the view through their Weak() wrappers rather than
            // directly.
            add { view.ScrollPositionChanged += value.Weak(); }
            remove { view.ScrollPositionChanged -= value.Weak(); }
        }

        /// <summary>
        /// During text selection the presenter itself handles commands, so text copy, cut and paste
        /// reach CopyText, CutText and PasteText instead of the base target.
        /// </summary>
        public override ICommandTarget CommandTarget { get { return IsInTextSelectionMode ? this : base.CommandTarget; } }

        #region IObjectCommandTarget Members
        
        AbstractObject IObjectCommandTarget.Object { get { return ObjectCommandTarget; } }

        public virtual AbstractObject ObjectCommandTarget
        {
            get { return null; }
        }

        #endregion

        #region ITextSelectionCommandTarget Members

        protected virtual Boolean IsInTextSelectionMode { get; set; }

        public abstract TextSelection TextSelection { get; set; }

        /// <summary>
        /// These delegate to the view, which runs the current copy, paste or cut shortcut in its
        /// embedded browser.
        /// </summary>
        public void CopyText() { view.ExecuteEditionCommandInBrowser(ShortcutKeysMappings.Current.CopyShortcutKey); }
        public void PasteText() { view.ExecuteEditionCommandInBrowser(ShortcutKeysMappings.Current.PasteShortcutKey); }
        public void CutText() { view.ExecuteEditionCommandInBrowser(ShortcutKeysMappings.Current.CutShortcutKey); }

        #endregion

        #region IDisposable Members
        public override void Dispose()
        {
            // After base disposal the selection handlers are removed so the view no longer calls
            // into this presenter. If this editor is still the aggregator's active editor,
            // activation is cleared with null.
            base.Dispose();

            view.TextSelectionStarted -= OnTextSelectionStarted;
            view.TextSelectionEnded -= OnTextSelectionEnded;

            if (((IBaseAggregatorPresenter)Aggregator).ActiveEditor == this)
                Aggregator.HandleChildEditorActivation(null, false);
        }

        #endregion

        #region IEditorPresenter Members

        IContext IEditorPresenter.GetContextFor(AbstractObject obj)
        {
            return GetContextFor(obj);
        }

        protected virtual IContext GetContextFor(AbstractObject obj)
        {
            return null;
        }

        /// <summary>
        /// Static so derived presenters can invoke the protected HandleCommandComplete on another
        /// presenter instance, which C# protected access would not allow through a base-typed
        /// reference.
        /// </summary>
        protected static Boolean HandleCommandCompleteInPresenter(AbstractEditorPresenter presenter, CommandResult commandResult)
        {
            return presenter.HandleCommandComplete(commandResult);
        }

        /// <summary>
        /// Returns false by default, meaning the command completion was not handled by this
        /// presenter.
        /// </summary>
        protected virtual Boolean HandleCommandComplete(CommandResult commandResult)
        {
            return false;
        }
        #endregion
    }
}
