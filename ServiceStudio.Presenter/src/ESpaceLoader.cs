/*
 * Static facade whose methods forward eSpace load and open requests to static methods on
 * AggregatorPresenter, passing their arguments through in a different order where the target
 * signature needs it. The ref parameters let the callee replace the caller's top-level presenter,
 * so callers must use the updated reference afterwards. OpenNewESpaceFromCallback adapts that
 * contract to callers holding an IAggregatorPresenter by converting to ITopLevelPresenter and back
 * around the call.
 */
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using System;

#pragma warning disable IDE0130

static class ESpaceLoader {


	public static ESpace LoadESpace(ref ITopLevelPresenter topLevelPresenter, byte[] eSpaceData, string? filePath, bool isBackup, Action? processingErrorHandler, bool noMru, bool allowConversion, ESpace? preLoadedESpace, bool isPartialLoad, bool? isLoadedWithSaveChanges, bool hideLoadMessageBoxes) {
		// Arguments are passed through unchanged; the caller's topLevelPresenter may be replaced
		// by the callee.
		return AggregatorPresenter.LoadESpace(ref topLevelPresenter, eSpaceData, filePath, isBackup, processingErrorHandler, noMru, allowConversion, preLoadedESpace, isPartialLoad, isLoadedWithSaveChanges, hideLoadMessageBoxes);
	}

	[Obsolete("Use LoadAndOpenESpaceAsync or TryLoadAndOpenESpaceInSameAggregator instead")]
	public static ESpace LoadAndOpenESpaceLegacy(ref ITopLevelPresenter topLevelPresenter,
		string? filePath, string hostBrowserProcessClrId,
		bool noMru, bool reload, bool checkFileExist,
		Action? processingErrorHandler = null, byte[]? eSpaceData = null,
		string backupMessagePostFix = "", bool partialLoad = false,
		bool openESTree = true, bool silentLoad = false, bool? isLoadedWithSaveChanges = null,
		bool hideLoadMessageBoxes = false) {
		// eSpaceData is moved ahead of the flags in the forwarded call, and checkFileExist is
		// passed on here. The other open methods do not take that parameter.
		return AggregatorPresenter.LoadAndOpenESpace(ref topLevelPresenter, filePath, hostBrowserProcessClrId, eSpaceData, noMru, reload, checkFileExist,
			backupMessagePostFix, processingErrorHandler, partialLoad, openESTree, silentLoad, isLoadedWithSaveChanges, hideLoadMessageBoxes);
	}

	public static IAggregatorPresenter TryLoadAndOpenInSameAggregator(ITopLevelPresenter fromTopLevelPresenter, string? filePath, string hostBrowserProcessClrId,
	bool noMru, bool reload, Action? processingErrorHandler = null, byte[]? eSpaceData = null,
	string backupMessagePostFix = "", bool partialLoad = false,
	bool openESTree = true, bool silentLoad = false, bool? isLoadedWithSaveChanges = null,
	bool hideLoadMessageBoxes = false) {
		// Takes the presenter by value, so the existing top-level presenter is reused and the
		// resulting aggregator is returned instead.
		return AggregatorPresenter.TryLoadAndOpenESpaceInSameAggregator(fromTopLevelPresenter, filePath, hostBrowserProcessClrId, eSpaceData, noMru, reload,
			backupMessagePostFix, processingErrorHandler, partialLoad, openESTree, silentLoad, isLoadedWithSaveChanges, hideLoadMessageBoxes);
	}

	public static IAggregatorPresenter LoadAndOpenESpaceAsync(ITopLevelPresenter topLevelPresenter, string? filePath, string hostBrowserProcessClrId,
		bool noMru, bool reload, Action? processingErrorHandler = null, byte[]? eSpaceData = null,
		string backupMessagePostFix = "", bool partialLoad = false,
		bool openESTree = true, bool silentLoad = false, bool? isLoadedWithSaveChanges = null,
		bool hideLoadMessageBoxes = false) {
		// Forwards to the asynchronous variant, which returns the aggregator rather than the
		// loaded eSpace.
		return AggregatorPresenter.LoadAndOpenESpaceAsync(topLevelPresenter, filePath, hostBrowserProcessClrId, eSpaceData, noMru, reload,
			backupMessagePostFix, processingErrorHandler, partialLoad, openESTree, silentLoad, isLoadedWithSaveChanges, hideLoadMessageBoxes);
	}

	public static ESpace OpenNewESpaceFromCallback(ref IAggregatorPresenter aggregatorPresenter, Func<ESpace> loadESpaceFunc, bool createBackupFile) {
		ITopLevelPresenter topLevelPresenter = aggregatorPresenter.As<ITopLevelPresenter>();
		var result = OpenNewESpace(ref topLevelPresenter, loadESpaceFunc, createBackupFile);
		// The caller's aggregator reference is reassigned because OpenNewESpace may replace the
		// top-level presenter.
		aggregatorPresenter = topLevelPresenter.As<IAggregatorPresenter>();
		return result;
	}

	public static ESpace OpenNewESpace(ref ITopLevelPresenter topLevelPresenter, Func<ESpace> loadESpaceFunc, bool createBackupFile) {
		return AggregatorPresenter.OpenNewESpace(ref topLevelPresenter, loadESpaceFunc, createBackupFile);
	}

}
