namespace BridaNia.Model.Implementation.Enumerations {
	/// <summary>
	/// Options for the input an activity takes: mandatory, optional or none.
	/// </summary>
	public enum ActivityInputType {
		YesMandatory,
		YesOptional,
		No
	}

	public enum AggregationType {
		None,
		Sum,
		Avg,
		Max,
		Min,
		Count
	}

	public enum AjaxRefreshAnimationEffectType {
		None,
		Highlight,
		Fade,
		VerticalSlide
	}

	/// <summary>
	/// Null is the first member and so the default value, which leaves alignment unset rather than
	/// picking Left.
	/// </summary>
	public enum Align {
		Null,
		Left,
		Center,
		Right
	}

	public enum AutoNumber {
		No,
		Yes,
		YesIfEmpty
	}

	public enum BaselineType {
		None,
		ESpace,
		Solution
	}

	/// <summary>
	/// Inherited is the first member, so a zero or missing stored value means the setting comes
	/// from the parent.
	/// </summary>
	public enum BooleanWithInheritance {
		Inherited,
		No,
		Yes
	}

    /// <summary>
    /// None is the zero value and means no scalability warning applies to the client action.
    /// </summary>
    public enum ClientSideActionScalabilityWarning {
        None,
        AvoidSlowActionCalls,
        AvoidScreenDataAccesses,
        AvoidScreenDataDependentVariableUsage,
        AvoidModelAssignment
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
		IntegrationBuilder
	}

	public enum DataSourceFetch {
		AtStart,
		OnDemand
	}

	public enum DefaultValueBehavior {
		Send,
		SendNil,
		DontSend
	}

	public enum DeleteRule {
		Protect,
		Delete,
		Ignore
	}

	public enum DeployAction {
		Ignore,
		CopyToApplicationDir
	}

	public enum DesignMode {
		ShowAll,
		ShowTrueOrPreview,
		ShowFalse
	}

	public enum DisplayColumns {
		One,
		Two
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
		Views
	}

	public enum ESpaceTreeTab {
		All,
		Tutorials,
		Logic,
		Tests,
		Data,
		Processes,
		Interface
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
		UserDefinedColsWithGutter
	}

	public enum EffectiveWidthType {
		UserDefined,
		FillParent,
		InlineBlock,
		UserDefinedCols
	}

	public enum ExecuteActionAnimationEffectType {
		None,
		Highlight,
		Fade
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
		Error
	}

	public enum FrequencyUnit {
		Hourly,
		Daily
	}

	public enum GridType {
		Inherited,
		Fixed,
		Fluid,
		No
	}

	public enum HTTPSecurity {
		None,
		SSL
	}

	public enum HTTPSecurityWithCertificates {
		None,
		SSL,
		SSLWithClientCertificates
	}

	/// <summary>
	/// Inherited comes first here as well, so the inheritance variants default to inheriting; the
	/// other members keep the order of the plain enum shifted by one.
	/// </summary>
	public enum HTTPSecurityWithCertificatesAndInheritance {
		Inherited,
		None,
		SSL,
		SSLWithClientCertificates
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
		Week
	}

	public enum ImageType {
		Static,
		External,
		Database
	}

	public enum InputType {
		Text,
		Number,
		Email,
		Search
	}

	public enum JSONDateFormat {
		ISO,
		UNIX
	}

	public enum JoinType {
		None,
		Inner,
		Right,
		Left,
		Full
	}

	public enum ListBoxSelectionMode {
		Single,
		Multiple
	}

	public enum ListRecordsLineSeparator {
		NewLine,
		None,
		Bullets
	}

	public enum Method {
		Submit,
		Ajax,
		Navigate
	}

	public enum NavigationLinkStatus {
		Linked,
		ActionLinked,
		Unused
	}

	public enum PasswordType {
		Text,
		Numeric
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
		PropertyValue
	}

	public enum Priority {
		Top,
		High,
		Normal,
		Low
	}

	public enum SMSDeliveryReport {
		Off,
		On,
		FailureOnly
	}

	public enum SMSDeliveryReportWithInheritance {
		Inherited,
		Off,
		On,
		FailureOnly
	}

	public enum SMSEncoding {
		Default,
		Binary,
		UTF
	}

	public enum SMSEncodingWithInheritance {
		Inherited,
		Default,
		Binary,
		UTF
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
		Max480
	}

	public enum SMSSlot {
		None,
		Slot1,
		Slot2,
		Slot3,
		Slot4,
		Slot5,
		Slot6,
		Slot7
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
		Slot7
	}

	public enum SampleType {
		ESpace,
		Solution
	}

	public enum SingleRecordCellType {
		Value,
		Caption,
		Dummy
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
		TestFailedNeedsReprocessing
	}

	public enum TransitionType {
		None,
		Fade,
		SlideFromLeft,
		SlideFromRight,
		SlideFromBottom,
		SlideFromTop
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
		SlideFromTop
	}

	public enum Trigger {
		CreateEntity,
		UpdateEntity,
		None
	}

	public enum TutorialColumn {
		First,
		Second,
		Third
	}

	public enum TutorialStyle {
		None,
		Literal,
		Note
	}

	public enum TutorialType {
		Tutorial,
		ForumPost,
		Component,
		PDF,
		HelpTopic
	}

	public enum TutorialWindowPosition {
		Default,
		Center,
		TopRight,
		BottomRight,
		TopLeft
	}

	public enum URLStructure {
		QueryString,
		Path
	}

	public enum UpdateEntityBehaviorType {
		Full,
		Optimized
	}

	public enum Validation {
		ClientAndServer,
		Server,
		None
	}

	public enum ValidationBehavior {
		None,
		ValidateAndContinue
	}

	/// <summary>
	/// Null comes first, as in Align, so the default leaves vertical alignment unset.
	/// </summary>
	public enum VerticalAlignment {
		Null,
		Top,
		Middle,
		Bottom
	}

	public enum WaitFor {
		Event,
		Timeout
	}

	public enum WebScreenRenderingMode {
		Standards,
		HTML5,
		Quirks
	}
}
