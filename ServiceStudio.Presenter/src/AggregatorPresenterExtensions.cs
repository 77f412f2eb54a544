/*
 * Extension helpers on IAggregatorPresenter. They close standalone editors that no longer show a
 * given target, find the editor that does, build the save and upload status text for an eSpace,
 * filter editors by child presenter type, and read or set the selected tree tab. Editors are
 * matched by resolving both the editor's edited object and property and the requested object and
 * property to an owner pair. That pair is compared against each editor and, recursively, against
 * its child editor presenters.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.Presenter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

#pragma warning disable IDE0130, S3903

static class AggregatorPresenterExtensions {

	public static void CloseStaleStandaloneEditors(this IAggregatorPresenter aggregator, AbstractObject target, PropertyDescriptor property) {
		var flow = target.FindParent<AbstractQuery>();

		// Iterates over an array copy so that Close calls inside the loop do not change the
		// sequence being enumerated.
		foreach (var modelessEditor in aggregator.ModelessStandaloneEditorsPresenters.ToArray()) {
			//1º: check if the editor is in edition
			if ((flow is not null && modelessEditor.IsInEdition(flow, flow.DefaultProperty))) {
				continue;
			}
			//2º: is Properties Editor editing the expected target and property - or any child of it?
			if (PropertiesEditorHasExpectedTargetOrChildrenPropertyOpen(modelessEditor, target, property)) {
				continue;
			}
			//3º: if the sender is not being edited, close the Properties Editor
			modelessEditor.Close();
		}
	}




	private static bool PropertiesEditorHasExpectedTargetOrChildrenPropertyOpen(AbstractEditorPresenter modelessEditor, AbstractObject target, PropertyDescriptor property) {
		// The target's owner pair is resolved once here and reused at every level of the recursive
		// search.
		var targetProperty = PresenterExtensions.ResolvePropertyOwner(target, property, MergeContext.None);
		return PropertyEditorTargetPropertyIsTargetOrNextpath(modelessEditor, targetProperty);
	}

	private static bool PropertyEditorTargetPropertyIsTargetOrNextpath(AbstractEditorPresenter modelessEditor, Pair<AbstractObject, Pair<AbstractObject, PropertyDescriptor>> expectedPropertyInEdition) {
		// Depth-first: the editor itself is checked first, then each child editor presenter, and
		// the search stops at the first match.
		if (PresenterExtensions.ResolvePropertyOwner(modelessEditor.ObjectInEdition, modelessEditor.PropertyInEdition, MergeContext.None) == expectedPropertyInEdition) {
			return true;
		}
		return modelessEditor.ChildPresenters.OfType<AbstractEditorPresenter>().Any(childPresenter => PropertyEditorTargetPropertyIsTargetOrNextpath(childPresenter, expectedPropertyInEdition));
	}



	public static AbstractStandaloneEditorPresenter FindStandaloneEditorForProperty(this IAggregatorPresenter aggregator, AbstractObject target, PropertyDescriptor property) {
		// Returns null when no modeless editor shows the target property or a child of it.
		return aggregator.ModelessStandaloneEditorsPresenters.FirstOrDefault(p => PropertiesEditorHasExpectedTargetOrChildrenPropertyOpen(p, target, property));
	}

	public static string? GetESpaceSaveStatus(this IAggregatorPresenter aggregator, ESpace eSpace, bool showFullPath) {
		string fileInfo;
		// The file part is the full path or only the file name. When the eSpace was never saved,
		// it is the eSpace name, or empty if the full path was requested.
		if (!string.IsNullOrEmpty(eSpace.LastSavePath)) {
			fileInfo = showFullPath ? eSpace.LastSavePath + StringResources.LookupString(20651) : Path.GetFileName(eSpace.LastSavePath) + StringResources.LookupString(20651);
		} else {
			fileInfo = showFullPath ? string.Empty : eSpace.Name + StringResources.LookupString(20651);
		}
		if (aggregator.ESpaceUploadedToCurrentServer(eSpace)) {
			// For an eSpace uploaded to the current server, the upload time is preferred when it
			// is set and not older than the last save. Otherwise the save time is used.
			if (eSpace.LastUploadDateTime != default(DateTime) && eSpace.LastUploadDateTime >= eSpace.LastSaveDateTime) {
				fileInfo += StringResources.LookupString(20649) + eSpace.LastUploadDateTime.GetDateTimeString(true);
				// The uploader is appended only when it is known and differs from the current
				// developer.
				if (!string.IsNullOrEmpty(eSpace.LastUploadUser) && eSpace.LastUploadUser != aggregator.DeveloperId) {
					fileInfo += StringResources.LookupString(20647) + eSpace.LastUploadUser;
				}
			} else if (eSpace.LastSaveDateTime != default(DateTime)) {
				fileInfo += StringResources.LookupString(20666) + eSpace.LastSaveDateTime.GetDateTimeString(true);
			} else if (string.IsNullOrEmpty(eSpace.LastSavePath)) {
				// No save time and no save path means there is nothing to report, so null is
				// returned.
				return null;
			}
		} else if (eSpace.LastSaveDateTime != default(DateTime)) {
			fileInfo += StringResources.LookupString(20666) + eSpace.LastSaveDateTime.GetDateTimeString(true);
		} else if (string.IsNullOrEmpty(eSpace.LastSavePath)) {
			return null;
		}
		return fileInfo;
	}


	public static IEnumerable<AbstractStandaloneEditorPresenter> ModelessEditorsHavingChildren<InterfaceType>(this IAggregatorPresenter aggregator) {
		return aggregator.ModelessStandaloneEditorsPresenters
				.Where(p => p.ChildPresenters.OfType<InterfaceType>().Any());
	}

	public static IEnumerable<InterfaceType> SelectChildPresentersOfType<InterfaceType>(this IAggregatorPresenter aggregator) {
		return aggregator.ModelessStandaloneEditorsPresenters
				.Where(p => p.ChildPresenters.OfType<InterfaceType>().Any())
				.Select(p => p.ChildPresenters.OfType<InterfaceType>().First());
	}

	public static IEnumerable<AbstractStandaloneEditorPresenter> ModalEditorsHavingChildren<InterfaceType>(this IAggregatorPresenter aggregator) {
		return aggregator.ModalStandaloneEditorPresenters
				.Where(p => p.ChildPresenters.OfType<InterfaceType>().Any());
	}

	public static bool IsESpaceTreeTabActive(this IAggregatorPresenter aggregator) {
		// True only when the selected path equals one fixed resource string.
		return aggregator.ExecutionContextState.SelectedPath == StringResources.LookupString(20659);
	}

	public static void SetESpaceTreeTabActive(this IAggregatorPresenter aggregator, bool showPublishedTab, bool keepSearchFilters = false) {
		var navigator = aggregator.ExecutionContextState;
		// Chooses the published tab's path, or otherwise the tab currently held by the tree
		// presenter.
		navigator.SelectedPath = showPublishedTab ? StringResources.LookupString(20686) : navigator.SpaceTreePresenter.Tab;
	}

	public static void RaiseESpaceLoaded(this IAggregatorPresenter aggregator, ESpace eSpace) {
		// The loaded event is raised with the plugin workspace that belongs to this aggregator.
		WorkspaceProvider.TriggerESpaceLoadedEvent(eSpace, Runtime.Instance.GetPluginWorkspace(aggregator));
		aggregator.OnESpaceClosed(eSpace);
	}
}
