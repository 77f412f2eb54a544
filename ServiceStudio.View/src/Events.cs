/*
 * Declares the delegate types through which each view, grouped here by region, talks to its
 * handler. Delegates that return void report a user action or a change, while delegates that
 * return a value let the view pull its data, such as tree nodes, toolbar items or merge
 * decorations, from the attached handler when it needs it. Several regions pair a getter with a
 * changed or selected event of the same type, so data goes out to the view and the user's edits
 * come back in the same shape. Numeric ids, indexes, sizes and coordinates are all typed double;
 * no parameter is an int.
 */
using System;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;


namespace ServiceStudio.View
{
    #region BaseModuleView
    /// <summary>
    /// The flag tells the handler whether the view is closing after a success; the table editor
    /// region declares the same signature separately.
    /// </summary>
    public delegate void BaseModuleViewViewReadyToCloseEventHandler(bool closingWithSuccess);
    #endregion

    #region TopPaneView
    /// <summary>
    /// Because this delegate returns a value, if several handlers are attached, the caller receives
    /// only the last handler's result.
    /// </summary>
    public delegate TopPaneInfo TopPaneViewGetTopPaneInfoEventHandler();
    public delegate void TopPaneViewOneCPClickedEventHandler();
    public delegate void TopPaneViewOneCPExtraActionClickedEventHandler();
    public delegate void TopPaneViewMiniHubClickedEventHandler();
    /// <summary>
    /// The menu is named by a string id, while the position and the token come as doubles; the
    /// toolbar context menu and submenu events take the same x, y and token trio.
    /// </summary>
    public delegate void TopPaneViewNavigationMenuSelectedEventHandler(string menuId, double x, double y, double token);
    public delegate TopMenu[] TopPaneViewGetTopPaneMenusEventHandler();
    #endregion

    #region ToolsView
    /// <summary>
    /// The handler builds the tools for the given search term on each call, so an empty or changed
    /// term needs a fresh call.
    /// </summary>
    public delegate ToolsDisplay ToolsViewGetToolsEventHandler(string searchTerm);
    public delegate void ToolsViewSearchOtherModulesEventHandler(string searchTerm);
    #endregion

    #region ToolbarView
    public delegate ToolbarItem[] ToolbarViewGetToolbarItemsEventHandler();
    /// <summary>
    /// Toolbar items are identified by a double id in every toolbar event.
    /// </summary>
    public delegate void ToolbarViewToolbarMouseEnterItemEventHandler(double id);
    public delegate void ToolbarViewToolbarMouseLeaveItemEventHandler(double id);
    public delegate void ToolbarViewToolbarItemClickedEventHandler(double id);
    public delegate void ToolbarViewToolbarItemDoubleClickedEventHandler(double id);
    /// <summary>
    /// Same id, position and token shape as the submenu event below, so one handler body can serve
    /// both.
    /// </summary>
    public delegate void ToolbarViewToolbarItemContextMenuEventHandler(double id, double x, double y, double token);
    public delegate void ToolbarViewToolbarSubMenuClickedEventHandler(double id, double x, double y, double token);
    #endregion

    #region TooltipView
    public delegate ViewTooltipData TooltipViewGetTooltipEventHandler();
    #endregion

    #region WorkspaceView
    /// <summary>
    /// The getter and the changed event below both carry WorkspacePanesInfo, so the view reads the
    /// layout through one and reports the user's changes through the other.
    /// </summary>
    public delegate WorkspacePanesInfo WorkspaceViewGetWorkspacePanesInfoEventHandler();
    public delegate bool WorkspaceViewGetBottomPaneVisibilityEventHandler();
    /// <summary>
    /// Unlike the bottom pane, which is only shown or hidden, the left pane reports a LeftPaneState
    /// value.
    /// </summary>
    public delegate LeftPaneState WorkspaceViewGetLeftPaneVisibilityEventHandler();
    public delegate void WorkspaceViewWorkspacePanesInfoChangedEventHandler(WorkspacePanesInfo info);
    #endregion

    #region WhatsNewView
    public delegate FeatureProperties[] WhatsNewViewGetWhatsNewEventHandler();
    /// <summary>
    /// Carries no value, so the handler must know the current setting in order to flip it.
    /// </summary>
    public delegate void WhatsNewViewToggleHideWhatsNewOnStartupEventHandler();
    #endregion

    #region UIEditorView
    public delegate void UIEditorViewAddWidgetHintVisibilityChangedEventHandler(bool visible);
    public delegate ContentTreeModel UIEditorViewGetContentDefinitionEventHandler();
    public delegate string UIEditorViewGetBaseUrlEventHandler();
    public delegate DeviceFrameInfo UIEditorViewGetDeviceFrameInfoEventHandler();
    /// <summary>
    /// Takes the keys of the deleted widgets and returns a string array to the view.
    /// </summary>
    public delegate string[] UIEditorViewWidgetsDeletedEventHandler(string[] keys);
    public delegate void UIEditorViewTextEditionEndedEventHandler();
    public delegate void UIEditorViewTextEditionStartedEventHandler();
    /// <summary>
    /// Passes both the widget's new width and the grid width, so the handler can relate one to the
    /// other.
    /// </summary>
    public delegate void UIEditorViewWidgetResizedEventHandler(string key, double width, double gridWidth);
    /// <summary>
    /// Typing and text changes both return a WidgetChangedEventResult, so the view gets the
    /// handler's outcome back at once.
    /// </summary>
    public delegate WidgetChangedEventResult UIEditorViewTextTypingStartedEventHandler(string text, string neighborWidgetId, RelativePosition positionRelativeToWidget);
    public delegate void UIEditorViewTextTypingStoppedEventHandler();
    public delegate void UIEditorViewWidgetActionClickedEventHandler(string key);
    public delegate void UIEditorViewWidgetDisplayToggleChangedEventHandler(string key, double displayToggle);
    public delegate void UIEditorViewWidgetDoubleClickedEventHandler();
    public delegate GridLayout UIEditorViewGetGridLayoutEventHandler();
    public delegate WidgetChangedEventResult UIEditorViewWidgetTextChangedEventHandler(string key, string newText, UIEditorTextChangeType textChangeType);
    /// <summary>
    /// Takes several keys with one drop position and returns an array of bools; the delegate itself
    /// does not tie the two lengths together.
    /// </summary>
    public delegate bool[] UIEditorViewCanDropEventHandler(string[] keys, RelativePosition relativePosition);
    public delegate void UIEditorViewCaretPositionChangedEventHandler(string widgetId, RelativePosition relativePosition);
    public delegate GridInfo UIEditorViewGetGridInfoEventHandler();
    public delegate void UIEditorViewGenerateFinishedEventHandler();
    #endregion

    #region TreeView
    /// <summary>
    /// The clicked button's id is a double, the same type the selected-filter getter returns, so
    /// the two can be compared directly.
    /// </summary>
    public delegate void TreeViewButtonGroupFilterClickedEventHandler(double buttonId);
    public delegate void TreeViewDoubleClickNodeEventHandler(string nodeKey);
    public delegate void TreeViewMouseEnterNodeEventHandler(string nodeKey);
    public delegate void TreeViewMouseLeaveTreeEventHandler();
    public delegate void TreeViewNodeNameChangedEventHandler(string nodeKey, string newName);
    public delegate void TreeViewNodeInteractionItemClickedEventHandler(string nodeKey, double interactionItemId);
    /// <summary>
    /// The flag asks for the node's children to be expanded too; the collapse event takes the same
    /// kind of flag.
    /// </summary>
    public delegate void TreeViewNodeExpandedEventHandler(string nodeKey, bool expandChildren);
    public delegate void TreeViewNodeCollapsedEventHandler(string nodeKey, bool collapseChildren);
    public delegate void TreeViewFilterChangedEventHandler(string filter);
    public delegate void TreeViewNodeCheckChangedEventHandler(string nodeKey);
    public delegate ButtonGroupFilter[] TreeViewGetButtonsGroupFilterEventHandler();
    public delegate TreeNode[] TreeViewGetTreeDataEventHandler();
    public delegate double TreeViewGetSelectedButtonGroupFilterEventHandler();
    public delegate TelemetryInfoLegacy TreeViewGetTelemetryInfoEventHandler();
    public delegate string TreeViewGetNodeKeyForStarsAnimationEventHandler();
    /// <summary>
    /// String here is the same type as string elsewhere.
    /// </summary>
    public delegate void TreeViewAnimateStarsFailureEventHandler(String message);
    #endregion

    #region TreeAggregatorView
    public delegate TreeGroup[] TreeAggregatorViewGetTreeGroupsEventHandler();
    /// <summary>
    /// A tree is chosen by the pair of a group id and a tree id, both strings.
    /// </summary>
    public delegate void TreeAggregatorViewSelectedTreeChangedEventHandler(string treeGroupId, string treeId);
    #endregion
    
    #region TableEditorView
    /// <summary>
    /// The editor pushes its whole TableEditorInfo back on each change rather than a single field.
    /// </summary>
    public delegate void TableEditorViewTableInfoChangedEventHandler(TableEditorInfo data);
    public delegate void TableEditorViewViewReadyToCloseEventHandler(bool closingWithSuccess);
    #endregion

    #region ThemeEditorView
    /// <summary>
    /// Font and header sizes come as doubles, while colors, fonts, spacing and borders come as
    /// strings.
    /// </summary>
    public delegate void ThemeEditorViewFontSizeChangedEventHandler(double fontSize);
    public delegate void ThemeEditorViewHeaderSizeChangedEventHandler(double headerSize);
    public delegate ThemeProperties ThemeEditorViewGetThemeCustomizationEventHandler();
    public delegate string ThemeEditorViewGetUpdatedResourceEventHandler();
    public delegate void ThemeEditorViewNativeLookAndFeelSelectedEventHandler(bool arg);
    public delegate void ThemeEditorViewPrimaryColorSelectedEventHandler(string color);
    public delegate void ThemeEditorViewSecondaryColorSelectedEventHandler(string color);
    public delegate void ThemeEditorViewBackgroundColorSelectedEventHandler(string color);
    public delegate void ThemeEditorViewHeaderColorSelectedEventHandler(string color);
    public delegate void ThemeEditorViewShadowEffectChangedEventHandler(bool enabled);
    public delegate void ThemeEditorViewFontSelectedEventHandler(string font);
    public delegate void ThemeEditorViewSpacingSelectedEventHandler(string spacing);
    public delegate void ThemeEditorViewBorderSelectedEventHandler(string border);
    public delegate void ThemeEditorViewLoginBackgroundColorSelectedEventHandler(string color);
    public delegate void ThemeEditorViewLoginBackgroundColorGradientSelectedEventHandler(string gradient);
    public delegate void ThemeEditorViewLoginBackgroundSampleImageSelectedEventHandler(string imagePath);
    /// <summary>
    /// The uploaded image reaches the handler as two strings, its data and its name.
    /// </summary>
    public delegate void ThemeEditorViewLoginBackgroundImageUploadedEventHandler(string imageData, string imageName);
    /// <summary>
    /// A palette arrives as its label together with its ColorsProperties, while a palette built
    /// from an image arrives as a bare string array.
    /// </summary>
    public delegate void ThemeEditorViewPaletteSelectedEventHandler(string paletteLabel, ColorsProperties colors);
    public delegate void ThemeEditorViewPaletteFromImageUpdatedEventHandler(string[] customPalette);
    public delegate void ThemeEditorViewOpenThemeEditorOnSourceESpaceEventHandler();
    public delegate void ThemeEditorViewUndoResetStylesClickEventHandler();
    #endregion

    #region TranslationsEditorView
    public delegate void TranslationsEditorViewSearchValueChangedEventHandler(string searchString);
    public delegate void TranslationsEditorViewSelectedLocaleChangedEventHandler(string culture);
    public delegate void TranslationsEditorViewSelectedBehaviorChangedEventHandler(string behavior);
    public delegate void TranslationsEditorViewSynchronizeWithWorkspaceEventHandler();
    /// <summary>
    /// The clicked breadcrumb is identified by its position as a double rather than by a key.
    /// </summary>
    public delegate void TranslationsEditorViewBreadcrumbClickedEventHandler(double index);
    #endregion

    #region TextMergeEditorView
    public delegate void TextMergeEditorViewToggleDisplayAllDifferencesEventHandler();
    /// <summary>
    /// Sends both sides' diff ranges as start and length, plus a flag naming the editor the
    /// selection was made in.
    /// </summary>
    public delegate void TextMergeEditorViewTextSelectionChangedOnEditorEventHandler(bool isLeftEditor, double leftDiffRangeStart, double leftDiffRangeLength, double rightDiffRangeStart, double rightDiffRangeLength);
    /// <summary>
    /// Toggle and import are two ways of resolving the same conflict; each receives the
    /// DiffDecoration the user acted on.
    /// </summary>
    public delegate void TextMergeEditorViewResolveConflictWithToggleActionEventHandler(DiffDecoration decoration);
    public delegate void TextMergeEditorViewResolveConflictWithImportActionEventHandler(DiffDecoration decoration);
    public delegate TextMergeData TextMergeEditorViewGetTextMergeDataEventHandler();
    public delegate DiffDecoration[] TextMergeEditorViewGetDecorationsEventHandler();
    public delegate void TextMergeEditorViewMergedTextChangedEventHandler(string text);
    /// <summary>
    /// The getter and the changed event below both carry a MergeVersion, so the selected mode reads
    /// and writes as the same type.
    /// </summary>
    public delegate MergeVersion TextMergeEditorViewGetSelectedVisualizationModeEventHandler();
    public delegate void TextMergeEditorViewSelectedVisualizationModeChangedEventHandler(MergeVersion visualizationModeId);
    public delegate VisualizationMode[] TextMergeEditorViewGetVisualizationModesEventHandler();
    /// <summary>
    /// The flag tells the handler which of the two editors, left or right, became active.
    /// </summary>
    public delegate void TextMergeEditorViewEditorActivatedEventHandler(bool isLeftEditor);
    public delegate Layout TextMergeEditorViewGetLayoutEventHandler();
    #endregion

    #region TeamEditionView
    public delegate void TeamEditionViewLinkClickedEventHandler();
    #endregion

    #region WalkthroughStepView
    public delegate void WalkthroughStepViewNextStepButtonClickedEventHandler();
    public delegate void WalkthroughStepViewUrlTextClickedEventHandler();
    public delegate void WalkthroughStepViewCloseButtonClickedEventHandler();
    #endregion

    #region ViewDropTarget
    /// <summary>
    /// Returns a plain object, so callers must cast it to the drop target type they expect; the
    /// drag info, the allowed drop types and the event args are all passed in.
    /// </summary>
    public delegate object ViewDropTargetRequestedEventHandler(DragInfo dragInfo, AllowedDropTypes allowedDropTypes, IDragDropEventArgs dropTargetEventsArgs);
    #endregion

    #region VersionConflictView
    /// <summary>
    /// The view pulls the conflict details from its handler when it is shown.
    /// </summary>
    public delegate VersionConflictInfo VersionConflictViewGetVersionConflictInfoEventHandler();
    #endregion
}
