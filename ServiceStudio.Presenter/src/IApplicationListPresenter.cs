/*
 * Contract for a presenter holding application or module list entries: look them up by object key,
 * string or application info, then add, replace or clear entries.
 */
using System;
using BridaNia.ObjectKeys;
using ServiceStudio.Presenter;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.View;

internal interface IApplicationListPresenter : IServerPageListPresenter, IBasePresenter, IDisposable
{
	ApplicationOrModuleListEntry FindEntry(ObjectKey qqo);

	ApplicationOrModuleListEntry FindEntry(string qqp);
	ApplicationOrModuleListEntry GetEntryForApplication(ApplicationInfo qqs);
	void AddEntry(ApplicationOrModuleListEntry qqu);
	void SetEntries(System.Collections.Generic.IEnumerable<ApplicationOrModuleListEntry> qqw);
	void ClearEntries();
}
