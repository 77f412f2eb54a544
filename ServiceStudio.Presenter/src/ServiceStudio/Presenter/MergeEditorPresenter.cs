/*
 * Drives a merge screen that shows local and foreign versions side by side through a stack of
 * nested editors. The constructor wires view and aggregator events, then pushes a root entry whose
 * factory builds two tree presenters sharing one match-selection service. Opening a property or
 * text conflict pushes another entry, and closing pops back to the parent. Each push or pop goes
 * through SetCurrentNode, which builds that entry's presenter, picks or restores a selection,
 * updates the breadcrumb and raises CurrentEditorChanged. Merge checks for unresolved conflicts,
 * then runs the supplied merge action under one of three concurrency paths chosen by feature
 * flags, with view refreshes suppressed while it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Common;
using ServiceStudio.Common.Concurrency;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using ServiceStudio.Presenter.Merge.DoublePresenter;
using ServiceStudio.UserSettings;
using ServiceStudio.Presenter.Merge;

namespace ServiceStudio.Presenter
{
	public class MergeEditorPresenter : AbstractPresenter, IMergeEditorPresenter
	{
		public string LocalDisplayName { get; }
		public string ForeignDisplayName { get; }

		/// <summary>
		/// One level of the navigation stack: the match being edited, a factory that builds a fresh
		/// presenter each time the level becomes current, and the selections saved when a deeper
		/// level was opened, so they can be restored on the way back.
		/// </summary>
		internal sealed class EditorStackEntry
		{
			public ServiceStudio.Merge.Match Match { get; }
			public string DisplayName { get; }
			public Func<IDoublePresenter> CreatePresenter { get; }

			/// <summary>
			/// Filled by AddNode just before a new level covers this entry; read by SetCurrentNode
			/// when navigating Previous.
			/// </summary>
			public Model.AbstractObject SelectedLeftObject { get; set; }
			public Model.AbstractObject SelectedRightObject { get; set; }


			public EditorStackEntry(ServiceStudio.Merge.Match match, Func<IDoublePresenter> createPresenter, string displayName = null)
			{
				Match = match;
				CreatePresenter = createPresenter;
				DisplayName = displayName;
			}
		}

		private readonly IMergeEditorView viewInterface;
		private readonly MatchTree Match;
		private readonly MergeBreadcrumb breadcrumbHandler;

		private readonly Func<IMergeActionResult> mergeAction;
		private readonly bool showSelectAllOption;

		/// <summary>
		/// The top entry is the level on screen. The bottom entry is the root tree pushed by the
		/// constructor, which CloseCurrentEditor never pops.
		/// </summary>
		private readonly Stack<EditorStackEntry> currentNode = new Stack<EditorStackEntry>();
		/// <summary>
		/// Only the top entry's presenter is kept alive. It is disposed before another level is
		/// shown and is rebuilt from the entry's factory on return.
		/// </summary>
		private IDoublePresenter CurrentEditor;
		/// <summary>
		/// True only while Merge runs; InnerRefreshView skips refreshes while it is set.
		/// </summary>
		private bool mergeRunning;
		/// <summary>
		/// Incremented once per inner view, so each view gets a distinct name suffix.
		/// </summary>
		private uint innerViewCount;
		public MergeEditorPresenter(string id, IPresenter parentPresenter, IMergeEditorView view, MatchTree tree, string localDisplayName, string foreignDisplayName, Func<IMergeActionResult> mergeAction) : 
          base(id, parentPresenter, MergeContext.None, (IView) view)
		{
			this.viewInterface = view;
			this.Match = tree;
			this.mergeAction = mergeAction;
			this.LocalDisplayName = localDisplayName;
			this.ForeignDisplayName = foreignDisplayName;
			// A read-only local module makes both the presenter and the view read-only, which also
			// turns off the select-all option below.
			if (tree.LocalESpace.ReadOnlyMode)
			{
				this.ReadOnlyMode = true;
				view.ReadOnlyMode = true;
			}
			this.showSelectAllOption = FeaturesProvider.Values.Merge_SelectAll && !this.ReadOnlyMode;
			this.breadcrumbHandler = new MergeBreadcrumb();
			view.IsFeedbackDisabled = Settings.Instance.IsFeedbackDisabled;
					view.GetMergeData += new MergeEditorViewGetMergeDataEventHandler(GetMergeData);
					view.NextDifferenceClicked += new MergeEditorViewNextDifferenceClickedEventHandler(OnNextDifferenceClicked);
					view.PreviousDifferenceClicked += new MergeEditorViewPreviousDifferenceClickedEventHandler(OnPreviousDifferenceClicked);
					view.GiveUsFeedbackClicked += new MergeEditorViewGiveUsFeedbackClickedEventHandler(OnGiveUsFeedbackClicked);
					// Lets editors anywhere in the tree ask this presenter to open a nested
					// editor, through OnOpenEditorRequested.
					this.Aggregator.OpenEditorRequested += new EventHandler<OpenEditorRequestedEventArgs>(OnOpenEditorRequested);
					view.RefreshMergeData();
					view.Load();
			// Root level: the factory builds a double presenter over the whole match tree. The
			// left tree shows the roots that have a local object, and the right tree shows the
			// roots that have a foreign object.
			EditorStackEntry initialNode = new EditorStackEntry(tree.RootAtESpace, () =>
			{
				IDoubleView doubleView = this.CreateDoubleView<IDoubleView>();
				return PresenterFactory.Current.CreateDoublePresenter<IESpaceTreePresenter>(
					StringResources.LookupString(55119),
					this,
					doubleView,
					tree,
					(leftId, rightId, parentPresenter) =>
					{
						IESpaceTreePresenter leftPresenter = this.CreateTreeView(leftId, parentPresenter, MergeContext.LocalPresenter, doubleView.CreateInnerLocalView<ITreeView>(), tree.Roots.Where(match => match.LocalObject != null).Select(match => match.LocalObject));
						IESpaceTreePresenter rightPresenter = this.CreateTreeView(rightId, parentPresenter, MergeContext.ForeignPresenter, doubleView.CreateInnerForeignView<ITreeView>(), tree.Roots.Where(match => match.ForeignObject != null).Select(match => match.ForeignObject));

						// Both trees share one selection service. It receives the selectable
						// matches only when select-all is enabled, and null otherwise. Its
						// conflict-navigation event is routed to OnOpenEditorForMatchRequested.
						var matchElementsSelectionService = new MatchSelectionService(this.Aggregator, this.showSelectAllOption ? leftPresenter.GetSelectableMatches() : null);

						matchElementsSelectionService.ConflictNavigationRequested += this.OnOpenEditorForMatchRequested;
						leftPresenter.AttachMatchElementsSelectionService(matchElementsSelectionService);
						rightPresenter.AttachMatchElementsSelectionService(matchElementsSelectionService);

						return (leftPresenter, rightPresenter, matchElementsSelectionService);
					},
					TreeSelectionSynchronizer.Instance);
			}, null);
			currentNode.Push(initialNode);
			// Next makes the new root editor select its first difference or conflict.
			this.SetCurrentNode(EditorNavigation.Next);
		}
		public event CurrentEditorChanged CurrentEditorChanged;
		public override int HelpId
		{
			get { return 15010; }
		}
		public TViewInterface CreateDoubleView<TViewInterface>() where TViewInterface : IWebView
		{
			// The name is a looked-up prefix plus the counter, so successive views get the prefix
			// followed by 0, then 1, and so on.
			return viewInterface.CreateInnerView<TViewInterface>($"{StringResources.LookupString(54515)}{innerViewCount++}");
		}
		void OnOpenEditorForMatchRequested(ServiceStudio.Merge.Match obj)
		{
			// Takes the match itself or its first child with conflicts still to resolve. It then
			// asks the aggregator to open an editor for that match's local object with the paired
			// second value, which comes back through OnOpenEditorRequested.
			var forFirst = obj.GetSelfOrFirstChildWithConflictsToResolve();
			this.Aggregator.CallOpenEditorRequested(forFirst.First.LocalObject, forFirst.Second);
		}
		public void CloseCurrentEditor()
		{
			// The root level cannot be closed, so with one entry or none this returns without
			// changes.
			if (currentNode.Count <= 1) 
			{
				return;
			}

			if (this.CurrentEditor != null)
			{
				this.DisposeCurrentEditor();
			}
			// Popping before SetCurrentNode makes the parent entry current again, and Previous
			// restores its saved selection.
			this.currentNode.Pop();
			this.SetCurrentNode(EditorNavigation.Previous);
		}
		public void OpenEditor(ServiceStudio.Merge.Match match, string propertyDisplayName, string localText, IEnumerable<ServiceStudio.Merge.LCS.LCSAtom> localLCS, string foreignText, IEnumerable<ServiceStudio.Merge.LCS.LCSAtom> foreignLCS)
		{
			// A new GUID gives each text editor a unique id. The editor itself is created only
			// when SetCurrentNode calls the factory.
			this.AddNode(match, propertyDisplayName, () => TextMergeEditorDescriptor.CreateTextMergeEditor(Guid.NewGuid().ToString(), this, match, localText, localLCS, foreignText, foreignLCS) as IDoublePresenter);
		}

		public void OpenEditor(AbstractObject obj, PropertyDescriptor prop)
		{
			// Maps the given property to its local and foreign counterparts, depending on which
			// side obj belongs to.
			var (localProp, foreignProp) = this.TryFindPropertiesForEnvironment(obj, prop);

			var mergeContext = obj.ForcedMatchOrMatch;

			// The local side is tried first. The foreign side is used only when the local object
			// is null or no editor is found for it. If neither side yields one, nothing is opened.
			var matchTree = TryCreateMergeTree(mergeContext.LocalObject, localProp, MergeContext.LocalPresenter) ?? TryCreateMergeTree(mergeContext.ForeignObject, foreignProp, MergeContext.ForeignPresenter);
			if (matchTree == null)
			{
				return;
			}

			// The display name comes from whichever property was found, with the local one
			// preferred.
			string propDisplayName = ( localProp ?? foreignProp )?.GetDisplayName(mergeContext.AnyObject);

			this.AddNode(mergeContext, propDisplayName, () => matchTree.CreateEditorPresenter(this, MergeContext.LocalPresenter, obj, prop, null, false) as IDoublePresenter);
		}
		public IMergeActionResult Merge(bool isFrom1CP)
		{
			try
			{
				this.mergeRunning = true;
				// Unresolved conflicts stop the merge: the user is told, the current editor jumps
				// to the first pending conflict, and a failed result is returned.
				if (this.Match.HasUnresolvedConflicts)
				{
					ShowMessageResult result = ServiceStudio.Runtime.Instance.ShowMessage(Aggregator, PresenterMessageId.Merge_UnresolvedConflicts);
					this.GoToNextEditableConflict();
					return new MergeActionResult
					{
						Success = false
					};

				}

				else if (isFrom1CP)
				{
					// From this entry point the user may also be asked about modifications that
					// require another three-way merge. Answering No fails the merge; any other
					// answer continues.
					if (this.Match.NeedToRepeat3WayMerge())
					{
						ShowMessageResult result = ServiceStudio.Runtime.Instance.ShowMessage(Aggregator, PresenterMessageId.Merge_UnselectedModifications);
						if (result == ShowMessageResult.No)
						{
							return new MergeActionResult
							{
								Success = false
							};
						}
					}

				}


				IMergeActionResult mergeActionResult = null;
				// Flags choose how the merge action runs: directly under the new concurrency
				// mechanism, inside the module's write lock, or with global refreshes delayed by
				// the top-level presenter. In the last two cases the lambdas capture the result
				// into mergeActionResult.
				if (FeaturesProvider.Values.NewModelConcurrencyMechanism)
				{
					mergeActionResult = this.mergeAction();
				}
				else if (FeaturesProvider.Values.ThreadSafeVerifyCaches)
				{

					this.OwnerESpace.CommandReaderWriterLock.DoWriteOperation(() => mergeActionResult = this.mergeAction());
				}
				else
				{
					((ITopLevelPresenter) this.Aggregator).DelayGlobalRefreshesIn(() => mergeActionResult = this.mergeAction());
				}

				return mergeActionResult;
			}
			finally
			{
				// Reset in finally, so refreshes resume even if the action throws.
				this.mergeRunning = false;
			}
		}
		public override void Dispose()
		{
			base.Dispose();
			this.Aggregator.OpenEditorRequested -= new EventHandler<OpenEditorRequestedEventArgs>(OnOpenEditorRequested);
		}
		internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
		{
			// Escape, the go-back shortcut and Alt+Left close a nested editor. At the root level
			// they fall through to the base handling.
			bool isLastEditor = this.currentNode.Count == 1;
			if (!isLastEditor && key.IsOneOf(ShortcutKey.Escape, ShortcutKeysMappings.Current.GoBackShortcutKey, ShortcutKey.AltLeftArrow))
			{
				this.CloseCurrentEditor();
				return true;
			}
			return base.InnerOnKeyPressed(key, checkParent);
		}
		protected override void InnerRefreshView()
		{
			if (this.mergeRunning) 
			{
				return;
			}
			base.InnerRefreshView();
		}
		MergeData GetMergeData()
		{
			// The header message shows only at the root level and only while the breadcrumb is
			// empty.
			return new MergeData
			{
				breadcrumb = this.breadcrumbHandler.Breadcrumb.ToArray(),
				breadcrumbSelectedItem = this.breadcrumbHandler.BreadcrumbTailStart,
				isBreadcrumbVisible = this.breadcrumbHandler.IsBreadcrumbVisible,
				isHeaderMessageVisible = !this.breadcrumbHandler.IsBreadcrumbVisible && this.currentNode.IsSingle()
			};
		}
		void OnNextDifferenceClicked()
		{
			this.CurrentEditor.SelectNextDifference();
		}
		void OnPreviousDifferenceClicked()
		{
			this.CurrentEditor.SelectPreviousDifference();
		}
		void OnGiveUsFeedbackClicked()
		{
			SingletonBase.Instance.ShowFeedbackDialog(Aggregator, CSATSource.Merge);
		}
		void OnOpenEditorRequested(object sender, OpenEditorRequestedEventArgs e)
		{
			if (e.CustomData is CustomMergeObjectData customData)
			{
				this.OpenEditor(customData.Match, customData.DisplayName, customData.LocalValue, customData.LocalLCSValue, customData.ForeignValue, customData.ForeignLCSValue);
			}
			else
			{
				this.OpenEditor(e.Obj, e.PropertyDescriptor);
			}
			e.Handled = true;
		}
		void AddNode(ServiceStudio.Merge.Match match, string propertyDisplayName, Func<IDoublePresenter> editorGetter)
		{
			// Saves the current selections on the entry being covered, so SetCurrentNode can
			// restore them when this level is popped.
			EditorStackEntry previousNode = currentNode.Peek();
			previousNode.SelectedLeftObject = CurrentEditor.SelectedLeftObject;
			AbstractObject rightSelection = CurrentEditor.SelectedRightObject;
			previousNode.SelectedRightObject = rightSelection;

			if (CurrentEditor != null)
			{
				DisposeCurrentEditor();
			}

			EditorStackEntry nextNode = new EditorStackEntry(match, editorGetter, propertyDisplayName);
			currentNode.Push(nextNode);
			this.SetCurrentNode(EditorNavigation.Next);
		}
		private void DisposeCurrentEditor()
		{
			this.CurrentEditor.Dispose();
			this.CurrentEditor = null;
		}
		void SetCurrentNode(EditorNavigation transition)
		{
			EditorStackEntry node = this.currentNode.Peek();

			// The presenter is rebuilt from the entry's factory on every arrival, whether going
			// forward or back.
			IDoublePresenter editor = node.CreatePresenter();
			// A null presenter is reported to telemetry with the match type and display name, and
			// then the level is closed. For a nested level this returns the user to the parent
			// with its saved selection; at the root level nothing further happens.
			if (editor is null)
			{
				const string systemEvent = "Merge - MergeEditorPresenter";
				const string errorMessage = "CurrentNode editor is NULL - Check the stack trace to see if this is because of SPIKE";
				var parameters = new TelemetryParameters {
					{ "MatchType", node.Match.AnyObject.GetType().Name },
					{ "PropertyDisplayName", node.DisplayName },
				};

				SSTelemetry.SystemEvent.Generic(systemEvent, errorMessage, null, null, parameters, false);
				CloseCurrentEditor();
				return;
			}

			this.CurrentEditor = editor;

			if (transition == EditorNavigation.Next)
			{
				this.CurrentEditor.SelectFirstDifferenceOrConflict();
			}
			else
			{
				// Going back restores the single object per side that AddNode saved.
				this.CurrentEditor.SetSelectedObjects(node.SelectedLeftObject.ToEnumerable(), node.SelectedRightObject.ToEnumerable());
			}

			this.breadcrumbHandler.UpdateBreadcrumb(node);
			((IMergeEditorView) this.viewInterface).RefreshMergeData();

			// Falls back to the breadcrumb's current item when the entry has no display name, as
			// is the case for the root entry.
			string propDisplayName = node.DisplayName ?? this.breadcrumbHandler.GetCurrentPathItem();
			this.CurrentEditorChanged?.Invoke(this.CurrentEditor.ReadOnlyMode, this.currentNode.IsSingle(), propDisplayName);
		}

		IESpaceTreePresenter CreateTreeView(string id, IPresenter parentPresenter, MergeContext context, ITreeView view, IEnumerable<AbstractObject> roots)
		{
			var treePresenter = PresenterFactory.Current.CreateESpaceTreePresenter(id, parentPresenter, context, view, "MatchElement", null, null);
			treePresenter.AddRoots(roots);
			return treePresenter;
		}

        IPropertyMergeEditor TryCreateMergeTree(AbstractObject obj, PropertyDescriptor descriptor, MergeContext mergeContext)
		{
			if (obj == null)
			{
				return null;
			}
			return EditorRegistry.FindElement(obj, descriptor, mergeContext);
		}
		private (PropertyDescriptor localProperty, PropertyDescriptor environmentProperty) TryFindPropertiesForEnvironment(AbstractObject obj, PropertyDescriptor property)
		{
			// The loop body always returns on its first pass, so the loop only guards against
			// null: a null property yields (null, null).
			while (property != null)
			{
				PropertyDescriptor localProperty = null;
				PropertyDescriptor foreignProperty;

				// If obj is the local object of its match, the given property is the local one and
				// its foreign counterpart is looked up; otherwise the reverse is done.
				if (obj.ForcedMatchOrMatch.IsLocalObject(obj))
				{
					localProperty = property;
					foreignProperty = property.GetMatchingProperty(MergeSource.Foreign);
				}
				else
				{
					localProperty = property.GetMatchingProperty(MergeSource.Local);
					foreignProperty = property;
				}

				return (localProperty, foreignProperty);
			}

			return (null, null);
		}

		void GoToNextEditableConflict()
		{
			CurrentEditor.SelectFirstPendingConflict();
		}
		private enum EditorNavigation
		{
			Previous,
			Next
		}

		/// <summary>
		/// Wraps a BreadcrumbState whose callback stores the latest path in Breadcrumb. An empty
		/// path hides the breadcrumb.
		/// </summary>
		private sealed class MergeBreadcrumb
		{
			private readonly BreadcrumbState ctrl;

			public MergeBreadcrumb()
			{
				this.ctrl = new BreadcrumbState(str => Breadcrumb = str, null);
				this.Breadcrumb = Enumerable.Empty<string>();
			}

			public bool IsBreadcrumbVisible => this.Breadcrumb.Any();

			public IEnumerable<string> Breadcrumb { get; private set; }

			public double BreadcrumbTailStart => this.ctrl.TailStart;

			public void UpdateBreadcrumb(EditorStackEntry currentNode)
			{
				AbstractObject currentObject = this.GetAbstractObject(currentNode);

				this.ctrl.Update(currentObject);
			}

			public string GetCurrentPathItem()
			{
				return this.ctrl.GetCurrentPathItem();
			}


			/// <summary>
			/// Walks up from the entry's match object to the nearest ancestor that is visible in
			/// merge, and returns null when there is none.
			/// </summary>
			AbstractObject GetAbstractObject(EditorStackEntry node)
			{
				AbstractObject currentObject = node?.Match?.AnyObject;

				while (currentObject != null && currentObject.IsUserVisibleInMerge == false)
				{
					currentObject = currentObject.GetParent();
				}

				return currentObject;
			}
		}

	}
}
