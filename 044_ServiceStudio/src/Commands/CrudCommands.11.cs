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
		private sealed partial class ej
		{
			/// <summary>
			/// Drops each relevant attribute onto the form one at a time, as if the user had
			/// dragged it there, so the form gets the same widgets a manual drop would create.
			/// </summary>
			internal void AddRelevantAttributesToForm()
			{
				foreach (AbstractEntityAttribute abstractEntityAttribute in aom.relevantAttributes)
				{
					DropHandler.HandleDrop(aom.presenter.GetPresenterContext(), form, OverDropTargetRelativeLocation.Instance, new DropParameters(abstractEntityAttribute, aom.presenter, AllowedDropTypes.ModelObject, false, null));
				}
			}
		}

		/// <summary>
		/// Captured state for adding the scaffold's relevant attributes to a show-record widget.
		/// </summary>
		private sealed class ek
		{
			public ServiceStudio.Model.WebWidgets.ShowRecord showRecord;

			public CrudCommands.ei scaffoldState;

			/// <summary>
			/// Each attribute goes through the normal drop handler over the show record, in the
			/// order the relevant attributes are listed.
			/// </summary>
			internal void AddRelevantAttributesToShowRecord()
			{
				foreach (AbstractEntityAttribute abstractEntityAttribute in scaffoldState.relevantAttributes)
				{
					DropHandler.HandleDrop(scaffoldState.presenter.GetPresenterContext(), showRecord, OverDropTargetRelativeLocation.Instance, new DropParameters(abstractEntityAttribute, scaffoldState.presenter, AllowedDropTypes.ModelObject, false, null));
				}
			}
		}

		/// <summary>
		/// Kinds of link a scaffolded screen can create toward another screen.
		/// </summary>
		private enum LinkToScreenCommandType
		{
			Edit,
			Delete,
			DeleteFromList
		}

		/// <summary>
		/// Shared state for creating a list or details screen, and for replacing a screen that
		/// already exists with the new one.
		/// </summary>
		private sealed class ey
		{
			public WebScreen createdScreen;

			public AbstractTheme legacyTheme;

			public IPresenter dropTargetPresenter;

			public WebFlow webFlow;

			public string listScreenName;

			public string menuName;

			public AbstractEntity entity;

			public AbstractEntityAttribute[] relevantAttributesForList;

			public AbstractEntityAttribute[] relevantTextAttributes;

			public Menu menu;

			public IWebBlock layout;

			public string entityPrettyNamePluralAllowingInvalidChars;

			public ITheme theme;

			public string editScreenName;

			public WebScreen existingListScreen;

			public Action createScreen;

			public WebScreen existingScreen;

			public bool mantainScreenKey;

			/// <summary>
			/// The new list screen is passed twice to the menu entry, once for each of the two
			/// screen arguments FillActiveMenuEntry takes.
			/// </summary>
			internal void CreateListScreenAndMenuEntry()
			{
				this.createdScreen = CrudCommands.CreateListScreen(this.legacyTheme, this.dropTargetPresenter, this.webFlow, this.listScreenName, this.menuName, this.entity, this.relevantAttributesForList, this.relevantTextAttributes, this.menu, this.layout);
				CrudCommands.FillActiveMenuEntry(this.menuName, this.entityPrettyNamePluralAllowingInvalidChars, this.menu, this.dropTargetPresenter.Aggregator, this.createdScreen, this.createdScreen);
			}

			internal void CreateDetailsScreenForEntity()
			{
				// Only attributes that pass the web CRUD validation check are placed on the
				// details screen.
				this.createdScreen = CrudCommands.CreateDetailsScreen(this.legacyTheme, this.dropTargetPresenter, this.webFlow, this.editScreenName, this.entity, this.existingListScreen, false, LegacyWidgetDropHandler.GetAttributes(this.theme, this.entity, true, false, WebScreen.Kind.Instance, (AbstractAttribute a) => WebFormLayoutBuilder.IsAttributeValidForWebCrud(a, RelevantForValidationParamsForWebCrud.Default), null).Cast<AbstractEntityAttribute>().ToArray<AbstractEntityAttribute>(), this.layout);
			}
		}

		/// <summary>
		/// Replaces an existing screen with a freshly generated one, either by merging into it or
		/// by swapping it out.
		/// </summary>
		private sealed class ez
		{
			public string screenName2;

			public CrudCommands.ey screenState;

			internal void CreateAndReplaceExistingScreen()
			{
                // createScreen must set createdScreen before anything below reads it.
                this.screenState.createScreen();
				// When no screen exists yet, the newly created screen stays as it is and is not
				// renamed.
				bool flag = this.screenState.existingScreen != null;
				if (flag)
				{
					bool flag2 = this.screenState.mantainScreenKey;
					if (flag2)
					{
						// Keeping the screen key means merging the new content into the existing
						// screen, so the old screen object and its identity are kept.
						using (MatchTree matchTree = new MatchTree(this.screenState.existingScreen, this.screenState.createdScreen, null, true, null, false))
						{
							matchTree.IsProgrammaticMerge = true;
							matchTree.TreatMergeAsModification = true;
							// Checks every node in the match tree so that the merge takes all of
							// the generated content.
							this.screenState.createdScreen.Match.SetIsChecked(new bool?(true), true, true);
							matchTree.Merge();
						}
						// After the merge the generated screen is deleted, and the existing screen
						// is set as its replacement.
						this.screenState.createdScreen.DeleteAndSetReplacement(this.screenState.existingScreen);
						this.screenState.createdScreen = this.screenState.existingScreen;
					}
					else
					{
						// The link sources are collected before deletion, because deleting the
						// screen removes its incoming links.
						AbstractNode[] array = (from link in this.screenState.existingScreen.InLinks
						select link.SourceNode).ToArray<AbstractNode>();
						// References are moved to the new screen before the old one is deleted, so
						// that nothing points at a deleted screen.
						this.screenState.existingScreen.ReplaceAllReferences(this.screenState.createdScreen);
						this.screenState.existingScreen.Delete();
						foreach (AbstractNode abstractNode in array)
						{
							// A source that can no longer link to the new screen is left without a
							// link.
							bool flag3 = abstractNode.CanBeLinkedTo(this.screenState.createdScreen);
							if (flag3)
							{
								abstractNode.LinkTo(this.screenState.createdScreen);
							}
						}
					}
					// Renaming happens last, once the old screen is gone or merged, so the new
					// name is not taken by the old screen.
					this.screenState.createdScreen.SetName(this.screenName2);
				}
			}
		}

        /// <summary>
        /// Chooses which kind of screen a scaffold produces.
        /// </summary>
        public enum ScaffoldType
        {
            FirstAvailable,
            List,
            Details,
            CreateClientEntityFromServerEntity
        }

		private sealed partial class fb : IEnumerable<Triplet<string, Icon, Action<IObjectWithDestinationProperty, Action<IDestination>>>>, IEnumerable, IEnumerator<Triplet<string, Icon, Action<IObjectWithDestinationProperty, Action<IDestination>>>>, IDisposable, IEnumerator
		{
			private int state;

			private Triplet<string, Icon, Action<IObjectWithDestinationProperty, Action<IDestination>>> current;

			private int initialThreadId;

			private AbstractWebWidget widget;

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
			public fb(int state)
			{
				// A state of -2 means this object is an enumerable that has not been enumerated
				// yet.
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
				// Disposing sets the state to -2.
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
				// Reset is not supported; call GetEnumerator again to get a fresh pass.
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
				CrudCommands.fb result;
				// The object reuses itself only the first time on the thread that created it; any
				// other call gets a new instance, so separate enumerations do not share state.
				if (this.state == -2 && this.initialThreadId == Environment.CurrentManagedThreadId)
				{
					this.state = 0;
					result = this;
				}
				else
				{
					result = new CrudCommands.fb(0);
				}
				// Arguments are copied into the working fields so that every enumeration starts
				// from the values originally passed in.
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
