namespace BridaNia.Model.Implementation.Enumerations {
	/// <summary>
	/// Options for the input an activity takes: mandatory, optional or none.
	/// </summary>
	public enum ActivityInputType {
		YesMandatory,
		YesOptional,
		No,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Embedded = 3,
		Undefined = 4,
		SingleActivityOutput = 5,
		ReturnValue = 6,
		EventOutput = 7,
		Mandatory = 8,
		Readonly = 9,
		Required = 10,
		Constant = 11,
	}

	public enum AggregationType {
		None,
		Sum,
		Avg,
		Max,
		Min,
		Count,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Average = 6,
		// chosen: the tree holds no value for this
		CloneEntityAggregate = 7,
		CloneQueryAggregate = 8,
		CreateEntityAggregate = 9,
		CreateQueryAggregate = 10,
		Custom = 11
	}

	public enum AjaxRefreshAnimationEffectType {
		None,
		Highlight,
		Fade,
		VerticalSlide,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		RecordActionRowNumber = 4,
	}

	/// <summary>
	/// Null is the first member and so the default value, which leaves alignment unset rather than
	/// picking Left.
	/// </summary>
	public enum Align {
		Null,
		Left,
		Center,
		Right,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Inherit = 4,
		Unknown = 5,
		Default = 6,
		Undefined = 7,
	}

	public enum AutoNumber {
		No,
		Yes,
		YesIfEmpty,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		UseExpression = 3,
		OfRelationship = 4,
		NotSet = 5,
		Off = 6,
		ON = 7,
		NoAutoNumber = 8,
	}

	public enum BaselineType {
		None,
		ESpace,
		Solution,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Baseline = 3,
		FullTextAndVideo = 4,
	}

	/// <summary>
	/// Inherited is the first member, so a zero or missing stored value means the setting comes
	/// from the parent.
	/// </summary>
	public enum BooleanWithInheritance {
		Inherited,
		No,
		Yes,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Default = 3,
		Unset = 4,
	}

    /// <summary>
    /// None is the zero value and means no scalability warning applies to the client action.
    /// </summary>
    public enum ClientSideActionScalabilityWarning {
        None,
        AvoidSlowActionCalls,
        AvoidScreenDataAccesses,
        AvoidScreenDataDependentVariableUsage,
        AvoidModelAssignment,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        AccessScreenData = 5,
        SlowActionCall = 6,
        NoScalabilityIssues = 7,
        AccessModelData = 8,
        SettingVariablesUsedInScreenData = 9,
    }

	public enum CompileAction {
		Ignore,
		Binaries,
		Application,
		Images
	}

	/// <summary>
	/// Unspecified is the zero value, so a model with no stored creator reads as Unspecified, not
	/// as any named tool.
	/// </summary>
	public enum CreatedByTool
	{
		Unspecified,
		ServiceStudio,
		IntegrationStudio,
		IntegrationBuilder,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Classic = 4,
		Unknown = 5,
		None = 6,
		// chosen: the tree holds no value for this
		Integration = 7,
		// ServiceStudio.Presenter SelectDataEditor picks the references made by interface consumption; next free number.
		InterfaceConsumption = 8
	}

	public enum DataSourceFetch {
		AtStart,
		OnDemand
	}

	public enum DefaultValueBehavior {
		Send,
		SendNil,
		DontSend,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		AlwaysSend = 3,
		SendIfMandatory = 4,
		SendIfMandatoryOrNillable = 5,
		NotAllowedNull = 6,
		NotAllowedEmpty = 7,
		Default = 8,
		Custom = 9,
		Null = 10,
		Undefined = 11,
		Unspecified = 12,
		Nillable = 13,
		OmitAndSuppressFaultIfNeeded = 14,
		SendDefaultNilAsXsiNil = 15,
		SendAsNil = 16,
		Mutable = 17,
	}

	public enum DeleteRule {
		Protect,
		Delete,
		Ignore,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		SetNull = 3,
		Restrict = 4,
		ProtectFromDelete = 5,
		DeleteRecord = 6,
		Cascade = 7,
		DO_NOT_ALLOW_DELETE = 8,
	}

	public enum DeployAction {
		Ignore,
		CopyToApplicationDir,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		SkipDeploy = 2,
		Copy = 3,
		DoNotDeploy = 4,
		// chosen: the tree holds no value for this
		Deploy = 5,
		DeployToTargetDirectory = 6,
		Disable = 7,
		New = 8
	}

	public enum DesignMode {
		ShowAll,
		ShowTrueOrPreview,
		ShowFalse,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Popupmenu = 3,
		False = 4,
		DesignTime = 5,
		RunTime = 6,
		Unknown = 7,
		SCREEN = 8,
		INLINE = 9,
		White = 10,
		Original = 11,
		Normal = 12,
		WYSIWYG = 13,
		Expanded = 14,
		Collapsed = 15,
		Free = 16,
		Design = 17,
		ServerSide = 18,
		ClientSide = 19,
		RunOnce = 20,
		True = 21,
		InDevelopment = 22,
		Desktop = 23,
		Tablet = 24,
		Phone = 25,
		EXTENDED = 26,
		Default = 27,
		Expand = 28,
		Collapse = 29,
		ModalDialog = 30,
		Both = 31,
		Content = 32,
		Automatic = 33,
		ForceVisible = 34,
		ForceHidden = 35,
		Basic = 36,
		Branch = 37,
		Detailed = 38,
		HtmlClick = 39,
		Layout = 40,
		Logic = 41,
		LogicAndLayout = 42,
		None = 43,
		Show = 44,
		ShowAllWithFrame = 45,
		ShowDefault = 46,
		Undefined = 47,
		// chosen: the tree holds no value for this
		Raw = 48
	}

	public enum DisplayColumns {
		One,
		Two,
	}

	/// <summary>
	/// Members name tree folders; code that keys on them uses the member names, so rename with
	/// care.
	/// </summary>
	public enum ESpaceTreeFolder {
		None,
		ServerActions,
		ClientActions,
		TestCases,
		Parameters,
		SiteProperties,
		SessionVariables,
		ClientVariables,
		Entities,
		MetaEntities,
		Records,
		Structures,
		Dependencies,
		Integrations,
		Timers,
		Roles,
		Exceptions,
		Entities_Structures,
		OutputEntities_Structures,
		Conditions,
		OrderBy,
		TableOperations,
		Images,
		MultilingualLocales,
		Resources,
		Scripts,
		UIFlows,
		ServiceActions,
		Processes,
		EntityDiagrams,
		ScriptActions,
		TutorialBlocks,
		Tutorials,
		ContextualTutorials,
		BuiltinScriptActions,
		Themes,
		TestStubs,
		SOAP,
		ServerEntities,
		ClientEntities,
		ScreenActions,
		BasicTypes,
		RecordTypes,
		ListTypes,
		Views,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Logic = 45,
		SystemActions = 46,
		Undefined = 47,
		ExternalLogic = 48,
		WebLogic = 49,
		USER_INTERFACE = 50,
		SCREENS = 51,
		BLOCKS = 52,
		WIDGETS = 53,
		STYLE_SHEETS = 54,
		CONTINUOUS_PROCESSES = 55,
		WEB_SERVICES = 56,
		REST_APIS = 57,
		APPLICATION_ACTIONS = 58,
		TEMPLATES = 59,
		// chosen: the tree holds no value for this
		LocalStorage = 60
	}

	public enum ESpaceTreeTab {
		All,
		Tutorials,
		Logic,
		Tests,
		Data,
		Processes,
		Interface,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Connections = 7,
		// chosen: the tree holds no value for this
		Reactive = 8
	}

	/// <summary>
	/// The Auto_ members are computed margins; the UserDefined members keep values entered by the
	/// user.
	/// </summary>
	public enum EffectiveMarginLeftType {
		UserDefined,
		Auto_0,
		Auto_Gutter,
		UserDefinedCols,
		UserDefinedColsWithGutter,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Gutter = 5,
		FirstMarginWithGutter = 6,
		Margin = 7,
		Undefined = 8,
		AutoMargin = 9,
		Unset = 10,
		Explicit = 11,
		Empty = 12,
		Unknown = 13,
		Minified = 14,
		Variable = 15,
		NoLeftMargin = 16,
		Same = 17,
		NoMargin = 18,
		Null = 19,
		Any = 20,
		None = 21,
		Default = 22,
		Zero = 23,
		Auto = 24,
		ContainerMargin = 25,
		_0_px_ = 26,
		Pixel = 27,
		NotApplicable = 28,
		NotDefined = 29,
		NotSet = 30,
	}

	public enum EffectiveWidthType {
		UserDefined,
		FillParent,
		InlineBlock,
		UserDefinedCols,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		FillParentOverride = 4,
		CustomSpaceOverride = 5,
		AutoWidth = 6,
		Undefined = 7,
		Unset = 8,
		Inherited = 9,
		Automatic = 10,
		Absolute = 11,
		Fixed = 11,
		Auto = 12,
		Column = 13,
		Empty = 14,
		Unknown = 15,
		Naturally = 16,
		Minified = 17,
		Variable = 18,
		FixedOrPercentWidth = 19,
		Same = 20,
		Stretches = 21,
		Null = 22,
		Any = 23,
		None = 24,
		Default = 25,
		Fill = 26,
		Stretch = 27,
		_100_percent_ = 28,
		Pixel = 29,
		NotApplicable = 30,
		Pixels = 31,
		NotDefined = 32,
	}

	public enum ExecuteActionAnimationEffectType {
		None,
		Highlight,
		Fade,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Off = 3,
	}

	public enum ExternalEntityIdentifierBasicType
	{
		Integer,
		Text
	}

	public enum FeedbackMessageType {
		Info,
		Success,
		Warning,
		Error,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		None = 4,
	}

	public enum FrequencyUnit {
		Hourly,
		Daily
	}

	public enum GridType {
		Inherited,
		Fixed,
		Fluid,
		No,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Theme = 4,
		Sitegrid = 5,
		Flexbox = 6,
		ThirtyTwo = 7,
		Both = 8,
		Desktop = 9,
		Phones = 10,
		NotSet = 11,
		Grid = 12,
		List = 13,
		Sequential = 14,
		Datagrid = 15,
		SameAsBaseTheme = 16,
		// chosen: the tree holds no value for this
		None = 17
	}

	public enum HTTPSecurity {
		None,
		SSL
	}

	public enum HTTPSecurityWithCertificates {
		None,
		SSL,
		SSLWithClientCertificates,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		MutualAuthenticationTLS = 3,
		Encrypted = 4,
		AuthenticatedWithCertificates = 5,
		TwoWay = 6,
		ADFSSupport = 7,
	}

	/// <summary>
	/// Inherited comes first here as well, so the inheritance variants default to inheriting; the
	/// other members keep the order of the plain enum shifted by one.
	/// </summary>
	public enum HTTPSecurityWithCertificatesAndInheritance {
		Inherited,
		None,
		SSL,
		SSLWithClientCertificates,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Certificates = 4,
		CertificatesWithAuthentication = 5,
	}

	public enum HTTPSecurityWithInheritance {
		Inherited,
		None,
		SSL
	}

	public enum ImageCache {
		None,
		Hour,
		Day,
		Week,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Undefined = 4,
		Yes = 5,
	}

	public enum ImageType {
		Static,
		External,
		Database,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Inline = 3,
		Undefined = 4,
		None = 5,
		Thumbnail = 6,
		Font = 7,
		ExtentedFont = 8,
		URL = 9,
		GeneratedImage = 10,
	}

	public enum InputType {
		Text,
		Number,
		Email,
		Search,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Datetime = 4,
		Password = 5,
		Date = 6,
		TextArea_ObsoleteInputType = 7,
		// Traditional input types the Traditional-to-Reactive plugin (ServiceStudio.Plugin.TraditionalToReactive) maps. // chosen: the tree holds no value for this
		CheckBox = 8,
		Hidden = 9,
	}

	public enum JSONDateFormat {
		ISO,
		UNIX,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Short = 2,
		Invalid = 3,
		Undefined = 4,
	}

	public enum JoinType {
		None,
		Inner,
		Right,
		Left,
		Full,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		OuterJoin = 5,
		CrossJoin = 6,
		Filter = 7,
		Unknown = 8,
		OuterCross = 9,
		NaturalJoin = 10,
		WithOut = 11,
		With = 12,
		OuterJoinRightSide = 13,
		// chosen: the tree holds no value for this
		AND = 14,
		OR = 15
	}

	public enum ListBoxSelectionMode {
		Single,
		Multiple,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Unknown = 2,
		SingleSelectReverseChoice = 3,
	}

	public enum ListRecordsLineSeparator {
		NewLine,
		None,
		Bullets
	}

	public enum Method {
		Submit,
		Ajax,
		Navigate,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Redirect = 3,
		GET = 4,
		POST = 5,
		Undefined = 6,
		ReplaceCurrent = 7,
		StayInPage = 8,
	}

	public enum NavigationLinkStatus {
		Linked,
		ActionLinked,
		Unused,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Exact = 3,
		None = 4,
		Skipped = 5,
		Valid = 6,
		Set = 7,
		Expression = 8,
		Unset = 9,
		Default = 10,
		// chosen: the tree holds no value for this
		Active = 11,
		Pending = 12
	}

	public enum PasswordType {
		Text,
		Numeric,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Default = 2,
	}

	/// <summary>
	/// Where a tutorial pointer sits relative to its target element.
	/// </summary>
	public enum PointerLocation {
		OverTarget,
		BeforeTarget,
		AfterTarget,
		InsideTarget,
		InsideTargetInPosition,
		InTextPosition,
		CustomObjectKindName,
		InFolder,
		PropertyValue,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		drop = 9,
		CSS_CLASS = 10,
		MENU_ITEM = 11,
		TextActionPlacement = 12,
		TreeNode = 13,
		SetPointer = 14,
		Xpath = 15,
		ExactTextLocation = 16,
		FolderChildID = 17,
		FilteredFolder = 18,
		DEFAULT = 19,
	}

	public enum Priority {
		Top,
		High,
		Normal,
		Low,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Average = 4,
		Unset = 5,
		None = 6,
	}

	public enum SMSDeliveryReport {
		Off,
		On,
		FailureOnly,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		None = 3,
	}

	public enum SMSDeliveryReportWithInheritance {
		Inherited,
		Off,
		On,
		FailureOnly,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Default = 4,
		System = 5,
	}

	public enum SMSEncoding {
		Default,
		Binary,
		UTF,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Standard = 3,
		None = 4,
	}

	public enum SMSEncodingWithInheritance {
		Inherited,
		Default,
		Binary,
		UTF,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Inherit = 4,
	}

	public enum SMSListRecordsLineSeparator {
		NewLine,
		None
	}

	/// <summary>
	/// The names state the maximum message length in characters: 160, 320 or 480.
	/// </summary>
	public enum SMSMaxLength {
		Max160,
		Max320,
		Max480,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Inherit = 3,
	}

	public enum SMSSlot {
		None,
		Slot1,
		Slot2,
		Slot3,
		Slot4,
		Slot5,
		Slot6,
		Slot7,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Slot1_or_SIM1 = 8,
	}

	/// <summary>
	/// Unlike the other inheritance variants, None is the zero value here and Inherited is second,
	/// so a default value means no slot, not inheritance.
	/// </summary>
	public enum SMSSlotWithInheritance {
		None,
		Inherited,
		Slot1,
		Slot2,
		Slot3,
		Slot4,
		Slot5,
		Slot6,
		Slot7,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Secondary = 9,
	}

	public enum SampleType {
		ESpace,
		Solution
	}

	public enum SingleRecordCellType {
		Value,
		Caption,
		Dummy,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Label = 3,
		Widget = 4,
		ATTRIBUTE = 5,
		Link = 6,
		Normal = 7,
		HeaderOrFooter = 8,
		Heading = 9,
		Handle = 10,
		SingleRecordCell = 11,
		Data = 12,
		DataSpanning = 13,
		// chosen: the tree holds no value for this
		CaptionValue = 14
	}

	public enum SmsPatternType {
		None,
		Keyword,
		Word,
		Number,
		Sentence,
		SiteProperty,
		RegularExpression
	}

	public enum Sort {
		Ascending,
		Descending
	}

	public enum TestStatus {
		TestRunning,
		TestPassed,
		TestFailed,
		TestNeverProcessed,
		TestPassedNeedsReprocessing,
		TestFailedNeedsReprocessing,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Unknown = 6,
	}

	public enum TransitionType {
		None,
		Fade,
		SlideFromLeft,
		SlideFromRight,
		SlideFromBottom,
		SlideFromTop,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Slide = 6,
	}

	/// <summary>
	/// UseHistory sits between Inherited and the plain transitions, so every value from None on is
	/// one higher than in TransitionType; convert by name, not by number.
	/// </summary>
	public enum TransitionTypeWithInheritance {
		Inherited,
		UseHistory,
		None,
		Fade,
		SlideFromLeft,
		SlideFromRight,
		SlideFromBottom,
		SlideFromTop,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		@Inherit = 8,
		FadeSlide = 9,
		Slide = 10,
		Previous = 11,
		Unknown = 12,
		Replace = 13,
		DefaultableProperty = 14,
	}

	public enum Trigger {
		CreateEntity,
		UpdateEntity,
		None,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Manual = 3,
		Schedule = 4,
		DESTROY = 5,
		Anytime = 6,
		Delete = 7,
		Online = 8,
		Immediate = 9,
		Never = 10,
		All = 11,
		Async = 12,
		// chosen: the tree holds no value for this
		OnCreate = 13,
		OnUpdate = 14
	}

	public enum TutorialColumn {
		First,
		Second,
		Third,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Left = 3,
		Column_A = 4,
	}

	public enum TutorialStyle {
		None,
		Literal,
		Note,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Info = 3,
		Bold = 4,
	}

	public enum TutorialType {
		Tutorial,
		ForumPost,
		Component,
		PDF,
		HelpTopic,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Learn = 5,
		Generic = 6,
	}

	public enum TutorialWindowPosition {
		Default,
		Center,
		TopRight,
		BottomRight,
		TopLeft,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Right = 5,
		DefaultValue = 6,
	}

	public enum URLStructure {
		QueryString,
		Path,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Default = 2,
	}

	public enum UpdateEntityBehaviorType {
		Full,
		Optimized,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Update = 2,
		ExecuteAfterRetrievingExisting = 3,
		AllAttributes = 4,
		DefaultUseActiveForReference = 5,
		OnlyStaticAndExternal = 6,
	}

	public enum Validation {
		ClientAndServer,
		Server,
		None,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		No = 3,
		Undefined = 4,
	}

	public enum ValidationBehavior {
		None,
		ValidateAndContinue,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		CheckFormIsValid = 2,
		Inherit = 3,
	}

	/// <summary>
	/// Null comes first, as in Align, so the default leaves vertical alignment unset.
	/// </summary>
	public enum VerticalAlignment {
		Null,
		Top,
		Middle,
		Bottom,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Undefined = 4,
	}

	public enum WaitFor {
		Event,
		Timeout
	}

	public enum WebScreenRenderingMode {
		Standards,
		HTML5,
		Quirks,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		AsynchronousRendering = 3,
		None = 4,
	}
}
