using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.View;
using ServiceStudio.View.Debugger;
using System;
using System.Collections.Generic;

internal partial interface IPresenterFactory {

    /// <summary>
    /// Creates a new instance of a DialogEditorWindow.
    /// </summary>
    /// <typeparam name="TEditorPresenter">The type of EditorPresenter object that is wrapped by the created DialogEditorWindowPresenter.</typeparam>
    /// <param name="frameworkKey">The unique identifier for the new DialogEditorWindow.</param>
    /// <param name="parent">The presenter that spawned the new DialogEditorWindow.</param>
    /// <param name="view">The view object for the new DialogEditorWindow.</param>
    /// <param name="editorPresenterFactory">The factory function that will create the underlying EditorPresenter.</param>
    (IDialogEditorWindowPresenter dialog, TEditorPresenter editorPresenter) CreateDialogEditorWindow<TEditorPresenter>(string frameworkKey, IPresenter parent, IDialogWindowView view, Func<IPresenter, TEditorPresenter> editorPresenterFactory) where TEditorPresenter : IEditorPresenter;

    /// <summary>
    /// Creates a new instance of a dialog presenter.
    /// </summary>
    /// <param name="view">The view object for the new dialog.</param>
    ServiceStudio.Presenter.DialogWindows.IDialogPresenter CreateDialogPresenter(IDialogWindowView view, ITelemetryInteractionProvider telemetryInteractionProvider = null);

    /// <summary>
    /// Creates a new instance of an NamespaceOverloadListEditorWindow.
    /// </summary>
    /// <param name="view">The view object for the new NamespaceOverloadListEditorWindow.</param>
    ServiceStudio.Presenter.DialogWindows.IDialogPresenter CreateTwoOptionsDialogPresenter(IDialogWindowView view, ITelemetryInteractionProvider telemetryInteractionProvider = null);

    /// <summary>
    /// Creates a new instance of a MergeEditorPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new editor.</param>
    /// <param name="parent">The presenter that spawned the new editor.</param>
    /// <param name="view">The view object for the new editor.</param>
    /// <param name="parentPath">Parent path</param>
    IMergeEditorPresenter CreateMergeEditorPresenter(string frameworkKey, IPresenter parent, IMergeEditorView view, MatchTree matchTree, string parentPath, string fileName, Func<ServiceStudio.Presenter.Merge.IMergeActionResult> action);

    /// <summary>
    /// Creates a new instance of a DoublePresenter.
    /// </summary>
    /// <typeparam name="T">The type of IPresenter object that is wrapped by the created DoublePresenter.</typeparam>
    /// <param name="frameworkKey">The unique identifier for the new editor.</param>
    /// <param name="parent">The presenter that spawned the new editor.</param>
    /// <param name="view">The view object for the new editor.</param>
    /// <param name="presenterFactory">Presenter factory used to create the tabs</param>
    ServiceStudio.Presenter.Merge.DoublePresenter.IDoublePresenter CreateDoublePresenter<T>(string frameworkKey, IMergeEditorPresenter parent, IDoubleView view, MatchTree match, Func<string, string, IPresenter, (T left, T right, ServiceStudio.Presenter.Merge.DoublePresenter.IMatchElementsSelectionService)> presenterFactory, IPresenterPairComparer comparer) where T : IPresenter;

    /// <summary>
    /// Creates a new instance of a BottomPanePresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new BottomPane.</param>
    /// <param name="parent">The presenter that spawned the new BottomPane.</param>
    /// <param name="view">The view object for the new BottomPane.</param>
    IBottomPanePresenter CreateBottomPanePresenter(string frameworkKey, IPresenter parent, IBottomPaneView view);

    /// <summary>
    /// Creates a new instance of a DebuggerPane.
    /// </summary>
    /// <param name="frameworkKey">Unique identifier for the new pane to create.</param>
    /// <param name="parent">The bottom pane.</param>
    /// <param name="view">The DebuggerPane view.</param>
    IDebuggerPanePresenter CreateDebuggerPanePresenter(string frameworkKey, IBottomPanePresenter parent, IDebuggerPaneView view);

    /// <summary>
    /// Creates a new instance of a VerifyMessagesPanePresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new VerifyMessagesPane.</param>
    /// <param name="parent">The presenter that spawned the new VerifyMessagesPane.</param>
    /// <param name="view">The view object for the new VerifyMessagesPane.</param>
    IVerifyMessagesPanePresenter CreateVerifyMessagesPanePresenter(string frameworkKey, IBottomPanePresenter parent, IDataGridView view);

    /// <summary>
    /// Creates a new instance of a IServerMessagesPane.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new ServerMessagesPane.</param>
    /// <param name="parent">The presenter that spawned the new ServerMessagesPane.</param>
    /// <param name="view">The view object for the new ServerMessagesPane.</param>
    IServerMessagesPanePresenter CreateServerMessagesPanePresenter(string frameworkKey, int storageFormatVersion, IBottomPanePresenter parent, IDataGridView view, ESpace eSpace, int currentVersion);

    /// <summary>
    /// Creates a new instance of a IFindResultsPanePresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new IFindResultsPanePresenter.</param>
    /// <param name="parent">The presenter that spawned the new IFindResultsPanePresenter.</param>
    /// <param name="view">The view object for the new IFindResultsPanePresenter.</param>
    IFindResultsPanePresenter CreateFindResultsPanePresenter(string frameworkKey, IBottomPanePresenter parent, IDataGridView view, ESpace eSpace, Func<IEnumerable<FindResultsPaneEntry>, Pair<int, int>> searchFunction, bool allowSearchWhileTyping, string searchTerm);

    /// <summary>
    /// Creates a new instance of a IFindConsumersResultsPanePresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new IFindConsumersResultsPanePresenter.</param>
    /// <param name="parent">The presenter that spawned the new IFindConsumersResultsPanePresenter.</param>
    /// <param name="view">The view object for the new IFindConsumersResultsPanePresenter.</param>
    /// <param name="target">The object for which we are finding the consumers.</param>
    IFindConsumersResultsPanePresenter CreateFindConsumersResultsPanePresenter(string frameworkKey,
        IPresenter parent, IDataGridView view, ESpace eSpace, AbstractObject target, Action otherOperationCallback,
        IEnumerable<Pair<ObjectKey, string>> propertiesIdsToBeChanged);

    /// <summary>
    /// Creates a new instance of a LanguageInputPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new LanguageInputPresenter.</param>
    /// <param name="view">The view object for the new LanguageInputPresenter.</param>
    /// <param name="parent">The presenter that spawned the new LanguageInputPresenter.</param>
    /// <param name="editObject">The AbstractObject to be edited in the new LanguageInputPresenter.</param>
    /// <param name="editProperty">The property string of the property to be edited in the the new LanguageInputPresenter.</param>
    /// <param name="autoComplete">The AutoComplete Service of this Presenter.</param>
    /// <param name="decoration">The Decoration Service of this Presenter.</param>
    ILanguageInputPresenter CreateLanguageInputPresenter(string frameworkKey, ILanguageInputView view, IPresenter parent, AbstractObject editObject, PropertyDescriptor editProperty, Action<Action> setNewText, IAutoCompleteService? autoComplete = null, IDecorationService decoration = null, TelemetryInfoLegacy tInfo = default, string templateName = "", ServiceStudio.Presenter.LanguageValidators.ILanguageValidator languageValidator = null);

    /// <summary>
    /// Creates a new instance of a LanguageInputPresenter that is populated with the given rich text value.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new LanguageInputPresenter.</param>
    /// <param name="parent">The presenter that spawned the new LanguageInputPresenter.</param>
    /// <param name="view">The view object for the new LanguageInputPresenter.</param>
    ILanguageInputPresenter CreateSimpleLanguageInputPresenter(string frameworkKey, IPresenter parent, ILanguageInputView view, string richText, LanguageType language = LanguageType.CSharp, TelemetryInfoLegacy tInfo = default);

    /// <summary>
    /// Creates a new instance of a ExpressionEditorPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new ExpressionEditorPresenter.</param>
    /// <param name="parent">The presenter that spawned the new ExpressionEditorPresenter.</param>
    /// <param name="view">The view object for the new ExpressionEditorPresenter.</param>
    /// <param name="readOnly">Indicates whether the Expression Editor is in read-only mode or not.</param>
    /// <param name="editObject">The AbstractObject to be edited in the new ExpressionEditorPresenter.</param>
    /// <param name="editProperty">The property string of the property to be edited in the new ExpressionEditorPresenter.</param>
    IExpressionEditorPresenter CreateExpressionEditorPresenter(string frameworkKey, IPresenter parent, IExpressionEditorView view, bool readOnly, AbstractObject editObject, PropertyDescriptor editProperty);

    /// <summary>
    /// Creates a new instance of a Toolbar.
    /// </summary>
    /// <param name="view">The View of this Toolbar.</param>
    /// <param name="toolbarSize">The size of this toolbar.</param>
    /// <param name="toolbarType">The type of this toolbar.</param>
    /// <param name="toolbarSubMenuPosition">Indicates where submenus should be displayed.</param>
    IToolbarPresenter CreateToolbarPresenter(IToolbarView view, ToolbarSize toolbarSize = ToolbarSize.Small, ToolbarType toolbarType = ToolbarType.InApplication, ToolbarSubMenuPosition toolbarSubMenuPosition = ToolbarSubMenuPosition.RightCentered);

    /// <summary>
    /// Creates a new instance of a SearchBarPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new SearchBarPresenter.</param>
    /// <param name="parent">The presenter that spawned the new SearchBarPresenter.</param>
    /// <param name="view">The view object for the new SearchBarPresenter.</param>
    ISearchBarPresenter CreateSearchBarPresenter(string frameworkKey, IPresenter parent, ISearchBarView view, ISearchService searchService);

    /// <summary>
    /// Creates a new instance of a DebuggerStartTabPresenter.
    /// </summary>
    IDebuggerStartTabPresenter CreateDebuggerStartTabPresenter(string frameworkKey, IPresenter parent, IDebuggerStartTabView view);

    /// <summary>
    /// Creates a new instance of a ThreadTreePresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new ThreadTreePresenter.</param>
    /// <param name="parent">The presenter that spawned the new ThreadTreePresenter.</param>
    /// <param name="view">The view object for the new ThreadTreePresenter.</param>
    IThreadTreePresenter CreateThreadTreePresenter(string frameworkKey, IPresenter parent, ITreeView view, Func<IEnumerable<IThreadTreeElement>> getData);

    /// <summary>
    /// Creates a new instance of a DebuggerVariablesPresenter.
    /// </summary>
    IDebuggerVariablesPresenter CreateDebuggerVariablesPresenter(string frameworkKey, IPresenter parent, IDataGridView view, Func<VariableContainer[]> getVariables, string noContentMessage);

    /// <summary>
    /// Creates a new instance of a BreakPointListPresenter.
    /// </summary>
    IBreakpointListPresenter CreateBreakpointListPresenter(string frameworkKey, IPresenter parent, IListView view);

    /// <summary>
    /// Creates a new instance of a multiple editors presenter for use inside an aggregator.
    /// </summary>
    /// <param name="frameworkKey">The unique key for the new multiple editors presenter instance.</param>
    /// <param name="parent">The presenter that spawned the new instance.</param>
    /// <param name="view">The view to associate with the new instance.</param>
    IMultipleEditorsPresenter CreateMultipleEditorsPresenter(string frameworkKey, AbstractPresenter parent, IMultipleEditorsView view);

    /// <summary>
    /// Creates a new instance of an ESpace tree presenter.
    /// </summary>
    /// <param name="frameworkKey">The unique key for the new ESpace presenter instance.</param>
    /// <param name="parent">The presenter that spawned the new instance.</param>
    /// <param name="view">The view to associate with the new instance.</param>
    IESpaceTreePresenter CreateESpaceTreePresenter(string frameworkKey, IPresenter parent, MergeContext mergeContext, ITreeView view, string parentPath, string currentPath, Func<AbstractObject, bool>? includeObjectFilter = null);

    /// <summary>
    /// Creates a new instance of a LeftPanePresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new LeftPane.</param>
    /// <param name="parent">The presenter that spawned the new LeftPane.</param>
    /// <param name="view">The view object for the new LeftPane.</param>
    ILeftPanePresenter CreateLeftPanePresenter(string frameworkKey, IPresenter parent, ILeftPaneView view);

    /// <summary>
    /// Creates a new instance of a ToolsPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new Tools.</param>
    /// <param name="parent">The presenter that spawned the new Tools.</param>
    /// <param name="view">The view object for the new Tools.</param>
    IToolsPresenter CreateToolsPresenter(string frameworkKey, IPresenter parent, IToolsView view);

    /// <summary>
    /// Creates a new instance of a PropertiesPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new Properties.</param>
    /// <param name="parent">The presenter that spawned the new Properties.</param>
    /// <param name="context">The merge context associated with the new view</param>
    /// <param name="view">The view object for the new Properties.</param>
    /// <param name="configs">Properties Panel Configurations.</param>
    IPropertiesPresenter CreatePropertiesPresenter(string frameworkKey, IPresenter parent, MergeContext context, IPropertiesPanelView view, ServiceStudio.Presenter.PropertiesPanel.PropertiesConfigurations? configs = null);

    /// <summary>
    /// Creates a new instance of a PropertiesListPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new PropertiesListPresenter.</param>
    /// <param name="parent">The presenter that spawned the new PropertiesListPresenter.</param>
    /// <param name="context">The merge context</param>
    /// <param name="view">The view object for the new PropertiesListPresenter.</param>
    IPropertyEditorPresenter CreatePropertiesListPresenter(string frameworkKey, IPresenter parent, MergeContext context, IPropertiesListView view, bool isTopLevelList = false);

    /// <summary>
    /// Creates a new instance of a IndexesListPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new IndexesListPresenter.</param>
    /// <param name="parent">The presenter that spawned the new IndexesListPresenter.</param>
    /// <param name="context">The context</param>
    /// <param name="view">The view object for the new IndexesListPresenter.</param>
    IIndexesListPresenter CreateIndexesListPresenter(string frameworkKey, IPresenter parent, MergeContext context, IListView view, AbstractEntity entity);

    /// <summary>
    /// Creates a new instance of a QueryTestOutputsDataGridPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new QueryTestOutputsDataGridPresenter.</param>
    /// <param name="parent">The presenter that spawned the new QueryTestOutputsDataGridPresenter.</param>
    /// <param name="view">The view object for the new QueryTestOutputsDataGridPresenter.</param>
    ServiceStudio.Presenter.QueryEditors.IQueryTestOutputsDataGridPresenter CreateQueryTestOutputsDataGridPresenter(string frameworkKey, IPresenter parent, IDataGridView view, AdvancedQuery model, DataGridTelemetry telemetry, bool showAddButton = true);

    /// <summary>
    /// Creates a new instance of TestInputsDataGridPresenter
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new TestInputsDataGridPresenter.</param>
    /// <param name="parent">The presenter that spawned the new TestInputsDataGridPresenter.</param>
    /// <param name="view">The view object for the new TestInputsDataGridPresenter.</param>
    /// <param name="model">The model used to populate pre-generated variables and values in the new TestInputsDataGridPresenter.</param>
    /// <param name="telemetry">The telemetry of the new TestInputsDataGridPresenter.</param>
    /// <param name="showAddButton">Defines whether the "Add" button will appear. Defaults to true</param>
    ITestInputsDataGridPresenter CreateTestInputsDataGridPresenter(string frameworkKey, IPresenter parent, IDataGridView view, ITestableObject model, DataGridTelemetry telemetry, bool showAddButton = true, string screenReaderHintId = null);

    /// <summary>
    /// Creates a new instance of a RightPanePresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new RightPane.</param>
    /// <param name="parent">The presenter that spawned the new RightPane.</param>
    /// <param name="view">The view object for the new RightPane.</param>
    IRightPanePresenter CreateRightPanePresenter(string frameworkKey, IPresenter parent, IRightPaneView view);

    /// <summary>
    /// Creates a new instance of a TreeAggregatorPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new TreeAggregatorPresenter.</param>
    /// <param name="parent">The presenter that spawned the new TreeAggregatorPresenter.</param>
    /// <param name="view">The view object for the new TreeAggregatorPresenter.</param>
    /// <param name="presenters">The data presenters to show and use in the tree aggregator.</param>
    ITreeAggregatorPresenter CreateTreeAggregatorPresenter(string frameworkKey, IPresenter parent, ITreeAggregatorView view, IEnumerable<TreeInfo> presenters);

    /// <summary>
    /// Creates a new instance of a selection tree presenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new presenter.</param>
    /// <param name="parent">The parent editor of the new presenter.</param>
    /// <param name="mergeContext">The corresponding merge context.</param>
    /// <param name="view">The view object for the new presenter.</param>
    IWidgetTreeEditorPresenter CreateSelectionTreePresenter(string frameworkKey, IEditorWithSelectionPresenter parent, IDropTargetValidator dropTargetValidator, MergeContext mergeContext, WidgetOwnerFolder folder, ITreeView view, IWidgetErrorStateProvider errorStateProvider);

    /// <summary>
    /// Creates a new instance of a VersionConflictPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new VersionConflictPresenter.</param>
    /// <param name="view">The view object for the new VersionConflictPresenter.</param>
    VersionConflictBase CreateVersionConflictPresenter(string frameworkKey, string userLabel, string uploadedDate, string applicationName, IVersionConflictView view, bool isConflict = true, bool hasMergeUndo = false);

    /// <summary>
    /// Creates a new instance of a SelectItemPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new SelectItemPresenter.</param>
    /// <param name="view">The view object for the new SelectItemPresenter.</param>
    /// <param name="inputSize">The size of the item that is going to be selected in the new SelectItemPresenter.</param>
    ISelectItemPresenter CreateSelectItemPresenter(string frameworkKey, ISelectItemView view, string helpUrl, int waitCursorThreshold, InputSize inputSize, bool screenReaderHints, string selected = "", LoadItemsMode loadItemsMode = LoadItemsMode.Load);

    /// <summary>
    /// Creates a new instance of a ScheduleEditorPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new ScheduleEditorPresenter.</param>
    /// <param name="parent">The parent object for the new ScheduleEditorPresenter.</param>
    /// <param name="editObject">The AbstractObject to be edited in the new ScheduleEditorPresenter.</param>
    /// <param name="editProperty">The property string of the property to be edited in the new ScheduleEditorPresenter.</param>
    /// <param name="helpUrl">The help string for the new ScheduleEditorPresenter.</param>
    /// <param name="view">The view object for the new ScheduleEditorPresenter.</param>
    IEditorPresenterExtras CreateScheduleEditorPresenter(string frameworkKey, IPresenter parent, AbstractObject editObject, PropertyDescriptor editProperty, string newText, string helpUrl, IScheduleEditorView view);

    /// <summary>
    /// Creates a new instance of a ExecutedSQLPresenter.
    /// </summary>
    /// <typeparam name="TObject">The type of AbstractObject object to be edited in the new ExecutedSQLPresenter.</typeparam>
    /// <param name="frameworkKey">The unique identifier for the new ExecutedSQLPresenter.</param>
    /// <param name="parent">The presenter that spawned the new ExecutedSQLPresenter.</param>
    /// <param name="reference">The AbstractObject to be edited in the new ExecutedSQLPresenter.</param>
    /// <param name="propertyDescriptor">The property string of the ExecutedSQL in the the new ExecutedSQLPresenter.</param>
    /// <param name="view">The view object for the new ExecutedSQLPresenter.</param>
    ExecutedSqlPresenter2 CreateExecutedSqlPresenter<TObject, TDescriptor>(string frameworkKey, IPresenter parent, TObject reference, TDescriptor propertyDescriptor, IExecutedSQLView view) where TObject : AbstractObject where TDescriptor : PropertyDescriptor<TObject, string>;

    /// <summary>
    /// Creates a new instance of a TableEditorPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new TableEditorPresenter.</param>
    /// <param name="parent">The presenter that spawned the new TableEditorPresenter.</param>
    /// <param name="view">The view object for the new TableEditorPresenter.</param>
    /// <param name="model">The Table model which will be used to generate it's cotents.</param>
    /// <param name="owner">The owner that initiated the TableEditor.</param>
    ITableEditorPresenter CreateTableEditorPresenter(string frameworkKey, IPresenter parent, ITableEditorView view, Table? model = null, Guid? owner = null);

    /// <summary>
    /// Creates a new instance of a StatusBarPresenter.
    /// </summary>
    /// <param name="parent">The parent object for this StatusBarPresenter</param>
    /// <param name="view">The StatusBar view object</param>
    /// <param name="actionText">The message for the StatusBar. Use this parameter instead of calling the SetActionText method to avoid _UI_Action_Synchronized_ event.</param>
    /// <param name="asynchronous">Display the action text immediately if this value is true(s). On the other hand, if it is false(s) the SetActionText will wait for the StatusBarPresenter to be synchronized.</param>
    IStatusBarPresenter CreateStatusBarPresenter(ITopLevelPresenter parent, IStatusBarView view, string? actionText = null, bool asynchronous = true);

    /// <summary>
    /// Creates a new instance of a ElementPickerPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new ElementPickerPresenter.</param>
    /// <param name="parent">The parent object for the new ElementPickerPresenter.</param>
    /// <param name="view">The view object for the new ElementPickerPresenter.</param>
    /// <param name="dragging">True(s) if the items are dragged from the tree to another location, false(s) otherwise.</param>
    /// <param name="highlight">The text that the user wishes to highlight.</param>
    /// <param name="elements">List of the filtered elements for the picker.</param>
    /// <param name="editObject">The ScreenServices Query that will receive the new input/dataset.</param>
    /// <param name="editProperty">The property string regarding the new input/dataset.</param>
    /// <param name="maxChilds">The maximum number of childs when a search is performed.</param>
    IElementPickerPresenter CreateElementPickerPresenter(string frameworkKey, IPresenter parent, ITreeView view, bool dragging, string highlight, IEnumerable<IPickerElement> elements, AbstractObject? editObject, PropertyDescriptor editProperty, int maxChilds, string templateName);

    /// <summary>
    /// Creates a new instance of a ElementPickerPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new ElementPickerPresenter.</param>
    /// <param name="parent">The parent object for the new ElementPickerPresenter.</param>
    /// <param name="view">The view object for the new ElementPickerPresenter.</param>
    /// <param name="dragging">True(s) if the items are dragged from the tree to another location, false(s) otherwise.</param>
    /// <param name="highlight">The text that the user wishes to highlight.</param>
    /// <param name="elements">List of the filtered elements for the picker.</param>
    /// <param name="editObject">The ScreenServices Query that will receive the new input/dataset.</param>
    /// <param name="editProperty">The property string regarding the new input/dataset.</param>
    /// <param name="maxChilds">The maximum number of childs when a search is performed.</param>
    IElementPickerPresenter CreateSecondElementPickerPresenter(string frameworkKey, IPresenter parent, ITreeView view, bool dragging, string highlight, IEnumerable<IPickerElement> elements, AbstractObject? editObject, PropertyDescriptor editProperty, int maxChilds, string templateName);

    /// <summary>
    /// Creates a new instance of a SelectDataWidgetKindListPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new SelectDataWidgetKindListPresenter.</param>
    /// <param name="parent">The parent object for the new SelectDataWidgetKindListPresenter.</param>
    /// <param name="view">The view object for the new SelectDataWidgetKindListPresenter.</param>
    /// <param name="widgetKinds">List of the widget kinds that the user can pick from.</param>
    ISelectDataWidgetKindListPresenter CreateSelectDataWidgetKindListPresenter(string frameworkKey, IPresenter parent, IListView view, IEnumerable<IDraggableKind> widgetKinds);

    /// <summary>
    /// Creates a new instance of a ExtendedSelectDataPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new ExtendedSelectDataPresenter.</param>
    /// <param name="parent">The parent object for the new ExtendedSelectDataPresenter.</param>
    /// <param name="view">The view object for the new ExtendedSelectDataPresenter.</param>
    IExtendedSelectDataPresenter CreateExtendedSelectDataPresenter(string frameworkKey, IPresenter parent, IExtendedSelectDataView view);

    /// <summary>
    /// Creates a new instance of a ItemsPickerPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new ItemsPickerPresenter.</param>
    /// <param name="view">The view object for the new ItemsPickerPresenter.</param>
    /// <param name="elements">The list of elements that the user can choose from.</param>
    /// <param name="initialElements">The list of initially chosen elements.</param>
    /// <param name="helpUrl">The help string for the new ItemsPickerPresenter.</param>
    /// <param name="left">The type of the view for the left side of the presenter.</param>
    /// <param name="containDuplicatedObjects">Whether the list of chosen items contains duplications.</param>
    /// <param name="showCommandMenu">Shows the command menu in the top bar. Default is false.</param>
    IItemsPickerPresenter CreateItemsPickerPresenter(string frameworkKey, ITreeView view, IEnumerable<IPickerElement> elements, IEnumerable<IPickerElement> initialElements, string helpUrl, TreeType left = TreeType.TreeView, bool containDuplicatedObjects = false, bool showCommandMenu = false, bool noHighlight = false, string leftSelectedText = null, string rightSelectedText = null, string infoText = null);

    /// <summary>
    /// Creates a new instance of a LanguageEditorPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new LanguageEditorPresenter.</param>
    /// <param name="parent">The presenter that spawned the new LanguageEditorPresenter.</param>
    /// <param name="view">The view object for the new LanguageEditorPresenter.</param>
    /// <param name="properties">The list of AbstractObject and Property tuples that describe the properties to edit in the new LanguageEditorPresenter.</param>
    /// <param name="readOnly">Indicates whether the editor is in read-only mode or not.</param>
    ILanguageEditorPresenter CreateLanguageEditorPresenter(string frameworkKey, IPresenter parent, ILanguageEditorView view, IEnumerable<Pair<AbstractObject, PropertyDescriptor>> properties, bool readOnly);

    /// <summary>
    /// Creates a new instance of a LanguageEditorPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new editor.</param>
    /// <param name="parent">The presenter that spawned the new editor.</param>
    /// <param name="view">The view object for the new editor.</param>
    /// <param name="language">code of selected language</param>
    ILanguageEditorPresenter CreateLanguageEditorWithTypePresenter(string frameworkKey, IPresenter parent, ILanguageEditorView view, string code, string languageDescription, LanguageType language = LanguageType.CSharp);

    /// <summary>
    /// Builds the download presenter on a data grid view. It takes a top-level presenter as parent,
    /// not any presenter. The module info is nullable, so callers may pass only the module string
    /// and scenario when no module info is at hand.
    /// </summary>
    IDownloadPresenter CreateDownloadPresenter(string frameworkKey, ITopLevelPresenter parent, IDataGridView view, ModuleInfo? moduleInfo, string module, Scenario scenario);

    /// <summary>
    /// Creates a new instance of a AdvancedQueryEditorPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new AdvancedQueryEditorPresenter.</param>
    /// <param name="parent">The parent object for the new AdvancedQueryEditorPresenter.</param>
    /// <param name="view">The view object for the new AdvancedQueryEditorPresenter.</param>
    /// <param name="filter">The query that will be displayed in the new AdvancedQueryEditorPresenter.</param>
    /// <param name="descriptor">The property string regarding the new AdvancedQueryEditorPresenter.</param>
    ServiceStudio.Presenter.QueryEditors.IAdvancedQueryEditorPresenter CreateAdvancedQueryEditorPresenter(string frameworkKey, IPresenter parent, IAdvancedQueryEditorView view, AdvancedQuery filter, PropertyDescriptor descriptor);

    /// <summary>
    /// Creates a new instance of a ScopeTreePresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new ScopeTreePresenter.</param>
    /// <param name="parent">The parent object for the new ScopeTreePresenter.</param>
    /// <param name="mergeContext">The context to for the tree</param>
    /// <param name="view">The view object for the new ScopeTreePresenter.</param>
    /// <param name="entryRoot">The entry root object containing all the entries for the tree.</param>
    /// <param name="type">The type of user interaction that is going to occur while using the tree.</param>
    /// <param name="assignNode">The context where the tree is being opened.</param>
    /// <param name="allowLocals">Defines whether if the user is selecting an argument for a new SQL Query, allow him to selection local variable</param>
    IScopeTreePresenter CreateScopeTreePresenter(string frameworkKey, IPresenter parent, MergeContext mergeContext, ITreeView view, ServiceStudio.Scope.ScopeEntryRoot entryRoot, InteractionType type, Assign? assignNode, bool allowLocals, string? focusPath, bool showConfirmationMessage, string telemetryPreFix, bool enableScreenReaderViewOptions = true);

    /// <summary>
    /// Creates a new instance of a query tree presenter.
    /// </summary>
    /// <param name="frameworkKey">The unique key for the new query tree presenter instance.</param>
    /// <param name="parent">The presenter that spawned the new instance.</param>
    /// <param name="mergeContext">The merge context</param>
    /// <param name="view">The view to associate with the new instance.</param>
    /// <param name="query">The query that detains the objects to be displayed.</param>
    ServiceStudio.Presenter.QueryEditors.IQueryTreePresenter CreateQueryTreePresenter(string frameworkKey, IPresenter parent, MergeContext mergeContext, ITreeView view, AbstractQuery query);

    /// <summary>
    /// Creates a new instance of a FilteredObjectTreePresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new FilteredObjectTreePresenter.</param>
    /// <param name="parent">The parent object for the new FilteredObjectTreePresenter.</param>
    /// <param name="view">The view object for the new FilteredObjectTreePresenter.</param>
    /// <param name="template">The template string for the new FilteredObjectTreePresenter.</param>
    /// <param name="objectFilter">The object filter predicate for the new FilteredObjectTreePresenter.</param>
    /// <param name="collectionFilter">The collection filter predicate for the new FilteredObjectTreePresenter.</param>
    /// <param name="numDecimalPlaces">The maximum number of decimal decimal places to all NumericObjects. It does not affect the value itself, only how it is displayed in the Filtered Object Treee.</param>
    /// <param name="propertyName">The string for the property name used for naming the root node.</param>
    IFilteredObjectTreePresenter CreateFilteredObjectTreePresenter(string frameworkKey, IPresenter parent, ITreeView view, string template, Func<AbstractObject, string, bool , bool> objectFilter, Func<AbstractObject, CollectionMetadata, bool, string, bool> collectionFilter, int numDecimalPlaces, string propertyName);

    /// <summary>
    /// Creates a new instance of a record editor tree presenter.
    /// </summary>
    /// <param name="frameworkKey">The unique key for the new presenter instance.</param>
    /// <param name="parent">The presenter that spawned the new instance.</param>
    /// <param name="view">The view to associate with the new instance.</param>
    /// <param name="editObject">The AbstractObject to be edited in the new presenter.</param>
    /// <param name="editProperty">The property string of the property to be edited in the new presenter.</param>
    IRecordEditorTreePresenter CreateRecordEditorTreePresenter(string frameworkKey, IPresenter parent, ITreeView view, bool readOnly, string highlight, AbstractObject editObject, PropertyDescriptor editProperty, int maxChilds);

    /// <summary>
    /// Builds an installation presenter from a title, a description and a details text. It takes no
    /// parent presenter; the view is the only link to the interface.
    /// </summary>
    ISampleInstallationPresenter CreateInstallationPresenter(string frameworkKey, string title, string description, string details, IInstallationView view);

    /// <summary>
    /// Builds the onboarding dialog presenter from its view alone. It takes no key and no parent.
    /// </summary>
    IOnboardingDialogPresenter CreateOnboardingDialogPresenter(IOnboardingDialogView view);

    /// <summary>
    /// Builds the presenter for adding and removing references. The aggregator presenter is
    /// nullable and is passed separately from the parent. The manager supplies the references, and
    /// the target id names the object whose references are edited. The flags narrow the list to
    /// late dependencies only and switch cursors and downloads on or off.
    /// </summary>
    IAddRemoveReferencesPresenter CreateAddRemoveReferencesPresenter(string frameworkKey, IAggregatorPresenter? aggregatorPresenter, IPresenter parent, IAddRemoveReferencesView view, ServiceStudio.Presenter.AddRemoveReferences.ReferencesManager references, ObjectKey targetId, bool lateDependenciesOnly, ReferenceListMode mode, bool cursorsAndDownloadsEnabled);

    /// <summary>
    /// Builds a data grid presenter over a single variable container. The showAddButton flag has no
    /// default here, so every caller must state whether the Add button appears.
    /// </summary>
    IVariableContainerDataGridPresenter CreateVariableContainerDataGridPresenter(string frameworkKey, IPresenter parent, IDataGridView view, VariableContainer variableContainer, bool showAddButton);

    /// <summary>
    /// Variant of the add and remove references presenter without a parent presenter and without
    /// the cursors and downloads flag. The aggregator is nullable, as in the other overload.
    /// </summary>
    IAddRemoveReferencesPresenter CreateAddRemoveReferencesPresenter(string frameworkKey, IAggregatorPresenter? tableEditorAggregator, IAddRemoveReferencesView view, ServiceStudio.Presenter.AddRemoveReferences.ReferencesManager references, ObjectKey targetId, bool lateDependenciesOnly, ReferenceListMode mode);

    /// <summary>
    /// Builds a generic data grid presenter. Column and row behavior comes from the settings object
    /// for T. Its parent must be a top-level presenter. The CSAT source defaults to Generic when
    /// the caller names none.
    /// </summary>
    IDataGridPresenter<T> CreateDataGridPresenter<T>(string key, IDataGridBehaviors<T> settings, IDataGridView view, ITopLevelPresenter parent, CSATSource csatSource = CSATSource.Generic);

    /// <summary>
    /// Builds a generic tree presenter. T must be a reference type that is also a command target.
    /// The key service maps tree nodes of T to object keys. The logger is optional and defaults to
    /// null.
    /// </summary>
    ITreePresenter<T> CreateTreePresenter<T>(
            string key, ITreeView view, TreePresenterParameters parameters,
            ITreePresenterBehaviors<T> treeBehavior, ServiceStudio.Presenter.ObjectKeyService.IObjectKeyService<TreeViewNode<T>> objectKeyService,
            ServiceStudio.Common.Observability.ILogger logger = null)
            where T : class, ICommandTarget;

    /// <summary>
    /// Builds the reference tree presenter. It takes no framework key. The filters default to null
    /// and the maximum size defaults to 0.0, so callers that pass neither get no button filters and
    /// the zero size value.
    /// </summary>
    IReferenceTreePresenter CreateReferenceTreePresenter(IPresenter parent, ITreeView view, ServiceStudio.Presenter.AddRemoveReferences.ReferencesManager references, IReferenceTreeModeProvider provider, bool lateDependenciesOnly, ButtonGroupFilter[] filters = null, double maxSize = 0.0);

    /// <summary>
    /// Builds a list presenter over reference wrappers. The filter decides per list item whether it
    /// is shown. The allReferences and showIcon flags have no defaults.
    /// </summary>
    IReferenceListPresenter CreateReferenceListPresenter(IPresenter parent, IListView view, ServiceStudio.Presenter.AddRemoveReferences.ReferencesManager references, Func<ListItem<ServiceStudio.Presenter.AddRemoveReferences.IReferenceWrapper>, bool> filter, bool allReferences, bool showIcon);

    /// <summary>
    /// Builds the UI editor presenter for one widget owner within the given merge context.
    /// </summary>
    IUIEditorPresenter CreateUIEditorPresenter(string frameworkKey, IPresenter parent, MergeContext mergeContext, IUIEditorView view, IWidgetOwner widgetOwner);

    /// <summary>
    /// Builds the JavaScript editor presenter bound to a single JavaScript node.
    /// </summary>
    IJSEditorPresenter CreateJSEditorPresenter(string frameworkKey, IPresenter parent, IJSEditorView view, JavascriptNode javascriptNode);

    /// <summary>
    /// Builds the scope tree presenter for a JavaScript node. Unlike the editor, it also needs a
    /// merge context.
    /// </summary>
    IJSScopeTreePresenter CreateJSScopeTreePresenter(string frameworkKey, IPresenter parent, MergeContext mergeContext, ITreeView view, JavascriptNode javascriptNode);

    /// <summary>
    /// Builds the CSS editor presenter from a set of tab contents. The readOnly flag is required
    /// and has no default.
    /// </summary>
    ICssEditorPresenter CreateCssEditorPresenter(string frameworkKey, IPresenter parent, ICSSEditorView view, IEnumerable<ServiceStudio.Presenter.Editors.CSSEditorTabContent> editorTabContents, bool readOnly);

    /// <summary>
    /// Builds the styles editor presenter. Styles come from the given provider, and any presenter
    /// can act as parent.
    /// </summary>
    IStylesEditorPresenter CreateStylesEditorPresenter(string frameworkKey, IPresenter parent, ServiceStudio.Presenter.StylesEditor.IStylesProvider stylesProvider, IStylesEditorView view);

    /// <summary>
    /// Builds the widget styles editor presenter. Its parent must support alignment, and it takes
    /// an alignment helper in addition to the styles provider.
    /// </summary>
    IWidgetStylesEditorPresenter CreateWidgetStylesEditorPresenter(string frameworkKey, IPresenterWithAlignment parent, ServiceStudio.Presenter.StylesEditor.IStylesProvider stylesProvider, IStylesEditorView view, ServiceStudio.BuiltInBehaviors.Styles.IWidgetAlignmentHelper alignmentHelper);

    /// <summary>
    /// Creates a new instance of a DataSetEditorPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new DataSetEditorPresenter.</param>
    /// <param name="parent">The parent object for the new DataSetEditorPresenter.</param>
    /// <param name="mergeContext">Merge context of this view and presenter</param>
    /// <param name="view">The view object for the new DataSetEditorPresenter.</param>
    /// <param name="dataSet">The data set to be used in the new DataSetEditorPresenter.</param>
    IDataSetEditorPresenter CreateDataSetEditorPresenter(string frameworkKey, IPresenter parent, MergeContext mergeContext, IDataSetEditorView view, AbstractDataSet dataSet, ServiceStudio.Presenter.DataSetSmartAssistant.Telemetry.IDataSetEditionTelemetryManager telemetryManager);

    /// <summary>
    /// Builds the natural language presenter for a data set. It shares the data set editor view and
    /// telemetry manager with the data set editor, and it takes no framework key.
    /// </summary>
    INaturalLanguagePresenter CreateDataSetSmartAssistantPresenter(IPresenter parent, IDataSetEditorView dataSetEditorView, AbstractDataSet dataSet, ServiceStudio.Presenter.DataSetSmartAssistant.Telemetry.IDataSetEditionTelemetryManager telemetryManager);

    /// <summary>
    /// Creates a new instance of a text merge editor presenter.
    /// </summary>
    /// <param name="frameworkKey">The unique key for the new presenter instance.</param>
    /// <param name="parent">The presenter that spawned the new presenter instance.</param>
    /// <param name="view">Text merge editor view to associate with the new presenter instance.</param>
    /// <param name="objectA">Object A</param>
    /// <param name="propertyDescriptorA">Object A property descriptor.</param>
    ITextMergeEditorPresenter CreateTextMergeEditorPresenter(string frameworkKey, IMergeEditorPresenter? parent, ITextMergeEditorView view, AbstractObject objectA, PropertyDescriptor propertyDescriptorA, LanguageInputMode languageInputModeA);

    /// <summary>
    /// Creates a new instance of a text merge editor presenter.
    /// </summary>
    /// <param name="frameworkKey">The unique key for the new presenter instance.</param>
    /// <param name="parent">The presenter that spawned the new presenter instance.</param>
    /// <param name="view">Text merge editor view to associate with the new presenter instance.</param>
    /// <param name="match">The match in conflict.</param>
    /// <param name="contentMatchA">Content of Match A</param>
    /// <param name="propertyADiff">Text diff related to the Match A</param>
    /// <param name="contentMatchB">Content of Match B</param>
    /// <param name="propertyBDiff">Text diff related to the Match B</param>
    ITextMergeEditorPresenter CreateTextMergeEditorPresenter(string frameworkKey, IMergeEditorPresenter? parent, ITextMergeEditorView view, Match match, string contentMatchA, IEnumerable<ServiceStudio.Merge.LCS.LCSAtom> propertyADiff, string contentMatchB, IEnumerable<ServiceStudio.Merge.LCS.LCSAtom> propertyBDiff);

    /// <summary>
    /// Creates a new instance of a flow presenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new presenter.</param>
    /// <param name="parent">The parent object for the new presenter.</param>
    /// <param name="mergeContext">Merge context of this view and presenter</param>
    /// <param name="view">The view object for the new presenter.</param>
    /// <param name="model">The model object for the new presenter.</param>
    IFlowEditorPresenter CreateFlowPresenter(string frameworkKey, IPresenter parent, MergeContext mergeContext, IFlowView view, AbstractFlow model);

    /// <summary>
    /// Creates a new instance of a DatabaseListCatalogPresenter
    /// </summary>
    /// <remarks>It's used to generate the list of databases to choose.</remarks>
    /// <param name="frameworkKey">The unique identifier for the new presenter.</param>
    /// <param name="listEntries">The list of items to display in the list view.</param>
    /// <param name="initialEntry">The list entry to be initially selected</param>
    /// <param name="view">The view object for the new presenter.</param>
    /// <param name="messagesDescriptor">The localized string resources to be used in the presenter.</param>
    IDatabaseListCatalogPresenter CreateDatabaseListCatalogPresenter(string frameworkKey, IEnumerable<DatabaseListEntry> listEntries, DatabaseListEntry initialEntry, IDatabaseListView view, DatabaseListMessages messagesDescriptor);

    /// <summary>
    /// Creates a new instance of a NativeAppsPresenter.
    /// </summary>
    /// <param name="frameworkKey">The unique identifier for the new presenter.</param>
    /// <param name="parent">The presenter that spawned the new presenter.</param>
    /// <param name="view">The view object for the new presenter.</param>
    /// <param name="application">The Application Info object reference.</param>
    ServiceStudio.Presenter.NativeApps.INativeAppsPresenter CreateNativeAppsPresenter(string frameworkKey, ITopLevelPresenter parent, ServiceStudio.View.INativeAppsView view, ApplicationInfo application);

    /// <summary>
    /// Builds a top-level data grid presenter. Despite the name, the return type is the login list
    /// presenter interface.
    /// </summary>
    ILoginListPresenter CreateTopLevelDataGridPresenter(string frameworkKey, ITopLevelPresenter parent, IDataGridView view);

    /// <summary>
    /// Builds the top pane presenter. It uses the search service passed in, and takes no framework
    /// key.
    /// </summary>
    ITopPanePresenter CreateTopPanePresenter(ITopLevelPresenter parent, ITopPaneView view, ISearchService searchService);

    /// <summary>
    /// Builds the AI context suggestions presenter over suggestion items of T. It takes no parent
    /// and no key.
    /// </summary>
    ISuggestionsPresenter<T> CreateAIContextSuggestionsPresenter<T>(IAIContextSuggestionsMenuView view, IEnumerable<SuggestionItem<T>> suggestions);

    /// <summary>
    /// Builds the entity editor presenter for one entity within the given merge context.
    /// </summary>
    IEntityEditorPresenter CreateEntityEditorPresenter(string frameworkKey, IPresenter parent, MergeContext mergeContext, IEntityEditorView view, AbstractEntity entity);

    /// <summary>
    /// Builds the EULA presenter from its view alone.
    /// </summary>
    ServiceStudio.Presenter.Eula.IEulaPresenter CreateEulaPresenter(IEulaView view);

    /// <summary>
    /// Builds the presenter that lists entities for a client entity created from server entities.
    /// The readOnly flag is required and has no default.
    /// </summary>
    IClientEntityFromServerPresenter CreateClientEntityFromServerPresenter(string frameworkKey, IPresenter parent, IClientEntityFromServerView view, IEnumerable<AbstractEntity> entities, bool readOnly);

    /// <summary>
    /// Builds the translations editor for one locale of the given eSpace. Note that eSpace comes
    /// before parent in the argument order.
    /// </summary>
    ServiceStudio.Presenter.TranslationsEditor.ITranslationsEditorPresenter CreateTranslationsEditorPresenter(string frameworkKey, ESpace eSpace, IPresenter parent, ITranslationsEditorView view, ServiceStudio.Presenter.TranslationsEditor.ITranslationsHelper translationsHelper, Locale locale);

    /// <summary>
    /// Builds the data grid used inside the translations editor. Its parent must be a translations
    /// editor presenter.
    /// </summary>
    ServiceStudio.Presenter.TranslationsEditor.ITranslationsEditorDataGridPresenter CreateTranslationEditorDataGridPresenter(string frameworkKey, ServiceStudio.Presenter.TranslationsEditor.ITranslationsEditorPresenter parent, IDataGridView view, DataGridTelemetry telemetry);

    /// <summary>
    /// Builds the application list presenter. Its parent must be a server page presenter, and
    /// application updates come from the given update provider.
    /// </summary>
    IApplicationListPresenter CreateApplicationListPresenter(string frameworkKey, IServerPagePresenter parent, IApplicationListView view, IForgeApplicationsUpdateProvider updateProvider);

    /// <summary>
    /// Builds the application details presenter under a server page. The canEdit and canPublish
    /// flags are required. The openInstalledModule flag defaults to false.
    /// </summary>
    IApplicationDetailsPresenter CreateApplicationDetailsPresenter(string frameworkKey, IServerPagePresenter parent, IApplicationDetailsView view, ApplicationInfo application, ServiceStudio.Presenter.ApplicationOperations.IApplicationOperations operations, bool canEdit, bool canPublish, bool openInstalledModule = false);

    /// <summary>
    /// Builds the theme editor presenter for one theme.
    /// </summary>
    IThemeEditorPresenter CreateThemeEditorPresenter(string frameworkKey, IPresenter parent, ITheme theme, IThemeEditorView view);

    /// <summary>
    /// Builds the server page presenter. Its parent is an aggregator window, not a presenter.
    /// </summary>
    IServerPagePresenter CreateServerPagePresenter(string frameworkKey, IAggregatorWindow parent, IServerPageTopLevelView view);

    /// <summary>
    /// Builds the browser presenter under an aggregator window. It uses the package orchestrator
    /// passed in.
    /// </summary>
    IBridaNiaBrowserPresenter CreateBridaNiaBrowserPresenter(string frameworkKey, IAggregatorWindow parent, IBridaNiaBrowserView view, PackageOrchestrator packageOrchestrator);

    /// <summary>
    /// Builds the aggregator presenter under an aggregator window presenter, using the given server
    /// communications provider. The isStandalone flag defaults to false.
    /// </summary>
    IAggregatorPresenter CreateAggregatorPresenter(AggregatorWindowPresenter parent, IAggregatorView view, ServerCommunicationsProvider serverCommunicationsProvider, bool isStandalone = false);

    /// <summary>
    /// Builds the find and replace presenter. It takes a key and a view only, with no parent.
    /// </summary>
    IFindAndReplacePresenter CreateFindAndReplacePresenter(string frameworkKey, IFindAndReplaceView view);

    /// <summary>
    /// Creates a new instance of a Merge conflict undo warning presenter.
    /// </summary>
    /// <remarks>It's used to warn the user if he tries to undo changes to a merge conflicted file.</remarks>
    /// <param name="view">The view associated with the merge conflict undo warning presenter.</param>
    ServiceStudio.Presenter.MergeUndoWarning.IMergeUndoWarningPresenter CreateMergeUndoWarningPresenter(string frameworkKey, IMergeUndoWarningView view);

    /// <summary>
    /// Creates a new instance of a commit message presenter.
    /// </summary>
    /// <remarks>It's used to ask the user for the commit message.</remarks>
    /// <param name="view">The view associated with the commit message presenter.</param>
    ServiceStudio.Presenter.CommitMessage.ICommitMessagePresenter CreateCommitMessagePresenter(ICommitMessageView view);
}
