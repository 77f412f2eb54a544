/*
 * Opens a modeless dialog that shows the executed SQL of an aggregate (an AbstractDataSet) through
 * an ExecutedSQLPropertyDescriptor. CreateEditor creates the window views and a dialog window
 * whose presenter is built through SqlEditorContext.CreatePresenterBinding. It then subscribes the
 * context's footer handlers to the dialog view. Footer buttons are produced on request: Help, an
 * optional Convert button, and Close. Triggered actions are dispatched by comparing their id
 * against looked-up resource strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;

internal sealed class ExecutedSqlEditor : EditorPresenterBase<ExecutedSqlEditor>
{
	private const string HelpActionId = "Help";

	private const string CloseActionId = "Close";

	private const string ConvertActionId = "Convert";

	private const string CloseLabel = "Close";

	private const string ConvertLabel = "Convert aggregate to SQL";

	private const string HelpTopic = "SQL Queries";

	public override EditorType EditorKind => EditorType.StandaloneModeless;

	/// <summary>
	/// True only for an AbstractDataSet edited through an ExecutedSQLPropertyDescriptor when the
	/// merge context is none.
	/// </summary>
	public override bool CanMerge(AbstractObject obj, PropertyDescriptor property, MergeContext mergeContext)
	{
		AbstractDataSet nodeAggregate = obj as AbstractDataSet;

		if (nodeAggregate == null)
		{
			return false;
		}

		if (!(property is ExecutedSQLPropertyDescriptor))
		{
			return false;
		}

		return mergeContext.IsNone();
	}

	internal override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(
		string name,
		AbstractPresenter parent,
		MergeContext mergeContext,
		AbstractObject obj,
		PropertyDescriptor property,
		PresenterContext context,
		AbstractObject owner = null)
	{
		// Collects everything the presenter factory and footer handlers need, because they run
		// after CreateEditor returns.
		SqlEditorContext editorContext = new SqlEditorContext();
		editorContext.Name = name;
		editorContext.DataSet = (AbstractDataSet) obj;
		editorContext.Property = (ExecutedSQLPropertyDescriptor) property;
		editorContext.Aggregator = parent.Aggregator;

		// The returned triple holds the window view, the dialog view and the SQL view, in that
		// order.
		var views = ViewImplementationProvider.Instance.CreateDialogWindowView<IExecutedSQLView>(
			(ITopLevelView) editorContext.Aggregator.View,
			property.GetStandaloneEditorTitle(obj),
			null);

		IDialogWindowView windowView = views.Item1;
		IDialogView dialogView = views.Item2;
		editorContext.SqlView = views.Item3;

		// The factory calls CreatePresenterBinding with the owning presenter, which builds the
		// executed-SQL presenter over the same data set, property and SQL view.
		var editorWindow = PresenterFactory.Current.CreateDialogEditorWindow<ExecutedSqlPresenter2>(
			editorContext.Name,
			editorContext.Aggregator,
			windowView,
			new Func<IPresenter, ExecutedSqlPresenter2>(editorContext.CreatePresenterBinding));

		// DialogPresenter is assigned before the footer events are subscribed, and the footer code
		// passes it to CanExecute, AppliesTo, Execute and Close.
		editorContext.DialogPresenter = editorWindow.Item1;

		((IDialogViewModule) dialogView).GetFooterActions += editorContext.GetFooterActions;
		((IDialogViewModule) dialogView).FooterActionTriggered += editorContext.OnFooterActionTriggered;

		// The editor view returned is the SQL view, not the dialog view.
		return new Pair<AbstractEditorPresenter, IEditorView>(
			PresenterExtensions.AsEditorPresenter(editorContext.DialogPresenter),
			(IEditorView) editorContext.SqlView);
	}

	private sealed class SqlEditorContext
	{
		public string Name;

		public AbstractDataSet DataSet;

		public ExecutedSQLPropertyDescriptor Property;

		public IExecutedSQLView SqlView;

		public IDialogEditorWindowPresenter DialogPresenter;

		public IAggregatorPresenter Aggregator;

		internal ExecutedSqlPresenter2 CreatePresenterBinding(IPresenter owner)
		{
			return PresenterFactory.Current.CreateExecutedSqlPresenter<AbstractDataSet, ExecutedSQLPropertyDescriptor>(Name, owner, DataSet, Property, SqlView);
		}

		/// <summary>
		/// Yields the footer buttons lazily. State -2 means not yet enumerated, 0 means start, 1
		/// and 2 mean after Help or Convert, 3 means after Close, and -1 means running or done.
		/// </summary>
		internal sealed class FooterActionEnumerator : IEnumerable<DialogFooterAction>, IEnumerable, IEnumerator<DialogFooterAction>, IEnumerator, IDisposable
		{
			private int state;

			private DialogFooterAction current;

			private int initialThreadId;

			public SqlEditorContext Owner;

			[System.Diagnostics.DebuggerHidden]
			public FooterActionEnumerator(int initialState)
			{
				state = initialState;
				initialThreadId = Environment.CurrentManagedThreadId;
			}

			[System.Diagnostics.DebuggerHidden]
			void IDisposable.Dispose()
			{
				state = -2;
			}

			/// <summary>
			/// Produces Help, then Convert followed by Close when the convert command can execute,
			/// else Help and Close only. That gives three or two actions.
			/// </summary>
			bool IEnumerator.MoveNext()
			{
				switch (state)
				{
					case 0:
						state = -1;

						current = new DialogFooterAction()
						{
							id = StringResources.LookupString(249152),
							actionType = DialogFooterActionType.Help,
							alignment = DialogFooterActionAlignment.Left,
							isEnabled = true
						};
						state = 1;
						return true;

					case 1:
						state = -1;

						var editorContext = Owner;

						// CanExecute decides whether the Convert button exists at all. AppliesTo
						// only decides whether it is enabled.
						if (AutoRegistryType<ConvertToAdvancedQueryCommand>.Instance.CanExecute((ICommandTarget) editorContext.DataSet, (IPresenter) editorContext.DialogPresenter))
						{
							current = new DialogFooterAction()
							{
								id = StringResources.LookupString(249179),
								label = StringResources.LookupString(249171),
								actionType = DialogFooterActionType.Primary,
								alignment = DialogFooterActionAlignment.Right,
								isEnabled = AutoRegistryType<ConvertToAdvancedQueryCommand>.Instance.AppliesTo((ICommandTarget) editorContext.DataSet, (IPresenter) editorContext.DialogPresenter)
							};

							state = 2;

							return true;
						}

						// Without Convert, Close follows Help directly and the state jumps
						// straight to 3.
						current = new DialogFooterAction()
						{
							id = StringResources.LookupString(249210),
							label = StringResources.LookupString(249210),
							actionType = DialogFooterActionType.Secondary,
							alignment = DialogFooterActionAlignment.Right,
							isEnabled = true
						};

						state = 3;

						return true;

					case 2:
						state = -1;

						current = new DialogFooterAction()
						{
							id = StringResources.LookupString(249210),
							label = StringResources.LookupString(249210),
							actionType = DialogFooterActionType.Secondary,
							alignment = DialogFooterActionAlignment.Right,
							isEnabled = true
						};

						state = 3;

						return true;

					// After Close, MoveNext ends and returns false.
					case 3:
						state = -1;
						break;
				}

				return false;
			}

			DialogFooterAction IEnumerator<DialogFooterAction>.Current
			{
				[System.Diagnostics.DebuggerHidden]
				get
				{
					return current;
				}
			}

			[System.Diagnostics.DebuggerHidden]
			void IEnumerator.Reset()
			{
				// Resetting is not supported, so a new enumeration must come from GetEnumerator.
				throw new NotSupportedException();
			}

			object IEnumerator.Current
			{
				[System.Diagnostics.DebuggerHidden]
				get
				{
					return current;
				}
			}

			[System.Diagnostics.DebuggerHidden]
			IEnumerator<DialogFooterAction> IEnumerable<DialogFooterAction>.GetEnumerator()
			{
				// The first enumeration on the creating thread reuses this instance. Any later or
				// cross-thread call gets a fresh copy starting at 0 with the same Owner.
				if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
				{
					state = 0;
					return this;
				}

				return new FooterActionEnumerator(0)
				{
					Owner = Owner
				};
			}

			[System.Diagnostics.DebuggerHidden]
			IEnumerator IEnumerable.GetEnumerator()
			{
				return ((IEnumerable<DialogFooterAction>) this).GetEnumerator();
			}
		}

		/// <summary>
		/// Starting at -2 marks the object as an unenumerated sequence, so GetEnumerator can hand
		/// itself out once.
		/// </summary>
		internal IEnumerable<DialogFooterAction> CreateFooterActions()
		{
			return new FooterActionEnumerator(-2)
			{
				Owner = this
			};
		}

		/// <summary>
		/// Each call builds a new sequence, so CanExecute and AppliesTo are checked again every
		/// time the footer is requested.
		/// </summary>
		internal DialogFooterAction[] GetFooterActions()
		{
			return Enumerable.ToArray<DialogFooterAction>(CreateFooterActions());
		}

		/// <summary>
		/// The action id is compared in turn against three looked-up strings. At most one branch
		/// runs.
		/// </summary>
		internal void OnFooterActionTriggered(string actionId)
		{
			if (actionId == StringResources.LookupString(249127))
			{
				// Opens help topic 30194 on the aggregator.
				HelpCommands.ShowHelpTopic((ITopLevelPresenter) Aggregator, 30194, StringResources.LookupString(249140));

				return;
			}

			if (actionId == StringResources.LookupString(249146))
			{
				((IDialogPresenter) DialogPresenter).Close();

				return;
			}

			if (actionId == StringResources.LookupString(249148))
			{
				// The dialog closes only when the convert command returns a non-null result.
				// Otherwise it stays open.
				if (AutoRegistryType<ConvertToAdvancedQueryCommand>.Instance.Execute((ICommandTarget) DataSet, (IPresenter) DialogPresenter) != null)
				{
					((IDialogPresenter) DialogPresenter).Close();
				}
			}
		}
	}
}
