/*
 * Handles files dropped onto an aggregator. Opening the file as an eSpace is tried first, and the
 * Excel data-model import runs only when that returns null. Opening needs the move/open permission
 * and a path ending in ".oml". The import needs the create permission and takes its eSpace from
 * the aggregator's opened eSpaces. Both paths get the test-only flag, so a test pass can build
 * feedback without loading anything.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Presenter;

namespace ServiceStudio {
namespace DragDrop {

public sealed class AggregatorDropHandler : OverDropTargetAbstractDropHandler<AggregatorDropHandler, IAggregatorDropTarget> {
	protected override DropResult Handle(IAggregatorDropTarget dropTarget, DropParameters dropParameters) {
		return TryOpenESpace(dropParameters.ObjectBeingDragged, dropTarget, dropParameters.AllowedDropTypes, dropParameters.TestOnly) ??
				TryCreateDataModelFromExcel(dropParameters.ObjectBeingDragged, dropTarget, dropParameters.DropTargetPresenter, dropParameters.AllowedDropTypes, dropParameters.TestOnly);
	}

	private DropResult TryOpenESpace(IDraggableObject objectBeingDragged, IAggregatorDropTarget dropTarget, AllowedDropTypes allowedDropTypes, bool testOnly) {
		if (!AllowedDropTypes.MoveOrOpen.IsSetIn(allowedDropTypes)) {
			return null;
		}
		if (!(objectBeingDragged is DraggedFiles filesBeingDragged)) {
			return null;
		}
		// A null path, or any extension other than ".oml" (compared ignoring case), leaves the
		// drop to the Excel import.
		string pathBeingDragged = filesBeingDragged.Paths.FirstIfSingleOrDefault();
		if (pathBeingDragged == null || !Path.GetExtension(pathBeingDragged).EqualsIgnoreCase(".oml")) {
			return null;
		}
		ESpace openedESpace = null;
		// In a test pass nothing is loaded, and the result carries a null eSpace with only the
		// open feedback.
		if (!testOnly) {
			openedESpace = dropTarget.LoadAndOpenESpace(pathBeingDragged);
		}
		return new DropResult(
			new DropFeedback(DropType.Open, ESpace.Kind.Instance.Icon, Path.GetFileName(pathBeingDragged)),
			ESpace.Kind.Instance,
			openedESpace,
			false,
			null,
			null,
			true);
	}

	private static DropResult TryCreateDataModelFromExcel(IDraggableObject objectBeingDragged, IAggregatorDropTarget dropTarget, IPresenter dropTargetPresenter, AllowedDropTypes allowedDropTypes, bool testOnly) {
		// The import creates entities, so it needs the create permission.
		if (!AllowedDropTypes.CopyOrCreate.IsSetIn(allowedDropTypes)) {
			return null;
		}
		// The import needs a target eSpace; when the opened eSpaces yield none, the drop is
		// rejected before any file is inspected.
		ESpace uniqueOpenESpace = dropTargetPresenter.Aggregator.OpenedESpaces.FirstIfSingleOrDefault();
		if (uniqueOpenESpace == null) {
			return null;
		}
		if (!(objectBeingDragged is DraggedFiles filesBeingDragged)) {
			return null;
		}
		string pathBeingDragged = filesBeingDragged.Paths.FirstIfSingleOrDefault();
		if (pathBeingDragged == null) {
			return null;
		}
		bool success = BootstrapFromExcelCommands.TryCreateDataModelFromExcel(uniqueOpenESpace, null, pathBeingDragged, dropTargetPresenter.Aggregator, testOnly, out IEnumerable<string> tableNames, out IEnumerable<Entity> createdEntities, out string error, out bool excelFileNotFound);
		// A missing file rejects the drop even in a test pass, so no import feedback is offered
		// for it.
		if (excelFileNotFound) {
			return null;
		}
		// A failed test pass is still accepted, and the feedback then shows the Excel icon with
		// empty text. A real import that fails rejects the drop.
		if (!success && !testOnly) {
			return null;
		}
		// On success the icon is the entity icon with a stars overlay, and the text joins the
		// table names, e.g. "Orders, Customers".
		return new DropResult(
			new DropFeedback(DropType.Create, success ? Entity.Kind.Instance.Icon.WithOverlay(
				"ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico") : ModelExtensions.ToIcon(
				"ServiceStudio.Common/Images/Excel.ico"), success ? tableNames.StrCat(", ") : string.Empty),
			Entity.Kind.Instance.ToEnumerable<AbstractObjectKind>(),
			createdEntities.Cast<AbstractObject>(),
			false
		);
	}
}
}
}
