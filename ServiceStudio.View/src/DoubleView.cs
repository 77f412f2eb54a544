/*
 * Declares callbacks for a two-panel view. Heights and widths are passed as strings, not numbers,
 * and select-all names a MergePane.
 */
#region

#endregion

namespace ServiceStudio.View
{
    public delegate void DoubleViewEditorAndPropertiesHeightChangedEventHandler(string editorHeight, string propertiesHeight);
    
    public delegate DoubleData DoubleViewGetDataEventHandler();

    public delegate void DoubleViewPanelsWidthChangedEventHandler(string localPanelWidth, string foreignPanelWidth);

    public delegate void DoubleViewSelectAllChangedEventHandler(MergePane pane);
}
