/*
 * Adds each relevant entity attribute to a form or show-record widget by passing it to
 * DropHandler.HandleDrop as if it were dragged over that widget. It also holds an enumerable of
 * label, icon and action triplets built from a widget, a widget event, a presenter and an existing
 * destination. Both closures loop over relevantAttributes and drop each one with
 * OverDropTargetRelativeLocation.Instance and AllowedDropTypes.ModelObject. The iterator keeps the
 * fields the caller sets apart from the fields used during one enumeration: GetEnumerator copies
 * the caller's values into the instance it returns, and reuses itself only while its state is -2
 * and only on the thread that created it. Reset throws, and Dispose clears the per-run fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Common;
using ServiceStudio.Merge;
using ServiceStudio.Presenter;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Model.Expressions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Properties;
using ServiceStudio.CrashAPI;

namespace ServiceStudio.Commands
{
    public static partial class CrudCommands
    {
		private sealed partial class AddAttributesToFormClosure
		{
			internal void AddRelevantAttributesToForm()
			{
				// An empty relevantAttributes collection drops nothing and leaves the form as it
				// was; otherwise the attributes land in the order the collection yields them.
				foreach (AbstractEntityAttribute abstractEntityAttribute in aom.relevantAttributes)
				{
					DropHandler.HandleDrop(aom.presenter.GetPresenterContext(), form, OverDropTargetRelativeLocation.Instance, new DropParameters(abstractEntityAttribute, aom.presenter, AllowedDropTypes.ModelObject, false, null));
				}
			}
		}

		private sealed class AddAttributesToShowRecordClosure
		{
			public ServiceStudio.Model.WebWidgets.ShowRecord showRecord;

			public CrudCommands.ei scaffoldState;

			internal void AddRelevantAttributesToShowRecord()
			{
				// This is the same drop loop as for forms, but the target is showRecord, and the
				// attributes and presenter come from scaffoldState.
				foreach (AbstractEntityAttribute abstractEntityAttribute in scaffoldState.relevantAttributes)
				{
					DropHandler.HandleDrop(scaffoldState.presenter.GetPresenterContext(), showRecord, OverDropTargetRelativeLocation.Instance, new DropParameters(abstractEntityAttribute, scaffoldState.presenter, AllowedDropTypes.ModelObject, false, null));
				}
			}
		}

		private sealed partial class LinkToCommandsIterator : IEnumerable<Triplet<string, Icon, Action<IObjectWithDestinationProperty, Action<IDestination>>>>, IEnumerable, IEnumerator<Triplet<string, Icon, Action<IObjectWithDestinationProperty, Action<IDestination>>>>, IDisposable, IEnumerator
		{
			/// <summary>
			/// The state is -2 while the instance has not been handed out, and again after Dispose;
			/// it is 0 once GetEnumerator returns the instance. GetEnumerator reuses this instance
			/// only when the state is -2.
			/// </summary>
			private int state;

			private Triplet<string, Icon, Action<IObjectWithDestinationProperty, Action<IDestination>>> current;

			/// <summary>
			/// This is recorded at construction so that only the creating thread can reuse this
			/// instance; a call from any other thread gets a fresh copy.
			/// </summary>
			private int initialThreadId;

			private AbstractWebWidget widget;

			/// <summary>
			/// The public Argument fields keep the caller's inputs. GetEnumerator copies them into
			/// the private fields of the enumerator it returns, so each run starts from the same
			/// inputs.
			/// </summary>
			public AbstractWebWidget widgetArgument;

			private AbstractBuiltinWebWidgetEvent widgetEvent;

			public AbstractBuiltinWebWidgetEvent widgetEventArgument;

			private IPresenter presenter;

			public IPresenter presenterArgument;

			private IDestination existingDestination;

			public IDestination existingDestinationArgument;

			private WebFlow webFlow;

			private AbstractWidget targetWidget;

			private string screenName;

			private AbstractEntity entity;

			private string listScreenName;

			private string editScreenName;

			private Menu menu;

			private WebScreen existingScreen;

			private bool screenExists;

			private AbstractTheme legacyTheme;

			[DebuggerHidden]
			public LinkToCommandsIterator(int state)
			{
				this.state = state;
				this.initialThreadId = Environment.CurrentManagedThreadId;
			}

			[DebuggerHidden]
			void IDisposable.Dispose()
			{
				this.webFlow = null;
				this.targetWidget = null;
				this.screenName = null;
				this.entity = null;
				this.listScreenName = null;
				this.editScreenName = null;
				this.menu = null;
				this.existingScreen = null;
				this.legacyTheme = null;
				this.state = -2;
			}
			Triplet<string, Icon, Action<IObjectWithDestinationProperty, Action<IDestination>>> IEnumerator<Triplet<string, Icon, Action<IObjectWithDestinationProperty, Action<IDestination>>>>.Current
			{
				[DebuggerHidden]
				get
				{
					return this.current;
				}
			}

			[DebuggerHidden]
			void IEnumerator.Reset()
			{
				throw new NotSupportedException();
			}

			object IEnumerator.Current
			{
				[DebuggerHidden]
				get
				{
					return this.current;
				}
			}

			[DebuggerHidden]
			IEnumerator<Triplet<string, Icon, Action<IObjectWithDestinationProperty, Action<IDestination>>>> IEnumerable<Triplet<string, Icon, Action<IObjectWithDestinationProperty, Action<IDestination>>>>.GetEnumerator()
			{
				CrudCommands.LinkToCommandsIterator result;
				// For example, an instance built with state -2 returns itself on the first call
				// from the creating thread and sets its state to 0; a second call then sees 0 and
				// gets a new instance.
				if (this.state == -2 && this.initialThreadId == Environment.CurrentManagedThreadId)
				{
					this.state = 0;
					result = this;
				}
				else
				{
					result = new CrudCommands.LinkToCommandsIterator(0);
				}
				result.presenter = this.presenterArgument;
				result.widget = this.widgetArgument;
				result.widgetEvent = this.widgetEventArgument;
				result.existingDestination = this.existingDestinationArgument;
				return result;
			}

			[DebuggerHidden]
			IEnumerator IEnumerable.GetEnumerator()
			{
				return ((IEnumerable<Triplet<string, Icon, Action<IObjectWithDestinationProperty, Action<IDestination>>>>)this).GetEnumerator();
			}
		}
    }
}
