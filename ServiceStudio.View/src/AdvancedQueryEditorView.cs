/*
 * Defines the query editor's tab set and the callbacks that read the selected tab and dimensions
 * or report changed heights, widths and tabs.
 */
#region

using System.Runtime.CompilerServices;

using ServiceStudio.Properties;

#endregion

namespace ServiceStudio.View
{
    /// <summary>
    /// SQL is the zero value, so a default AdvancedQueryTab reads as SQL.
    /// </summary>
    public enum AdvancedQueryTab { SQL, TestInputs, TestOutput, ExecutedSQL }

    public delegate AdvancedQueryTab AdvancedQueryEditorViewGetSelectedTabEventHandler();
    public delegate AdvancedQueryEditorDimensions AdvancedQueryEditorViewGetDimensionsEventHandler();
    public delegate void AdvancedQueryEditorViewAdvancedQueryEditorHeightsChangedEventHandler(AdvancedQueryEditorHeights heights);
    public delegate void AdvancedQueryEditorViewQueryTreeAndPropertiesWidthsChangedEventHandler(QueryTreeAndPropertiesWidths widths);
    public delegate void AdvancedQueryEditorViewTabChangedEventHandler(AdvancedQueryTab newTabId);
}
