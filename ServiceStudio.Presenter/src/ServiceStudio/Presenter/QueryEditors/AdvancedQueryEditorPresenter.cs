/*
 * Runs an editor for a hand-written SQL query. The constructor builds child presenters for the SQL
 * input, the read-only executed-SQL input, the query tree, the properties panel and the test input
 * and output grids, and connects their events and the view's events to handlers here. Selection
 * moves from the query tree, or from command results, into the properties panel, and
 * double-clicking the tree inserts entity or parameter references into the SQL. Testing runs the
 * query, shows any message, fills the output grid and shows the executed SQL. Pane sizes are
 * stored in the shared user settings, and SQL highlighting is reloaded only when a hash of the
 * used entities changes.
 */
namespace ServiceStudio.Presenter.QueryEditors
{
    using System;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Linq;
	using BridaNia.RuntimeCommon;
    using BridaNia.ServiceStudio.ShortcutKeys;
    using ServiceStudio.Commands;
    using ServiceStudio.Common;
    using ServiceStudio.Import;
    using static ServiceStudio.Model.Nodes;
    using ServiceStudio.Model.PropertyDescriptors;
    using static ServiceStudio.Model.Variables;
    using ServiceStudio.Model;
    using ServiceStudio.Presenter.Commands;
    using ServiceStudio.Presenter.LanguageValidators;
    using ServiceStudio.UserSettings;
    using ServiceStudio.View;
    using ServiceStudio.Model.Interfaces;
    using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
    using TextSelection = ServiceStudio.Presenter.TextSelection;

	public sealed class AdvancedQueryEditorPresenter : AbstractEditorPresenter, IAdvancedQueryEditorPresenter, IPresenterWithEditorWithSelectionPresenter, IPresenterWithTreeEditorPresenter<AbstractObject>, IPresenterWithTreeEditorPresenter, IPendingStateProvider
    {
        /// <summary>
        /// Hash of the entity highlighting last applied to the SQL input. It starts as InvalidHash,
        /// and HighlightingCache_SpaceUpdated reloads the definition only when a newly computed
        /// hash differs from this value.
        /// </summary>
        private BridaNia.FrameworkExtensions.Hash oldEntitiesHash = BridaNia.FrameworkExtensions.Hash.InvalidHash;
        private BridaniaSQLHighlightingDefinition languageDefinition;
        private readonly IAdvancedQueryEditorView view;
        private readonly AdvancedQuery query;
        private readonly AbstractObject abstractObject;
        private readonly PropertyDescriptor property;
        private readonly IQueryTreePresenter queryTreePresenter;
        private readonly IPropertiesPresenter propertiesPresenter;
        private readonly ILanguageInputPresenter sqlEditor;
        private readonly ILanguageInputPresenter sqlExecutedEditor;
        internal readonly ITestInputsDataGridPresenter testInputsDataGridPresenter;
        internal readonly IQueryTestOutputsDataGridPresenter queryTestOutputsDataGridPresenter;
        /// <summary>
        /// Names of the settings whose changes make the view re-read its dimensions. These are the
        /// four pane sizes that view_GetDimensions returns and that the two size-change handlers
        /// write.
        /// </summary>
        private readonly IList<string> globalPreferencesToObserve = new List<string> { nameof(UserSettings.Settings.AdvancedQueryEditorTopAreaHeight), nameof(UserSettings.Settings.AdvancedQueryEditorBottomAreaHeight), nameof(UserSettings.Settings.AdvancedQueryEditorLeftAreaWidth), nameof(UserSettings.Settings.AdvancedQueryEditorRightAreaWidth) };

        // telemetry
        private const string AreaName = "EditorWindow";
        private const string LabelExecutedSQL = "Executed SQL";
        private const string TypeTabItem = "Tab Item";

        /// <summary>
        /// Tab the view shows, which the view reads back through GetSelectedTab. The view changes
        /// it through TabChanged, and this presenter changes it through SetSelectedTab, which also
        /// tells the view to refresh.
        /// </summary>
        private AdvancedQueryTab selectedTab;
        
        /// <summary>
        /// Order matters: the child presenters and the event handlers are set up before the view is
        /// loaded. The settings, highlighting, focus and theme are handled after that.
        /// </summary>
        public AdvancedQueryEditorPresenter(string id, IPresenter parentPresenter, IAdvancedQueryEditorView view, AdvancedQuery query, PropertyDescriptor property)
            : base(id, parentPresenter as AbstractPresenter, default(MergeContext), view)
        {
            this.view = view;
            this.query = query;
            // The query is also kept as the edited object, after passing through AndCheckNotNull.
            this.abstractObject = query.AndCheckNotNull();
            this.property = property;
            this.selectedTab = AdvancedQueryTab.SQL;

            // The SQL input is bound to the query's SQL property, with query-aware autocomplete
            // and the default validator for that property. Clicking a token navigates to the
            // object behind it.
            this.sqlEditor = PresenterFactory.Current.CreateLanguageInputPresenter(StringResources.LookupString(203454), ((IAdvancedQueryEditorViewModule)view).SqlInput.View, this, query, AdvancedQuery.SQLPropertyDescriptor, null, new BridaNiaSQLAutoCompleteService(query, PresenterUtils.GetViewIconConverter(view)), null, new TelemetryInfoLegacy { area = TelemetryNames.EditorWindow, label = TelemetryNames.SQLTab }, string.Empty, LanguageValidatorHelper.GetDefaultValidator(AdvancedQuery.SQLPropertyDescriptor));
            this.sqlEditor.TokenClicked += this.SqlEditor_TokenClicked;
            // The executed-SQL input starts empty. Only TestCurrentQuery fills it.
            this.sqlExecutedEditor = PresenterFactory.Current.CreateSimpleLanguageInputPresenter(StringResources.LookupString(203475), this, ((IAdvancedQueryEditorViewModule)view).SqlExecuted.View, string.Empty, LanguageType.SQL, new TelemetryInfoLegacy { area = TelemetryNames.EditorWindow, label = TelemetryNames.SQLTab });
            this.queryTreePresenter = PresenterFactory.Current.CreateQueryTreePresenter("QueryTree", this, default(MergeContext), ((IAdvancedQueryEditorViewModule)view).QueryTree.View, query);
            this.propertiesPresenter = PresenterFactory.Current.CreatePropertiesPresenter("QueryProperties", this, default(MergeContext), ((IAdvancedQueryEditorViewModule)this.view).PropertiesPanel.View, null);
            // The stored test maximum is shown as a string in the inputs grid footer. Edits to the
            // footer come back through DataGridFooterInputValueChanged.
            string value = AbstractQuery.MaxRecordsPropertyDescriptor.GetStringRepresentation((IObject)query, query.TestMaxRecords, false);
            this.testInputsDataGridPresenter = PresenterFactory.Current.CreateTestInputsDataGridPresenter("Inputs", this, ((IAdvancedQueryEditorViewModule)this.view).TestInputsDataGrid.View, query, new DataGridTelemetry { area = TelemetryNames.EditorWindow, label = TelemetryNames.Inputs, type = TelemetryNames.DataGridLabel, useCellValueAsLabel = false }, true, value);
            this.testInputsDataGridPresenter.DataGridFooterInputValueChanged += this.testInputsDataGridPresenter_InputValueChanged;
            this.queryTestOutputsDataGridPresenter = PresenterFactory.Current.CreateQueryTestOutputsDataGridPresenter("Output", this, ((IAdvancedQueryEditorViewModule)this.view).TestOutputDataGrid.View, query, new DataGridTelemetry { area = TelemetryNames.EditorWindow, label = TelemetryNames.Output, type = TelemetryNames.DataGridLabel, useCellValueAsLabel = false }, true);
            ((ITreeEditorPresenter<AbstractObject>)this.queryTreePresenter).DoubleClick += this.queryTreePresenter_DoubleClick;
            ((IPresenterWithSelection)this.queryTreePresenter).SelectionChangedByUser += this.queryTreePresenter_SelectionChangedByUser;
            ((IAdvancedQueryEditorViewModule)view).TabChanged += this.view_TabChanged;
            ((IAdvancedQueryEditorViewModule)view).GetSelectedTab += this.view_GetSelectedTab;
            ((IAdvancedQueryEditorViewModule)view).GetDimensions += this.view_GetDimensions;
            ((IAdvancedQueryEditorViewModule)view).AdvancedQueryEditorHeightsChanged += this.view_AdvancedQueryEditorHeightsChanged;
            ((IAdvancedQueryEditorViewModule)view).QueryTreeAndPropertiesWidthsChanged += this.view_QueryTreeAndPropertiesWidthsChanged;
            ((IWebView)view).Load();
            // Dispose removes this subscription. RunWithoutUpdatingWindowsSize removes it for a
            // short time while this presenter writes pane sizes itself.
            Settings.Instance.PropertyChanged += this.UserSettings_PropertyChanged;
            // Highlighting needs the server session state. Without it there is no subscription and
            // no initial language load, and Dispose applies the same check before unsubscribing.
            if (this.Aggregator.ServerSessionState != null)
            {
                this.Aggregator.ServerSessionState.SpaceUpdated += this.HighlightingCache_SpaceUpdated;
                this.UpdateLanguage();
            }
            this.sqlEditor.FocusInput();
            // Puts the caret after the last character. For 25 characters of SQL the selection is
            // built as (25, 0). Empty SQL keeps the default selection.
            if (!CollectionsExtensions.IsNullOrEmpty(this.sqlEditor.Text))
            {
                ((IEditorPresenter)this.sqlEditor).TextSelection = new TextSelection(this.sqlEditor.Text.Length, 0);
            }
            // selectedTab is still SQL here, so only the SQL input's theme is refreshed.
            this.RefreshColorThemeLanguageInput();
        }

        public override AbstractObject ObjectInEdition => this.abstractObject;

        public override PropertyDescriptor PropertyInEdition => this.property;

        public override int HelpId => 9005;

        /// <summary>
        /// The editor's text selection is the SQL input's selection, for both reading and writing.
        /// </summary>
        public override TextSelection TextSelection
        {
            get => ((IEditorPresenter)this.sqlEditor).TextSelection;
            set => ((IEditorPresenter)this.sqlEditor).TextSelection = value;
        }

        /// <summary>
        /// The double cast through object throws InvalidCastException if the tree presenter is not
        /// an AbstractEditorWithSelectionPresenter.
        /// </summary>
        AbstractEditorWithSelectionPresenter IPresenterWithEditorWithSelectionPresenter.SelectionPresenter => (AbstractEditorWithSelectionPresenter)(object)this.queryTreePresenter;

        ITreeEditorPresenter IPresenterWithTreeEditorPresenter.TreePresenter => ((IPresenterWithTreeEditorPresenter<AbstractObject>)this).TreePresenter;

        ITreeEditorPresenter<AbstractObject> IPresenterWithTreeEditorPresenter<AbstractObject>.TreePresenter => this.queryTreePresenter;

        /// <summary>
        /// The base activation runs first, and the SQL input is activated after it, so keyboard
        /// focus ends up in the SQL text.
        /// </summary>
        public override void Activate()
        {
            base.Activate();
            ((IPresenter)this.sqlEditor).Activate();
        }

        public void TestCurrentQuery()
        {
            int? maxRecords = this.query.TestMaxRecords;
            this.view_MaxRecordsChanged(maxRecords);
            // Runs the test and returns the result rows, an optional message and the SQL text that
            // was actually executed, through the out parameters.
            QueryResult result = ServiceStudio.Presenter.Commands.TestQuery.Execute<AdvancedQuery>(this.Aggregator, this.query, null, null, out MessageDefinition message, out string executedSql);
            // A null message shows nothing. Any other message is converted and shown, and it may
            // start a publish.
            this.AdvancedQueryEditorPresenter_PublicOperationFinished(message);
            this.queryTestOutputsDataGridPresenter.RefreshData(this.query, result);
            // The view switches to the output tab only when rows came back. With zero rows the
            // current tab stays.
            if (result.RowCount != 0)
            {
                this.SetSelectedTab(AdvancedQueryTab.TestOutput);
            }
            // The entities used by the query may have changed since the last check, so the
            // highlighting hash is compared again.
            this.UpdateLanguage();
            this.sqlExecutedEditor.SetText(executedSql, false);
        }

        /// <summary>
        /// Removes the handlers that the constructor added to long-lived sources. Otherwise the
        /// settings singleton and the session state would keep calling this presenter after it is
        /// disposed.
        /// </summary>
        public override void Dispose()
        {
            Settings.Instance.PropertyChanged -= this.UserSettings_PropertyChanged;

            if (this.Aggregator.ServerSessionState != null)
            {
                this.Aggregator.ServerSessionState.SpaceUpdated -= this.HighlightingCache_SpaceUpdated;
            }
            base.Dispose();
        }

        private void UpdateLanguage()
        {
            // Passes the query's own eSpace, so the key check in the handler passes. Only the null
            // manager check and the hash check can then stop the update.
            this.HighlightingCache_SpaceUpdated(this.Aggregator.ServerSessionState, this.query.OwnerESpace);
        }

        private void HighlightingCache_SpaceUpdated(HighlightingCacheManager cacheManager, ESpace eSpace)
        {
            // Ignores updates for other eSpaces. It also ignores a missing cache manager, which
            // happens when UpdateLanguage runs without server session state.
            if (cacheManager == null || eSpace.Key != this.query.OwnerESpace.Key)
            {
                return;
            }
            // The hash covers the entities used in the query. If they are unchanged the hash is
            // the same, and the costly definition lookup and editor update are skipped.
            BridaNia.FrameworkExtensions.Hash entitiesHash = cacheManager.GetHighlightingHash<AbstractEntity>(this.query.OwnerESpace, this.query.EntitiesUsedInQuery);
            if (entitiesHash != this.oldEntitiesHash)
            {
                this.oldEntitiesHash = entitiesHash;
                this.languageDefinition = cacheManager.GetDefinition(entitiesHash);
                this.sqlEditor.SetLanguageDefinition(CreateLanguageCustomTokens(this.languageDefinition));
            }
        }

        /// <summary>
        /// Returns false at once unless every object, and the first element of every folder entry,
        /// can be shown in the query tree and is the query or one of its children. Accepted targets
        /// are selected in the tree, and the properties panel is updated. The result is true only
        /// when nothing must be opened, at least one object is not the query, and no property step
        /// failed.
        /// </summary>
        protected override bool HandleCommandComplete(CommandResult result)
        {
            // All returns true on an empty sequence, so a result with no objects and no folders
            // passes this check.
            if (!result.Objects.Concat(result.ESpaceTreeFolders.Select(eSpaceTreeType => eSpaceTreeType.First)).All(this.ShouldAddObjectToSelection))
            {
                return false;
            }
            bool executeOperationSuccessfully = true;
            IEnumerable<ICommandTarget> selection = result.Objects;
            if (!result.ESpaceTreeFolders.IsEmpty())
            {
                // Folder entries become AbstractObjectFolder targets, so the tree can select
                // folders next to plain objects.
                selection = selection.Concat(result.ESpaceTreeFolders.Select(eSpaceTreeType => (ICommandTarget)new AbstractObjectFolder(eSpaceTreeType.Third, eSpaceTreeType.Second.ToEnumerable(), eSpaceTreeType.First)));
            }
            ((IPresenterWithSelection)this.queryTreePresenter).Selection = selection;
            bool showEditionedObject = true;
            AbstractObject objectToSelect = result.Objects.FirstIfSingleOrDefault();

            // When the target is the query itself, the properties panel is cleared instead of
            // showing the query.
            if (objectToSelect != this.query)
            {
                if (result.Property != null)
                {
                    // Single throws if the result does not hold exactly one object. The resolved
                    // pair gives the owner to show and, when present, the object and property to
                    // select in the panel.
                    var objectAndproperty = PresenterExtensions.ResolvePropertyOwner(result.Objects.Single(), result.Property, result.MergeContext);

                    this.propertiesPresenter.SelectedObjects = objectAndproperty.First.ToEnumerable();
                    this.propertiesPresenter.SelectedProperty = objectAndproperty.Second == null
                        ? null
                        : this.propertiesPresenter.GetProperty(objectAndproperty.Second.First, objectAndproperty.Second.Second);

                    bool activatePresenter = true;
                    showEditionedObject = false;
                    // A property that the panel does not show cannot be focused there, so the
                    // operation counts as failed and the panel is not activated.
                    if (result.Property.IsVisibleInProperties(objectAndproperty.First))
                    {
                        ((IEditorPresenter)this.propertiesPresenter).TextSelection = result.TextSelection;
                        // For a query condition, an existing standalone editor for that property
                        // means the panel is not activated and false is returned.
                        if (result.Property == QueryCondition.ConditionPropertyDescriptor)
                        {
                            if (AggregatorPresenterExtensions.FindStandaloneEditorForProperty(this.Aggregator, objectToSelect, result.Property) != null)
                            {
                                executeOperationSuccessfully = false;
                                activatePresenter = false;
                            }
                        }
                    }
                    else
                    {
                        executeOperationSuccessfully = false;
                        activatePresenter = false;
                    }
                    if (activatePresenter)
                    {
                        this.propertiesPresenter.AsPresenter().Activate();
                    }
                }
                else
                {
	                this.propertiesPresenter.SelectedObjects = result.Objects;
                }
            }
            else
            {
                this.propertiesPresenter.SelectedObjects = Enumerable.Empty<AbstractObject>();

            }
            // The tree is activated unless a property target moved the focus to the properties
            // panel.
            if (showEditionedObject)
            {
                ((IPresenter)this.queryTreePresenter).Activate();
            }

            // Starts a rename on a new object with a writable name, except during playback. Single
            // throws when a new-object result holds more than one object.
            if (result.ObjectIsNew && !ServiceStudio.Runtime.Instance.Playbacker.IsRunning && result.Objects.Single() is IObjectWithWritableName newNameableObject)
            {
                if (ServiceStudio.Presenter.Commands.RenameCommands.ShouldStartRenameOnNewObject(newNameableObject))
                {
                    ServiceStudio.Presenter.Commands.RenameCommands.StartRenameOnNewObject(newNameableObject, this.queryTreePresenter);
                }
            }
            if (!result.ObjectsOrPropertyShouldBeOpened)
            {
                // With objects or a property still to open, false is returned. Otherwise true only
                // if some target is not the query and no step failed.
                return result.Objects.Any(node => node != this.query) && executeOperationSuccessfully;
            }
            return false;
        }

        internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
        {
            // The primary action shortcut is handled as the key with value 49. Every other key
            // goes to the base handling unchanged.
            if (key == ShortcutKeysMappings.Current.PrimaryActionShortcutKey)
            {
                return base.InnerOnKeyPressed((ShortcutKey)49, checkParent);
            }
            return base.InnerOnKeyPressed(key, checkParent);
        }

        private void SetSelectedTab(AdvancedQueryTab selectedTab)
        {
            // The view refreshes only on a real change, so setting the same tab again does
            // nothing.
            if (this.selectedTab != selectedTab)
            {
                this.selectedTab = selectedTab;
                ((IAdvancedQueryEditorViewModule)this.view).RefreshSelectedTab();
            }
        }

        /// <summary>
        /// The settings handler is removed while the view writes its own sizes, so those writes do
        /// not call RefreshDimensions back into the view. The finally block adds it again even if
        /// the action throws.
        /// </summary>
        private void RunWithoutUpdatingWindowsSize(Action action)
        {
            try
            {
                Settings.Instance.PropertyChanged -= this.UserSettings_PropertyChanged;
                action();
            }
            finally
            {
                Settings.Instance.PropertyChanged += this.UserSettings_PropertyChanged;
            }
        }

        /// <summary>
        /// Builds the four pane sizes from the user settings, which are the same values the two
        /// size handlers write.
        /// </summary>
        private AdvancedQueryEditorDimensions view_GetDimensions()
        {
	        return new AdvancedQueryEditorDimensions()
	        {
		        heights = new AdvancedQueryEditorHeights { queryTreeAndPropertiesHeight = Settings.Instance.AdvancedQueryEditorTopAreaHeight, tabsHeight = Settings.Instance.AdvancedQueryEditorBottomAreaHeight },
		        widths = new QueryTreeAndPropertiesWidths { queryTreeWidth = Settings.Instance.AdvancedQueryEditorLeftAreaWidth, propertiesWidth = Settings.Instance.AdvancedQueryEditorRightAreaWidth }
	        };
        }

        /// <summary>
        /// The view reports new heights after a resize, and they are saved without making the view
        /// refresh its dimensions again.
        /// </summary>
        private void view_AdvancedQueryEditorHeightsChanged(AdvancedQueryEditorHeights heights)
        {
            this.RunWithoutUpdatingWindowsSize(() =>
            {
                Settings.Instance.AdvancedQueryEditorTopAreaHeight = heights.queryTreeAndPropertiesHeight;
                Settings.Instance.AdvancedQueryEditorBottomAreaHeight = heights.tabsHeight;
            });
        }

        /// <summary>
        /// Same as the heights handler, for the widths of the tree and properties panes.
        /// </summary>
        private void view_QueryTreeAndPropertiesWidthsChanged(QueryTreeAndPropertiesWidths widths)
        {
            this.RunWithoutUpdatingWindowsSize(() =>
            {
                Settings.Instance.AdvancedQueryEditorLeftAreaWidth = widths.queryTreeWidth;
                Settings.Instance.AdvancedQueryEditorRightAreaWidth = widths.propertiesWidth;
            });
        }
        private void UserSettings_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only the four pane-size settings matter. Any other setting change is ignored.
            if (this.globalPreferencesToObserve.Contains(args.PropertyName))
            {
                ((IAdvancedQueryEditorViewModule)this.view).RefreshDimensions();
            }
        }

        private void queryTreePresenter_SelectionChangedByUser()
        {
            // Tree selections that are not AbstractObject, such as folders, are dropped, and so is
            // the query itself. Where is deferred, so the filter runs when the panel enumerates
            // it.
            this.propertiesPresenter.SelectedObjects = ((IPresenterWithSelection)this.queryTreePresenter).Selection.OfType<AbstractObject>()
                .Where(node => node != this.query);
        }

        /// <summary>
        /// Returns false for a null message and true once a message has been shown. If the
        /// converted message asks for a publish while the eSpace has errors, another message naming
        /// the server host is shown. Otherwise the message is shown, and a PublishQuery answer runs
        /// Publish.
        /// </summary>
        private bool AdvancedQueryEditorPresenter_PublicOperationFinished(MessageDefinition message)
        {
	        if (message == null)
	        {
		        return false;
	        }
	        message = ServiceStudio.Presenter.Commands.TestQuery.ToTestQueryMessage(this.Aggregator, message, false, null);
	        if (PresenterMessageId.Parse(message.Id) == PresenterMessageId.TestQuery_PublishRequired && !this.query.OwnerESpace.IsValid)
	        {
		        ServiceStudio.Runtime.Instance.ShowPlatformServerMessage((IBaseTopLevelPresenter)this.Aggregator, PresenterMessageId.TestQuery_PublishRequiredEspaceWithErrors, this.query.OwnerESpace, new[] { ((BridaNia.Communication.Identity.Login.ILoginInfoBase)((ITopLevelPresenter)this.Aggregator).ServerCommunicationsProvider.LoginInfo).HostInfo.HostName });
	        }
	        else if (ServiceStudio.Runtime.Instance.ShowPlatformServerMessage((IBaseTopLevelPresenter)this.Aggregator, message, this.query.OwnerESpace, (Uri)null, null) == ShowMessageResult.PublishQuery)
	        {
		        ServiceStudio.Presenter.Commands.Publish.Instance.Execute((ICommandTarget)this.Aggregator, (IPresenter)this);
	        }
	        return true;
        }

        private void testInputsDataGridPresenter_InputValueChanged(string value)
        {
            // Text that does not parse clears the limit. For example "50" gives 50, while "" or
            // "abc" gives null.
            int? maxRecords = int.TryParse(value, out int parsedValue) ? parsedValue : null;
            this.view_MaxRecordsChanged(maxRecords);
        }

        private void view_MaxRecordsChanged(int? maxRecordsValue)
        {
            int? oldValue = this.query.TestMaxRecords;

            // Lifted comparison: two nulls are equal, so clearing an already empty limit records
            // no change. Any other difference goes through the change-property command.
            if (maxRecordsValue == oldValue)
            {
                return;
            }
            ServiceStudio.Presenter.Commands.PropertiesCommands.ChangeProperty(this.query, AbstractQuery.TestMaxRecordsPropertyDescriptor, maxRecordsValue, Guid.Empty, this);
        }

        private bool queryTreePresenter_DoubleClick(AbstractObject obj)
        {
            string newSqlExpression = null;
            // Only records whose Record is an entity produce text, such as "#Customer#". Other
            // records return false.
            if (obj is AdvancedQueryRecord record)
            {
                if (record.Record is AbstractEntity entityRecord)
                {
                    newSqlExpression = "#" + entityRecord.DisplayName + "#";
                }
            }
            else if (obj is AdvancedQueryParameter parameter)
            {
                // A parameter named CustomerId produces "@CustomerId".
                newSqlExpression = "@" + parameter.DisplayName;
            }

            if (newSqlExpression == null)
            {
                return false;
            }
            // Switches to the SQL tab first, so the inserted text is visible in the input that
            // receives it.
            this.SetSelectedTab(AdvancedQueryTab.SQL);
            this.InsertTextSQLExpressionAndFocusInInput(newSqlExpression);
            return true;
        }

        private void InsertTextSQLExpressionAndFocusInInput(string expressionSQL)
        {
            // The expression replaces the current selection, or goes in at the caret when nothing
            // is selected. The input then gets focus and activation.
            this.sqlEditor.ReplaceSelectedTextAndSetNewCursorPosition(expressionSQL, null);
            this.sqlEditor.FocusInput();
            ((IPresenter)this.sqlEditor).Activate();
        }

        private AdvancedQueryTab view_GetSelectedTab()
        {
            return this.selectedTab;
        }

        private string ConvertSelectedTabToString(AdvancedQueryTab key)
        {
            // Labels used for the tab-selection telemetry. A tab not listed gives an empty string.
            switch (key)
            {
                case AdvancedQueryTab.SQL:
                    return "SqlTab";
                case AdvancedQueryTab.TestOutput:
                    return "OutputTab";
                case AdvancedQueryTab.ExecutedSQL:
                    return "ExecutedSqlTab";
                case AdvancedQueryTab.TestInputs:
                    return "InputsTab";
                default:
                    return "";
            }
        }

        /// <summary>
        /// The view has already changed the tab, so the field is set directly, without
        /// SetSelectedTab's RefreshSelectedTab call.
        /// </summary>
        private void view_TabChanged(AdvancedQueryTab newActiveTab)
        {
            this.selectedTab = newActiveTab;
            this.RefreshColorThemeLanguageInput();
            // Sends the tab label and the tab's numeric enum value as telemetry.
            ServiceStudio.Telemetry.SSTelemetry.SystemEvent.Select("Advanced Query Editor Tab", null, "Advanced Query Editor Tab - Selection",
                ConvertSelectedTabToString(newActiveTab), [((int)newActiveTab).ToString()]);
        }

        private void RefreshColorThemeLanguageInput()
        {
            // Only the SQL and executed-SQL tabs hold language inputs, so the other tabs need no
            // theme refresh.
            switch (this.selectedTab)
            {
                case AdvancedQueryTab.SQL:
                    this.sqlEditor?.RefreshTheme();
                    break;
                case AdvancedQueryTab.ExecutedSQL:
                    this.sqlExecutedEditor?.RefreshTheme();
                    break;
            }
        }

        private static LanguageCustomTokens CreateLanguageCustomTokens(BridaniaSQLHighlightingDefinition definition)
        {
	        // Copies the four token lists (keywords, functions, operators, data types) from the
	        // definition into the SQL input's format.
	        return new LanguageCustomTokens { keywords = definition.Keywords, functions = definition.Functions, operators = definition.Operators, dataTypes = definition.DataTypes };
        }

        private void SqlEditor_TokenClicked(Token token, bool shouldActivate)
        {
            // Navigates to the object behind the clicked token.
            ServiceStudio.Presenter.Commands.NavigationCommands.NavigateTo(this.Aggregator, token.AbstractObject);
        }

        DiagnosticsInfo IPendingStateProvider.CreatePendingState()
        {
            // Diagnostics snapshot of the editor state: the current tab, the number of parameters,
            // the number of output entries and the length of the SQL text.
            return new DiagnosticsInfo
            {
                Name = StringResources.LookupString(202191),
                Properties = new Dictionary<string, string>
                {
                    { StringResources.LookupString(202218), this.selectedTab.ToString() },
                    { StringResources.LookupString(202214), this.query.QueryParameters.Count.ToString() },
                    { StringResources.LookupString(202227), this.query.OutputStructure.Count.ToString() },
                    { StringResources.LookupString(201739), this.query.SQL.GetText().Length.ToString() }
                }
            };
        }

        private bool ShouldAddObjectToSelection(AbstractObject obj)
        {
            // Kinds that the tree cannot display are rejected first. The rest are accepted only if
            // they are the query or one of its children.
            if (!((IPresenter)this.queryTreePresenter).CanDisplayKind(obj.AbstractObjectKind))
            {
                return false;
            }
            return obj == this.query || obj.IsChildOf((IImportTarget)this.query);
        }
    }
}
