/*
 * Wires the dependency-management features into menus, toolbars, context menus and the buttons of
 * the dependency tree and list, and implements removing unused dependencies. The Manage
 * Dependencies commands go through ManageReferences, ManageReferencesCore and AddRemoveReferences:
 * log in, build a ReferencesManager, show the dialog, and queue the module when the dialog returns
 * true. Remove Unused Dependencies runs RemoveUnusedElements, which calls
 * RemoveUnusedElementsHelper in passes. Each pass runs MarkDangerReferenceElements and marks to
 * find referenced elements with no usages, then MarkUnusedReferenceElements to delete them. The
 * result is reported as a grouped message and, if a path is given, appended to a log file. The
 * folder commands share the static referencesFaultToleranceTypes list to decide where they apply.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.Observability;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Presenter.Commands;
public static class AddRemoveReferencesCommands
{
	/// <summary>
	/// Logger used for progress messages throughout the unused-dependency search; the top-level
	/// messages also carry the aggregator's custom telemetry.
	/// </summary>
	static readonly ServiceStudio.Common.Observability.ILogger logger = new ServiceStudio.Common.Observability.Logger("AddRemoveReferencesCommand", ServiceStudio.Runtime.Instance, null, null);
	static readonly System.Diagnostics.TraceSwitch separationReferencesSwitch = new ServiceStudio.Common.OSTraceSwitch("UnusedElements", "");
	/// <summary>
	/// Kind types of the elements that can live inside a dependency. The folder context-menu
	/// commands test a folder's collections against this list to decide whether they apply.
	/// SearchInOtherModulesInFolderContextMenu uses the first match to pick the kind the search
	/// dialog starts with.
	/// </summary>
	static System.Collections.Generic.List<System.Type> referencesFaultToleranceTypes = new System.Collections.Generic.List<System.Type>{typeof(ServiceStudio.Model.Reference.Kind), typeof(ServiceStudio.Model.ReferenceAction.Kind), typeof(ServiceStudio.Model.ReferenceClientAction.Kind), typeof(ServiceStudio.Model.ReferenceEntity.Kind), typeof(ServiceStudio.Model.ReferenceStructure.Kind), typeof(ServiceStudio.Model.ReferenceWebFlow.Kind), typeof(ServiceStudio.Model.ReferenceImage.Kind), typeof(ServiceStudio.Model.ReferenceTheme.Kind), typeof(ServiceStudio.Model.ReferenceRole.Kind), typeof(ServiceStudio.Model.ReferenceProcess.Kind), typeof(ServiceStudio.Model.ReferenceServiceAPIMethod.Kind)};

    /// <summary>
    /// One row of the removal report. Name is the removed element's display name, Type is its
    /// kind's display name, and ParentReference is the display name of the dependency that held it,
    /// or an empty string when none was found.
    /// </summary>
    public class UnusedReferenceElem
    {
        public string Name;
        public string Type;
        public string ParentReference;
        public UnusedReferenceElem(string name, string type, string parentRef) {
			Name = name;
			Type = type;
			ParentReference = parentRef;
		}
    }

	/// <summary>
	/// Module-menu entry that opens the Manage Dependencies dialog for the active module; the
	/// dialog runs inside CommandResult.DisplayDialog and is opened with no preselected element.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.ModuleMenu, "Manage _Dependencies...", "ServiceStudio.Presenter/Images/AddRemoveReferences.ico", IsRecordable = false, ShortcutDescription = "Open Manage Dependencies window", ShortcutGroup = ServiceStudio.Commands.ShortcutGroup.ModuleTree, ShortcutPosition = 8)]
    public class AddRemoveReferencesFromMenu : ServerCommand<AddRemoveReferencesCommands.AddRemoveReferencesFromMenu, IAggregatorPresenter>
	{
		/// <summary>
		/// Disabled when no module is active, because ManageReferences needs an eSpace to work on.
		/// </summary>
		protected override bool InnerCanExecute(IAggregatorPresenter target)
		{
			return target.ActiveESpace != null;
		}

		protected override ServiceStudio.Commands.CommandResult InnerExecute(IAggregatorPresenter target)
		{
			return ServiceStudio.Commands.CommandResult.DisplayDialog(() => {
				ManageReferences(target.ActiveESpace, target, null);
			});
		}
		
		public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
		{
			return mappings.ManageDependenciesShortcutKey;
		}
	}

	/// <summary>
	/// Module-menu entry that removes unused elements from every dependency of the active module.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.ModuleMenu, "Remove U_nused Dependencies", "ServiceStudio.Presenter/Images/AddRemoveReferences.ico", IsRecordable = false, ShortcutDescription = "Remove unused references", ShortcutGroup = ServiceStudio.Commands.ShortcutGroup.ModuleTree, ShortcutPosition = 10)]
    public class RemoveUnusedElementsFromMenu : ServerCommand<AddRemoveReferencesCommands.RemoveUnusedElementsFromMenu, IAggregatorPresenter>
	{
		protected override bool InnerCanExecute(IAggregatorPresenter target)
		{
			return target.ActiveESpace != null;
		}

		protected override ServiceStudio.Commands.CommandResult InnerExecute(IAggregatorPresenter target)
		{
			// Passes all the active module's references with no log file, so the outcome is only
			// shown as a message.
			return RemoveUnusedElements(target.ActiveESpace.References, target, null);
		}

		public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
		{
			return mappings.RemoveUnusedElementsKey;
		}
	}

	/// <summary>
	/// Toolbar version of Manage Dependencies; same behavior as the module-menu entry.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.Toolbar, "Manage _Dependencies...", "ServiceStudio.Presenter/Images/AddRemoveReferences.ico", IsRecordable = false)]
    public class AddRemoveReferencesFromToolBar : ServerCommand<AddRemoveReferencesCommands.AddRemoveReferencesFromToolBar, IAggregatorPresenter>
	{
		/// <summary>
		/// The toolbar button is not offered on a fixed aggregator presenter.
		/// </summary>
		protected override bool InnerAppliesTo(IAggregatorPresenter target)
		{
			return !target.IsFixed;
		}

		protected override bool InnerCanExecute(IAggregatorPresenter target)
		{
			return target.ActiveESpace != null;
		}

		protected override ServiceStudio.Commands.CommandResult InnerExecute(IAggregatorPresenter target)
		{
			return ServiceStudio.Commands.CommandResult.DisplayDialog(() => {
				ManageReferences(target.ActiveESpace, target, null);
			});
		}
		
		public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
		{
			return mappings.ManageDependenciesShortcutKey;
		}
	}
	/// <summary>
	/// Folder context-menu entry that opens Manage Dependencies for the module that owns the
	/// folder.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.ContextMenu, "Manage _Dependencies...", "ServiceStudio.Presenter/Images/AddRemoveReferences.ico", IsRecordable = false)]
    public class AddRemoveReferencesInFolderContextMenu : ServerCommand<AddRemoveReferencesCommands.AddRemoveReferencesInFolderContextMenu, ServiceStudio.Model.IFolder>
	{
		/// <summary>
		/// Applies by name to the four listed folders, or to any folder that has at least one
		/// collection whose element kind is in referencesFaultToleranceTypes.
		/// </summary>
		protected override bool InnerAppliesTo(ServiceStudio.Model.IFolder target)
		{
			if (target.Name.IsOneOf("Processes", "Database", "REST", "SOAP")) {
				return true;
			}
			return target.Collections.Any(((ServiceStudio.Model.CollectionMetadata mtd) => {
				return AddRemoveReferencesCommands.referencesFaultToleranceTypes.Contains(mtd.ElementKindType);
			}));
		}

		protected override ServiceStudio.Commands.CommandResult InnerExecute(ServiceStudio.Model.IFolder target, IPresenter targetPresenter)
		{
			return ServiceStudio.Commands.CommandResult.DisplayDialog(() => {
				// The folder's parent is cast to ESpace, so this command relies on the folder
				// sitting directly under the module; any other parent throws InvalidCastException.
				ManageReferences((ServiceStudio.Model.ESpace)target.Parent, targetPresenter.Aggregator(), null);
			});
		}

		public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
		{
			return mappings.ManageDependenciesShortcutKey;
		}
	}

	/// <summary>
	/// Context-menu entry on the module node that removes unused elements from all of its
	/// dependencies.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.ContextMenu, "Remove U_nused Dependencies", "ServiceStudio.Presenter/Images/AddRemoveReferences.ico", IsRecordable = false)]
	public sealed class RemoveUnusedElementsFromESpace : ServerCommand<AddRemoveReferencesCommands.RemoveUnusedElementsFromESpace, ServiceStudio.Model.ESpace>
	{
		protected override ServiceStudio.Commands.CommandResult InnerExecute(ServiceStudio.Model.ESpace target, IPresenter targetPresenter)
		{
			return RemoveUnusedElements(target.References, targetPresenter, null);
		}

		public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
		{
			return mappings.RemoveUnusedElementsKey;
		}
	}

	/// <summary>
	/// Context-menu entry on a single dependency that opens Manage Dependencies focused on that
	/// dependency.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.ContextMenu, "Manage _Dependencies...", "ServiceStudio.Presenter/Images/AddRemoveReferences.ico", IsRecordable = false)]
	public sealed class RefreshReference : ServerCommand<AddRemoveReferencesCommands.RefreshReference, ServiceStudio.Model.Reference>
	{
		protected override ServiceStudio.Commands.CommandResult InnerExecute(ServiceStudio.Model.Reference target, IPresenter targetPresenter)
		{
			return ServiceStudio.Commands.CommandResult.DisplayDialog(() => {
				// Passes the dependency's ReferenceKey as the target key, so the dialog opens on
				// it instead of with no selection.
				ManageReferences(target.Parent, targetPresenter.Aggregator(), target.ReferenceKey);
			});
		}

		public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
		{
			return mappings.ManageDependenciesShortcutKey;
		}
	}

	/// <summary>
	/// Context-menu entry that removes unused elements from only this dependency; ToEnumerable
	/// wraps it as a one-item sequence for RemoveUnusedElements.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.ContextMenu, "Remove U_nused Dependencies", "ServiceStudio.Presenter/Images/AddRemoveReferences.ico", IsRecordable = false)]
	public sealed class RemoveUnusedElementsFromReference : ServerCommand<AddRemoveReferencesCommands.RemoveUnusedElementsFromReference, ServiceStudio.Model.Reference>
	{
		protected override ServiceStudio.Commands.CommandResult InnerExecute(ServiceStudio.Model.Reference target, IPresenter targetPresenter)
		{
			return RemoveUnusedElements(target.ToEnumerable(), targetPresenter, null);
		}
	}
	/// <summary>
	/// Row button in the dependency tree, offered when the tree presenter's ShowRemoveButton says
	/// so. The click runs the presenter's RefreshMatch for the match inside a slow operation, so
	/// the presenter decides what happens to that match.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.ReferenceTreeButton, "_Remove", "ServiceStudio.Presenter/Images/DeleteModule.png", IsRecordable = false, IsReadOnly = true)]
	public sealed class RemoveFromReferenceTreeElementButton : ServiceStudio.Commands.AutoRegistryCommand<AddRemoveReferencesCommands.RemoveFromReferenceTreeElementButton, ServiceStudio.Merge.Match>
	{
		protected override bool InnerAppliesTo(ServiceStudio.Merge.Match target, IPresenter targetPresenter)
		{
			return ((IReferenceTreePresenter)targetPresenter).ShowRemoveButton(target);
		}

		protected override ServiceStudio.Commands.CommandResult InnerExecute(ServiceStudio.Merge.Match target, IPresenter targetPresenter)
		{
			var presenter = (IReferenceTreePresenter)targetPresenter;

			ServiceStudio.Runtime.Instance.DoSlowOperation(targetPresenter.Aggregator, () => 
                presenter.RefreshMatch(target));

			return null;
		}
	}
	/// <summary>
	/// Refresh row button in the tree. It is offered only when refresh applies and remove does not,
	/// so a row never shows both buttons. For example, a match with ShowRefreshButton true and
	/// ShowRemoveButton true gets only the remove button.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.ReferenceTreeButton, "_Refresh", "ServiceStudio.Presenter/Images/RefreshReferenceSmall.png", IsRecordable = false, IsReadOnly = true)]
    public sealed class RefreshFromReferenceTreeElementButton : ServiceStudio.Commands.AutoRegistryCommand<AddRemoveReferencesCommands.RefreshFromReferenceTreeElementButton, ServiceStudio.Merge.Match>
	{
		protected override bool InnerAppliesTo(ServiceStudio.Merge.Match target, IPresenter targetPresenter)
		{
			var presenter = (IReferenceTreePresenter)targetPresenter;
			return presenter.ShowRefreshButton(target) && !presenter.ShowRemoveButton(target);
		}

		protected override ServiceStudio.Commands.CommandResult InnerExecute(ServiceStudio.Merge.Match target, IPresenter targetPresenter)
		{
			var presenter = (IReferenceTreePresenter)targetPresenter;

			ServiceStudio.Runtime.Instance.DoSlowOperation(targetPresenter.Aggregator, () => 
                presenter.RefreshMatch(target));

			return null;
		}
	}
	/// <summary>
	/// Tree context-menu Refresh for a match. Unlike the row button, it depends only on
	/// ShowRefreshButton, so it stays available even when the row shows the remove button.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.ReferenceTreeContextMenu, "_Refresh", "ServiceStudio.Presenter/Images/RefreshReference.ico", IsRecordable = false, IsReadOnly = true)]
	public sealed class RefreshFromReferenceTreeElementContextMenu : ServiceStudio.Commands.AutoRegistryCommand<AddRemoveReferencesCommands.RefreshFromReferenceTreeElementContextMenu, ServiceStudio.Merge.Match>
	{
		protected override bool InnerAppliesTo(ServiceStudio.Merge.Match target, IPresenter targetPresenter)
		{
			return ((IReferenceTreePresenter)targetPresenter).ShowRefreshButton(target);
		}

		protected override ServiceStudio.Commands.CommandResult InnerExecute(ServiceStudio.Merge.Match target, IPresenter targetPresenter)
		{
			var presenter = (IReferenceTreePresenter)targetPresenter;

			ServiceStudio.Runtime.Instance.DoSlowOperation(targetPresenter.Aggregator, () =>
				presenter.RefreshMatch(target));

			return null;
		}
	}
	/// <summary>
	/// Remove button for a whole tree folder of matches; it is handled by the presenter's
	/// RefreshMatch overload for folders, inside a slow operation.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.ReferenceTreeButton, "_Remove", "ServiceStudio.Presenter/Images/DeleteModule.png", IsRecordable = false, IsReadOnly = true)]
	public sealed class RemoveFromReferenceTreeFolderButton : ServiceStudio.Commands.AutoRegistryCommand<AddRemoveReferencesCommands.RemoveFromReferenceTreeFolderButton, ServiceStudio.View.TreeFolder<ServiceStudio.Merge.Match>>
	{
		protected override bool InnerAppliesTo(ServiceStudio.View.TreeFolder<ServiceStudio.Merge.Match> target, IPresenter targetPresenter)
		{
			return ((IReferenceTreePresenter)targetPresenter).ShowRemoveButton(target);
		}

		protected override ServiceStudio.Commands.CommandResult InnerExecute(ServiceStudio.View.TreeFolder<ServiceStudio.Merge.Match> target, IPresenter targetPresenter)
		{
			var presenter = (IReferenceTreePresenter)targetPresenter;

			ServiceStudio.Runtime.Instance.DoSlowOperation(targetPresenter.Aggregator, () => 
                presenter.RefreshMatch(target));

			return null;
		}
	}
	/// <summary>
	/// Folder-level Refresh button, shown only when refresh applies and remove does not, which
	/// keeps it exclusive with the folder remove button.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.ReferenceTreeButton, "_Refresh", "ServiceStudio.Presenter/Images/RefreshReferenceSmall.png", IsRecordable = false, IsReadOnly = true)]
    public sealed class RefreshFromReferenceTreeFolderButton : ServiceStudio.Commands.AutoRegistryCommand<AddRemoveReferencesCommands.RefreshFromReferenceTreeFolderButton, ServiceStudio.View.TreeFolder<ServiceStudio.Merge.Match>>
	{
		protected override bool InnerAppliesTo(ServiceStudio.View.TreeFolder<ServiceStudio.Merge.Match> target, IPresenter targetPresenter)
		{
			var presenter = (IReferenceTreePresenter)targetPresenter;
			return presenter.ShowRefreshButton(target) && !presenter.ShowRemoveButton(target);
		}

		protected override ServiceStudio.Commands.CommandResult InnerExecute(ServiceStudio.View.TreeFolder<ServiceStudio.Merge.Match> target, IPresenter targetPresenter)
		{
			var presenter = (IReferenceTreePresenter)targetPresenter;

			ServiceStudio.Runtime.Instance.DoSlowOperation(targetPresenter.Aggregator, () => 
                presenter.RefreshMatch(target));

			return null;
		}
	}
	/// <summary>
	/// Context-menu Refresh for a tree folder, gated only on ShowRefreshButton.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.ReferenceTreeContextMenu, "_Refresh", "ServiceStudio.Presenter/Images/RefreshReference.ico", IsRecordable = false, IsReadOnly = true)]
	public sealed class RefreshFromReferenceTreeFolderContextMenu : ServiceStudio.Commands.AutoRegistryCommand<AddRemoveReferencesCommands.RefreshFromReferenceTreeFolderContextMenu, ServiceStudio.View.TreeFolder<ServiceStudio.Merge.Match>>
	{
		protected override bool InnerAppliesTo(ServiceStudio.View.TreeFolder<ServiceStudio.Merge.Match> target, IPresenter targetPresenter)
		{
			return ((IReferenceTreePresenter)targetPresenter).ShowRefreshButton(target);
		}

		protected override ServiceStudio.Commands.CommandResult InnerExecute(ServiceStudio.View.TreeFolder<ServiceStudio.Merge.Match> target, IPresenter targetPresenter)
		{
			var presenter = (IReferenceTreePresenter)targetPresenter;

			ServiceStudio.Runtime.Instance.DoSlowOperation(targetPresenter.Aggregator, () =>
				presenter.RefreshMatch(target));

			return null;
		}
	}
	/// <summary>
	/// Remove button on a row of the dependency list. The click goes to the list presenter's
	/// OnRefreshButtonClick inside a slow operation, so the presenter decides the action for that
	/// row.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.ReferenceListButton, "_Remove", "ServiceStudio.Presenter/Images/DeleteModule.png", IsRecordable = false, IsReadOnly = true)]
	public sealed class RemoveFromReferenceListElementButton : ServiceStudio.Commands.AutoRegistryCommand<AddRemoveReferencesCommands.RemoveFromReferenceListElementButton, ServiceStudio.Presenter.AddRemoveReferences.ReferenceWrapper>
	{
		protected override bool InnerAppliesTo(ServiceStudio.Presenter.AddRemoveReferences.ReferenceWrapper target, IPresenter targetPresenter)
		{
			return ((IReferenceListPresenter)targetPresenter).ShowDeleteButton(target);
		}

		protected override ServiceStudio.Commands.CommandResult InnerExecute(ServiceStudio.Presenter.AddRemoveReferences.ReferenceWrapper target, IPresenter targetPresenter)
		{
			var presenter = (IReferenceListPresenter)targetPresenter;

			ServiceStudio.Runtime.Instance.DoSlowOperation(targetPresenter.Aggregator, () => 
                presenter.OnRefreshButtonClick(target));

			return null;
		}
	}
	/// <summary>
	/// Refresh button on a list row, offered only when the delete button is not, so each row shows
	/// at most one of the two.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.ReferenceListButton, "_Refresh", "ServiceStudio.Presenter/Images/RefreshReferenceSmall.png", IsRecordable = false, IsReadOnly = true)]
    public sealed class RefreshFromReferenceListElementButton : ServiceStudio.Commands.AutoRegistryCommand<AddRemoveReferencesCommands.RefreshFromReferenceListElementButton, ServiceStudio.Presenter.AddRemoveReferences.ReferenceWrapper>
	{
		protected override bool InnerAppliesTo(ServiceStudio.Presenter.AddRemoveReferences.ReferenceWrapper target, IPresenter targetPresenter)
		{
			var presenter = (IReferenceListPresenter)targetPresenter;
			return presenter.ShowRefreshButton(target) && !presenter.ShowDeleteButton(target);
		}

		protected override ServiceStudio.Commands.CommandResult InnerExecute(ServiceStudio.Presenter.AddRemoveReferences.ReferenceWrapper target, IPresenter targetPresenter)
		{
			var presenter = (IReferenceListPresenter)targetPresenter;

			ServiceStudio.Runtime.Instance.DoSlowOperation(targetPresenter.Aggregator, () => 
                presenter.OnRefreshButtonClick(target));

			return null;
		}
	}
	/// <summary>
	/// Context-menu Refresh for a list row, gated only on ShowRefreshButton.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.ReferenceListContextMenu, "_Refresh", "ServiceStudio.Presenter/Images/RefreshReference.ico", IsRecordable = false, IsReadOnly = true)]
	public sealed class RefreshFromReferenceListElementContextMenu : ServiceStudio.Commands.AutoRegistryCommand<AddRemoveReferencesCommands.RefreshFromReferenceListElementContextMenu, ServiceStudio.Presenter.AddRemoveReferences.ReferenceWrapper>
	{
		protected override bool InnerAppliesTo(ServiceStudio.Presenter.AddRemoveReferences.ReferenceWrapper target, IPresenter targetPresenter)
		{
			return ((IReferenceListPresenter)targetPresenter).ShowRefreshButton(target);
		}

		protected override ServiceStudio.Commands.CommandResult InnerExecute(ServiceStudio.Presenter.AddRemoveReferences.ReferenceWrapper target, IPresenter targetPresenter)
		{
			var presenter = (IReferenceListPresenter)targetPresenter;

			ServiceStudio.Runtime.Instance.DoSlowOperation(targetPresenter.Aggregator, () =>
				presenter.OnRefreshButtonClick(target));

			return null;
		}
	}
	/// <summary>
	/// Tree context-menu action that checks the selected dependency node. It is offered only when
	/// the match resolves to a Reference object.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.ReferenceTreeContextMenu, "Add all elements", IsRecordable = false, IsReadOnly = true)]
	public sealed class AddAllPublicElements : ServiceStudio.Commands.AutoRegistryCommand<AddRemoveReferencesCommands.AddAllPublicElements, ServiceStudio.Merge.Match>
	{
		protected override bool InnerAppliesTo(ServiceStudio.Merge.Match target)
		{
			return ServiceStudio.Presenter.AddRemoveReferences.ReferenceUtils.GetObject(target) is ServiceStudio.Model.Reference;
		}

		/// <summary>
		/// Read-only dependencies cannot be changed. Single() throws unless exactly one node is
		/// selected, so this command assumes a single selection.
		/// </summary>
		protected override bool InnerCanExecute(ServiceStudio.Merge.Match target, IPresenter targetPresenter)
		{
			var reference = ServiceStudio.Presenter.AddRemoveReferences.ReferenceUtils.GetObject(target) as ServiceStudio.Model.Reference;

			if (reference == null || reference.IsReadOnly)
				return false;

			var presenter = (IReferenceTreePresenter)targetPresenter;
			var selectedNode = presenter.SelectedNodes.Single();

			// The node's check state is tri-state. Null (partly checked) and false both become
			// false through GetValueOrDefault, so the action is enabled unless every element is
			// already checked.
			return !selectedNode.IsChecked.GetValueOrDefault();
		}

		protected override ServiceStudio.Commands.CommandResult InnerExecute(ServiceStudio.Merge.Match target, IPresenter targetPresenter)
		{
			var presenter = (IReferenceTreePresenter)targetPresenter;
			var selectedNode = presenter.SelectedNodes.Single();

			selectedNode.IsChecked = true;

			return null;
		}
	}

	/// <summary>
	/// Tree context-menu action that unchecks the selected dependency node, the counterpart of
	/// AddAllPublicElements.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.ReferenceTreeContextMenu, "Remove all elements", IsRecordable = false, IsReadOnly = true)]
	public sealed class RemoveAllPublicElements : ServiceStudio.Commands.AutoRegistryCommand<AddRemoveReferencesCommands.RemoveAllPublicElements, ServiceStudio.Merge.Match>
	{
		protected override bool InnerAppliesTo(ServiceStudio.Merge.Match target)
		{
			return ServiceStudio.Presenter.AddRemoveReferences.ReferenceUtils.GetObject(target) is ServiceStudio.Model.Reference;
		}

		protected override bool InnerCanExecute(ServiceStudio.Merge.Match target, IPresenter targetPresenter)
		{
			var reference = ServiceStudio.Presenter.AddRemoveReferences.ReferenceUtils.GetObject(target) as ServiceStudio.Model.Reference;

			if (reference == null || reference.IsReadOnly)
				return false;

			var presenter = (IReferenceTreePresenter)targetPresenter;
			var selectedNode = presenter.SelectedNodes.Single();

			// Enabled for true or null (partly checked), so it stays available until the node is
			// fully unchecked.
			return selectedNode.IsChecked != false;
		}

		protected override ServiceStudio.Commands.CommandResult InnerExecute(ServiceStudio.Merge.Match target, IPresenter targetPresenter)
		{
			var presenter = (IReferenceTreePresenter)targetPresenter;
			var selectedNode = presenter.SelectedNodes.Single();

			selectedNode.IsChecked = false;

			return null;
		}
	}
	/// <summary>
	/// Toolbar entry in the dependencies dialog that opens the feedback dialog for this tool.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.AddRemoveReferencesToolBar, "Give feedback", IsReadOnly = true)]
	public class ShowCSATGiveUsFeedback : ServiceStudio.Commands.AutoRegistryCommand<AddRemoveReferencesCommands.ShowCSATGiveUsFeedback, IAddRemoveReferencesPresenter>
	{
		public override bool AppliesTo(InteractionType interactionType)
		{
			// Hidden entirely when the user setting disables feedback, even if the base rules
			// would show it.
			return !ServiceStudio.UserSettings.Settings.Instance.IsFeedbackDisabled && base.AppliesTo(interactionType);
		}

		protected override ServiceStudio.Commands.CommandResult InnerExecute(IAddRemoveReferencesPresenter target)
		{
			SingletonBase.Instance.ShowFeedbackDialog(target.TopLevelPresenter, CSATSource.AddRemoveReferences);
			return null;
		}

		protected override void CustomizeInteractionItem(InteractionItem interactionItem, IAddRemoveReferencesPresenter target, IPresenter targetPresenter, InteractionType interactionType)
		{
			interactionItem.AlwaysShowBothTextAndIcon = true;
			interactionItem.ToolTipOverride = "Share your recent experience with our tool";
		}

		protected override ServiceStudio.Model.Icon GetIcon(IAddRemoveReferencesPresenter target, IPresenter targetPresenter)
		{
			return "ServiceStudio.BuiltInBehaviors/csat.png".ToIcon();
		}
	}

	/// <summary>
	/// Folder context-menu entry that opens the Add Dependency search, preselecting an element kind
	/// derived from the folder.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.ContextMenu, "Add Dependency...", "ServiceStudio.Presenter/Images/AddRemoveReferences.ico", IsRecordable = false)]
	public class SearchInOtherModulesInFolderContextMenu : ServerCommand<AddRemoveReferencesCommands.SearchInOtherModulesInFolderContextMenu, ServiceStudio.Model.IFolder>
	{
		/// <summary>
		/// Maps folder names that hold no dependency collections to the kind to search for. For
		/// example, a folder named "StaticEntities" maps to the entity kind. The map is built per
		/// command instance.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, System.Type> objectTypeMap = new System.Collections.Generic.Dictionary<string, System.Type>{{"Aggregates", typeof(ServiceStudio.Model.ReferenceEntity.Kind)}, {"AdvancedQueries", typeof(ServiceStudio.Model.ReferenceEntity.Kind)}, {"StaticEntities", typeof(ServiceStudio.Model.ReferenceEntity.Kind)}, {"ExternalLogics", typeof(ServiceStudio.Model.ReferenceServiceAPIMethod.Kind)}};

		protected override bool InnerCanExecute(ServiceStudio.Model.IFolder target, IPresenter targetPresenter)
		{
			return targetPresenter.Aggregator.ServerCommunicationsProvider.SearchInOtherModules;
		}

		/// <summary>
		/// Applies to any folder named in objectTypeMap, or otherwise to folders that have a
		/// collection of a kind in referencesFaultToleranceTypes.
		/// </summary>
		protected override bool InnerAppliesTo(ServiceStudio.Model.IFolder target)
		{
			if (!objectTypeMap.ContainsKey(target.Name)) {
				return target.Collections.Any((ServiceStudio.Model.CollectionMetadata mtd) => {
					return AddRemoveReferencesCommands.referencesFaultToleranceTypes.Contains(mtd.ElementKindType);
				});
			}

			return true;
		}

        protected override ServiceStudio.Commands.CommandResult InnerExecute(ServiceStudio.Model.IFolder target, IPresenter targetPresenter)
		{
			// The folder's own collections take priority: the first collection whose element kind
			// is in the shared list supplies the kind type.
			var kindType = target.Collections
								.Where((ServiceStudio.Model.CollectionMetadata mtd) => AddRemoveReferencesCommands.referencesFaultToleranceTypes.Contains(mtd.ElementKindType))
								.FirstOrDefault()?.ElementKindType;

			// Falls back to the name map only when no collection matched. If the name is not
			// mapped either, kindType stays null and the dialog opens with no kind preselected.
			if (kindType == null)
				objectTypeMap.TryGetValue(target.Name, out kindType);

			return ServiceStudio.Commands.CommandResult.DisplayDialog(() => {
				// The search starts with empty text; AbstractObjectKindFromType turns the Type
				// into the kind singleton the dialog expects, or null.
				SearchInOtherModulesDialog.Show(targetPresenter.Aggregator(), String.Empty, AddRemoveReferencesCommands.AbstractObjectKindFromType(kindType) );
			});
		}
	}

	/// <summary>
	/// Add Dependency from a dependency's context menu; it opens the search with no kind
	/// preselected.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.ContextMenu, "Add Dependency...", "ServiceStudio.Presenter/Images/AddRemoveReferences.ico", IsRecordable = false)]
	public class SearchInOtherModulesInReferenceContextMenu : ServerCommand<AddRemoveReferencesCommands.SearchInOtherModulesInReferenceContextMenu, ServiceStudio.Model.Reference>
	{
		protected override bool InnerCanExecute(ServiceStudio.Model.Reference target, IPresenter targetPresenter)
		{
			return targetPresenter.Aggregator.ServerCommunicationsProvider.SearchInOtherModules;
		}

		protected override ServiceStudio.Commands.CommandResult InnerExecute(ServiceStudio.Model.Reference target, IPresenter targetPresenter)
		{
			return ServiceStudio.Commands.CommandResult.DisplayDialog(() => {
				SearchInOtherModulesDialog.Show(targetPresenter.Aggregator(), String.Empty, null);
			});
		}
	}
	/// <summary>
	/// Module-menu Add Dependency.
	/// </summary>
	[ServiceStudio.Commands.Command(InteractionType.ModuleMenu, "_Add Dependency...", "ServiceStudio.Presenter/Images/AddRemoveReferences.ico", IsRecordable = false)]
	public class SearchInOtherModulesFromModuleMenu : ServerCommand<AddRemoveReferencesCommands.SearchInOtherModulesFromModuleMenu, IAggregatorPresenter>
	{
		protected override bool InnerCanExecute(IAggregatorPresenter target)
		{
			// Needs both server-side search in other modules and an active module.
			return target.Aggregator.ServerCommunicationsProvider.SearchInOtherModules && target.ActiveESpace != null;
		}

		protected override ServiceStudio.Commands.CommandResult InnerExecute(IAggregatorPresenter target)
		{
			return ServiceStudio.Commands.CommandResult.DisplayDialog(() => {
				SearchInOtherModulesDialog.Show(target, String.Empty, null);
			});
		}
	}

	/// <summary>
	/// Opens the Add Dependency search prefilled with the given text and no kind filter.
	/// </summary>
	internal static void OpenSearchDialog(IAggregatorPresenter targetPresenter, string searchText)
	{
		SearchInOtherModulesDialog.Show(targetPresenter, searchText, null);
	}

	/// <summary>
	/// Maps a kind Type to that kind's singleton instance by testing each known instance against
	/// the Type in a fixed order; the first match wins. For example, typeof(ReferenceEntity.Kind)
	/// returns ReferenceEntity.Kind.Instance. A null Type, or one that matches none of the listed
	/// instances, yields null.
	/// </summary>
	private static ServiceStudio.Model.AbstractObjectKind AbstractObjectKindFromType(System.Type kindType) {
		if (kindType != null){
			if(kindType.IsInstanceOfType(Model.ReferenceAction.Kind.Instance))
				return Model.ReferenceAction.Kind.Instance;
			if(kindType.IsInstanceOfType(Model.ReferenceClientAction.Kind.Instance))
				return Model.ReferenceClientAction.Kind.Instance;
			if(kindType.IsInstanceOfType(Model.ReferenceEntity.Kind.Instance))
				return Model.ReferenceEntity.Kind.Instance;
			if(kindType.IsInstanceOfType(Model.ReferenceStructure.Kind.Instance))
				return Model.ReferenceStructure.Kind.Instance;
			if(kindType.IsInstanceOfType(Model.ReferenceWebFlow.Kind.Instance))
				return Model.ReferenceWebFlow.Kind.Instance;
			if(kindType.IsInstanceOfType(Model.ReferenceImage.Kind.Instance))
				return Model.ReferenceImage.Kind.Instance;
			if(kindType.IsInstanceOfType(Model.ReferenceTheme.Kind.Instance))
				return Model.ReferenceTheme.Kind.Instance;
			if(kindType.IsInstanceOfType(Model.ReferenceRole.Kind.Instance))
				return Model.ReferenceRole.Kind.Instance;
			if(kindType.IsInstanceOfType(Model.ReferenceProcess.Kind.Instance))
				return Model.ReferenceProcess.Kind.Instance;
			if(kindType.IsInstanceOfType(Model.ReferenceServiceAPIMethod.Kind.Instance))
				return Model.ReferenceServiceAPIMethod.Kind.Instance;
		}
		return null;
	}

	/// <summary>
	/// Same as RemoveUnusedElements but also appends the report to logFilePath.
	/// </summary>
	public static ServiceStudio.Commands.CommandResult RemoveUnusedElementsWithLogFile(System.Collections.Generic.IEnumerable<ServiceStudio.Model.Reference> references, ServiceStudio.Presenter.IPresenter targetPresenter,string logFilePath)
	{
		return RemoveUnusedElements(references, targetPresenter, logFilePath);
	}

	/// <summary>
	/// Runs the whole unused-element search and removal as one very slow operation, then builds the
	/// message shown to the user. It returns null when the operation reports failure, after rolling
	/// back the current command. Otherwise it returns an "empty" message or a message with the
	/// count and the grouped list.
	/// </summary>
	public static ServiceStudio.Commands.CommandResult RemoveUnusedElements(System.Collections.Generic.IEnumerable<ServiceStudio.Model.Reference> references, ServiceStudio.Presenter.IPresenter targetPresenter, string logFilePath = null)
	{
		ServiceStudio.Commands.CommandResult result;

		var aggregator = targetPresenter.Aggregator();
		var esPaceName = aggregator.OwnerESpace.Name;
		// Assigned inside the operation's delegate and read after it returns; it starts empty so a
		// run that never assigns it reports nothing removed.
		IEnumerable<UnusedReferenceElem> unusedRefsElem = Array.Empty<UnusedReferenceElem>();

		var slowop = new VerySlowOperation(ServiceStudio.Model.VerySlowOperationId.RemoveUnusedReferences, StringUtils.F("Looking for unused dependencies in {0}", esPaceName), (cancel, log) => {
			unusedRefsElem = RemoveUnusedElementsHelper(references, targetPresenter, cancel);

			// On cancellation, whatever the helper returned is still used below; the helper gives
			// back an empty result when the search is cancelled before anything was deleted.
			if (cancel.IsCancellationRequested) {
				logger.Log(LogLevel.Information, StringUtils.F("{0}, execution finished without changes", esPaceName), aggregator.GetCustomTelemetry);
			}
		}, true, null, null, null, null, null, true, true);

		logger.Log(LogLevel.Information, StringUtils.F("{0}, starting to search for unused dependencies", esPaceName), aggregator.GetCustomTelemetry);

		// A false result means the operation did not complete normally, so the current command's
		// model changes are rolled back before returning.
		if (!RuntimeImplementation.DoVerySlowOperation(aggregator, slowop, null))
		{
			ServiceStudio.Commands.Command.RollbackCurrentCommand(aggregator);
			logger.Log(LogLevel.Information, StringUtils.F("{0}, search for unused dependencies ended with errors", esPaceName), aggregator.GetCustomTelemetry);
			return null;
		}

		// Materializes the result once so that the emptiness test, the count and the grouping all
		// see the same items.
		var unusedRefsElemArray = unusedRefsElem as UnusedReferenceElem[] ?? unusedRefsElem.ToArray();
		if (!unusedRefsElemArray.Any())
		{
			result = ServiceStudio.Commands.CommandResult.ShowMessage(PresenterMessageId.ARR_RemovedUnusedElements_Empty);
		}
		else
		{
			// Invariant culture keeps the count free of locale-specific digits or separators, for
			// example "3".
			var numberOfUnusedWords = unusedRefsElemArray.Length.ToString(CultureInfo.InvariantCulture);
			var groupedUnusedRefs = UnusedReferencesByParentRef(unusedRefsElemArray);
			result = ServiceStudio.Commands.CommandResult.ShowMessage(PresenterMessageId.ARR_RemovedUnusedElements_All, numberOfUnusedWords, groupedUnusedRefs);
			// The log file is written only when a path was given and something was removed; an
			// empty path is also skipped in LogIfNotEmpty.
			if (logFilePath != null)
			{
				LogIfNotEmpty(logFilePath, StringUtils.F("<{0} unused dependencies removed in {1} >",
					numberOfUnusedWords,
					esPaceName));
				LogIfNotEmpty(logFilePath, groupedUnusedRefs);
			}
		}

		logger.Log(LogLevel.Information, StringUtils.F("{0}, search for unused dependencies ended OK", esPaceName), aggregator.GetCustomTelemetry);
		return result;
	}

	/// <summary>
	/// Repeats find-and-delete passes until a pass finds nothing or cancellation is requested, and
	/// returns the concatenation of all passes. Repeating lets a later pass catch elements that
	/// were used only by elements deleted in an earlier pass.
	/// </summary>
	static IEnumerable<UnusedReferenceElem> RemoveUnusedElementsHelper(IEnumerable<ServiceStudio.Model.Reference> references, ServiceStudio.Presenter.IPresenter targetPresenter, CancellationToken cancel)
	{
		var esPaceName = targetPresenter.Aggregator.OwnerESpace.Name;
		IEnumerable<UnusedReferenceElem> unusedElemsFound = Array.Empty<UnusedReferenceElem>();
		IEnumerable<ITopLevelReferenceElement> dangerElems = Array.Empty<ITopLevelReferenceElement>();

		// Pass counter, used only in the per-pass log message.
		var loops = 0;
		while (!cancel.IsCancellationRequested)
		{
			// Reset every pass so that a pass whose deletion step does not run counts as finding
			// nothing, which ends the loop.
			IEnumerable<UnusedReferenceElem> unusedElems = Array.Empty<UnusedReferenceElem>();
			// The first delegate finds leaf dependency elements with no usages in the module and
			// stores them in dangerElems; cancellation of this inner operation yields an empty
			// set.
			var findUnused = new VerySlowOperation(ServiceStudio.Model.VerySlowOperationId.RemoveUnusedReferences, StringUtils.F("Looking for non existing references in {0}", esPaceName), (cancel2, log) => {
				logger.Log(LogLevel.Information, StringUtils.F("{0} identifying non existing references", esPaceName), null);
				dangerElems = MarkDangerReferenceElements(references, targetPresenter.Aggregator(), cancel2);
				if (cancel2.IsCancellationRequested) {
					logger.Log(LogLevel.Information, StringUtils.F("{0} search for unused dependencies - Canceled during the identification of non existing references", esPaceName), null);
					logger.Log(LogLevel.Information, StringUtils.F("{0} identification of non existing references stopped", esPaceName), null);
				}
			}, true, null, () => {
				// Deletes the elements found by the first delegate and collects the report rows;
				// it reads dangerElems, so it relies on running after the search delegate.
				unusedElems = MarkUnusedReferenceElements(dangerElems);

				logger.Log(LogLevel.Information, StringUtils.F("{0} looking for elements that still use unavailable references", esPaceName), null);
			}, null, null, null, true, false);
			RuntimeImplementation.DoVerySlowOperation(targetPresenter.Aggregator(), findUnused, null);

			logger.Log(LogLevel.Information, StringUtils.F("Loop {0} search for unused dependencies - Canceled in the elements removal", ++loops), null);

			var unusedElemsArray = unusedElems as UnusedReferenceElem[] ?? unusedElems.ToArray();
			// An empty pass ends the loop; that includes a cancelled search, because it returns no
			// elements.
			if (unusedElemsArray.IsEmpty()) {
				break;
			}
			// Rows from each pass are appended in pass order; duplicates across passes are not
			// merged here.
			unusedElemsFound = CollectionsExtensions.Concat(unusedElemsFound, unusedElemsArray);
		}

		return unusedElemsFound;
	}

	/// <summary>
	/// Formats one report row as a tab, a dash, the quoted name and the quoted type, ending with a
	/// semicolon.
	/// </summary>
	static string GetReferenceElementStringFormat(UnusedReferenceElem unusedReference) {
		return "\t- \"" + unusedReference.Name + "\" of type \"" + unusedReference.Type + "\";";
	}

	/// <summary>
	/// Groups report rows under their parent dependency name. Each distinct parent is written on
	/// its own line, then its rows are combined by StrCat with newlines, then two newlines. For
	/// rows (A, x), (B, y), (A, z), A gets the x and z rows and B gets the y row.
	/// </summary>
	static string UnusedReferencesByParentRef(IEnumerable<UnusedReferenceElem> unusedReferenceList){
		var unusedReferences = unusedReferenceList as UnusedReferenceElem[] ?? unusedReferenceList.ToArray();
		var distinctParents = unusedReferences.Select(v => v.ParentReference).Distinct();
		var returnString = string.Empty;

		foreach (var parent in distinctParents)
		{
			// Rows are matched to a parent with string equality, so rows with an empty
			// ParentReference form one group headed by an empty line.
			var tmpReturnString = returnString + parent + Environment.NewLine;
			returnString = tmpReturnString + unusedReferences.Where(v => v.ParentReference == parent).Select(GetReferenceElementStringFormat).StrCat(Environment.NewLine);
			returnString += Environment.NewLine + Environment.NewLine;
		}

		return returnString;
	}

	/// <summary>
	/// Collects the unused leaf elements of all given dependencies into one set, without repeats.
	/// Empty input or cancellation before the start returns an empty array.
	/// </summary>
	private static ITopLevelReferenceElement[] MarkDangerReferenceElements(IEnumerable<ServiceStudio.Model.Reference> references, IAggregatorPresenter targetPresenter,
		CancellationToken cancel)
	{
		// Materialized once because the sequence is tested for emptiness and then enumerated.
		var references2 = references as ServiceStudio.Model.Reference[] ?? references.ToArray();
		if (references2.IsEmpty()) {
			return Array.Empty<ITopLevelReferenceElement>();
		}

		if (cancel.IsCancellationRequested) {
			return Array.Empty<ITopLevelReferenceElement>();
		}
		var esPaceName = targetPresenter.OwnerESpace.Name;
		// A HashSet so that an element reported more than once is deleted and reported only once.
		var dangerElemsFound = new HashSet<ITopLevelReferenceElement>();
		foreach (var reference in references2)
		{
			logger.Log(
				LogLevel.Information,
				StringUtils.F("Searching for non existing elements in external {0}", reference.Name),
				null
			);

			// ToArray forces the lazy marks iterator, so the usage search for this dependency runs
			// here.
			var dangerElemListFound = marks(reference, targetPresenter, cancel).ToArray();
			// Results from a dependency are dropped if cancellation came in while it was being
			// searched, since marks may have stopped part-way.
			if (!dangerElemListFound.IsEmpty() && !cancel.IsCancellationRequested) {
				dangerElemsFound.AddRange(dangerElemListFound);
			}

			logger.Log(
				LogLevel.Information,
				StringUtils.F("Marking non existing elements ended ok in external {0}", reference.Name),
				null
			);

			// Stops after the current dependency instead of starting a new search once
			// cancellation is requested.
			if (cancel.IsCancellationRequested) {
				logger.Log(
					LogLevel.Information,
					StringUtils.F("{0} Canceled during marking non existing elements", esPaceName),
					null
				);
				break;
			}
		}
		// After cancellation everything found so far is discarded, so a cancelled search leads to
		// no deletions.
		if (cancel.IsCancellationRequested) {
			return Array.Empty<ITopLevelReferenceElement>();
		}
		return dangerElemsFound.ToArray();
	}

	/// <summary>
	/// Deletes each given element and returns report rows for those that were not hidden. Rows are
	/// keyed by the element's object key, so each element appears at most once.
	/// </summary>
	private static IEnumerable<UnusedReferenceElem> MarkUnusedReferenceElements(IEnumerable<ITopLevelReferenceElement> referenceElems)
	{
		ITopLevelReferenceElement[] referenceElemsArray = referenceElems as ITopLevelReferenceElement[] ?? referenceElems.ToArray();
		var unusedReferences = new Dictionary<string, UnusedReferenceElem>();
		foreach (var referenceElem in referenceElemsArray)
		{
			// The owning dependency is looked up before deletion, while the element is still
			// attached to the model tree.
			var reference = ((ServiceStudio.PluginAPI.Model.IModelObject)referenceElem).AsAbstractObject().FindParentOrSelf<ServiceStudio.Model.Reference>();
			// Hidden is also read before deletion, because it decides both the logging and whether
			// a row is reported.
			var hidden = referenceElem.Hidden;

			// TryDelete(true) may fail. In that case the debug check below expects the element to
			// be hidden, so only hidden elements are expected to survive.
			if (referenceElem.TryDelete(true))
			{
				if (!hidden) {
					logger.Log(LogLevel.Information, StringUtils.F("Dependencies search - Removed from existing references - {0}", referenceElem.AsAbstractObject.Name), null);
				}
			}
			else
			{
				DebugExtensions.MustBeTrue(referenceElem.Hidden, StringUtils.F("Object should have been deleted: {0}", referenceElem.AsAbstractObject.DisplayName));
			}

			// Hidden elements are deleted where possible but never shown in the report.
			if (!hidden) {
				// TryAdd keeps the first row for a key; the parent name falls back to an empty
				// string when no owning dependency was found.
				unusedReferences.TryAdd(referenceElem.AsAbstractObject.Key.ToString(), new UnusedReferenceElem(referenceElem.AsAbstractObject.DisplayName, referenceElem.AsAbstractObject.AbstractObjectKind.DisplayName, reference?.DisplayName ?? String.Empty));
			}
		}
		return unusedReferences.Values;
	}

	/// <summary>
	/// Appends the text plus a newline to the file; File.AppendAllText creates the file when it
	/// does not exist.
	/// </summary>
	private static void LogIfNotEmpty(string logFilePath, string textToWrite)
	{
		if (!logFilePath.IsEmpty()){
			File.AppendAllText(logFilePath, StringUtils.F("{0}{1}", textToWrite, Environment.NewLine));
		}
	}

	/// <summary>
	/// Lazily yields the leaf elements of one dependency that have no usage in the current module.
	/// Dependencies marked as content-only extensions yield nothing. Elements are searched one by
	/// one, and the iterator stops early on cancellation, so its output can be partial.
	/// </summary>
	private static IEnumerable<ITopLevelReferenceElement> marks(this ServiceStudio.Model.Reference reference, IAggregatorPresenter targetPresenter, CancellationToken cancel = default) {
		if (cancel.IsCancellationRequested || reference.IsContentOnlyExtension) {
			yield break;
		}

		// Only visible elements that contain no further top-level dependency elements are
		// considered, so a container is never judged on its own usages.
		IEnumerable<ITopLevelReferenceElement> allReferenceElems = reference
			.GetAllChildrenOfType<ITopLevelReferenceElement>()
			.Where((ITopLevelReferenceElement v) => !v.Hidden && v.AsAbstractObject.GetAllChildrenOfType<ITopLevelReferenceElement>().IsEmpty());

		if (cancel.IsCancellationRequested) {
			yield break;
		}
		// One collector is reused for every element and reset after each search.
		var finder = new FindResultsCollector();
		foreach (var referenceElem in allReferenceElems)
		{
			if (cancel.IsCancellationRequested) {
				yield break;
			}

			// Model folders are never searched for usages. They count as unused only when they
			// have no entries, and they are skipped otherwise.
			if (referenceElem is ServiceStudio.Model.ReferenceModelFolder folder)
			{
				if (folder.Entries.IsEmpty()) {
					yield return folder;
				}
					
				continue;
			}

			logger.Log(LogLevel.Information, StringUtils.F("Search usage of element in current module: {0}", referenceElem.AsAbstractObject.Name), null);
			// Searches the whole module for uses of this element and collects every hit in the
			// collector.
			FindCommands.FindInObject(targetPresenter, referenceElem.AsAbstractObject, finder, true, true, cancel);
			logger.Log(LogLevel.Information, StringUtils.F("Search usage of element Ok - Found {0} instances - {1}", finder.results.Count, referenceElem.AsAbstractObject.Name), null);
		
			if (cancel.IsCancellationRequested) {
				yield break;
			}
			// An element with zero hits is yielded as unused; one hit is enough to keep it.
			if (!finder.HasResults) {
				yield return referenceElem;
			}
			// Reset must follow every search. Otherwise the hits of one element would count for
			// the next, and the collector's completion flag would trip its debug check on the next
			// completion.
			finder.Reset();
		}
	}

	/// <summary>
	/// Find-results sink used by marks to count an element's usages.
	/// </summary>
	private class FindResultsCollector : IFindResultsHolder
	{
		/// <summary>
		/// Every hit reported by the find; HasResults is true as soon as there is one.
		/// </summary>
		public readonly List<FindResult> results = new();
		public bool HasResults => results.Any();

		private bool isComplete;
		void IFindResultsHolder.NotifyFindCompleted()
		{
			// Debug check that completion is reported once per search, between resets.
			DebugExtensions.MustBeFalse(this.isComplete);
			this.isComplete = true;
		}

		void IFindResultsHolder.NotifyFindStopped()
		{
			// Stopping a find is not expected for this collector and throws
			// InvalidOperationException.
			throw new InvalidOperationException();
		}

		void IFindResultsHolder.AddItem(FindResult result)
		{
			this.results.Add(result);
		}

		/// <summary>
		/// Reports that this collector does not support cancel.
		/// </summary>
		bool IFindResultsHolder.SupportsCancel => false;

		/// <summary>
		/// Clears the hits and the completion flag so the collector can serve the next element.
		/// </summary>
		internal void Reset()
		{
			this.isComplete = false;
			this.results.Clear();
		}
	}

	/// <summary>
	/// Opens Manage Dependencies in the LowRisk list mode; targetObjectKey may be null to open
	/// without a selection.
	/// </summary>
	internal static bool ManageReferences(ServiceStudio.Model.ESpace targetESpace, IAggregatorPresenter targetPresenter, BridaNia.ObjectKeys.ObjectKey targetObjectKey, bool showSubmitCSATDialog = false) =>
		ManageReferencesCore(targetESpace, targetPresenter, targetObjectKey, ServiceStudio.View.ReferenceListMode.LowRisk, showSubmitCSATDialog);

	/// <summary>
	/// Logs in to the server first and returns false if that fails. It then runs the dialog flow
	/// inside RunWithReferencesManager with a new ReferencesManager for the module.
	/// </summary>
	internal static bool ManageReferencesCore(ServiceStudio.Model.ESpace targetESpace, IAggregatorPresenter targetPresenter, BridaNia.ObjectKeys.ObjectKey targetObjectKey, ServiceStudio.View.ReferenceListMode referenceListMode, bool showSubmitCSATDialog = false)
	{
		// Start time taken before login, so the elapsed time passed on covers the login step.
		DateTime startTime = DateTime.UtcNow;

		if (!ServiceStudio.Presenter.ServerOperations.Login(targetPresenter))
			return false;

		// Time spent up to the end of login, for example 0.8 seconds; it is forwarded to the
		// dialog unchanged.
		TimeSpan afterLogintime = DateTime.UtcNow - startTime;

		ServiceStudio.Presenter.AddRemoveReferences.ReferencesManager requestManger = new ServiceStudio.Presenter.AddRemoveReferences.ReferencesManager(targetPresenter, targetESpace);

		// The dialog flow runs as the delegate given to RunWithReferencesManager, together with
		// the same manager instance.
		return RuntimeImplementation.Instance.RunWithReferencesManager<bool>(
			targetPresenter,
			requestManger,
			() => AddRemoveReferences(targetESpace, targetPresenter, requestManger, targetObjectKey, referenceListMode, afterLogintime, showSubmitCSATDialog));
	}

	/// <summary>
	/// Shows the dependencies dialog unless the manager was already cancelled, and queues the
	/// module in the server session state when the dialog returns true.
	/// </summary>
	private static bool AddRemoveReferences(ServiceStudio.Model.ESpace targetESpace, IAggregatorPresenter targetPresenter, ServiceStudio.Presenter.AddRemoveReferences.ReferencesManager requestManager, BridaNia.ObjectKeys.ObjectKey targetObjectKey, ServiceStudio.View.ReferenceListMode referenceListMode, TimeSpan afterLogintime, bool showSubmitCSATDialog = false)
	{
		// A cancelled manager skips the dialog and reports false.
		if (requestManager.WasCancelled)
			return false;

		bool result = AddRemoveReferencesFlow.ShowAddRemoveReferencesDialog(requestManager, targetPresenter, targetObjectKey, referenceListMode, false, afterLogintime, showSubmitCSATDialog);

		// The null-conditional call skips queuing when there is no server session state; the
		// dialog result is returned either way.
		if (result)
			targetPresenter.ServerSessionState?.QueueSpace(targetESpace);

		return result;
	}
}
