/*
 * Base presenter for editors shown in their own window, either modeless through Display or modal
 * through DisplayModal, both handed to the Aggregator. The constructor subscribes to the view's
 * Closing and Closed events and takes the caption and icon from getter delegates, which are read
 * again on every view refresh. On Closing the presenter tree rooted here is flushed. On Closed the
 * presenter is disposed, the close is recorded when it is not modal and a recorder is active, and
 * Closed is raised once before its handlers are cleared. AllowsStateRestore requires the edited
 * object, any wrapped object and every child editor to still be restorable.
 */
using System;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using static ServiceStudio.Runtime;
using ServiceStudio.View;
using BridaNia.Model.Concurrency;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using System.Linq;
using BridaNia.Model.Presenter;

namespace ServiceStudio.Presenter
{
	public abstract class AbstractStandaloneEditorPresenter : AbstractEditorPresenter
	{
		private bool _modalMode;
		private Guid _commandRepeatId;

		protected bool ModalMode => _modalMode;
		protected Guid CommandRepeatId => _commandRepeatId;

		public event Action Closed;

		public AbstractStandaloneEditorPresenter(string id, IPresenter parentPresenter, MergeContext mergeContext, Func<string> captionGetter, Func<Model.Icon> iconGetter, IStandaloneEditorView view)
			: this(id, parentPresenter.AsPresenter(), mergeContext, captionGetter, iconGetter, view)
		{
		}

		public AbstractStandaloneEditorPresenter(string id, AbstractPresenter parentPresenter, MergeContext mergeContext, Func<string> captionGetter, Func<Model.Icon> iconGetter, IStandaloneEditorView view)
			: base (id, parentPresenter, mergeContext, view)
		{
			// These subscriptions are the only path to CallOnClosed, so disposal and the Closed
			// event depend on the view raising its own Closed event.
			view.Closed += CallOnClosed;
			view.Closing += OnClosingHandler;
			CaptionGetter = captionGetter;
			IconGetter = iconGetter;
			// Caption and icon are set at once so the view shows them before the first refresh.
			view.Caption = CaptionGetter();
			view.Icon = IconGetter();
		}
		
		public new IStandaloneEditorView View => (IStandaloneEditorView)base.View;

		protected Func<string> CaptionGetter { get; set; }

		protected Func<Model.Icon> IconGetter { get; set; }

		protected override void InnerRefreshView()
		{
			base.InnerRefreshView();
			RefreshCaptionAndIcon();
		}

		protected virtual void RefreshCaptionAndIcon()
		{
			View.Caption = CaptionGetter();
			View.Icon = IconGetter();
		}

		public void Display()
		{
			_modalMode = false;
			Aggregator.DisplayStandaloneEditor(this);
		}
		
		/// <summary>
		/// The repeat id and the modal flag are stored before the editor is displayed, so IsModal
		/// and CommandRepeatId already hold while it is shown and while it closes; the result is
		/// whatever the aggregator returns.
		/// </summary>
		public bool DisplayModal(bool isTrueModal = false, ExecutionBehavior? behavior = null)
		{
			var commandRepeatId = Aggregator.GetModalStandaloneEditorCommandRepeatId();

			_commandRepeatId = commandRepeatId;
			// A modal editor is expected to have a non-empty repeat id; this check is only a debug
			// assertion.
			DebugExtensions.MustNotBeEqualTo(_commandRepeatId, System.Guid.Empty);
			_modalMode = true;

			return Aggregator.DisplayModalStandaloneEditor(this, isTrueModal, behavior);
		}
		
		protected override bool IsModal => _modalMode;
		
		public void Close()
		{
			View.Close();
		}

		public void ForceClose()
		{
			View.ForceClose();
		}

		/// <summary>
		/// Closes the editor, forcing the close when it refuses to close; true when it had to be
		/// forced.
		/// </summary>
		public bool CloseAll()
		{
			if (CanClose())
			{
				Close();
				return false;
			}
			ForceClose();
			return true;
		}

		protected void CloseWithSuccess()
		{
			View.CloseWithSuccess();
		}

		internal void CloseWithResult(bool option)
		{
			View.Close(option);
		}

		protected virtual void CallOnClosed()
		{
			// Dispose runs before the handlers are invoked, so Closed subscribers see an already
			// disposed presenter.
			Dispose();

			// The handler list is copied to a local so that clearing Closed below cannot affect
			// this invocation.
			var closedEvent = Closed;

			if (closedEvent != null)
			{
				// A close is recorded only when someone listens to Closed and the editor was not
				// shown modally.
				if (!IsModal && ServiceStudio.Runtime.Instance.Recorder.IsActive)
				{
					ServiceStudio.Runtime.Instance.Recorder.RecordClosePresenter(this);
				}

				closedEvent();
			}

			// Clearing the handlers releases the subscribers, so a later call raises nothing.
			Closed = null;
		}

		/// <summary>
		/// Whether this editor shows exactly the given property of the given object.
		/// </summary>
		public bool HostsProperty(AbstractObject obj, PropertyDescriptor property)
		{
			return ObjectInEdition == obj && PropertyInEdition == property;
		}

		public virtual bool CanClose()
		{
			return true;
		}

		public virtual bool HandleCommandComplete(CommandResult result)
		{
			return false;
		}

		public virtual void SelectInside(Pair<AbstractObject, PropertyDescriptor> propPair, TextSelection textSelection)
		{
		}

		internal override bool AllowsStateRestore()
		{
			// State can't be restored when the edited object is missing, not loaded or marked
			// unused.
			if (ObjectInEdition == null || !ObjectInEdition.IsLoaded)
			{
				return false;
			}
			
			if (ObjectInEdition is IObjectThatCanBeUnused objectThatCanBeUnused && objectThatCanBeUnused.IsUnused)
			{
				return false;
			}

			// When the property wraps another object, that object must pass the same loaded and
			// unused checks.
			if (PropertyInEdition is IWrapperPropertyDescriptor wrapperPropertyDescriptor)
			{
				if (wrapperPropertyDescriptor.WrappedObject == null || !wrapperPropertyDescriptor.WrappedObject.IsLoaded)
				{
					return false;
				}
				
				if (wrapperPropertyDescriptor.WrappedObject is IObjectThatCanBeUnused wrapperObjectThatCanBeUnused 
					&& wrapperObjectThatCanBeUnused.IsUnused)
				{
					return false;
				}
			}
			
			// if any child editor can't restore its state, this one can't either
			if (ChildPresenters.OfType<AbstractEditorPresenter>().Any(childPresenter => !childPresenter.AllowsStateRestore()))
			{
				return false;
			}
			
			return true;
		}

		private void OnClosingHandler(ClosingEventArgs _)
		{
			// The tree is flushed on the view's Closing event, before Closed disposes the
			// presenter.
			PresenterExtensions.FlushPresenterTree(this);
		}
	}
}
