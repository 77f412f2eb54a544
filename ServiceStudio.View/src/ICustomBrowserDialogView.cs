/*
 * Browser-hosted dialog view. Init takes a URL, a starting size, a context dictionary and a
 * callback that maps a UI event dictionary to a reply dictionary. Scripts can then be run,
 * evaluated to a typed result with an optional timeout, or bound to named callbacks.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using ServiceStudio.UserSettings;

namespace ServiceStudio.View {

	[UsedImplicitly]
	public interface ICustomBrowserDialogView : IStandaloneEditorView, IEditorView, IView, IDisposable, IViewWithBrowser {

		void Init(string url, int initialWidth, int initialHeight, bool ignoreMissingResources, Dictionary<string, object> context, Func<Dictionary<string, object>, Dictionary<string, object>> callbackOnUIEvent);


		T EvaluateScript<T>(string script, TimeSpan? timeout = null);

		void ExecuteScript(string script);

		void RegisterCallback(string scriptCallbackName, Action callback);
	}
}
