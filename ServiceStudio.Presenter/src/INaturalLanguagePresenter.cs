/*
 * Natural-language assistant presenter contract: it exposes a session id, returns suggestion
 * groups, and builds sentence objects from selected suggestions plus a string.
 */
using System.Collections.Generic;
using ServiceStudio.Presenter;
using ServiceStudio.View;
using ServiceStudio.PluginAPI.AI.NaturalLanguage;

internal interface INaturalLanguagePresenter : IPresenter, IBasePresenter
{
	ServiceStudio.Presenter.DataSetSmartAssistant.DataSetSmartAssistantSessionId SessionId { get; }

	SmartAssistantSuggestionGroup[] GetSuggestionGroups();

	List<ISentenceObject> GetSentenceObjects(SelectedSuggestion[] qqy, string qqz);
}
