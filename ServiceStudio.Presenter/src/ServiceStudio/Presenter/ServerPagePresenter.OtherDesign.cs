// Left out of the build (see the Compile Remove line in ServiceStudio.Presenter.csproj): the body of
// ServerPagePresenter.ExecuteAggregatorActionSilently of another design, moved here from src/ServerPagePresenter.cs.
// It runs a script test in a temporary module (ScriptTester, TryCreateESpace, DisposeESpace, ContentAsProcess,
// UserTesting), none of which exists in the tree; the built method hands the application key to
// CustomizeFirstAppHandler instead.
using System;
using ServiceStudio.CrashAPI;

namespace ServiceStudio.Presenter;

internal partial class ServerPagePresenter
{
	private void ExecuteAggregatorActionSilently(IAggregatorPresenter aggregator, string script)
	{
		(Safe.Action((Action)delegate
		{
			// The temporary eSpace is disposed only when it was created; a failed script run still
			// disposes it, but leaves the last expression unchanged.
			if (aggregator.CurrentTopLevelPresenter.TryCreateESpace(out var eSpace))
			{
				ScriptTester scriptTester = new ScriptTester(eSpace);
				if (scriptTester.Run(script, out var result) == Result.Success)
				{
					eSpace.ContentAsProcess.UserTesting.LastExpression = result;
				}
				aggregator.CurrentTopLevelPresenter.DisposeESpace();
			}
		})).ExecuteWithSilentErrorHandling(StringResources.LookupString(96853), ExceptionType.LOCAL_OPERATION_FAILED);
	}

	// Moved from ServerPagePresenter.ApplicationDetailsPresenter.cs (RefreshAfterChange): the reopened module is marked for conversion on a
	// SpecialOpen, which OpenESpace does not return in this tree.
	private static void OpenForConversion(IServerPagePresenter serverPagePresenter, ApplicationOrModuleListEntry movedModule, ApplicationInfo newApplicationInfo, bool publicScreens, bool hasReferences)
	{
                                    SpecialOpen specialOpen = serverPagePresenter.OpenESpace(movedModule.Key, movedModule.Name, movedModule.Key, newApplicationInfo.Name, movedModule.IsIsolated, null, false);

                                    // ExecuteInContext runs only if OpenESpace returned a
                                    // SpecialOpen. The conversion settings are set on that object.
                                    specialOpen?.ExecuteInContext(() =>
                                    {
                                        specialOpen.NewModuleType = NewModuleType.Convert;
                                        specialOpen.ImportingPublicScreens = publicScreens;
                                        specialOpen.ImportingReferences = hasReferences;
                                    }, false, true);
	}
}
