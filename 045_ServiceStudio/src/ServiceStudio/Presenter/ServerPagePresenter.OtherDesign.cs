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
}
