using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.View;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Presenter
{
    public abstract class AbstractEditorWithSelectionPresenter : AbstractEditorPresenter, IEditorWithSelectionPresenter
    {
        #region Events
        /// <summary>
        /// Raised when the selection changes triggered by a view event (by clicking in the presenter/view).
        /// No events are raised when the selection changes as a consequence of a presenter selection change (Selection setter).
        /// </summary>
        public event Action SelectionChangedByUser;
        #endregion

        #region Backing Fields

        private bool isChangingSelection = false;

        #endregion
        #region Constructor

        public AbstractEditorWithSelectionPresenter(string id, IPresenter parentPresenter, MergeContext mergeContext, IEditorWithSelectionView view)
            : base(id, parentPresenter, mergeContext, view) 
        {
            AddChangeSelectionHandlers();
            ObjectInEditionChanged += OnCommandTargetChanged;
        }

        #endregion

        #region Properties
        protected bool IsChangingSelection
        {
            get { return isChangingSelection; }
            private set { isChangingSelection = value; }
        }

        /// <summary>
        /// Property over the view containing the selection
        /// </summary>
        private IEditorWithSelectionView SelectionView
        {
            get { return (IEditorWithSelectionView)View; }
        }

        /// <summary>
        /// Indicates if this presenter is controlling its own view
        /// Used in the specific case of MainEditorAreaPresenter setting a new View/selection, which is still controlled by its own view (the
        /// focused editor view)
        /// </summary>
        protected virtual bool IsViewControlledByThisPresenter { get { return true; } }

        AbstractEditorWithSelectionPresenter IEditorWithSelectionPresenter.AsPresenter { get { return this; } }
        #endregion

        #region Methods and Event Handlers

        protected virtual void OnSelectionChangedByUser(string[]? objs = null)
        {
            // notify the command target has changed
            OnCommandTargetChanged();

            SelectionChangedByUser?.Invoke();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void DoIgnoringEvents(Action action)
        {
            // The user-selection handler comes off first so that clearing or replacing the
            // selection inside the action does not call OnSelectionChangedByUser, which would
            // raise SelectionChangedByUser for a change the presenter made itself.
            RemoveChangeSelectionHandlers();

            // The no-op handler keeps SelectionChanged with at least one subscriber while the real
            // handler is detached, so events raised as the selection empties still have a target.
            SelectionView.SelectionChanged += IgnoreViewSelectionChange; //ignore events raised by the selection becoming empty

            try
            {
                base.DoIgnoringEvents(action);
            }
            finally
            {
                SelectionView.SelectionChanged -= IgnoreViewSelectionChange;
                AddChangeSelectionHandlers();
            }
        }

        protected virtual void OnAfterSelectionChangedProgramatically()
        {
            // notify the command target has changed
            OnCommandTargetChanged();
        }
        #endregion

        public override ICommandTarget CommandTarget
        {
            get
            {
                if (IsInTextSelectionMode)
                {
                    return base.CommandTarget;
                }
                else
                {
                    return Selection.ToCommandTarget(ObjectInEdition);
                }
            }
        }

        /// <summary>
        /// Besides getting and setting the value of the selection, the presenter must perform specific tasks
        /// </summary>
        public IEnumerable<ICommandTarget> Selection
        {
            get
            {
                return InnerSelection;
            }

            set
            {
                // IsChangingSelection stays true across both the assignment and the follow-up
                // notification, and is reset even if either throws.
                IsChangingSelection = true;

                try
                {
                    DoIgnoringEvents(() =>
                    {
                        InnerSelection = value;
                    });
                    // Runs outside DoIgnoringEvents, so the command target is refreshed once after
                    // the new selection is in place, and SelectionChangedByUser is not raised.
                    OnAfterSelectionChangedProgramatically();

                }
                finally
                {
                    IsChangingSelection = false;
                }
            }
        }

        public virtual ISelectionOrdering SelectionOrdering
        {
            get
            {
                return new PassThroughSelectionOrdering();
            }
        }

        // Same as the Selection setter, but clearly semantically distinct
        // This is used by the View Presenters when Selection is changed "programatically" (by the view)
        // Since this gives the presenter/command a chance to ensure the object being selected is selectable according to filters
        public void SetSelectionAsChangedByUser(IEnumerable<ICommandTarget> selection)
        {
            IsChangingSelection = true;
            try
            {
                // The assignment is not wrapped in DoIgnoringEvents, so a SelectionChanged raised
                // by the view here reaches OnSelectionChangedByUser as well as the explicit call
                // below.
                InnerSelection = selection;
                OnSelectionChangedByUser();
            }
            finally
            {
                IsChangingSelection = false;
            }

        }

        protected override AbstractPresenter.State GetCurrentState(AbstractPresenter activeEditor)
        {
            return new State(this, activeEditor);
        }

        protected override AbstractPresenter RestoreState(IPresenterState state)
        {
            State realState = (State)state;
            // Selection is restored before the base state so it goes through the setter and does
            // not count as a user change.
            Selection = realState.Selection;
            return base.RestoreState(state);
        }

        public override void Dispose()
        {
            base.Dispose();
            ObjectInEditionChanged -= OnCommandTargetChanged;
        }

        #region IPresenterWithEditorWithSelectionPresenter

        AbstractEditorWithSelectionPresenter IPresenterWithEditorWithSelectionPresenter.SelectionPresenter { get { return this; } }

        #endregion
        #region Help
        override public int HelpId
        {
            get
            {
                // A help topic comes from the selection only when there is no merge context;
                // otherwise the base topic is used.
                if (MergeContext.IsNone())
                {
                    // A topic is taken only when every selected object has the same help id; mixed
                    // ids or an empty selection give 0, which falls back to the base topic.
                    int helpId = Selection.OfType<AbstractObject>()
                    .Select(s => s.GetHelpId())
                    .Distinct()
                    .FirstIfSingleOrDefault();

                    return helpId == 0 ? base.HelpId : helpId;
                }

                return base.HelpId;

            }
        }
        #endregion

        private static class ActionPreparable
        {
            internal const string FROM_ORDERING_ERROR_MESSAGE = "This editor cannot be prepared for a selection."; // chosen: the tree holds no value for this
        }

        public virtual void PrepareEditorForSelection()
        {
            throw new InvalidOperationException(ActionPreparable.FROM_ORDERING_ERROR_MESSAGE);
        }

        public virtual bool IsLoaded { get { return true; } }

        internal virtual AbstractObject? AsAbstractObject(ICommandTarget target)
        {
            return target as AbstractObject;
        }

        #region State

        [Serializable]
        public class State : AbstractEditorPresenter.State
        {
            [Newtonsoft.Json.JsonProperty]
            private readonly AbstractObjectIdentifier[] selectedObjectsIds;

            // "Try" to "Get" the selected objects
            [Newtonsoft.Json.JsonIgnore]
            public virtual IEnumerable<ICommandTarget> Selection
            {
                // Objects whose ids no longer resolve are dropped, so a restored selection can be
                // smaller than the saved one, or empty.
                get { return selectedObjectsIds.Select(o => new Pair<AbstractObjectIdentifier, AbstractObject>(o, o.TryGetAbstractObject()))
                    .Where(po => po.Second != null).Select(p => p.Second); }
            }

            public override void OverrideESpaceInstanceId(Guid newESpaceInstanceId)
            {
                base.OverrideESpaceInstanceId(newESpaceInstanceId);
                // Selected ids are rebound to the new instance too, so they resolve against it
                // after the override.
                selectedObjectsIds.Apply(o => o.OverrideESpaceInstanceId(newESpaceInstanceId));
            }

            [Newtonsoft.Json.JsonConstructor]
            internal State()
                : base()
            {
            }

            protected internal State(AbstractEditorWithSelectionPresenter presenter, AbstractPresenter activeEditor)
                : base(presenter, activeEditor)
            {
                // Only selected AbstractObject items are stored; other command targets are not
                // kept in the saved state.
                selectedObjectsIds = presenter.Selection.OfType<AbstractObject>().Select(o => o.Id).ToArray();
            }

            protected State(AbstractEditorWithSelectionPresenter presenter, AbstractPresenter activeEditor, IEnumerable<AbstractObject> objects)
                : base(presenter, activeEditor)
            {
                selectedObjectsIds = objects.Select(o => o.Id).ToArray();
            }
        }
        #endregion State

        /// <summary>
        /// Check the objects' shown status, on all changes
        /// </summary>
        /// <param name="obj">Null means check everything; non-null means check specific object (if applicable)</param>
        /// <returns></returns>
        public abstract bool IsShown(AbstractObject? obj);

        /// <summary>
        /// Handlers are wired only when this presenter controls its view, and the remove method
        /// below checks the same condition, so subscriptions stay paired.
        /// </summary>
        private void AddChangeSelectionHandlers()
        {
            if (IsViewControlledByThisPresenter)
            {
                SelectionView.SelectionChanged += OnSelectionChangedByUser;
            }
        }

        private void RemoveChangeSelectionHandlers()
        {
            if (IsViewControlledByThisPresenter)
            {
                SelectionView.SelectionChanged -= OnSelectionChangedByUser;
            }
        }

        protected abstract IEnumerable<ICommandTarget> InnerSelection { get; set; }

        internal static void IgnoreViewSelectionChange(string[] val)
        {
            // used for the 'DoIgnoringEvents' in the Selection setter
        }
    }
}
