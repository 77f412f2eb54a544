/*
 * Disposable navigator over tree presenters: it exposes the aggregator and space tree presenters,
 * creates and registers tree views by string key, tracks a selected path, refreshes, and raises
 * events for activated editors and status messages.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Presenter;
using ServiceStudio.View;

internal interface ITreeNavigator : IDisposable
{
	 ITreeAggregatorPresenter AggregatorPresenter { get; }

	 event Action<ITreeEditorPresenter> EditorActivated;

	 event Action<string> StatusMessageChanged;

	 IESpaceTreePresenter SpaceTreePresenter { get; }

	 IEnumerable<IESpaceTreePresenter> SpaceTreePresenters { get; }

	 ITreeView CreateTreeView(string pzd, TreeInfo pze);

	 bool TryRegisterTreeView(string pzh, ITreeView pzi);

	 string SelectedPath { get; set; }

	 void Refresh();

	 void OnTreeEditorChanged(ITreeEditorPresenter pzk);
}
