/*
 * Turns each presenter-creation request into an instance of the concrete presenter class behind
 * the requested interface, so callers depend only on presenter interfaces and on the shared object
 * held in Current. Most methods pass their arguments unchanged to one constructor. A few do more:
 * they choose between classes by inspecting an argument (the widget owner's type, the entity's
 * type), add values of their own (a navigation service from ServicesFactory, a fixed merge
 * context, a suffixed editor name), or go through a static CreateReadonlyInstance helper. Every
 * creation method is virtual and the constructor is protected, so a subclass can override single
 * creations and be installed through the internal setter of Current. The factory keeps no instance
 * fields, so calls do not depend on one another and can come in any order.
 */
using System;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.Observability;

/// <summary>
/// Implements IPresenterFactory with one virtual method per presenter kind. The class is internal,
/// so code outside this assembly reaches it only through the IPresenterFactory returned by Current,
/// and only through the members that interface exposes.
/// </summary>
internal class PresenterFactory : IPresenterFactory
{
    /// <summary>
    /// Shared entry point that callers read every time they need a presenter. It starts as a plain
    /// PresenterFactory built by the property initializer. Whatever is assigned later is what every
    /// subsequent read returns, so a replacement affects all creations made after the assignment
    /// and none made before it.
    /// </summary>
    public static IPresenterFactory Current
    {
        get;
        // Only code in this assembly can assign, typically to install a subclass or another
        // IPresenterFactory. Assigning null would make every later call of the form
        // Current.CreateX throw a NullReferenceException at the call site.
        internal set;
    } = new PresenterFactory();
    /// <summary>
    /// Protected, so instances come only from the initializer of Current or from subclasses, which
    /// call it implicitly and inherit every creation method they do not override.
    /// </summary>
    protected PresenterFactory()
    {
    }

    /// <summary>
    /// Wraps the given EULA view in an EulaPresenter. Nothing is checked here, so a null view is
    /// handled, or not, by the EulaPresenter constructor.
    /// </summary>
    public virtual ServiceStudio.Presenter.Eula.IEulaPresenter CreateEulaPresenter(ServiceStudio.View.IEulaView view)
    {
        return new ServiceStudio.Presenter.Eula.EulaPresenter(view);
    }

    /// <summary>
    /// Builds a dialog window presenter together with the editor presenter it hosts, and returns
    /// both as a tuple. The editor is not built here directly: editorConstructor is handed to the
    /// window presenter as a callback, and the window supplies the IPresenter argument when it
    /// invokes that callback.
    /// </summary>
    public virtual (ServiceStudio.Presenter.IDialogEditorWindowPresenter, TEditorPresenter) CreateDialogEditorWindow<TEditorPresenter>(string windowTitle, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.IDialogWindowView dialogWindowView, Func<ServiceStudio.Presenter.IPresenter, TEditorPresenter> editorConstructor)
        where TEditorPresenter : ServiceStudio.Presenter.IEditorPresenter
    {
        // Local captured by the lambda on the next line. It starts as default(TEditorPresenter),
        // which is null when TEditorPresenter is a class or interface type.
        TEditorPresenter editorPresenter = default(TEditorPresenter);
        // Tuple elements are evaluated left to right, so editorPresenter is read only after the
        // DialogEditorWindowPresenter constructor has returned. If that constructor invokes the
        // callback during construction, Item2 holds the editor built by editorConstructor. If the
        // callback runs later, Item2 keeps the default value (null for reference types), because
        // the tuple received a copy of the local and the later assignment updates only the
        // captured variable.
        return (new DialogEditorWindowPresenter(windowTitle, owner, dialogWindowView, presenter => editorPresenter = editorConstructor(presenter)), editorPresenter);
    }

    /// <summary>
    /// Creates the standard dialog presenter. An omitted telemetry provider is passed on as null,
    /// so the presenter has to cope with having no provider.
    /// </summary>
    public virtual ServiceStudio.Presenter.DialogWindows.IDialogPresenter CreateDialogPresenter(ServiceStudio.View.IDialogWindowView view, ITelemetryInteractionProvider telemetryInteractionProvider = null)
    {
        return new DialogWindowPresenter(view, telemetryInteractionProvider);
    }

    /// <summary>
    /// Takes exactly the same arguments as CreateDialogPresenter and returns the same interface,
    /// but builds a StandaloneDialogPresenter2. Callers pick the dialog flavour only by which of
    /// the two methods they call.
    /// </summary>
    public virtual ServiceStudio.Presenter.DialogWindows.IDialogPresenter CreateTwoOptionsDialogPresenter(ServiceStudio.View.IDialogWindowView view, ITelemetryInteractionProvider telemetryInteractionProvider = null)
    {
        return new StandaloneDialogPresenter2(view, telemetryInteractionProvider);
    }

    /// <summary>
    /// Builds the merge editor over a MatchTree. targetEnv and sourceEnv keep their order in the
    /// constructor call, so swapping them at the call site swaps them in the presenter.
    /// getBlockingAction is passed as a delegate and is not called here, so its result is produced
    /// whenever the presenter asks for it.
    /// </summary>
    public virtual ServiceStudio.Presenter.IMergeEditorPresenter CreateMergeEditorPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.IMergeEditorView viewInstance, ServiceStudio.Merge.MatchTree matchTree, string targetEnv, string sourceEnv, System.Func<ServiceStudio.Presenter.Merge.IMergeActionResult> getBlockingAction)
    {
        return new ServiceStudio.Presenter.MergeEditorPresenter(editorName, owner, viewInstance, matchTree, targetEnv, sourceEnv, getBlockingAction);
    }

    /// <summary>
    /// Builds a side-by-side merge presenter for panels of type TPresenter. panelsProvider is
    /// forwarded without being called. It takes two strings and an owner presenter and returns the
    /// left panel, the right panel and a selection service, so panel construction happens inside
    /// MergeDoublePresenter, not here.
    /// </summary>
    public virtual ServiceStudio.Presenter.Merge.DoublePresenter.IDoublePresenter CreateDoublePresenter<TPresenter>(string editorName, ServiceStudio.Presenter.IMergeEditorPresenter owner, ServiceStudio.View.IDoubleView viewInstance, ServiceStudio.Merge.MatchTree matchTree, System.Func<string, string, ServiceStudio.Presenter.IPresenter, (TPresenter left, TPresenter right, ServiceStudio.Presenter.Merge.DoublePresenter.IMatchElementsSelectionService)> panelsProvider, IPresenterPairComparer presenterPairComparer)
        where TPresenter : ServiceStudio.Presenter.IPresenter
    {
        return new MergeDoublePresenter<TPresenter>(editorName, owner, viewInstance, matchTree, panelsProvider, presenterPairComparer);
    }

    /// <summary>
    /// Creates the bottom pane for an editor. The debugger, verify-messages and server-messages
    /// pane methods below need an IBottomPanePresenter as their owner, so a bottom pane presenter
    /// must exist before any of those panes can be created.
    /// </summary>
    public virtual ServiceStudio.Presenter.IBottomPanePresenter CreateBottomPanePresenter(string editorName, ServiceStudio.Presenter.IPresenter editor, ServiceStudio.View.IBottomPaneView bottomPaneView)
    {
        return new ServiceStudio.Presenter.BottomPanePresenter(editorName, editor, bottomPaneView);
    }

    /// <summary>
    /// Creates the debugger pane. It requires a bottom pane presenter as owner, not just any
    /// IPresenter.
    /// </summary>
    public virtual ServiceStudio.Presenter.IDebuggerPanePresenter CreateDebuggerPanePresenter(string editorName, ServiceStudio.Presenter.IBottomPanePresenter owner, ServiceStudio.View.IDebuggerPaneView debuggerPaneView)
    {
        return new ServiceStudio.Presenter.DebuggerPanePresenter(editorName, owner, debuggerPaneView);
    }

    /// <summary>
    /// Creates the verification messages pane on a generic data grid view, owned by a bottom pane
    /// presenter.
    /// </summary>
    public virtual ServiceStudio.Presenter.IVerifyMessagesPanePresenter CreateVerifyMessagesPanePresenter(string editorName, ServiceStudio.Presenter.IBottomPanePresenter owner, ServiceStudio.View.IDataGridView view)
    {
        return new ServiceStudio.Presenter.VerifyMessagesPanePresenter(editorName, owner, view);
    }

    /// <summary>
    /// Creates the server messages pane. messagesStartIndex and moduleId are forwarded unchecked,
    /// so range and validity rules for them belong to ServerMessagesPanePresenter.
    /// </summary>
    public virtual ServiceStudio.Presenter.IServerMessagesPanePresenter CreateServerMessagesPanePresenter(string editorName, int messagesStartIndex, ServiceStudio.Presenter.IBottomPanePresenter owner, ServiceStudio.View.IDataGridView view, ServiceStudio.Model.ESpace esp, int moduleId)
    {
        return new ServiceStudio.Presenter.ServerMessagesPanePresenter(editorName, messagesStartIndex, owner, view, esp, moduleId);
    }

    /// <summary>
    /// Creates the find-results pane inside a bottom pane. SearchResultGoToFunction maps a sequence
    /// of result entries to a Pair&lt;int, int&gt; and is forwarded uncalled. removeFoundObject and
    /// searchedObjectName pass through as given.
    /// </summary>
    public virtual ServiceStudio.Presenter.IFindResultsPanePresenter CreateFindResultsPanePresenter(string editorName, ServiceStudio.Presenter.IBottomPanePresenter owner, ServiceStudio.View.IDataGridView view, ServiceStudio.Model.ESpace esp, System.Func<System.Collections.Generic.IEnumerable<ServiceStudio.View.FindResultsPaneEntry>, Pair<int, int>> SearchResultGoToFunction, bool removeFoundObject, string searchedObjectName)
    {
        return new ServiceStudio.Presenter.FindResultsPanePresenter(editorName, owner, view, esp, SearchResultGoToFunction, removeFoundObject, searchedObjectName);
    }

    /// <summary>
    /// Creates the find-consumers results pane. Unlike the find-results pane, its owner can be any
    /// IPresenter. additionalIgnoreList is forwarded without being enumerated here, so a lazily
    /// built sequence is evaluated by the presenter, possibly more than once.
    /// </summary>
    public virtual ServiceStudio.Presenter.IFindConsumersResultsPanePresenter CreateFindConsumersResultsPanePresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.IDataGridView view, ServiceStudio.Model.ESpace esp, ServiceStudio.Model.AbstractObject abstractObject, System.Action removeSearchResultsCallback, System.Collections.Generic.IEnumerable<Pair<BridaNia.ObjectKeys.ObjectKey, string>> additionalIgnoreList)
    {
        return new ServiceStudio.Presenter.FindConsumersResultsPanePresenter(editorName, owner, view, esp, abstractObject, removeSearchResultsCallback, additionalIgnoreList);
    }

    /// <summary>
    /// The factory takes viewInstance before owner, but the constructor receives owner before
    /// viewInstance, so arguments must follow this method's order, not the constructor's. Every
    /// optional argument is forwarded: the services and validator default to null, telemetryInfo to
    /// its default value and searchText to an empty string.
    /// </summary>
    public virtual ServiceStudio.Presenter.ILanguageInputPresenter CreateLanguageInputPresenter(string editorName, ServiceStudio.View.ILanguageInputView viewInstance, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.Model.AbstractObject documentedObject, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor targetPropertyDescriptor, System.Action<System.Action> updateTextBoxTextAction, ServiceStudio.Presenter.IAutoCompleteService autoCompleteService = null, ServiceStudio.Presenter.IDecorationService decorationService = null, ServiceStudio.View.TelemetryInfoLegacy telemetryInfo = default(ServiceStudio.View.TelemetryInfoLegacy), string searchText = "", ServiceStudio.Presenter.LanguageValidators.ILanguageValidator languageValidator = null)
    {
        return new ServiceStudio.Presenter.LanguageInputPresenter(editorName, owner, viewInstance, documentedObject, targetPropertyDescriptor, updateTextBoxTextAction, autoCompleteService, decorationService, telemetryInfo, searchText, languageValidator);
    }

    /// <summary>
    /// Goes through the static LanguageInputPresenter.CreateReadonlyInstance instead of a
    /// constructor, and only text and languageType describe the content. Omitted arguments default
    /// to LanguageType.BridaNiaLanguage and to the default telemetry info.
    /// </summary>
    public virtual ServiceStudio.Presenter.ILanguageInputPresenter CreateSimpleLanguageInputPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.ILanguageInputView viewInstance, string text, ServiceStudio.View.LanguageType languageType = ServiceStudio.View.LanguageType.BridaNiaLanguage, ServiceStudio.View.TelemetryInfoLegacy telemetryInfo = default(ServiceStudio.View.TelemetryInfoLegacy))
    {
        return ServiceStudio.Presenter.LanguageInputPresenter.CreateReadonlyInstance(editorName, owner, viewInstance, text, languageType, telemetryInfo);
    }

    /// <summary>
    /// Creates the list of references for the add/remove references feature. The include filter is
    /// a delegate evaluated per list item by the presenter. The two skip flags pass through
    /// unchanged.
    /// </summary>
    public virtual ServiceStudio.Presenter.IReferenceListPresenter CreateReferenceListPresenter(ServiceStudio.Presenter.IPresenter parent, ServiceStudio.View.IListView view, ServiceStudio.Presenter.AddRemoveReferences.ReferencesManager referencesPresenter, System.Func<ServiceStudio.View.ListItem<ServiceStudio.Presenter.AddRemoveReferences.IReferenceWrapper>, bool> includeFilter, bool skipToggleSelectedEvent, bool skipConfigureWarningLabels)
    {
        return new ServiceStudio.Presenter.ReferenceListPresenter(parent, view, referencesPresenter, includeFilter, skipToggleSelectedEvent, skipConfigureWarningLabels);
    }

    /// <summary>
    /// Creates a toolbar presenter. When arguments are omitted, it is small, of the primary type
    /// and has its sub-menu positioned at the top.
    /// </summary>
    public virtual ServiceStudio.Presenter.IToolbarPresenter CreateToolbarPresenter(ServiceStudio.View.IToolbarView toolbarView, ServiceStudio.View.ToolbarSize size = ServiceStudio.View.ToolbarSize.Small, ServiceStudio.View.ToolbarType type = ServiceStudio.View.ToolbarType.Primary, ServiceStudio.View.ToolbarSubMenuPosition subMenuPosition = ServiceStudio.View.ToolbarSubMenuPosition.Top)
    {
        return new ServiceStudio.Presenter.ToolbarPresenter(toolbarView, size, type, subMenuPosition);
    }

    /// <summary>
    /// Creates the starting tab of the debugger for the given owner and view.
    /// </summary>
    public virtual ServiceStudio.Presenter.IDebuggerStartTabPresenter CreateDebuggerStartTabPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.IDebuggerStartTabView view)
    {
        return new ServiceStudio.Presenter.DebuggerStartTabPresenter(editorName, owner, view);
    }

    /// <summary>
    /// Creates the debugger thread tree. debugThreadsGenerator is forwarded uncalled, so the thread
    /// list is produced whenever the presenter invokes it rather than when the presenter is
    /// created.
    /// </summary>
    public virtual ServiceStudio.Presenter.IThreadTreePresenter CreateThreadTreePresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.ITreeView view, System.Func<System.Collections.Generic.IEnumerable<ServiceStudio.View.Debugger.IThreadTreeElement>> debugThreadsGenerator)
    {
        return new ServiceStudio.Presenter.ThreadTreePresenter(editorName, owner, view, debugThreadsGenerator);
    }

    /// <summary>
    /// Unlike most methods here, this one supplies a dependency itself: it calls
    /// ServicesFactory.Instance.CreateVariablesNavigationService on each invocation and passes the
    /// result before treeName. debugVariables stays a delegate, so the variable containers are
    /// fetched when the presenter invokes it.
    /// </summary>
    public virtual ServiceStudio.Presenter.IDebuggerVariablesPresenter CreateDebuggerVariablesPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.IDataGridView view, System.Func<ServiceStudio.View.Debugger.VariableContainer[]> debugVariables, string treeName)
    {
        return new ServiceStudio.Presenter.DebuggerVariablesPresenter(editorName, owner, view, debugVariables, ServiceStudio.Presenter.ServicesFactory.Instance.CreateVariablesNavigationService(), treeName);
    }

    /// <summary>
    /// Creates the breakpoint list on a list view.
    /// </summary>
    public virtual ServiceStudio.Presenter.IBreakpointListPresenter CreateBreakpointListPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.IListView view)
    {
        return new ServiceStudio.Presenter.BreakpointListPresenter(editorName, owner, view);
    }

    /// <summary>
    /// The owner must be an AbstractPresenter rather than any IPresenter, and the concrete class
    /// built is MultipleEditorsPresenter2.
    /// </summary>
    public virtual ServiceStudio.Presenter.IMultipleEditorsPresenter CreateMultipleEditorsPresenter(string editorName, ServiceStudio.Presenter.AbstractPresenter owner, ServiceStudio.View.IMultipleEditorsView viewInstance)
    {
        return new MultipleEditorsPresenter2(editorName, owner, viewInstance);
    }

    /// <summary>
    /// Creates the module tree for the given merge context. tf and sf are forwarded as they stand.
    /// When no include filter is given, null reaches the presenter.
    /// </summary>
    public virtual ServiceStudio.Presenter.IESpaceTreePresenter CreateESpaceTreePresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.Presenter.MergeContext mergeContext, ServiceStudio.View.ITreeView view, string tf, string sf, System.Func<ServiceStudio.Model.AbstractObject, bool> includeFilter = null)
    {
        return new ServiceStudio.Presenter.ESpaceTreePresenter(editorName, owner, mergeContext, view, tf, sf, includeFilter);
    }

    /// <summary>
    /// Creates the left pane presenter for the given owner and view.
    /// </summary>
    public virtual ServiceStudio.Presenter.ILeftPanePresenter CreateLeftPanePresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.ILeftPaneView view)
    {
        return new ServiceStudio.Presenter.LeftPanePresenter(editorName, owner, view);
    }

    /// <summary>
    /// Creates the tools presenter for the given owner and view.
    /// </summary>
    public virtual ServiceStudio.Presenter.IToolsPresenter CreateToolsPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.IToolsView view)
    {
        return new ServiceStudio.Presenter.ToolsPresenter(editorName, owner, view);
    }

    /// <summary>
    /// Creates the properties panel. Passing no configurations forwards null, leaving
    /// PropertiesPanelPresenter to decide what that means.
    /// </summary>
    public virtual ServiceStudio.Presenter.IPropertiesPresenter CreatePropertiesPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.Presenter.MergeContext mergeContext, ServiceStudio.View.IPropertiesPanelView viewInstance, ServiceStudio.Presenter.PropertiesPanel.PropertiesConfigurations configurations = null)
    {
        return new ServiceStudio.Presenter.PropertiesPanelPresenter(editorName, owner, mergeContext, viewInstance, configurations);
    }

    /// <summary>
    /// Returns a PropertiesListPresenter typed only as IPropertyEditorPresenter.
    /// skipConvertPropertiesVisibility defaults to false.
    /// </summary>
    public virtual IPropertyEditorPresenter CreatePropertiesListPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.Presenter.MergeContext mergeContext, ServiceStudio.View.IPropertiesListView viewInstance, bool skipConvertPropertiesVisibility = false)
    {
        return new ServiceStudio.Presenter.PropertiesListPresenter(editorName, owner, mergeContext, viewInstance, skipConvertPropertiesVisibility);
    }

    /// <summary>
    /// Creates the list of indexes for one entity in the given merge context.
    /// </summary>
    public virtual ServiceStudio.Presenter.IIndexesListPresenter CreateIndexesListPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.Presenter.MergeContext mergeContext, ServiceStudio.View.IListView view, ServiceStudio.Model.AbstractEntity entity)
    {
        return new ServiceStudio.Presenter.IndexesListPresenter(editorName, owner, mergeContext, view, entity);
    }

    /// <summary>
    /// Creates the data grid that shows test outputs of an advanced query. validateCurrentValue
    /// defaults to true when omitted.
    /// </summary>
    public virtual ServiceStudio.Presenter.QueryEditors.IQueryTestOutputsDataGridPresenter CreateQueryTestOutputsDataGridPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.IDataGridView view, ServiceStudio.Model.Nodes.AdvancedQuery query, ServiceStudio.View.DataGridTelemetry telemetry, bool validateCurrentValue = true)
    {
        return new ServiceStudio.Presenter.QueryEditors.QueryTestOutputsDataGridPresenter(editorName, owner, view, query, telemetry, validateCurrentValue);
    }

    /// <summary>
    /// Creates the data grid of test inputs for any ITestableObject. validateCurrentValue defaults
    /// to true and actionId to null.
    /// </summary>
    public virtual ServiceStudio.Presenter.ITestInputsDataGridPresenter CreateTestInputsDataGridPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.IDataGridView view, ServiceStudio.Model.Interfaces.ITestableObject testableObject, ServiceStudio.View.DataGridTelemetry telemetry, bool validateCurrentValue = true, string actionId = null)
    {
        return new ServiceStudio.Presenter.TestInputsDataGridPresenter(editorName, owner, view, testableObject, telemetry, validateCurrentValue, actionId);
    }

    /// <summary>
    /// Creates the right pane presenter for the given owner and view.
    /// </summary>
    public virtual ServiceStudio.Presenter.IRightPanePresenter CreateRightPanePresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.IRightPaneView view)
    {
        return new ServiceStudio.Presenter.RightPanePresenter(editorName, owner, view);
    }

    /// <summary>
    /// Creates a presenter that groups several trees described by TreeInfo entries. The sequence is
    /// forwarded without being enumerated.
    /// </summary>
    public virtual ServiceStudio.Presenter.ITreeAggregatorPresenter CreateTreeAggregatorPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.ITreeAggregatorView view, System.Collections.Generic.IEnumerable<ServiceStudio.Presenter.TreeInfo> trees)
    {
        return new ServiceStudio.Presenter.TreeAggregatorPresenter(editorName, owner, view, trees);
    }

    /// <summary>
    /// Chooses the tree class from the widget owner's runtime type; all other arguments are
    /// identical for both classes. widgetOwnerFolder itself must not be null, because its
    /// WidgetOwner property is read before any presenter is built.
    /// </summary>
    public virtual IWidgetTreeEditorPresenter CreateSelectionTreePresenter(string editorName, ServiceStudio.Presenter.IEditorWithSelectionPresenter owner, IDropTargetValidator dropTargetValidator, ServiceStudio.Presenter.MergeContext mergeContext, WidgetOwnerFolder widgetOwnerFolder, ServiceStudio.View.ITreeView toolView, IWidgetErrorStateProvider widgetErrorStateProvider)
    {
        // The is test also matches subclasses of AbstractContentNode. A null WidgetOwner fails the
        // test, so the code falls through to WidgetTreePresenter.
        if (widgetOwnerFolder.WidgetOwner is ServiceStudio.Model.Nodes.AbstractContentNode)
        {
            return new PreviewTreePresenter(editorName, owner, dropTargetValidator, mergeContext, widgetOwnerFolder, toolView, widgetErrorStateProvider);
        }
        return new WidgetTreePresenter(editorName, owner, dropTargetValidator, mergeContext, widgetOwnerFolder, toolView, widgetErrorStateProvider);
    }

    /// <summary>
    /// Unlike most methods, this returns the concrete base type VersionConflictBase instead of an
    /// interface. isRemoteConflict and isBaseConflict pass through as independent flags, and
    /// nothing here stops both from being true.
    /// </summary>
    public virtual VersionConflictBase CreateVersionConflictPresenter(string editorName, string iconResource, string text, string toolTiptext, ServiceStudio.View.IVersionConflictView parametersView, bool isRemoteConflict, bool isBaseConflict)
    {
        return new VersionConflictPresenter(editorName, iconResource, text, toolTiptext, parametersView, isRemoteConflict, isBaseConflict);
    }

    /// <summary>
    /// Creates a select-item control presenter. maxValue is forwarded unchecked. The placeholder
    /// defaults to an empty string and the loading mode to LoadItemsMode.DynamicLoading.
    /// </summary>
    public virtual ServiceStudio.Presenter.ISelectItemPresenter CreateSelectItemPresenter(string editorName, ServiceStudio.View.ISelectItemView view, string labelText, int maxValue, ServiceStudio.View.InputSize inputSize, bool showInputEnumIcon, string selectItemDefaultPlaceHolder = "", ServiceStudio.View.LoadItemsMode loadItemsMode = ServiceStudio.View.LoadItemsMode.DynamicLoading)
    {
        return new ServiceStudio.Presenter.SelectItemPresenter(editorName, view, labelText, maxValue, inputSize, showInputEnumIcon, selectItemDefaultPlaceHolder, loadItemsMode);
    }

    /// <summary>
    /// Creates the schedule editor. The date and time arrive as separate texts and are forwarded
    /// unparsed, so any format checking happens in SchedulePresenter.
    /// </summary>
    public virtual IEditorPresenterExtras CreateScheduleEditorPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.Model.AbstractObject documentedObject, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor targetPropertyDescriptor, string dateText, string timeText, ServiceStudio.View.IScheduleEditorView view)
    {
        return new SchedulePresenter(editorName, owner, documentedObject, targetPropertyDescriptor, dateText, timeText, view);
    }

    /// <summary>
    /// The constraints tie the property descriptor to the same TObject and to a string value, so
    /// only string-valued properties of that object type compile here. The result is typed as
    /// ExecutedSqlPresenter2 while the concrete class is the generic ExecutedSqlPresenter.
    /// </summary>
    public virtual ExecutedSqlPresenter2 CreateExecutedSqlPresenter<TObject, TExecutedSQLPropertyDescriptor>(string editorName, ServiceStudio.Presenter.IPresenter owner, TObject abstractObject, TExecutedSQLPropertyDescriptor propertyDescriptor, ServiceStudio.View.IExecutedSQLView viewInstance)
        where TObject : ServiceStudio.Model.AbstractObject
        where TExecutedSQLPropertyDescriptor : ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<TObject, string>
    {
        return new ExecutedSqlPresenter<TObject, TExecutedSQLPropertyDescriptor>(editorName, owner, abstractObject, propertyDescriptor, viewInstance);
    }

    /// <summary>
    /// Creates the table editor. Both the widget and its Guid are optional and forwarded as null
    /// when omitted, so TableEditorPresenter decides what to do when neither, one or both are
    /// supplied.
    /// </summary>
    public virtual ServiceStudio.Presenter.ITableEditorPresenter CreateTableEditorPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.ITableEditorView viewInstance, ServiceStudio.Model.WebWidgets.Table widget = null, System.Guid? widgetId = null)
    {
        return new ServiceStudio.Presenter.TableEditorPresenter(editorName, owner, viewInstance, widget, widgetId);
    }

    /// <summary>
    /// Creates the status bar for a top-level presenter. formatSymbols defaults to true and
    /// extensionErrorInitial to null.
    /// </summary>
    public virtual ServiceStudio.Presenter.IStatusBarPresenter CreateStatusBarPresenter(ServiceStudio.Presenter.ITopLevelPresenter owner, ServiceStudio.View.IStatusBarView view, string extensionErrorInitial = null, bool formatSymbols = true)
    {
        return new ServiceStudio.Presenter.StatusBarPresenter(owner, view, extensionErrorInitial, formatSymbols);
    }

    /// <summary>
    /// Creates the element picker over a sequence of picker elements. maxNumberOfItems and
    /// initialSelectedItemsText are forwarded unchecked.
    /// </summary>
    public virtual ServiceStudio.Presenter.IElementPickerPresenter CreateElementPickerPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.ITreeView view, bool expandToLevel, string defaultTreeSearchText, System.Collections.Generic.IEnumerable<ServiceStudio.Presenter.IPickerElement> treeElements, ServiceStudio.Model.AbstractObject documentedObject, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor targetPropertyDescriptor, int maxNumberOfItems, string initialSelectedItemsText)
    {
        return new ServiceStudio.Presenter.ElementPickerPresenter(editorName, owner, view, expandToLevel, defaultTreeSearchText, treeElements, documentedObject, targetPropertyDescriptor, maxNumberOfItems, initialSelectedItemsText);
    }

    /// <summary>
    /// Takes exactly the same arguments as CreateElementPickerPresenter but builds a
    /// SourceRecordListPickerPresenter, returned through the same interface.
    /// </summary>
    public virtual ServiceStudio.Presenter.IElementPickerPresenter CreateSecondElementPickerPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.ITreeView view, bool expandToLevel, string defaultTreeSearchText, System.Collections.Generic.IEnumerable<ServiceStudio.Presenter.IPickerElement> treeElements, ServiceStudio.Model.AbstractObject documentedObject, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor targetPropertyDescriptor, int maxNumberOfItems, string initialSelectedItemsText)
    {
        return new ServiceStudio.Presenter.SourceRecordListPickerPresenter(editorName, owner, view, expandToLevel, defaultTreeSearchText, treeElements, documentedObject, targetPropertyDescriptor, maxNumberOfItems, initialSelectedItemsText);
    }

    /// <summary>
    /// Callers cannot choose the merge context here: MergeContext.ForMerge is always passed to the
    /// presenter.
    /// </summary>
    public virtual ServiceStudio.Presenter.ISelectDataWidgetKindListPresenter CreateSelectDataWidgetKindListPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.IListView listView, System.Collections.Generic.IEnumerable<ServiceStudio.Model.IDraggableKind> draggableKinds)
    {
        return new ServiceStudio.Presenter.SelectDataWidgetKindListPresenter(editorName, owner, ServiceStudio.Presenter.MergeContext.ForMerge, listView, draggableKinds);
    }

    /// <summary>
    /// Creates the extended select-data presenter for the given owner and view.
    /// </summary>
    public virtual ServiceStudio.Presenter.IExtendedSelectDataPresenter CreateExtendedSelectDataPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.IExtendedSelectDataView viewInstance)
    {
        return new ServiceStudio.Presenter.ExtendedSelectDataPresenter(editorName, owner, viewInstance);
    }

    /// <summary>
    /// Creates a checkable item picker over allElements, with initiallyChecked forwarded
    /// separately. When omitted, the tree type is Normal, grouping, expansion and rounding are off,
    /// and the three tooltip and placeholder texts are null.
    /// </summary>
    public virtual ServiceStudio.Presenter.IItemsPickerPresenter CreateItemsPickerPresenter(string editorName, ServiceStudio.View.ITreeView treeViewInstance, System.Collections.Generic.IEnumerable<ServiceStudio.Presenter.IPickerElement> allElements, System.Collections.Generic.IEnumerable<ServiceStudio.Presenter.IPickerElement> initiallyChecked, string defaultTreeSearchText, ServiceStudio.View.TreeType treeType = ServiceStudio.View.TreeType.Normal, bool showGroups = false, bool expandToLevel = false, bool enableRounding = false, string tooltipPlaceholder = null, string noTreeItemsPlaceholder = null, string tooltipToBeCopied = null)
    {
        return new ServiceStudio.Presenter.ItemsPickerPresenter(editorName, treeViewInstance, allElements, initiallyChecked, defaultTreeSearchText, treeType, showGroups, expandToLevel, enableRounding, tooltipPlaceholder, noTreeItemsPlaceholder, tooltipToBeCopied);
    }

    /// <summary>
    /// Builds a language editor over object and property-descriptor pairs. isExpression is
    /// forwarded to the constructor as given.
    /// </summary>
    public virtual ServiceStudio.Presenter.ILanguageEditorPresenter CreateLanguageEditorPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.ILanguageEditorView languageEditorView, System.Collections.Generic.IEnumerable<Pair<ServiceStudio.Model.AbstractObject, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor>> documentedObjectPropertiesPair, bool isExpression)
    {
        return new ServiceStudio.Presenter.LanguageEditorPresenter(editorName, owner, languageEditorView, documentedObjectPropertiesPair, isExpression);
    }

    /// <summary>
    /// Like CreateSimpleLanguageInputPresenter, this goes through a static CreateReadonlyInstance
    /// helper rather than a constructor. The language type defaults to
    /// LanguageType.BridaNiaLanguage.
    /// </summary>
    public virtual ServiceStudio.Presenter.ILanguageEditorPresenter CreateLanguageEditorWithTypePresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.ILanguageEditorView languageEditorView, string text, string tooltipText, ServiceStudio.View.LanguageType languageType = ServiceStudio.View.LanguageType.BridaNiaLanguage)
    {
        return ServiceStudio.Presenter.LanguageEditorPresenter.CreateReadonlyInstance(editorName, owner, languageEditorView, text, tooltipText, languageType);
    }

    /// <summary>
    /// Creates the expression editor. isConditionExpression and the main property descriptor pass
    /// straight to the constructor.
    /// </summary>
    public virtual ServiceStudio.Presenter.IExpressionEditorPresenter CreateExpressionEditorPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.IExpressionEditorView viewInstance, bool isConditionExpression, ServiceStudio.Model.AbstractObject documentedObject, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor mainPropertyDescriptor)
    {
        return new ServiceStudio.Presenter.ExpressionEditorPresenter(editorName, owner, viewInstance, isConditionExpression, documentedObject, mainPropertyDescriptor);
    }

    /// <summary>
    /// Like CreateDebuggerVariablesPresenter, this asks ServicesFactory.Instance for a variables
    /// navigation service on each call and appends it as the last constructor argument. Here the
    /// variables come as one VariableContainer value rather than as a delegate.
    /// </summary>
    public virtual ServiceStudio.Presenter.IVariableContainerDataGridPresenter CreateVariableContainerDataGridPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.IDataGridView view, ServiceStudio.View.Debugger.VariableContainer debugVariables, bool setNewDebugVariables)
    {
        return new ServiceStudio.Presenter.VariableContainerDataGridPresenter(editorName, owner, view, debugVariables, setNewDebugVariables, ServiceStudio.Presenter.ServicesFactory.Instance.CreateVariablesNavigationService());
    }

    /// <summary>
    /// sourceModule is declared nullable, so callers may pass null for it. The extract path and the
    /// scenario are forwarded unchecked.
    /// </summary>
    public virtual ServiceStudio.Presenter.IDownloadPresenter CreateDownloadPresenter(string editorName, ServiceStudio.Presenter.ITopLevelPresenter owner, ServiceStudio.View.IDataGridView view, ServiceStudio.ServerCommunications.API.ModuleInfo? sourceModule, string extractDestinationPath, ServiceStudio.Presenter.Scenario currentScenario)
    {
        return new ServiceStudio.Presenter.DownloadPresenter(editorName, owner, view, sourceModule, extractDestinationPath, currentScenario);
    }

    /// <summary>
    /// Creates the advanced query editor for one query node and its target property descriptor.
    /// </summary>
    public virtual ServiceStudio.Presenter.QueryEditors.IAdvancedQueryEditorPresenter CreateAdvancedQueryEditorPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.IAdvancedQueryEditorView view, ServiceStudio.Model.Nodes.AdvancedQuery advancedQuery, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor targetPropertyDescriptor)
    {
        return new ServiceStudio.Presenter.QueryEditors.AdvancedQueryEditorPresenter(editorName, owner, view, advancedQuery, targetPropertyDescriptor);
    }

    /// <summary>
    /// Every one of the twelve arguments is forwarded in the same order it is received. The five
    /// bool and string options sit next to each other, so a swapped argument at a call site still
    /// compiles and changes the tree's behaviour.
    /// </summary>
    public virtual ServiceStudio.Presenter.IScopeTreePresenter CreateScopeTreePresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.Presenter.MergeContext mergeContext, ServiceStudio.View.ITreeView view, ServiceStudio.Scope.ScopeEntryRoot scope, ServiceStudio.Presenter.InteractionType interactionType, ServiceStudio.Model.Nodes.Assign targetVarNode, bool hideReadOnlyVariables, string expressionSearchText, bool hideFailFast, string searchText, bool searchOnContent)
    {
        return new ServiceStudio.Presenter.ScopeTreePresenter(editorName, owner, mergeContext, view, scope, interactionType, targetVarNode, hideReadOnlyVariables, expressionSearchText, hideFailFast, searchText, searchOnContent);
    }

    /// <summary>
    /// Creates the tree presenter for an abstract query within the given merge context.
    /// </summary>
    public virtual ServiceStudio.Presenter.QueryEditors.IQueryTreePresenter CreateQueryTreePresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.Presenter.MergeContext mergeContext, ServiceStudio.View.ITreeView view, ServiceStudio.Model.Nodes.AbstractQuery query)
    {
        return new ServiceStudio.Presenter.QueryEditors.QueryTreePresenter(editorName, owner, mergeContext, view, query);
    }

    /// <summary>
    /// Both filtering delegates are forwarded uncalled and run only when the presenter filters.
    /// currentArrayIndex and seeMorePlaceholder pass through unchanged.
    /// </summary>
    public virtual ServiceStudio.Presenter.IFilteredObjectTreePresenter CreateFilteredObjectTreePresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.ITreeView view, string searchText, System.Func<ServiceStudio.Model.AbstractObject, string, bool, bool> baseFilteringFunction, System.Func<ServiceStudio.Model.AbstractObject, ServiceStudio.Model.CollectionMetadata, bool, string, bool> collectionMetadataFunction, int currentArrayIndex, string seeMorePlaceholder)
    {
        return new ServiceStudio.Presenter.FilteredObjectTreePresenter(editorName, owner, view, searchText, baseFilteringFunction, collectionMetadataFunction, currentArrayIndex, seeMorePlaceholder);
    }

    /// <summary>
    /// Creates the record editor tree. maxNumberOfItems is forwarded unchecked.
    /// </summary>
    public virtual ServiceStudio.Presenter.IRecordEditorTreePresenter CreateRecordEditorTreePresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.ITreeView view, bool expandToLevel, string defaultTreeSearchText, ServiceStudio.Model.AbstractObject documentedObject, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor targetPropertyDescriptor, int maxNumberOfItems)
    {
        return new ServiceStudio.Presenter.RecordEditorTreePresenter(editorName, owner, view, expandToLevel, defaultTreeSearchText, documentedObject, targetPropertyDescriptor, maxNumberOfItems);
    }

    /// <summary>
    /// This overload passes an explicit owner and the isAdvancedMode flag to the constructor. Other
    /// callers can use the overload below, which supplies neither.
    /// </summary>
    public virtual ServiceStudio.Presenter.IAddRemoveReferencesPresenter CreateAddRemoveReferencesPresenter(string editorName, ServiceStudio.Presenter.IAggregatorPresenter parent, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.IAddRemoveReferencesView view, ServiceStudio.Presenter.AddRemoveReferences.ReferencesManager referencesPresenter, ObjectKey elementKey, bool showElementKeyPanel, ServiceStudio.View.ReferenceListMode mode, bool isAdvancedMode)
    {
        return new ServiceStudio.Presenter.AddRemoveReferencesPresenter(editorName, parent, owner, view, referencesPresenter, elementKey, showElementKeyPanel, mode, isAdvancedMode);
    }

    /// <summary>
    /// Same as the overload above without owner and isAdvancedMode. It calls the
    /// AddRemoveReferencesPresenter constructor that lacks those two parameters, so their values
    /// come from that constructor.
    /// </summary>
    public virtual ServiceStudio.Presenter.IAddRemoveReferencesPresenter CreateAddRemoveReferencesPresenter(string editorName, ServiceStudio.Presenter.IAggregatorPresenter parent, ServiceStudio.View.IAddRemoveReferencesView view, ServiceStudio.Presenter.AddRemoveReferences.ReferencesManager referencesPresenter, ObjectKey elementKey, bool showElementKeyPanel, ServiceStudio.View.ReferenceListMode mode)
    {
        return new ServiceStudio.Presenter.AddRemoveReferencesPresenter(editorName, parent, view, referencesPresenter, elementKey, showElementKeyPanel, mode);
    }

    /// <summary>
    /// Builds a SampleAppInstallationPresenter. The three package paths are forwarded in the order
    /// source, destination, installation, without being checked.
    /// </summary>
    public virtual ISampleInstallationPresenter CreateInstallationPresenter(string editorName, string sourcePackagePath, string destinationPackagePath, string installationPackagePath, ServiceStudio.View.IInstallationView viewInstance)
    {
        return new SampleAppInstallationPresenter(editorName, sourcePackagePath, destinationPackagePath, installationPackagePath, viewInstance);
    }

    /// <summary>
    /// Creates the onboarding dialog presenter around the given view.
    /// </summary>
    public virtual ServiceStudio.Presenter.IOnboardingDialogPresenter CreateOnboardingDialogPresenter(ServiceStudio.View.IOnboardingDialogView view)
    {
        return new ServiceStudio.Presenter.OnboardingDialogPresenter(view);
    }

    /// <summary>
    /// Generic data grid for any entry type. Row-specific behaviour comes from the behaviors
    /// argument, and csatSource passes through unchanged.
    /// </summary>
    public virtual ServiceStudio.Presenter.IDataGridPresenter<TDataGridEntry> CreateDataGridPresenter<TDataGridEntry>(string editorName, ServiceStudio.Presenter.IDataGridBehaviors<TDataGridEntry> behaviors, ServiceStudio.View.IDataGridView view, ServiceStudio.Presenter.ITopLevelPresenter topLevelPresenter, ServiceStudio.Presenter.CSATSource csatSource)
    {
        return new ServiceStudio.Presenter.DataGridPresenter<TDataGridEntry>(editorName, behaviors, view, topLevelPresenter, csatSource);
    }

    /// <summary>
    /// TPresenter must be a reference type implementing ICommandTarget, matching the constraint on
    /// TreePresenter&lt;TPresenter&gt;.
    /// </summary>
    public virtual ServiceStudio.Presenter.ITreePresenter<TPresenter> CreateTreePresenter<TPresenter>(string editorName, ServiceStudio.View.ITreeView view, ServiceStudio.Presenter.TreePresenterParameters parameters, ServiceStudio.Presenter.ITreePresenterBehaviors<TPresenter> treePresenterBehaviors, ServiceStudio.Presenter.ObjectKeyService.IObjectKeyService<ServiceStudio.View.TreeViewNode<TPresenter>> treeViewNodeObjectKeyService, ILogger logger)
        where TPresenter : class, ServiceStudio.Commands.ICommandTarget
    {
        // The name given to the tree presenter is editorName followed by a resource string looked
        // up through StringResources.LookupString. Code that matches on the tree's name must
        // therefore expect that suffix rather than the plain editorName.
        return new ServiceStudio.Presenter.TreePresenter<TPresenter>(editorName + StringResources.LookupString(44359), view, parameters, treePresenterBehaviors, treeViewNodeObjectKeyService, logger);
    }

    /// <summary>
    /// Creates the reference tree. buttonsFilters defaults to null and widthMargin to zero, and
    /// both are forwarded as they are.
    /// </summary>
    public virtual ServiceStudio.Presenter.IReferenceTreePresenter CreateReferenceTreePresenter(ServiceStudio.Presenter.IPresenter parent, ServiceStudio.View.ITreeView view, ServiceStudio.Presenter.AddRemoveReferences.ReferencesManager referencesPresenter, ServiceStudio.Presenter.IReferenceTreeModeProvider modeProvider, bool skipConfigureWarningLabels, ServiceStudio.View.ButtonGroupFilter[] buttonsFilters = null, double widthMargin = 0)
    {
        return new ServiceStudio.Presenter.ReferenceTreePresenter(parent, view, referencesPresenter, modeProvider, skipConfigureWarningLabels, buttonsFilters, widthMargin);
    }

    /// <summary>
    /// Builds the UI editor presenter for a widget owner element in the given merge context.
    /// </summary>
    public virtual ServiceStudio.Presenter.IUIEditorPresenter CreateUIEditorPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.Presenter.MergeContext mergeContext, ServiceStudio.View.IUIEditorView viewInstance, ServiceStudio.Model.Interfaces.IWidgetOwner element)
    {
        return new UiEditorPresenter(editorName, owner, mergeContext, viewInstance, element);
    }

    /// <summary>
    /// Creates the search bar. The search service is injected by the caller rather than created
    /// here.
    /// </summary>
    public virtual ISearchBarPresenter CreateSearchBarPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.ISearchBarView view, ServiceStudio.Presenter.ISearchService searchService)
    {
        return new ServiceStudio.Presenter.SearchBarPresenter(editorName, owner, view, searchService);
    }

    /// <summary>
    /// Creates the JavaScript editor for one JavascriptNode.
    /// </summary>
    public virtual ServiceStudio.Presenter.IJSEditorPresenter CreateJSEditorPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.IJSEditorView view, ServiceStudio.Model.NRNodes.JavascriptNode javascriptNode)
    {
        return new ServiceStudio.Presenter.JSEditorPresenter(editorName, owner, view, javascriptNode);
    }

    /// <summary>
    /// Creates the CSS editor over a sequence of tab contents. inlineCSSEdit is forwarded
    /// unchanged.
    /// </summary>
    public virtual ServiceStudio.Presenter.ICssEditorPresenter CreateCssEditorPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.ICSSEditorView viewInstance, System.Collections.Generic.IEnumerable<ServiceStudio.Presenter.Editors.CSSEditorTabContent> contents, bool inlineCSSEdit)
    {
        return new ServiceStudio.Presenter.CSSEditorPresenter(editorName, owner, viewInstance, contents, inlineCSSEdit);
    }

    /// <summary>
    /// Creates the JavaScript scope tree rooted at the given node, in the given merge context.
    /// </summary>
    public virtual ServiceStudio.Presenter.IJSScopeTreePresenter CreateJSScopeTreePresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.Presenter.MergeContext mergeContext, ServiceStudio.View.ITreeView view, ServiceStudio.Model.NRNodes.JavascriptNode rootJSNode)
    {
        return new ServiceStudio.Presenter.JSScopeTreePresenter(editorName, owner, mergeContext, view, rootJSNode);
    }

    /// <summary>
    /// Creates the styles editor. The styles come from the caller-supplied provider.
    /// </summary>
    public virtual ServiceStudio.Presenter.IStylesEditorPresenter CreateStylesEditorPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.Presenter.StylesEditor.IStylesProvider stylesProvider, ServiceStudio.View.IStylesEditorView view)
    {
        return new ServiceStudio.Presenter.StylesEditorPresenter(editorName, owner, stylesProvider, view);
    }

    /// <summary>
    /// Owner must implement IPresenterWithAlignment, and the alignment helper is passed in by the
    /// caller, unlike the plain styles editor above.
    /// </summary>
    public virtual ServiceStudio.Presenter.IWidgetStylesEditorPresenter CreateWidgetStylesEditorPresenter(string editorName, ServiceStudio.Presenter.IPresenterWithAlignment owner, ServiceStudio.Presenter.StylesEditor.IStylesProvider stylesProvider, ServiceStudio.View.IStylesEditorView view, ServiceStudio.BuiltInBehaviors.Styles.IWidgetAlignmentHelper widgetAlignmentHelper)
    {
        return new ServiceStudio.Presenter.StylesEditor.WidgetStylesEditorPresenter(editorName, owner, stylesProvider, view, widgetAlignmentHelper);
    }

    /// <summary>
    /// Creates the data set editor. The telemetry manager is supplied by the caller.
    /// </summary>
    public virtual ServiceStudio.Presenter.IDataSetEditorPresenter CreateDataSetEditorPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.Presenter.MergeContext mergeContext, ServiceStudio.View.IDataSetEditorView viewInstance, ServiceStudio.Model.Nodes.AbstractDataSet dataSet, ServiceStudio.Presenter.DataSetSmartAssistant.Telemetry.IDataSetEditionTelemetryManager dataSetEditionTelemetryManager)
    {
        return new ServiceStudio.Presenter.DataSetEditorPresenter(editorName, owner, mergeContext, viewInstance, dataSet, dataSetEditionTelemetryManager);
    }

    /// <summary>
    /// Takes no editorName and always passes true as the final constructor argument, so callers
    /// cannot change that value through this factory.
    /// </summary>
    public virtual INaturalLanguagePresenter CreateDataSetSmartAssistantPresenter(ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.IDataSetEditorView viewInstance, ServiceStudio.Model.Nodes.AbstractDataSet dataSet, ServiceStudio.Presenter.DataSetSmartAssistant.Telemetry.IDataSetEditionTelemetryManager dataSetEditionTelemetryManager)
    {
        return new DataSetSmartAssistantPresenter(owner, viewInstance, dataSet, dataSetEditionTelemetryManager, true);
    }

    /// <summary>
    /// Builds a text merge editor from an object and one of its property descriptors. The overload
    /// below builds one from a match and two sequences of LCS atoms instead.
    /// </summary>
    public virtual ServiceStudio.Presenter.ITextMergeEditorPresenter CreateTextMergeEditorPresenter(string editorName, ServiceStudio.Presenter.IMergeEditorPresenter owner, ServiceStudio.View.ITextMergeEditorView viewInstance, ServiceStudio.Model.AbstractObject documentedObject, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor targetPropertyDescriptor, ServiceStudio.View.LanguageInputMode inputMode)
    {
        return new ServiceStudio.Presenter.Merge.TextMergeEditorPresenter(editorName, owner, viewInstance, documentedObject, targetPropertyDescriptor, inputMode);
    }

    /// <summary>
    /// Each environment name is followed by that environment's atom sequence, and the pairs are
    /// forwarded in the same order. Swapping the pairs swaps which side each text appears on.
    /// </summary>
    public virtual ServiceStudio.Presenter.ITextMergeEditorPresenter CreateTextMergeEditorPresenter(string editorName, ServiceStudio.Presenter.IMergeEditorPresenter owner, ServiceStudio.View.ITextMergeEditorView viewInstance, ServiceStudio.Merge.Match match, string environmentOne, System.Collections.Generic.IEnumerable<ServiceStudio.Merge.LCS.LCSAtom> atomsEnvironmentOne, string environmentTwo, System.Collections.Generic.IEnumerable<ServiceStudio.Merge.LCS.LCSAtom> atomsEnvironmentTwo)
    {
        return new ServiceStudio.Presenter.Merge.TextMergeEditorPresenter(editorName, owner, viewInstance, match, environmentOne, atomsEnvironmentOne, environmentTwo, atomsEnvironmentTwo);
    }

    /// <summary>
    /// Creates the flow editor for one flow element in the given merge context.
    /// </summary>
    public virtual IFlowEditorPresenter CreateFlowPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.Presenter.MergeContext mergeContext, ServiceStudio.View.IFlowView viewInstance, ServiceStudio.Model.AbstractFlow flowElement)
    {
        return new ServiceStudio.Presenter.FlowEditorPresenter(editorName, owner, mergeContext, viewInstance, flowElement);
    }

    /// <summary>
    /// Takes no owner. The database entries and the default entry are forwarded as given, and
    /// nothing here checks that the default is one of the entries.
    /// </summary>
    public virtual ServiceStudio.Presenter.IDatabaseListCatalogPresenter CreateDatabaseListCatalogPresenter(string editorName, System.Collections.Generic.IEnumerable<ServiceStudio.View.DatabaseListEntry> databaseInfos, ServiceStudio.View.DatabaseListEntry defaultDatabaseInfo, ServiceStudio.View.IDatabaseListView databaseListView, ServiceStudio.Presenter.DatabaseListMessages databaseListMessages)
    {
        return new ServiceStudio.Presenter.DatabaseListCatalogPresenter(editorName, databaseInfos, defaultDatabaseInfo, databaseListView, databaseListMessages);
    }

    /// <summary>
    /// Creates the native apps presenter for one application's info.
    /// </summary>
    public virtual ServiceStudio.Presenter.NativeApps.INativeAppsPresenter CreateNativeAppsPresenter(string editorName, ServiceStudio.Presenter.ITopLevelPresenter owner, ServiceStudio.View.INativeAppsView view, ServiceStudio.ServerCommunications.API.ApplicationInfo pApplicationInfo)
    {
        return new ServiceStudio.Presenter.NativeApps.NativeAppsPresenter(editorName, owner, view, pApplicationInfo);
    }

    /// <summary>
    /// Despite its name, this method builds a ManageEnvironmentsPresenter and returns it as an
    /// ILoginListPresenter.
    /// </summary>
    public virtual ILoginListPresenter CreateTopLevelDataGridPresenter(string editorName, ServiceStudio.Presenter.ITopLevelPresenter owner, ServiceStudio.View.IDataGridView view)
    {
        return new ServiceStudio.Presenter.ManageEnvironmentsPresenter(editorName, owner, view);
    }

    /// <summary>
    /// Creates the top pane. The search service is supplied by the caller.
    /// </summary>
    public virtual ServiceStudio.Presenter.ITopPanePresenter CreateTopPanePresenter(ServiceStudio.Presenter.ITopLevelPresenter owner, ServiceStudio.View.ITopPaneView viewInstance, ServiceStudio.Presenter.ISearchService searchService)
    {
        return new ServiceStudio.Presenter.TopPanePresenter(owner, viewInstance, searchService);
    }

    /// <summary>
    /// Generic over the suggestion payload type T. The suggestions sequence is forwarded without
    /// being enumerated.
    /// </summary>
    public virtual ServiceStudio.Presenter.ISuggestionsPresenter<T> CreateAIContextSuggestionsPresenter<T>(ServiceStudio.View.IAIContextSuggestionsMenuView viewInstance, System.Collections.Generic.IEnumerable<ServiceStudio.Presenter.SuggestionItem<T>> suggestions)
    {
        return new ServiceStudio.Presenter.SuggestionsPresenter<T>(viewInstance, suggestions);
    }

    /// <summary>
    /// Chooses the entity editor class from the entity's type. All three classes receive identical
    /// arguments, so only the concrete class varies.
    /// </summary>
    public virtual ServiceStudio.Presenter.IEntityEditorPresenter CreateEntityEditorPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.Presenter.MergeContext mergeContext, ServiceStudio.View.IEntityEditorView viewInstance, ServiceStudio.Model.AbstractEntity entity)
    {
        // Static entities get the static editor and database entities the database editor. Any
        // other result, including values added to EntityType later, falls to the default branch
        // and gets LocalEntityEditorPresenter.
        switch (ServiceStudio.Presenter.LocalEntityEditorPresenter.GetEntityType(entity))
        {
            case ServiceStudio.View.EntityType.Static:
                return new ServiceStudio.Presenter.StaticEntityEditorPresenter(editorName, owner, mergeContext, viewInstance, entity);
            case ServiceStudio.View.EntityType.Database:
                return new ServiceStudio.Presenter.DatabaseEntityEditorPresenter(editorName, owner, mergeContext, viewInstance, entity);
            default:
                return new ServiceStudio.Presenter.LocalEntityEditorPresenter(editorName, owner, mergeContext, viewInstance, entity);
        }
    }

    /// <summary>
    /// Creates the presenter that brings server entities to the client. derivedAttributesAvailable
    /// passes through unchanged.
    /// </summary>
    public virtual ServiceStudio.Presenter.IClientEntityFromServerPresenter CreateClientEntityFromServerPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.View.IClientEntityFromServerView view, System.Collections.Generic.IEnumerable<ServiceStudio.Model.AbstractEntity> databaseEntitiesToClient, bool derivedAttributesAvailable)
    {
        return new ServiceStudio.Presenter.ClientEntityFromServerPresenter(editorName, owner, view, databaseEntitiesToClient, derivedAttributesAvailable);
    }

    /// <summary>
    /// Here owner is the ESpace model object and parent is the presenter, unlike most methods,
    /// where owner is the presenter. Mixing them up only compiles if the types happen to line up,
    /// so the parameter roles must be kept as declared.
    /// </summary>
    public virtual ServiceStudio.Presenter.TranslationsEditor.ITranslationsEditorPresenter CreateTranslationsEditorPresenter(string editorName, ServiceStudio.Model.ESpace owner, ServiceStudio.Presenter.IPresenter parent, ServiceStudio.View.ITranslationsEditorView view, ServiceStudio.Presenter.TranslationsEditor.ITranslationsHelper translationsHelper, ServiceStudio.Model.Locale defaultTranslationLocale)
    {
        return new ServiceStudio.Presenter.TranslationsEditor.TranslationsEditorPresenter(editorName, owner, parent, view, translationsHelper, defaultTranslationLocale);
    }

    /// <summary>
    /// The parent must be an ITranslationsEditorPresenter, so this data grid is created after the
    /// translations editor it belongs to.
    /// </summary>
    public virtual ServiceStudio.Presenter.TranslationsEditor.ITranslationsEditorDataGridPresenter CreateTranslationEditorDataGridPresenter(string editorName, ServiceStudio.Presenter.TranslationsEditor.ITranslationsEditorPresenter parent, ServiceStudio.View.IDataGridView view, ServiceStudio.View.DataGridTelemetry translationsTelemetry)
    {
        return new ServiceStudio.Presenter.TranslationsEditor.TranslationsEditorDataGridPresenter(editorName, parent, view, translationsTelemetry);
    }

    /// <summary>
    /// Builds the application list class nested in ServerPagePresenter. It requires an
    /// IServerPagePresenter owner and forwards the update provider as given.
    /// </summary>
    public virtual IApplicationListPresenter CreateApplicationListPresenter(string editorName, ServiceStudio.Presenter.IServerPagePresenter owner, ServiceStudio.View.IApplicationListView view, ServiceStudio.Presenter.IForgeApplicationsUpdateProvider noOpForgeApplicationsUpdateProvider)
    {
        return new ServerPagePresenter.ApplicationListPresenter(editorName, owner, view, noOpForgeApplicationsUpdateProvider);
    }

    /// <summary>
    /// Builds the nested application details presenter. The two required flags and
    /// viewingProtectedApp, which defaults to false, pass straight through.
    /// </summary>
    public virtual ServiceStudio.Presenter.IApplicationDetailsPresenter CreateApplicationDetailsPresenter(string editorName, ServiceStudio.Presenter.IServerPagePresenter owner, ServiceStudio.View.IApplicationDetailsView view, ServiceStudio.ServerCommunications.API.ApplicationInfo pApplicationInfo, ServiceStudio.Presenter.ApplicationOperations.IApplicationOperations pApplicationOperations, bool isAssociatedToForge, bool isNotConfigurableApp, bool viewingProtectedApp = false)
    {
        return new ServerPagePresenter.ApplicationDetailsPresenter(editorName, owner, view, pApplicationInfo, pApplicationOperations, isAssociatedToForge, isNotConfigurableApp, viewingProtectedApp);
    }

    /// <summary>
    /// Builds a WebThemeEditor for any ITheme container.
    /// </summary>
    public virtual ServiceStudio.Presenter.IThemeEditorPresenter CreateThemeEditorPresenter(string editorName, ServiceStudio.Presenter.IPresenter owner, ServiceStudio.Model.Interfaces.ITheme themeContainer, ServiceStudio.View.IThemeEditorView viewInstance)
    {
        return new WebThemeEditor(editorName, owner, themeContainer, viewInstance);
    }

    /// <summary>
    /// Creates the server page presenter owned by an aggregator window.
    /// </summary>
    public virtual ServiceStudio.Presenter.IServerPagePresenter CreateServerPagePresenter(string editorName, ServiceStudio.Presenter.IAggregatorWindow owner, ServiceStudio.View.IServerPageTopLevelView view)
    {
        return new ServerPagePresenter(editorName, owner, view);
    }

    /// <summary>
    /// Creates the browser presenter. The package orchestrator is supplied by the caller.
    /// </summary>
    public virtual ServiceStudio.Presenter.IBridaNiaBrowserPresenter CreateBridaNiaBrowserPresenter(string editorName, ServiceStudio.Presenter.IAggregatorWindow owner, ServiceStudio.View.IBridaNiaBrowserView view, ServiceStudio.Presenter.PackageOrchestrator packageOrchestrator)
    {
        return new BridaNiaBrowserPresenter(editorName, owner, view, packageOrchestrator);
    }

    /// <summary>
    /// Takes the concrete AggregatorWindowPresenter as main window, not an interface. isNullEditor
    /// defaults to false.
    /// </summary>
    public virtual ServiceStudio.Presenter.IAggregatorPresenter CreateAggregatorPresenter(ServiceStudio.Presenter.AggregatorWindowPresenter mainWindow, ServiceStudio.View.IAggregatorView viewInstance, ServiceStudio.ServerCommunications.ServerCommunicationsProvider serverCommunicationsProvider, bool isNullEditor = false)
    {
        return new ServiceStudio.Presenter.AggregatorPresenter(mainWindow, viewInstance, serverCommunicationsProvider, isNullEditor);
    }

    /// <summary>
    /// Creates the find and replace presenter. It needs only a name and a view.
    /// </summary>
    public virtual IFindAndReplacePresenter CreateFindAndReplacePresenter(string editorName, ServiceStudio.View.IFindAndReplaceView view)
    {
        return new ServiceStudio.Presenter.FindAndReplace.FindAndReplacePresenter(editorName, view);
    }

    /// <summary>
    /// Creates the merge undo warning presenter from a name and a view.
    /// </summary>
    public virtual ServiceStudio.Presenter.MergeUndoWarning.IMergeUndoWarningPresenter CreateMergeUndoWarningPresenter(string editorName, ServiceStudio.View.IMergeUndoWarningView view)
    {
        return new ServiceStudio.Presenter.MergeUndoWarning.MergeUndoWarningPresenter(editorName, view);
    }

    /// <summary>
    /// Creates the commit message presenter. Its only input is the view.
    /// </summary>
    public virtual ServiceStudio.Presenter.CommitMessage.ICommitMessagePresenter CreateCommitMessagePresenter(ServiceStudio.View.ICommitMessageView view)
    {
        return new ServiceStudio.Presenter.CommitMessage.CommitMessagePresenter(view);
    }

}
