/*
 * Maps each registered view interface to three things: a factory that builds a standalone view, a
 * factory that builds the view inside a parent module under a given name, and a dialog
 * configuration object. The static constructor fills three dictionaries keyed by the interface's
 * Type, once, before any member is first used. After that the tables are only read. New, NewModule
 * and GetDialogConfigurationFor each take the interface as a generic argument, do one dictionary
 * lookup, and either invoke the stored factory or return the stored configuration. A type that was
 * never registered has no fallback, so the lookup throws.
 */
namespace ServiceStudio.WebViewImplementation
{
    using System;
    using System.Collections.Generic;

    using ServiceStudio.View;
    using ServiceStudio.WebViewImplementation.Framework;
    using ReactViewControl;

    /// <summary>
    /// All state lives in three static dictionaries with the same set of keys, so the registry is
    /// process-wide and has no instance. Nothing outside the class can add, replace or remove an
    /// entry after start-up. To add a view, add both a RegisterView line and a RegisterViewModule
    /// line to RegisterViews. If only one is added, New, NewModule and GetDialogConfigurationFor
    /// disagree about which interfaces exist, and the missing path throws KeyNotFoundException at
    /// runtime rather than failing to compile.
    /// </summary>
    public static class ViewRegistry
    {
        /// <summary>
        /// The runtime runs this type initializer at most once, before the first access to any
        /// member, and makes other threads wait until it finishes, so no lookup sees a half-filled
        /// table. The static field initializers at the bottom of the class run before this body
        /// despite their position. That is why the dictionaries already exist when RegisterViews
        /// adds to them.
        /// </summary>
        static ViewRegistry()
        {
            // If anything in RegisterViews throws, the type initializer fails, and every later use
            // of ViewRegistry throws TypeInitializationException. One example is a repeated
            // interface, which makes Dictionary.Add raise ArgumentException. The failure is not
            // limited to the one bad registration: no view at all can be created afterwards.
            RegisterViews();
        }

        /// <summary>
        /// Registrations come in pairs. RegisterView stores the standalone factory and creates the
        /// dialog configuration, and RegisterViewModule stores the hosted factory for the same
        /// interface. The lambdas are only stored here, not invoked, so no view or child module is
        /// built at start-up. The only objects constructed during registration are the dialog
        /// configurations, one per interface.
        /// </summary>
        private static void RegisterViews()
        {
            // Worked through: New<IAboutCrossPlatformView>() finds this lambda under
            // typeof(IAboutCrossPlatformView) and runs it. The lambda constructs a fresh
            // AboutCrossPlatformView and returns that object's View property as IWebView, which
            // New then casts back to IAboutCrossPlatformView. The second type argument,
            // AboutCrossPlatformViewDialogConfiguration, is instantiated once, right here, and
            // that same instance is what GetDialogConfigurationFor returns later.
            RegisterView<IAboutCrossPlatformView, AboutCrossPlatformViewDialogConfiguration>(() => new AboutCrossPlatformView().View);
            // The hosted factory receives the parent module and a name from NewModule and uses the
            // same name twice. First it passes the name to host.GetOrAddChildView along with the
            // concrete module type, then to GetViewAdapter on the child module that call returns.
            // NewModule hands back the adapter, not the child module itself.
            RegisterViewModule<IAboutCrossPlatformView>((host, moduleName) => host.GetOrAddChildView<AboutCrossPlatformViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IAddRemoveReferencesView, AddRemoveReferencesViewDialogConfiguration>(() => new AddRemoveReferencesView().View);
            RegisterViewModule<IAddRemoveReferencesView>((host, moduleName) => host.GetOrAddChildView<AddRemoveReferencesViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IAdvancedQueryEditorView, AdvancedQueryEditorViewDialogConfiguration>(() => new AdvancedQueryEditorView().View);
            RegisterViewModule<IAdvancedQueryEditorView>((host, moduleName) => host.GetOrAddChildView<AdvancedQueryEditorViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IAIContextSuggestionsMenuView, AIContextSuggestionsMenuViewDialogConfiguration>(() => new AIContextSuggestionsMenuView().View);
            RegisterViewModule<IAIContextSuggestionsMenuView>((host, moduleName) => host.GetOrAddChildView<AIContextSuggestionsMenuViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IApplicationDetailsView, ApplicationDetailsViewDialogConfiguration>(() => new ApplicationDetailsView().View);
            RegisterViewModule<IApplicationDetailsView>((host, moduleName) => host.GetOrAddChildView<ApplicationDetailsViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IApplicationListView, ApplicationListViewDialogConfiguration>(() => new ApplicationListView().View);
            RegisterViewModule<IApplicationListView>((host, moduleName) => host.GetOrAddChildView<ApplicationListViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IBookMeetingView, BookMeetingViewDialogConfiguration>(() => new BookMeetingView().View);
            RegisterViewModule<IBookMeetingView>((host, moduleName) => host.GetOrAddChildView<BookMeetingViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IBootstrapDataFromExcelView, BootstrapDataFromExcelViewDialogConfiguration>(() => new BootstrapDataFromExcelView().View);
            RegisterViewModule<IBootstrapDataFromExcelView>((host, moduleName) => host.GetOrAddChildView<BootstrapDataFromExcelViewModule>(moduleName).GetViewAdapter(moduleName));
            // Panes, bars and editors use the same factory shape as dialogs. A configuration
            // instance is created for every interface in this list, whether or not that view is
            // ever shown as a dialog.
            RegisterView<IBottomPaneView, BottomPaneViewDialogConfiguration>(() => new BottomPaneView().View);
            RegisterViewModule<IBottomPaneView>((host, moduleName) => host.GetOrAddChildView<BottomPaneViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IClientEntityFromServerView, ClientEntityFromServerViewDialogConfiguration>(() => new ClientEntityFromServerView().View);
            RegisterViewModule<IClientEntityFromServerView>((host, moduleName) => host.GetOrAddChildView<ClientEntityFromServerViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ICommitMessageView, CommitMessageViewDialogConfiguration>(() => new CommitMessageView().View);
            RegisterViewModule<ICommitMessageView>((host, moduleName) => host.GetOrAddChildView<CommitMessageViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IConferenceAnnouncementView, ConferenceAnnouncementViewDialogConfiguration>(() => new ConferenceAnnouncementView().View);
            RegisterViewModule<IConferenceAnnouncementView>((host, moduleName) => host.GetOrAddChildView<ConferenceAnnouncementViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IConfigureAiAgentView, ConfigureAiAgentViewDialogConfiguration>(() => new ConfigureAiAgentView().View);
            RegisterViewModule<IConfigureAiAgentView>((host, moduleName) => host.GetOrAddChildView<ConfigureAiAgentViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ICSATAutomaticFeedbackFirstStepView, CSATAutomaticFeedbackFirstStepViewDialogConfiguration>(() => new CSATAutomaticFeedbackFirstStepView().View);
            RegisterViewModule<ICSATAutomaticFeedbackFirstStepView>((host, moduleName) => host.GetOrAddChildView<CSATAutomaticFeedbackFirstStepViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ICSATAutomaticFeedbackSecondStepView, CSATAutomaticFeedbackSecondStepViewDialogConfiguration>(() => new CSATAutomaticFeedbackSecondStepView().View);
            RegisterViewModule<ICSATAutomaticFeedbackSecondStepView>((host, moduleName) => host.GetOrAddChildView<CSATAutomaticFeedbackSecondStepViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ICSATSubmitFeedbackView, CSATSubmitFeedbackViewDialogConfiguration>(() => new CSATSubmitFeedbackView().View);
            RegisterViewModule<ICSATSubmitFeedbackView>((host, moduleName) => host.GetOrAddChildView<CSATSubmitFeedbackViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ICSATThankYouView, CSATThankYouViewDialogConfiguration>(() => new CSATThankYouView().View);
            RegisterViewModule<ICSATThankYouView>((host, moduleName) => host.GetOrAddChildView<CSATThankYouViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ICSSEditorView, CSSEditorViewDialogConfiguration>(() => new CSSEditorView().View);
            RegisterViewModule<ICSSEditorView>((host, moduleName) => host.GetOrAddChildView<CSSEditorViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IDatabaseListView, DatabaseListViewDialogConfiguration>(() => new DatabaseListView().View);
            RegisterViewModule<IDatabaseListView>((host, moduleName) => host.GetOrAddChildView<DatabaseListViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IDataGridView, DataGridViewDialogConfiguration>(() => new DataGridView().View);
            RegisterViewModule<IDataGridView>((host, moduleName) => host.GetOrAddChildView<DataGridViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IDataSetEditorView, DataSetEditorViewDialogConfiguration>(() => new DataSetEditorView().View);
            RegisterViewModule<IDataSetEditorView>((host, moduleName) => host.GetOrAddChildView<DataSetEditorViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IDataSetSmartAssistantView, DataSetSmartAssistantViewDialogConfiguration>(() => new DataSetSmartAssistantView().View);
            RegisterViewModule<IDataSetSmartAssistantView>((host, moduleName) => host.GetOrAddChildView<DataSetSmartAssistantViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IDebuggerPaneView, DebuggerPaneViewDialogConfiguration>(() => new DebuggerPaneView().View);
            RegisterViewModule<IDebuggerPaneView>((host, moduleName) => host.GetOrAddChildView<DebuggerPaneViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IDebuggerStartTabView, DebuggerStartTabViewDialogConfiguration>(() => new DebuggerStartTabView().View);
            RegisterViewModule<IDebuggerStartTabView>((host, moduleName) => host.GetOrAddChildView<DebuggerStartTabViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IDialogView, DialogViewDialogConfiguration>(() => new DialogView().View);
            RegisterViewModule<IDialogView>((host, moduleName) => host.GetOrAddChildView<DialogViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IDiscreetErrorView, DiscreetErrorViewDialogConfiguration>(() => new DiscreetErrorView().View);
            RegisterViewModule<IDiscreetErrorView>((host, moduleName) => host.GetOrAddChildView<DiscreetErrorViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IDoubleView, DoubleViewDialogConfiguration>(() => new DoubleView().View);
            RegisterViewModule<IDoubleView>((host, moduleName) => host.GetOrAddChildView<DoubleViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IEntityEditorView, EntityEditorViewDialogConfiguration>(() => new EntityEditorView().View);
            RegisterViewModule<IEntityEditorView>((host, moduleName) => host.GetOrAddChildView<EntityEditorViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IEulaView, EulaViewDialogConfiguration>(() => new EulaView().View);
            RegisterViewModule<IEulaView>((host, moduleName) => host.GetOrAddChildView<EulaViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IExecutedSQLView, ExecutedSQLViewDialogConfiguration>(() => new ExecutedSQLView().View);
            RegisterViewModule<IExecutedSQLView>((host, moduleName) => host.GetOrAddChildView<ExecutedSQLViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IExpressionEditorView, ExpressionEditorViewDialogConfiguration>(() => new ExpressionEditorView().View);
            RegisterViewModule<IExpressionEditorView>((host, moduleName) => host.GetOrAddChildView<ExpressionEditorViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IExtendedSelectDataView, ExtendedSelectDataViewDialogConfiguration>(() => new ExtendedSelectDataView().View);
            RegisterViewModule<IExtendedSelectDataView>((host, moduleName) => host.GetOrAddChildView<ExtendedSelectDataViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IFeatureTogglesDebugMenuView, FeatureTogglesDebugMenuViewDialogConfiguration>(() => new FeatureTogglesDebugMenuView().View);
            RegisterViewModule<IFeatureTogglesDebugMenuView>((host, moduleName) => host.GetOrAddChildView<FeatureTogglesDebugMenuViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IFileDetailsView, FileDetailsViewDialogConfiguration>(() => new FileDetailsView().View);
            RegisterViewModule<IFileDetailsView>((host, moduleName) => host.GetOrAddChildView<FileDetailsViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IFindAndReplaceView, FindAndReplaceViewDialogConfiguration>(() => new FindAndReplaceView().View);
            RegisterViewModule<IFindAndReplaceView>((host, moduleName) => host.GetOrAddChildView<FindAndReplaceViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IFlowView, FlowViewDialogConfiguration>(() => new FlowView().View);
            RegisterViewModule<IFlowView>((host, moduleName) => host.GetOrAddChildView<FlowViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IFreeEditionView, FreeEditionViewDialogConfiguration>(() => new FreeEditionView().View);
            RegisterViewModule<IFreeEditionView>((host, moduleName) => host.GetOrAddChildView<FreeEditionViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IGuidedAssistanceView, GuidedAssistanceViewDialogConfiguration>(() => new GuidedAssistanceView().View);
            RegisterViewModule<IGuidedAssistanceView>((host, moduleName) => host.GetOrAddChildView<GuidedAssistanceViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IGuidedAssistanceAnnouncementView, GuidedAssistanceAnnouncementViewDialogConfiguration>(() => new GuidedAssistanceAnnouncementView().View);
            RegisterViewModule<IGuidedAssistanceAnnouncementView>((host, moduleName) => host.GetOrAddChildView<GuidedAssistanceAnnouncementViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IGuidedTourView, GuidedTourViewDialogConfiguration>(() => new GuidedTourView().View);
            RegisterViewModule<IGuidedTourView>((host, moduleName) => host.GetOrAddChildView<GuidedTourViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IHelpCardsDialogView, HelpCardsDialogViewDialogConfiguration>(() => new HelpCardsDialogView().View);
            RegisterViewModule<IHelpCardsDialogView>((host, moduleName) => host.GetOrAddChildView<HelpCardsDialogViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IHowTosView, HowTosViewDialogConfiguration>(() => new HowTosView().View);
            RegisterViewModule<IHowTosView>((host, moduleName) => host.GetOrAddChildView<HowTosViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IImagePickerView, ImagePickerViewDialogConfiguration>(() => new ImagePickerView().View);
            RegisterViewModule<IImagePickerView>((host, moduleName) => host.GetOrAddChildView<ImagePickerViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IInstallationView, InstallationViewDialogConfiguration>(() => new InstallationView().View);
            RegisterViewModule<IInstallationView>((host, moduleName) => host.GetOrAddChildView<InstallationViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IJSEditorView, JSEditorViewDialogConfiguration>(() => new JSEditorView().View);
            RegisterViewModule<IJSEditorView>((host, moduleName) => host.GetOrAddChildView<JSEditorViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ILanguageEditorView, LanguageEditorViewDialogConfiguration>(() => new LanguageEditorView().View);
            RegisterViewModule<ILanguageEditorView>((host, moduleName) => host.GetOrAddChildView<LanguageEditorViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ILanguageInputView, LanguageInputViewDialogConfiguration>(() => new LanguageInputView().View);
            RegisterViewModule<ILanguageInputView>((host, moduleName) => host.GetOrAddChildView<LanguageInputViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ILeftPaneView, LeftPaneViewDialogConfiguration>(() => new LeftPaneView().View);
            RegisterViewModule<ILeftPaneView>((host, moduleName) => host.GetOrAddChildView<LeftPaneViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ILicensesView, LicensesViewDialogConfiguration>(() => new LicensesView().View);
            RegisterViewModule<ILicensesView>((host, moduleName) => host.GetOrAddChildView<LicensesViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IListView, ListViewDialogConfiguration>(() => new ListView().View);
            RegisterViewModule<IListView>((host, moduleName) => host.GetOrAddChildView<ListViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ILockModuleView, LockModuleViewDialogConfiguration>(() => new LockModuleView().View);
            RegisterViewModule<ILockModuleView>((host, moduleName) => host.GetOrAddChildView<LockModuleViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ILoginView, LoginViewDialogConfiguration>(() => new LoginView().View);
            RegisterViewModule<ILoginView>((host, moduleName) => host.GetOrAddChildView<LoginViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IMergeEditorView, MergeEditorViewDialogConfiguration>(() => new MergeEditorView().View);
            RegisterViewModule<IMergeEditorView>((host, moduleName) => host.GetOrAddChildView<MergeEditorViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IMergeUndoWarningView, MergeUndoWarningViewDialogConfiguration>(() => new MergeUndoWarningView().View);
            RegisterViewModule<IMergeUndoWarningView>((host, moduleName) => host.GetOrAddChildView<MergeUndoWarningViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IMessageBannerView, MessageBannerViewDialogConfiguration>(() => new MessageBannerView().View);
            RegisterViewModule<IMessageBannerView>((host, moduleName) => host.GetOrAddChildView<MessageBannerViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IMessagesView, MessagesViewDialogConfiguration>(() => new MessagesView().View);
            RegisterViewModule<IMessagesView>((host, moduleName) => host.GetOrAddChildView<MessagesViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IMiniHubView, MiniHubViewDialogConfiguration>(() => new MiniHubView().View);
            RegisterViewModule<IMiniHubView>((host, moduleName) => host.GetOrAddChildView<MiniHubViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IMobileAppLicenseMessageView, MobileAppLicenseMessageViewDialogConfiguration>(() => new MobileAppLicenseMessageView().View);
            RegisterViewModule<IMobileAppLicenseMessageView>((host, moduleName) => host.GetOrAddChildView<MobileAppLicenseMessageViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IModelFeaturesEditorView, ModelFeaturesEditorViewDialogConfiguration>(() => new ModelFeaturesEditorView().View);
            RegisterViewModule<IModelFeaturesEditorView>((host, moduleName) => host.GetOrAddChildView<ModelFeaturesEditorViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IMultipleEditorsView, MultipleEditorsViewDialogConfiguration>(() => new MultipleEditorsView().View);
            RegisterViewModule<IMultipleEditorsView>((host, moduleName) => host.GetOrAddChildView<MultipleEditorsViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<INativeAppsView, NativeAppsViewDialogConfiguration>(() => new NativeAppsView().View);
            RegisterViewModule<INativeAppsView>((host, moduleName) => host.GetOrAddChildView<NativeAppsViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<INewVersionView, NewVersionViewDialogConfiguration>(() => new NewVersionView().View);
            RegisterViewModule<INewVersionView>((host, moduleName) => host.GetOrAddChildView<NewVersionViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<INotificationsHubView, NotificationsHubViewDialogConfiguration>(() => new NotificationsHubView().View);
            RegisterViewModule<INotificationsHubView>((host, moduleName) => host.GetOrAddChildView<NotificationsHubViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IOnboardingDialogView, OnboardingDialogViewDialogConfiguration>(() => new OnboardingDialogView().View);
            RegisterViewModule<IOnboardingDialogView>((host, moduleName) => host.GetOrAddChildView<OnboardingDialogViewModule>(moduleName).GetViewAdapter(moduleName));
            // A pair's position in this list has no effect, because lookup is by Type, not by
            // order of insertion. The list can be reordered freely as long as each interface is
            // registered only once.
            RegisterView<IBridaNiaBrowserLoadingView, BridaNiaBrowserLoadingViewDialogConfiguration>(() => new BridaNiaBrowserLoadingView().View);
            RegisterViewModule<IBridaNiaBrowserLoadingView>((host, moduleName) => host.GetOrAddChildView<BridaNiaBrowserLoadingViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IBridaNiaBrowserNotFoundView, BridaNiaBrowserNotFoundViewDialogConfiguration>(() => new BridaNiaBrowserNotFoundView().View);
            RegisterViewModule<IBridaNiaBrowserNotFoundView>((host, moduleName) => host.GetOrAddChildView<BridaNiaBrowserNotFoundViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IPreferencesView, PreferencesViewDialogConfiguration>(() => new PreferencesView().View);
            RegisterViewModule<IPreferencesView>((host, moduleName) => host.GetOrAddChildView<PreferencesViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IProductSurveyView, ProductSurveyViewDialogConfiguration>(() => new ProductSurveyView().View);
            RegisterViewModule<IProductSurveyView>((host, moduleName) => host.GetOrAddChildView<ProductSurveyViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IProgressView, ProgressViewDialogConfiguration>(() => new ProgressView().View);
            RegisterViewModule<IProgressView>((host, moduleName) => host.GetOrAddChildView<ProgressViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IPromptInputView, PromptInputViewDialogConfiguration>(() => new PromptInputView().View);
            RegisterViewModule<IPromptInputView>((host, moduleName) => host.GetOrAddChildView<PromptInputViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IPropertiesListView, PropertiesListViewDialogConfiguration>(() => new PropertiesListView().View);
            RegisterViewModule<IPropertiesListView>((host, moduleName) => host.GetOrAddChildView<PropertiesListViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IPropertiesPanelView, PropertiesPanelViewDialogConfiguration>(() => new PropertiesPanelView().View);
            RegisterViewModule<IPropertiesPanelView>((host, moduleName) => host.GetOrAddChildView<PropertiesPanelViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IRightPaneView, RightPaneViewDialogConfiguration>(() => new RightPaneView().View);
            RegisterViewModule<IRightPaneView>((host, moduleName) => host.GetOrAddChildView<RightPaneViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IScheduleEditorView, ScheduleEditorViewDialogConfiguration>(() => new ScheduleEditorView().View);
            RegisterViewModule<IScheduleEditorView>((host, moduleName) => host.GetOrAddChildView<ScheduleEditorViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ISearchBarView, SearchBarViewDialogConfiguration>(() => new SearchBarView().View);
            RegisterViewModule<ISearchBarView>((host, moduleName) => host.GetOrAddChildView<SearchBarViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ISearchInOtherModulesView, SearchInOtherModulesViewDialogConfiguration>(() => new SearchInOtherModulesView().View);
            RegisterViewModule<ISearchInOtherModulesView>((host, moduleName) => host.GetOrAddChildView<SearchInOtherModulesViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ISelectItemView, SelectItemViewDialogConfiguration>(() => new SelectItemView().View);
            RegisterViewModule<ISelectItemView>((host, moduleName) => host.GetOrAddChildView<SelectItemViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ISelectItemDialogView, SelectItemDialogViewDialogConfiguration>(() => new SelectItemDialogView().View);
            RegisterViewModule<ISelectItemDialogView>((host, moduleName) => host.GetOrAddChildView<SelectItemDialogViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ISelectOptionView, SelectOptionViewDialogConfiguration>(() => new SelectOptionView().View);
            RegisterViewModule<ISelectOptionView>((host, moduleName) => host.GetOrAddChildView<SelectOptionViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IServerPageView, ServerPageViewDialogConfiguration>(() => new ServerPageView().View);
            RegisterViewModule<IServerPageView>((host, moduleName) => host.GetOrAddChildView<ServerPageViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IShortcutKeysView, ShortcutKeysViewDialogConfiguration>(() => new ShortcutKeysView().View);
            RegisterViewModule<IShortcutKeysView>((host, moduleName) => host.GetOrAddChildView<ShortcutKeysViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ISnakeGameView, SnakeGameViewDialogConfiguration>(() => new SnakeGameView().View);
            RegisterViewModule<ISnakeGameView>((host, moduleName) => host.GetOrAddChildView<SnakeGameViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IStandardEditionTrialPopupView, StandardEditionTrialPopupViewDialogConfiguration>(() => new StandardEditionTrialPopupView().View);
            RegisterViewModule<IStandardEditionTrialPopupView>((host, moduleName) => host.GetOrAddChildView<StandardEditionTrialPopupViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IStatusBarView, StatusBarViewDialogConfiguration>(() => new StatusBarView().View);
            RegisterViewModule<IStatusBarView>((host, moduleName) => host.GetOrAddChildView<StatusBarViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IStructureFromJsonEditorView, StructureFromJsonEditorViewDialogConfiguration>(() => new StructureFromJsonEditorView().View);
            RegisterViewModule<IStructureFromJsonEditorView>((host, moduleName) => host.GetOrAddChildView<StructureFromJsonEditorViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IStylesEditorView, StylesEditorViewDialogConfiguration>(() => new StylesEditorView().View);
            RegisterViewModule<IStylesEditorView>((host, moduleName) => host.GetOrAddChildView<StylesEditorViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ISubmitFeedbackView, SubmitFeedbackViewDialogConfiguration>(() => new SubmitFeedbackView().View);
            RegisterViewModule<ISubmitFeedbackView>((host, moduleName) => host.GetOrAddChildView<SubmitFeedbackViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ISystemEntitiesFeedbackView, SystemEntitiesFeedbackViewDialogConfiguration>(() => new SystemEntitiesFeedbackView().View);
            RegisterViewModule<ISystemEntitiesFeedbackView>((host, moduleName) => host.GetOrAddChildView<SystemEntitiesFeedbackViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ITableEditorView, TableEditorViewDialogConfiguration>(() => new TableEditorView().View);
            RegisterViewModule<ITableEditorView>((host, moduleName) => host.GetOrAddChildView<TableEditorViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ITeamEditionView, TeamEditionViewDialogConfiguration>(() => new TeamEditionView().View);
            RegisterViewModule<ITeamEditionView>((host, moduleName) => host.GetOrAddChildView<TeamEditionViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ITextMergeEditorView, TextMergeEditorViewDialogConfiguration>(() => new TextMergeEditorView().View);
            RegisterViewModule<ITextMergeEditorView>((host, moduleName) => host.GetOrAddChildView<TextMergeEditorViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IThemeEditorView, ThemeEditorViewDialogConfiguration>(() => new ThemeEditorView().View);
            RegisterViewModule<IThemeEditorView>((host, moduleName) => host.GetOrAddChildView<ThemeEditorViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IToolbarView, ToolbarViewDialogConfiguration>(() => new ToolbarView().View);
            RegisterViewModule<IToolbarView>((host, moduleName) => host.GetOrAddChildView<ToolbarViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IToolsView, ToolsViewDialogConfiguration>(() => new ToolsView().View);
            RegisterViewModule<IToolsView>((host, moduleName) => host.GetOrAddChildView<ToolsViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ITooltipView, TooltipViewDialogConfiguration>(() => new TooltipView().View);
            RegisterViewModule<ITooltipView>((host, moduleName) => host.GetOrAddChildView<TooltipViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ITopPaneView, TopPaneViewDialogConfiguration>(() => new TopPaneView().View);
            RegisterViewModule<ITopPaneView>((host, moduleName) => host.GetOrAddChildView<TopPaneViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ITranslationsEditorView, TranslationsEditorViewDialogConfiguration>(() => new TranslationsEditorView().View);
            RegisterViewModule<ITranslationsEditorView>((host, moduleName) => host.GetOrAddChildView<TranslationsEditorViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ITreeView, TreeViewDialogConfiguration>(() => new TreeView().View);
            RegisterViewModule<ITreeView>((host, moduleName) => host.GetOrAddChildView<TreeViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<ITreeAggregatorView, TreeAggregatorViewDialogConfiguration>(() => new TreeAggregatorView().View);
            RegisterViewModule<ITreeAggregatorView>((host, moduleName) => host.GetOrAddChildView<TreeAggregatorViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IUIEditorView, UIEditorViewDialogConfiguration>(() => new UIEditorView().View);
            RegisterViewModule<IUIEditorView>((host, moduleName) => host.GetOrAddChildView<UIEditorViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IVersionConflictView, VersionConflictViewDialogConfiguration>(() => new VersionConflictView().View);
            RegisterViewModule<IVersionConflictView>((host, moduleName) => host.GetOrAddChildView<VersionConflictViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IWalkthroughStepView, WalkthroughStepViewDialogConfiguration>(() => new WalkthroughStepView().View);
            RegisterViewModule<IWalkthroughStepView>((host, moduleName) => host.GetOrAddChildView<WalkthroughStepViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IWhatsNewView, WhatsNewViewDialogConfiguration>(() => new WhatsNewView().View);
            RegisterViewModule<IWhatsNewView>((host, moduleName) => host.GetOrAddChildView<WhatsNewViewModule>(moduleName).GetViewAdapter(moduleName));
            RegisterView<IWorkspaceView, WorkspaceViewDialogConfiguration>(() => new WorkspaceView().View);
            // This is the last pair. Every interface above appears in one RegisterView call and
            // one RegisterViewModule call, so the three dictionaries end up with the same keys. An
            // interface not listed here cannot be created or configured through this class at all.
            RegisterViewModule<IWorkspaceView>((host, moduleName) => host.GetOrAddChildView<WorkspaceViewModule>(moduleName).GetViewAdapter(moduleName));
        }

        /// <summary>
        /// The lookup uses the exact Type of the generic argument. Asking for a base interface such
        /// as IWebView, or for a concrete class instead of its interface, finds nothing, even when
        /// a registered interface derives from it. Each call runs the stored factory again, so
        /// every call constructs a new wrapper object and returns its View. Successive calls for
        /// the same interface do not share a wrapper.
        /// </summary>
        public static ViewInterfaceType New<ViewInterfaceType>() where ViewInterfaceType : IWebView
        {
            // The dictionary indexer throws KeyNotFoundException for an unregistered type. The
            // cast is the only check that the factory's result implements ViewInterfaceType. A
            // registration whose lambda builds the wrong view compiles and only fails here, with
            // InvalidCastException.
            return (ViewInterfaceType)views[typeof(ViewInterfaceType)]();
        }

        /// <summary>
        /// Unlike New, the result comes from the host rather than from a fresh wrapper. The stored
        /// lambda asks host for a child of the concrete module type under moduleName and returns
        /// that child's adapter. Example: NewModule&lt;IToolbarView&gt;(host, "toolbar") becomes
        /// host.GetOrAddChildView&lt;ToolbarViewModule&gt;("toolbar").GetViewAdapter("toolbar"),
        /// cast to IToolbarView. The standalone factory in views is not involved.
        /// </summary>
        public static ViewInterfaceType NewModule<ViewInterfaceType>(IViewModule host, string moduleName) where ViewInterfaceType : IWebView
        {
            // host and moduleName are passed through untouched, with no null or empty check in
            // this class. What happens for a null host, an empty name or a repeated name is
            // decided by GetOrAddChildView and GetViewAdapter. A missing key throws
            // KeyNotFoundException, and an adapter that does not implement ViewInterfaceType
            // throws InvalidCastException at the cast.
            return (ViewInterfaceType)viewModules[typeof(ViewInterfaceType)](host, moduleName);
        }

        /// <summary>
        /// Returns the one configuration instance created during registration, not a new one. Every
        /// caller asking for the same interface gets the same object, so any change one caller
        /// makes to it is seen by all later callers.
        /// </summary>
        internal static ServiceStudio.WebViewImplementation.Framework.IDialogConfiguration GetDialogConfigurationFor<ViewInterfaceType>() where ViewInterfaceType : IWebView
        {
            // Throws KeyNotFoundException if ViewInterfaceType was not registered. No cast is
            // needed because the dictionary already stores its values as IDialogConfiguration.
            return viewsDialogConfiguration[typeof(ViewInterfaceType)];
        }

        /// <summary>
        /// ViewInterfaceType serves only as the dictionary key. Because viewFactory is typed
        /// Func&lt;IWebView&gt;, the compiler does not tie the lambda's result to that interface,
        /// so a mismatch shows up only at the cast in New. The new() constraint is what lets the
        /// configuration type be constructed here without arguments.
        /// </summary>
        private static void RegisterView<ViewInterfaceType, ViewDialogConfigurationType>(Func<IWebView> viewFactory)
            where ViewInterfaceType : IWebView
            where ViewDialogConfigurationType : IDialogConfiguration, new()
        {
            // Add is used rather than the indexer, so registering the same interface twice throws
            // ArgumentException instead of silently replacing the earlier factory.
            views.Add(typeof(ViewInterfaceType), viewFactory);
            // This runs after the view entry is added. If the configuration constructor throws,
            // views keeps a key that viewsDialogConfiguration lacks. Because that happens inside
            // the type initializer, the whole registry becomes unusable in that case.
            viewsDialogConfiguration.Add(typeof(ViewInterfaceType), new ViewDialogConfigurationType());
        }

        /// <summary>
        /// This method writes only to viewModules and does not touch the other two dictionaries. It
        /// is paired with RegisterView only because RegisterViews calls both for each interface.
        /// </summary>
        private static void RegisterViewModule<ViewInterfaceType>(Func<IViewModule, string, IWebView> moduleFactory) where ViewInterfaceType : IWebView
        {
            // As in RegisterView, Add throws ArgumentException on a repeated interface, which
            // surfaces as a failed type initializer.
            viewModules.Add(typeof(ViewInterfaceType), moduleFactory);
        }

        /// <summary>
        /// Holds the standalone factories keyed by interface Type. It is written only during static
        /// construction and only read afterwards, which is the access pattern under which
        /// Dictionary supports concurrent readers without locking.
        /// </summary>
        private static readonly Dictionary<Type, Func<IWebView>> views = new Dictionary<Type, Func<IWebView>>();
        /// <summary>
        /// Holds the hosted factories keyed by the same interface Types. Each takes the parent
        /// module and the child name, and returns the adapter produced by that child.
        /// </summary>
        private static readonly Dictionary<Type, Func<IViewModule, string, IWebView>> viewModules = new Dictionary<Type, Func<IViewModule, string, IWebView>>();
        /// <summary>
        /// Holds one configuration instance per interface, shared by every caller of
        /// GetDialogConfigurationFor.
        /// </summary>
        private static readonly Dictionary<Type, IDialogConfiguration> viewsDialogConfiguration = new Dictionary<Type, IDialogConfiguration>();
    }
}
