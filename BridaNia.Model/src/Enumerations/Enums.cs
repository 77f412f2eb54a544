// Enumerations of the model API: the values of the model enum of the same name, which the
// implementations convert by name.

namespace BridaNia.Model.Enumerations {
    public enum ActivityInputType {
        YesMandatory,
        YesOptional,
        No,
    }

    public enum AggregationType {
        None,
        Sum,
        Avg,
        Max,
        Min,
        Count,
    }

    public enum AjaxRefreshAnimationEffectType {
        None,
        Highlight,
        Fade,
        VerticalSlide,
    }

    /// <summary>
    /// Null is the first member and so has the value 0, the default of an unset Align field;
    /// VerticalAlignment follows the same pattern.
    /// </summary>
    public enum Align {
        Null,
        Left,
        Center,
        Right,
    }

    public enum AutoNumber {
        No,
        Yes,
        YesIfEmpty,
    }

    /// <summary>
    /// Inherited comes first, so a defaulted value means inheritance rather than an explicit No.
    /// </summary>
    public enum BooleanWithInheritance {
        Inherited,
        No,
        Yes,
    }

    /// <summary>
    /// Members without explicit numbers count up from 0, so Unspecified is 0, IntegrationBuilder 3,
    /// InterfaceConsumption 4 and NamespaceWizard 5.
    /// </summary>
    public enum CreatedByTool {
        Unspecified,
        ServiceStudio,
        IntegrationStudio,
        IntegrationBuilder,
        // chosen: the tree holds no value for this
        InterfaceConsumption,
        // Used by the NRWidgets plugin (ServiceStudio.Plugin.NRWidgets). // chosen: the tree holds no value for this
        NamespaceWizard
    }

    public enum Culture {
    }

    public enum DataSourceFetch {
        AtStart,
        OnDemand,
    }

    public enum DeleteRule {
        Protect,
        Delete,
        Ignore,
    }

    public enum DeployAction {
        Ignore,
        CopyToApplicationDir,
    }

    public enum DesignMode {
        ShowAll,
        ShowTrueOrPreview,
        ShowFalse,
    }

    public enum DisplayColumns {
        One,
        Two,
    }

    /// <summary>
    /// Members up to Views are numbered implicitly: None is 0 and Views is 44. That leaves 45 to 49
    /// free before USER_INTERFACE takes 50, and a member added right after Views would take 45.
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
        LOGIC = 60
    }

    public enum EffectiveMarginLeftType {
        UserDefined,
        Auto_0,
        Auto_Gutter,
        UserDefinedCols,
        UserDefinedColsWithGutter,
    }

    public enum EffectiveWidthType {
        UserDefined,
        FillParent,
        InlineBlock,
        UserDefinedCols,
    }

    public enum ExecuteActionAnimationEffectType {
        None,
        Highlight,
        Fade,
    }

    public enum GridType {
        Inherited,
        Fixed,
        Fluid,
        No,
        Responsive,
    }

    public enum HTTPSecurityWithCertificates {
        None,
        SSL,
        SSLWithClientCertificates,
    }

    /// <summary>
    /// Inherited takes 0 here, which shifts the rest by one against HTTPSecurityWithCertificates.
    /// None is 0 there but 1 here, and SSL is 1 there but 2 here, so the two convert correctly only
    /// by name, not by a numeric cast.
    /// </summary>
    public enum HTTPSecurityWithCertificatesAndInheritance {
        Inherited,
        None,
        SSL,
        SSLWithClientCertificates,
    }

    public enum InputType {
        Text,
        Number,
        Email,
        Search,
    }

    public enum JQueryVersion {
    }

    public enum JSONDateFormat {
        ISO,
        UNIX,
    }

    public enum JoinType {
        None,
        Inner,
        Right,
        Left,
        Full,
    }

    public enum ListRecordsLineSeparator {
        NewLine,
        None,
        Bullets,
    }

    public enum MessageType {
        Information,
        Warning,
        Error,
        Question,
        BinaryQuestion,
        Reminder,
        Action,
        Running,
        Success,
        Help,
    }

    public enum Method {
        Submit,
        Ajax,
        Navigate,
    }

    public enum PasswordType {
        Text,
        Numeric,
    }

    /// <summary>
    /// Top is 0 and Low is 3, so numeric order runs from Top down to Low.
    /// </summary>
    public enum Priority {
        Top,
        High,
        Normal,
        Low,
    }

    /// <summary>
    /// The lower-case eSpace is part of the member name, so a case-sensitive conversion by name has
    /// to spell it exactly this way.
    /// </summary>
    public enum ReferenceKind {
        eSpace,
        Extension,
        Unknown,
    }

    public enum SMSDeliveryReport {
        Off,
        On,
        FailureOnly,
    }

    public enum SMSEncoding {
        Default,
        Binary,
        UTF,
    }

    /// <summary>
    /// None is 0, so Slot1 through Slot7 carry the values 1 to 7, matching the digits in their
    /// names.
    /// </summary>
    public enum SMSSlot {
        None,
        Slot1,
        Slot2,
        Slot3,
        Slot4,
        Slot5,
        Slot6,
        Slot7,
    }

    /// <summary>
    /// Without explicit numbers, WebResponsive through WebResponsiveLibrary take the values 0 to 7.
    /// </summary>
    public enum SegmentationKind {
        WebResponsive,
        Mobile,
        Service,
        Unknown,
        CrossDevice,
        MobileLibrary,
        ReactiveLibrary,
        WebResponsiveLibrary,
        // ServiceStudio.Framework casts this enum to BridaNia.MetaModel's SegmentationKind by number: the names both hold share BridaNia.MetaModel's values, the others
        // follow BridaNia.MetaModel's last value and stand in BridaNia.MetaModel with the same numbers.
        ExtensibilityLibrary = 67,
        /// <summary>
        /// The explicit numbers are listed out of order but none repeats. 45, 53, 58, 63 and 67 to
        /// 71 all sit above 7, so a numeric cast such as 45 lands on Library alone, and the first
        /// eight members keep their positions.
        /// </summary>
        Library = 45,
        UI = 68,
        Web = 63,
        Tablet = 58,
        Traditional = 69,
        Reactive = 53,
        PhoneGap = 70,
        DesignPatterns = 71,
    }

    public enum Sort {
        Ascending,
        Descending,
    }

    /// <summary>
    /// Excel takes 0 and ResX 1. A value kept as a number depends on this order, while one
    /// converted by name does not.
    /// </summary>
    public enum TextResourcesFileFormat {
    // chosen: the tree holds no value for this
    Excel,
    ResX
    }

    public enum TransitionType {
        None,
        Fade,
        SlideFromLeft,
        SlideFromRight,
        SlideFromBottom,
        SlideFromTop,
    }

    /// <summary>
    /// Inherited and UseHistory come before the TransitionType names. So None is 0 in
    /// TransitionType but 2 here, and Fade is 1 there but 3 here; mapping between the two has to go
    /// through names.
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
    }

    /// <summary>
    /// Undefined, as 0, is the default and marks neither choice.
    /// </summary>
    public enum TranslationBehavior {
        Undefined,
        Translate,
        DontTranslate,
    }

    public enum URLStructure {
        QueryString,
        Path,
    }

    public enum UpdateEntityBehaviorType {
        Full,
        Optimized,
    }

    public enum Validation {
        ClientAndServer,
        Server,
        None,
    }

    public enum ValidationBehavior {
        None,
        ValidateAndContinue,
    }

    public enum VerticalAlignment {
        Null,
        Top,
        Middle,
        Bottom,
    }

    public enum WebScreenRenderingMode {
        Standards,
        HTML5,
        Quirks,
    }
}
