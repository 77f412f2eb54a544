/*
 * Contract for the UI editor module. The implementer raises Get events for the content definition,
 * base URL, device frame, grid info and grid layout. It also raises events for widget deletion,
 * resizing, display toggles, drop checks, text typing and editing, text changes, double clicks and
 * action clicks. Callers set flags, reach two toolbar modules, call Generate and the refresh
 * methods, query widget CSS and alignment by widget id, place the caret, and request a content
 * image.
 */
using ServiceStudio.View;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Presenter;

namespace ServiceStudio.View
{
    public interface IUIEditorViewModule
    {
        IUIEditorView View { get; }

        // Events
        event UIEditorViewCaretPositionChangedEventHandler CaretPositionChanged;
        event UIEditorViewGenerateFinishedEventHandler GenerateFinished;
        event UIEditorViewGetContentDefinitionEventHandler GetContentDefinition;
        event UIEditorViewGetBaseUrlEventHandler GetBaseUrl;
        event UIEditorViewGetDeviceFrameInfoEventHandler GetDeviceFrameInfo;
        
        event UIEditorViewGetGridInfoEventHandler GetGridInfo;
        event UIEditorViewGetGridLayoutEventHandler GetGridLayout;
        
        event UIEditorViewWidgetsDeletedEventHandler WidgetsDeleted;
        event UIEditorViewWidgetResizedEventHandler WidgetResized;
        event UIEditorViewWidgetDisplayToggleChangedEventHandler WidgetDisplayToggleChanged;
        event UIEditorViewCanDropEventHandler CanDrop;

        event UIEditorViewTextTypingStartedEventHandler TextTypingStarted;
        event UIEditorViewTextTypingStoppedEventHandler TextTypingStopped;
        event UIEditorViewTextEditionStartedEventHandler TextEditionStarted;
        event UIEditorViewTextEditionEndedEventHandler TextEditionEnded;
        event UIEditorViewWidgetTextChangedEventHandler WidgetTextChanged;
        event UIEditorViewWidgetDoubleClickedEventHandler WidgetDoubleClicked;
        event UIEditorViewWidgetActionClickedEventHandler WidgetActionClicked;

        // Properties
        bool IsScreenTemplate { get; set; }
        bool IsReadOnly { get; set; }
        string EmbeddedStylesheetUrl { get; set; }

        bool IsToolbarVisible { get; set; }
        bool UseOccludedElementsDetection { get; set; }

        IToolbarViewModule Toolbar { get; }
        IToolbarViewModule WidgetToolbar { get; }

        // Methods
        void Generate();
        void RefreshSelection();
        void EnsureSelectionIsVisible();
        void RefreshDeviceFrame();
        void RefreshGridInfo();

        void ShowGrid(string widgetId);
        void HideGrid();
        void RefreshGridLayout();
        
        /// <summary>
        /// The selection start and end are doubles passed together with the widget id.
        /// </summary>
        void SelectTextWidget(string widgetId, double selectionStart, double selectionEnd);

        bool WidgetBehavesAsBlock(string widgetId);
        string GetWidgetCssPropertyValue(string widgetId, string cssPropertyName);
        /// <summary>
        /// includeInherited chooses whether properties the widget inherits are returned as well.
        /// </summary>
        CssProperty[] GetWidgetCssProperties(string widgetId, bool includeInherited);
        CssProperty[] GetWidgetCssPropertiesIfClassApplied(string widgetId, string className);
        CssProperty GetWidgetCssPropertyAndSource(string widgetId, string cssPropertyName, bool includeInherited);
        string[] GetWidgetAlignmentTargets(string widgetId);
        void SetWidgetHovered(string widgetId);

        void ShowCaretAt(string widgetId, RelativePosition relativePosition);

        void SyncSelectionState();
        /// <summary>
        /// Image export has three steps: this call makes the request, TryGetContentImage returns
        /// the result as a string, and CancelContentImageRequest drops the request.
        /// </summary>
        void RequestContentImage(ImageFileType imageFileType);
        string TryGetContentImage();
        void CancelContentImageRequest();
    }
}
