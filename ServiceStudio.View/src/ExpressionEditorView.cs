/*
 * Status kinds and delegate signatures for the expression editor view. Getters return description,
 * splitter dimensions or status on request, and handlers report splitter, operator-button and tab
 * changes.
 */
namespace ServiceStudio.View {
	public enum ExpressionStatusType {
		Ok,
		Warning,
		Error
	}

	public delegate void ExpressionEditorViewExpressionEditorDimensionsChangedEventHandler(ExpressionEditorSplittersDimensions heights);
	public delegate string ExpressionEditorViewGetDescriptionEventHandler();
	public delegate ExpressionEditorSplittersDimensions ExpressionEditorViewGetDimensionsEventHandler();
	public delegate ExpressionStatus ExpressionEditorViewGetStatusEventHandler();
	public delegate void ExpressionEditorViewOperatorButtonClickEventHandler(string value);
	public delegate void ExpressionEditorViewTabChangedEventHandler(string newTabId);
}
