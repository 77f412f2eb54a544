/*
 * Implements the Find Usages commands, the CSS class usage search and the commands that step
 * through the find results pane. The usage commands turn the command target into a model object,
 * open a find results pane titled with a shortened name and start the search. The pane gets a
 * replace callback only when the object supports replace; the style search always gets one.
 * CollectUsages walks a model object's references and hands each match to a callback. The next and
 * previous commands share a two-press pattern: reaching an end first shows a message and sets a
 * flag, and the next press clears the selection and moves on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Framework;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.View;
using ServiceStudio.Commands;
using static ServiceStudio.CommandExtensions;

namespace ServiceStudio.Presenter.Commands
{
	public static partial class FindCommands
	{
		/// <summary>
		/// Compiled regexes keyed by a string and two flags, held in a static field and shared for
		/// the life of the process by every member of this class.
		/// </summary>
		private static readonly Dictionary<Triplet<string, bool, bool>, Regex> FindRegexCache =
			new Dictionary<Triplet<string, bool, bool>, Regex>();

		/// <summary>
		/// Reports, through searchResultsFound, every place where currentObject refers to
		/// originalFindObject, and may call the callback many times or not at all. Anonymous
		/// structure attributes and list types are never matched themselves; they recurse into
		/// their referers with themselves as the new find object. Property objects yield one result
		/// per text location. Any other object has its properties scanned for a value equal to the
		/// searched object.
		/// </summary>
		private static void CollectUsages(
			FindResult result,
			AbstractObject objectToExplore,
			AbstractObject currentObject,
			bool hasNext,
			AbstractObject originalFindObject,
			GetReplacementFunc getReplacement,
			Action<FindResult> searchResultsFound)
		{
			// This gate runs first, so nothing is reported or recursed into unless objectToExplore
			// is used in this context.
			if (!objectToExplore.IsBeingUsed(currentObject, originalFindObject)) return;

			// This report does not end the method, so the switch and the property scan below still
			// run for the same link.
			if (objectToExplore is AbstractNode && currentObject is AbstractLink link && link.SourceNode is WebEntry)
			{
				// Links whose source is a WebEntry are reported through their target node property
				searchResultsFound(CreateFindResult(
					result,
					currentObject,
					AbstractLink.TargetNodePropertyDescriptor,
					null,
					null,
					null,
					0,
					getReplacement,
					null,
					true
					));
			}

			switch (currentObject)
			{
				case AnonymousStructureAttribute anonymousStructureAttribute:
					// Recursive calls pass null for getReplacement and make the attribute the new
					// find object, so nested referers are matched against the attribute instead of
					// the original target.
					foreach (var referer in anonymousStructureAttribute.Referers)
						CollectUsages(result, objectToExplore, referer, hasNext, anonymousStructureAttribute, null, searchResultsFound);
					// Referers of the attribute's parent structure are also visited, with that
					// parent as the find object.
					foreach (var referer in anonymousStructureAttribute.Parent.Referers)
						CollectUsages(result, objectToExplore, referer, hasNext, anonymousStructureAttribute.Parent, null, searchResultsFound);
					// Returning here skips the generic property scan for these intermediate
					// objects.
					return;

				// A list type is handled like the attribute: only its referers are searched, with
				// the list type as the find object.
				case ListType listType:
					foreach (var referer in listType.Referers)
						CollectUsages(result, objectToExplore, referer, hasNext, listType, null, searchResultsFound);
					return;

				case IPropertyObject propertyObject:
					var propertyDescriptor = (PropertyDescriptor)propertyObject.AssociatedProperty;
					var parentNode = currentObject.GetParent();
					// The property is skipped only when it is hidden from the user and also fails
					// IsPropertyMatchForObject for the parent.
					if (!propertyDescriptor.IsUserVisible(parentNode) &&
						!IsPropertyMatchForObject(parentNode, propertyDescriptor)
						)
					{
						return;
					}
					// When hasNext is true, the method reports nothing for property objects.
					if (hasNext)
					{
						return;
					}
					var textSelections = propertyObject.GetReferedObjectLocations(originalFindObject);
					// With no locations, the MustBe call checks the searched object against
					// AbstractType; the loop below then reports nothing.
					if (textSelections.IsEmpty())
					{
						originalFindObject.MustBe<AbstractType>();
					}
					// Numbers the matches inside one property in order; three occurrences give the
					// indexes 0, 1 and 2.
					var index = 0;
					foreach (var textSelection in textSelections)
					{
						// Each match gets its own locator, and its GetReferenceSelection is passed
						// on as the selection callback.
						var referenceLocator = new ReferenceLocator { Property = propertyObject.AssociatedProperty.AsPropertyDescriptor };
						// The result is attached to the parent of the property object, not to the
						// property object itself.
						searchResultsFound(CreateFindResult(
							result,
							currentObject.GetParent(),
							referenceLocator.Property,
							textSelection,
							null,
							originalFindObject,
							index,
							getReplacement,
							referenceLocator.GetReferenceSelection,
							true
							));
						index++;
					}
					return;
			}

			foreach (var propertyDescriptor in currentObject.Properties)
			{
				// Type record definition descriptors are unwrapped to their TypePropertyDescriptor
				// for the visibility check, the match check and the value read. The original
				// descriptor is still the one reported.
				var typeRecordDefinitionPropertyDescriptor = propertyDescriptor as ITypeRecordDefinitionPropertyDescriptor;
				var actualPropertyDescriptor = typeRecordDefinitionPropertyDescriptor != null
												? typeRecordDefinitionPropertyDescriptor.TypePropertyDescriptor
												: propertyDescriptor;
				if (!actualPropertyDescriptor.IsUserVisible(currentObject) &&
					!IsPropertyMatchForObject(currentObject, actualPropertyDescriptor)
					) continue;
				if (IsMatchableProperty(actualPropertyDescriptor, currentObject, objectToExplore)) continue;
				var propertyValue = actualPropertyDescriptor.GetValue(currentObject);
				// Only a property whose value is the searched object itself produces a result.
				if (propertyValue != originalFindObject) continue;
				// Decides the final flag of the result: arguments are located through their
				// parameter, and the parameter itself is selected directly.
				var propertyValueIsParameterPropertyDescriptor = actualPropertyDescriptor == Argument.ParameterPropertyDescriptor;
				searchResultsFound(CreateFindResult(
					result,
					currentObject,
					propertyDescriptor,
					null,
					null,
					null,
					0,
					getReplacement,
					null,
					// If we try to locate the arguments we must select its parameter, but if we try to locate the
					// parameter we directly select it, so we can replace the parameter without locating the argument
					!propertyValueIsParameterPropertyDescriptor
				));
			}
		}

		private static bool HasMultipleSelection(IFindResultsPanePresenter findResultsPane)
		{
			// True when more than one entry is selected in the results pane.
			return findResultsPane.SelectedItems.CountBiggerThan(1);
		}

		/// <summary>
		/// Names of up to 50 characters are returned unchanged. A 60-character name becomes its
		/// first 50 characters followed by the localized suffix string.
		/// </summary>
		private static string TruncateDisplayName(string displayName)
		{
			if (displayName.Length <= 50) return displayName;

			return displayName.Substring(0, 50) + StringResources.LookupString(286776);
		}

		#region Find Element Usages

		[Command(InteractionType.ESpaceTreeContextMenu | InteractionType.OnDiagram | InteractionType.ContextMenu | InteractionType.AllAbstractObjectTreesContextMenus,
			"Find _Usages", "ServiceStudio.Presenter/Images/FindAll.ico",
			IsReadOnly = true, IsAvailableInMerge = false)]
		public sealed class FindObjectInAdhocTreeNodeUsages : AutoRegistryCommand<FindObjectInAdhocTreeNodeUsages, IObjectInAdhocTreeNode>
		{
			/// <summary>
			/// An anonymous structure attribute is replaced by its type when that type is an
			/// AbstractNamedRecord; otherwise the result is null.
			/// </summary>
			private static AbstractObject GetUsageTargetObject(IObjectInAdhocTreeNode target)
			{
				var obj = target.Object;
				if (obj is AnonymousStructureAttribute anonymousStructure)
				{
					obj = anonymousStructure.Type as AbstractNamedRecord;
				}
				return obj;
			}

			/// <summary>
			/// The `is var` pattern always matches, so the null check is what disables the command
			/// when no target object is found.
			/// </summary>
			protected override bool InnerAppliesTo(IObjectInAdhocTreeNode target, IPresenter targetPresenter) =>
				GetUsageTargetObject(target) is var abstractObject &&
				abstractObject != null && FindUsages.Instance.AppliesTo(abstractObject, targetPresenter);

			/// <summary>
			/// Execution is delegated to the FindUsages singleton with the resolved object.
			/// </summary>
			protected override CommandResult InnerExecute(IObjectInAdhocTreeNode target, IPresenter targetPresenter) =>
				FindUsages.Instance.Execute(GetUsageTargetObject(target), targetPresenter);

			public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
			{
				return mappings.FindUsagesShortcutKey;
			}
		}

		[Command(InteractionType.ESpaceTreeContextMenu | InteractionType.OnDiagram | InteractionType.ContextMenu | InteractionType.AllAbstractObjectTreesContextMenus,
			"Find _Usages", "ServiceStudio.Presenter/Images/FindAll.ico",
			IsReadOnly = true, IsAvailableInMerge = false)]
		public sealed class FindUsages : AutoRegistryCommand<FindUsages, ICommandTarget>
		{
			public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
			{
				return mappings.FindUsagesShortcutKey;
			}

			protected override bool InnerAppliesTo(ICommandTarget commandTarget)
			{
				// The command is available only when the target resolves to an object whose
				// SupportsFind is true.
				var abstractObject = GetTargetObject(commandTarget);
				if (abstractObject == null) return false;
				return abstractObject.SupportsFind;
			}

			protected override CommandResult InnerExecute(ICommandTarget commandTarget, IPresenter targetPresenter)
			{
				var findObject = GetTargetObject(commandTarget);
				// A null target returns before any pane is opened. A diagram entity is swapped for
				// its Entity so that usages of the underlying entity are searched.
				switch (findObject)
				{
					case AbstractObject abstractObject:
					{
						if (!(findObject is DiagramEntity entity)) break;
						findObject = entity.Entity;
						break;
					}
					default:
					{
						return null;
					}
				}

				var aggregator = targetPresenter.Aggregator();

				IBottomPanePresenter bottomPanePresenter = aggregator.BottomPanePresenter;

				string panelTitle = $"'{TruncateDisplayName(findObject.DisplayNameWithKind())}' USAGES";

				// The replace callback is passed only when the object supports replace; otherwise
				// null is passed.
				var finderPane = bottomPanePresenter.GetFindResultsPanePresenter(
					findObject.OwnerESpace,
					panelTitle,
					!findObject.SupportsReplace
						? null
						: (Func<IEnumerable<FindResultsPaneEntry>, Pair<int, int>>)(selectedEntries =>
						{
							// set name of the panel for replace all info message
							string title =
								$"'{TruncateDisplayName(findObject.DisplayNameWithKind())}' USAGES";

							// The title inside the callback is rebuilt when the replace runs, so
							// it reflects the object's display name at that time.
							return FindResultsPaneEntriesReplaceService.Replace(findObject, title,
								aggregator,
								selectedEntries);
						}),
					true
				);

				// The search starts after the pane exists, so results have a pane to go into;
				// default(CancellationToken) means it cannot be cancelled from here.
				FindInObject(aggregator, findObject, finderPane, false, true, default(CancellationToken));
				return null;
			}

			/// <summary>
			/// Accepts a model object directly or the object behind a text selection; any other
			/// target yields null.
			/// </summary>
			private AbstractObject GetTargetObject(ICommandTarget commandTarget)
			{
				switch (commandTarget)
				{
					case AbstractObject abstractObject:
						return abstractObject;

					case ITextSelectionCommandTarget target:
						return target.Object;

					default:
						return null;
				}
			}
		}

		[Command(InteractionType.TextEditorContextMenu, "Find _Usages", "ServiceStudio.Presenter/Images/FindAll.ico",
			IsReadOnly = true, IsAvailableInMerge = false,
			ShortcutDescription = "Find usages of the selected element",
			ShortcutGroup = ShortcutGroup.Edit, ShortcutPosition = 3)]
		public sealed class FindStyleUsages : AutoRegistryCommand<FindStyleUsages, ITextSelectionCommandTarget>
		{
			protected override bool InnerAppliesTo(ITextSelectionCommandTarget target, IPresenter targetPresenter)
			{
				// The command is offered only in a CSS editor, and only when the caret is on a
				// class selector.
				return (targetPresenter is ILanguageInputPresenter editorPresenter &&
						editorPresenter.Language == LanguageType.CSS
					)
					&& !GetStyleClassAtCaret(targetPresenter).IsEmpty();
			}

			protected override string GetDisplayName(ITextSelectionCommandTarget target, IPresenter targetPresenter)
			{
				return $"Find _Usages of '{GetStyleClassAtCaret(targetPresenter)}'";
			}

			/// <summary>
			/// Takes the CSS token at the caret. ".btn" gives "btn" and "#header" gives null.
			/// TrimStart strips every leading dot, so "..x" gives "x".
			/// </summary>
			private static string GetStyleClassAtCaret(IPresenter targetPresenter)
			{
				var cssClass = ((ILanguageInputPresenter)targetPresenter).GetCSSClassAtCaretPosition();
				if (!cssClass.StartsWith(".")) return null;

				return cssClass.TrimStart('.');
			}

			protected override CommandResult InnerExecute(ITextSelectionCommandTarget target,
				IPresenter targetPresenter)
			{
				var aggregator = targetPresenter.Aggregator();
				var findText = GetStyleClassAtCaret(targetPresenter);
				var findStyleRegex = GetFindStyleUsageRegex(findText);
				// Matches style lookups such as currentStyleManager.cssStyleCls["btn"] in script
				// text. The quote group accepts one single quote or one or more double quotes, and
				// the class name is escaped so that characters like '-' match literally. Case is
				// ignored.
				var cssScriptStyleRegex =
					new Regex(@"currentStyleManager!==null&&currentStyleManager\.cssStyleCls\[('|""+)" +
							  Regex.Escape(findText) + @"('|""+)]", RegexOptions.IgnoreCase);

				IBottomPanePresenter bottomPanePresenter = aggregator.BottomPanePresenter;

				string panelTitle = $"'.{TruncateDisplayName(findText)}' USAGES";

				// Unlike FindUsages, this pane always gets a replace callback, and it reuses the
				// same class name and regex that the search uses.
				var finderPane = bottomPanePresenter.GetFindResultsPanePresenter(
					aggregator.OwnerESpace,
					panelTitle,
					(selectedEntries) =>
					{
						// set name of the panel for replace all info message
						string title = $"'.{TruncateDisplayName(findText)}' USAGES";

						return FindResultsPaneEntriesReplaceStyleService.Replace(aggregator, title, findText,
							findStyleRegex, selectedEntries);
					},
					true
				);

				// The enumerator uses both regexes, so usages in styles and in script lookups are
				// collected into the same pane.
				RunFindOperation(aggregator, $"Find '.{TruncateDisplayName(findText)}'",
					finderPane,
					resultFound => EnumerateStyleUsageActions(resultFound, aggregator.OwnerESpace, findStyleRegex, cssScriptStyleRegex),
					false, true, default(CancellationToken));
				return null;
			}

			public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
			{
				return mappings.FindUsagesShortcutKey;
			}
		}

		#endregion


		[Command(InteractionType.EditMenu | InteractionType.AllMainToolBars, "Search", "ServiceStudio.Presenter/Images/Find.ico",
			IsReadOnly = true, IsVisible = false, ShortcutDescription = "Open search dialog",
			ShortcutGroup = ShortcutGroup.Edit, ShortcutPosition = 1)]
		public sealed class ShowHelpBox : AutoRegistryCommand<ShowHelpBox, IAggregatorPresenter>
		{
			/// <summary>
			/// Aggregators whose IsFixed is true do not offer this command.
			/// </summary>
			protected override bool InnerAppliesTo(IAggregatorPresenter target) => !target.IsFixed;

			protected override CommandResult InnerExecute(IAggregatorPresenter target)
			{
				// Running the command only clears the aggregator's pending state.
				target.ClearPendingState();
				return null;
			}

			public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
			{
				return mappings.SearchInSearchBarShortcutKey;
			}
		}

		[Command(InteractionType.EditMenu, "_Find and Replace...", "ServiceStudio.Presenter/Images/Find.ico",
			ShortcutDescription = "Open Find and Replace window",
			ShortcutGroup = ShortcutGroup.Edit, ShortcutPosition = 2)]
		public sealed class FindInEditMenu : AutoRegistryCommand<FindInEditMenu, IAggregatorPresenter>
		{
			protected override bool InnerAppliesTo(IAggregatorPresenter target) => !target.IsFixed;

			protected override bool InnerCanExecute(IAggregatorPresenter target)
			{
				// Find and Replace can run only when an eSpace is active.
				return target.ActiveESpace != null;
			}

			protected override CommandResult InnerExecute(IAggregatorPresenter target)
			{
				return (ExecuteFindCommand(target));
			}

			public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
			{
				return mappings.FindAndReplaceShortcutKey;
			}
		}

		[Command(InteractionType.EditMenu, "_Next Find Result", "ServiceStudio.Presenter/Images/Next.ico",
			IsReadOnly = true,
			ShortcutDescription = "Go to next text occurrence or element usage",
			ShortcutGroup = ShortcutGroup.Edit, ShortcutPosition = 6)]
		public sealed class SelectNextResult : AutoRegistryCommand<SelectNextResult, IAggregatorPresenter>
		{
			protected override bool InnerAppliesTo(IAggregatorPresenter target) => !target.IsFixed;

			/// <summary>
			/// Enabled only when an active find results pane exists and has at least one root item.
			/// </summary>
			protected override bool InnerCanExecute(IAggregatorPresenter target)
			{
				IFindResultsPanePresenter findResultsPane = target.BottomPanePresenter.GetActiveFindResultsPane();
				if (findResultsPane == null) return false;

				return !findResultsPane.RootItems.IsEmpty();
			}

			protected override CommandResult InnerExecute(IAggregatorPresenter target, IPresenter targetPresenter)
			{
				IFindResultsPanePresenter findResultsPane = target.BottomPanePresenter.GetActiveFindResultsPane();
				if (findResultsPane == null) return null;

				// Clearing a multiple selection first leaves SelectNext working from at most one
				// selected item, which the Single() call below relies on.
				var isDataGridInEditMode = HasMultipleSelection(findResultsPane);
				// if we have selected several items in DataGrid unselect them
				if (isDataGridInEditMode)
				{
					findResultsPane.UnselectAll();
				}

				// At the end of the list, the first press shows a message, sets EndOfListReached
				// and stops. The next press clears the selection and the flag and then falls
				// through to SelectNext.
				if (!findResultsPane.CanSelectNext)
				{
					if (findResultsPane.EndOfListReached)
					{
						findResultsPane.UnselectAll();
						findResultsPane.EndOfListReached = false;
					}
					else
					{
						Runtime.Instance.ShowMessage(target,
							PresenterMessageId.Find_NoMoreResults, this.GetDisplayName(target, targetPresenter).WithoutAccelerators(),
							findResultsPane.ForFindUsages
								? "There are no more usages of the same element"
								: "There are no more occurrences of the same text");
						findResultsPane.EndOfListReached = true;
						return null;
					}
				}

				findResultsPane.SelectNext();

				// Single() throws unless exactly one entry is selected after SelectNext.
				findResultsPane.NavigateToResult(findResultsPane.SelectedItems.Single().Object);

				return null;
			}

			public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
			{
				return mappings.ShortcutWithCustomMapping(ShortcutKey.F3, ShortcutKey.CmdG);
			}

			public override ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
			{
				return mappings.ShortcutWithCustomMapping(ShortcutKey.None, ShortcutKey.F3);
			}
		}

		[Command(InteractionType.EditMenu, "Previous F_ind Result", "ServiceStudio.Presenter/Images/Previous.ico",
			IsReadOnly = true,
			ShortcutDescription = "Go to previous text occurrence or element usage",
			ShortcutGroup = ShortcutGroup.Edit, ShortcutPosition = 7)]
		public sealed class SelectPreviousResult : AutoRegistryCommand<SelectPreviousResult, IAggregatorPresenter>
		{
			protected override bool InnerAppliesTo(IAggregatorPresenter target) => !target.IsFixed;

			/// <summary>
			/// Enabled under the same conditions as SelectNextResult.
			/// </summary>
			protected override bool InnerCanExecute(IAggregatorPresenter target)
			{
				IFindResultsPanePresenter findResultsPane = target.BottomPanePresenter.GetActiveFindResultsPane();

				if (findResultsPane == null) return false;

				return !findResultsPane.RootItems.IsEmpty();
			}

			protected override CommandResult InnerExecute(IAggregatorPresenter target, IPresenter targetPresenter)
			{
				IFindResultsPanePresenter findResultsPane = target.BottomPanePresenter.GetActiveFindResultsPane();

				if (findResultsPane == null) return null;

				// Multiple selections are cleared for the same reason as in SelectNextResult.
				var isDataGridInEditMode = HasMultipleSelection(findResultsPane);
				// if we have selected several items in DataGrid unselect them
				if (isDataGridInEditMode)
				{
					findResultsPane.UnselectAll();
				}

				// Mirrors the end-of-list handling, using StartOfListReached, which is tracked
				// apart from EndOfListReached.
				if (!findResultsPane.CanSelectPrevious)
				{
					if (findResultsPane.StartOfListReached)
					{
						findResultsPane.UnselectAll();
						findResultsPane.StartOfListReached = false;
					}
					else
					{
						Runtime.Instance.ShowMessage(target,
							PresenterMessageId.Find_NoMoreResults, this.GetDisplayName(target, targetPresenter).WithoutAccelerators(),
							findResultsPane.ForFindUsages
								? "There are no more usages of the same element"
								: "There are no more occurrences of the same text");

						findResultsPane.StartOfListReached = true;
						return null;
					}
				}

				findResultsPane.SelectPrevious();

				// As with the next command, exactly one entry must be selected here or Single()
				// throws.
				findResultsPane.NavigateToResult(findResultsPane.SelectedItems.Single().Object);

				return null;
			}

			public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
			{
				return mappings.ShortcutWithCustomMapping(ShortcutKey.ShiftF3, ShortcutKey.CmdShiftG);
			}

			public override ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
			{
				return mappings.ShortcutWithCustomMapping(ShortcutKey.None, ShortcutKey.ShiftF3);
			}
		}

		#region Find Element of Type

		public sealed partial class FindElementsOfTypeCommandProvider :
			AutoRegistryCommandProvider<FindElementsOfTypeCommandProvider>
		{
			/// <summary>
			/// A bitmask test, so it also holds for combined interaction types that include the
			/// ESpaceTreeContextMenu bit.
			/// </summary>
			public override bool AppliesTo(InteractionType interactionType)
			{
				return (interactionType & InteractionType.ESpaceTreeContextMenu) == InteractionType.ESpaceTreeContextMenu;
			}
		}

		#endregion
	}
}
