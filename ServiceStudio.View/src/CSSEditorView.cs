/*
 * Declares callbacks to read editor info and the selected tab id, report a new tab id, and signal
 * a theme editor click.
 */
#region

using System.Runtime.CompilerServices;

using ServiceStudio.Properties;

#endregion

namespace ServiceStudio.View
{
    public delegate CSSEditorInfo CSSEditorViewGetCSSEditorInfoEventHandler();

    public delegate string CSSEditorViewGetSelectedTabIdEventHandler();

    public delegate void CSSEditorViewTabChangedEventHandler(string newTabId);

    public delegate void CSSEditorViewThemeEditorButtonClickedEventHandler();
}
