/*
 * Signatures for fetching initial find-and-replace info and for reporting all fields in one call.
 */
namespace ServiceStudio.View {
	public delegate FindAndReplaceViewInfo FindAndReplaceViewGetInitialInfoEventHandler();
	public delegate void FindAndReplaceViewInfoChangedEventHandler(string findText, string replaceText, bool matchCase, bool matchWholeWord, bool localScopeSelected);
}
