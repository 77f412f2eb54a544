/*
 * Declares enumerations only, with no logic and no explicit values, so each member's number is its
 * position from 0 and each enum's first member is its default. Inserting or reordering members
 * shifts the number of every later one, which matters wherever values are stored or compared as
 * integers. Several enums reuse member names under different numbers, so converting between them
 * must go by name rather than by cast.
 */
using System;
using System.Runtime.CompilerServices;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Properties;
using BridaNia.Telemetry;
using BridaNia.MetaModel;


namespace ServiceStudio.View
{
    /// <summary>
    /// None (0) is the default and differs from Unknown (5), so an unset value reads as None rather
    /// than Unknown.
    /// </summary>
    public enum ServerInstanceType
    {
        None,
        ControlCenterSelfhostOnlyInternalServer,
        ReviewServerVM,
        BridaNiaDev,
        BridaNiaNet,
        Unknown
    }

    /// <summary>
    /// Members are sequential, not powers of two, so decorations can't be combined by bitwise OR:
    /// Breakpoint (1) | ActiveThreadSuspendedHere (2) gives 3, which is Created.
    /// </summary>
    public enum ViewDecoration
    {
        None,
        Breakpoint,
        ActiveThreadSuspendedHere,
        Created,
        Deleted,
        Updated,
        Conflict,
        WillBeMergedWithDifferentActions,
        ModifiedReference,
        IncompatibleReference,
        MissingReference,
        UnloadableReference,
        UnavailableReference,
        WillBeRefreshed,
        AssignedLeft,
        AssignedRight,
        AssignedBoth,
        RequiresLicense,
        /// <summary>
        /// This sits at 18, far from ActiveThreadSuspendedHere at 2, so the two suspended-here
        /// members can't be tested as one numeric range.
        /// </summary>
        NonActiveThreadSuspendedHere,
        DisabledBreakpoint,
        Record,
        Function,
        DifferentRuntimeReference,        
        ClientAssignedRight,
        Highlighted,
        Error,
        // chosen: the tree holds no value for this
        TooltipHyperlink
    }

    public enum TestState
    {
        None,
        Checking,
        Success,
        Error
    }

    /// <summary>
    /// With no None member, the default value 0 is Insert; shared names carry other numbers than in
    /// TextChangeKind and TextChangeType, e.g. DeleteBackward is 5 here but 1 and 13 there.
    /// </summary>
    public enum UIEditorTextChangeType
    {
        Insert,
        InsertSpace,
        InsertNewLine,
        InsertFromPaste,
        DeleteForward,
        DeleteBackward,
        DeleteByCut,
        Other,
        // chosen: the tree holds no value for this
        Cut,
        Delete,
        Redo,
        Replace,
        Undo
    }

    /// <summary>
    /// Undefined (0) is the default; None is a separate member with value 7, so
    /// default(TextChangeKind) is not None.
    /// </summary>
    public enum TextChangeKind
    {
        Undefined,
        DeleteBackward,
        InsertNewLine,
        InsertSpace,
        Insert,
        // chosen: the tree holds no value for this
        Delete,
        InsertBlock,
        None,
        Paste
    }

    /// <summary>
    /// The Replace-prefixed members (15 to 21) parallel the plain insert and delete members under
    /// other numbers, e.g. Insert is 1 but ReplaceInsert is 15.
    /// </summary>
    public enum TextChangeType
    {
        None,
        Insert,
        InsertSpace,
        InsertSpaceInBeginning,
        InsertTab,
        InsertNewLine,
        InsertNonBreakingNewLine,
        InsertNewLineAtEnd,
        InsertNonBreakingNewLineAtEnd,
        InsertFromPaste,
        DeleteNewLine,
        DeleteNewLineAtEnd,
        DeleteForward,
        DeleteBackward,
        DeleteByCut,
        ReplaceInsert,
        ReplaceInsertSpace,
        ReplaceInsertTab,
        ReplaceInsertNewLine,
        ReplaceDeleteNewLine,
        ReplaceDeleteForward,
        ReplaceDeleteBackward,
        Other,
        // chosen: the tree holds no value for this
        BlockInserted,
        Delete,
        DeleteWord,
        Deleted,
        ExpressionEditorSetText,
        Inserted,
        PasteWithStylesApplied,
        PasteWithoutStylesApplied,
        Pasted,
        Redo,
        Replace,
        SelectAll,
        SelectionMoveDown,
        SelectionMoveFirstLine,
        SelectionMoveLastLine,
        SelectionMoveLeft,
        SelectionMoveLineEnd,
        SelectionMoveLineStart,
        SelectionMoveRight,
        SelectionMoveUp,
        SelectionMoveUpPage,
        SelectionMoveWordLeft,
        SelectionMoveWordRight,
        Undo
    }

    /// <summary>
    /// JavaScript, CSS and XML sit one higher here than in ViewTooltipBlockType (2, 3, 4 against 1,
    /// 2, 3), so values of the two can't be cast into each other.
    /// </summary>
    public enum ViewSyntaxHighlightingType
    {
        None,
        BridaNiaExpression,
        JavaScript,
        CSS,
        XML,
        // chosen: the tree holds no value for this
        Expression,
        HTML,
        Pattern,
        Query
    }
    /// <summary>
    /// Ok (0) is the default, not None (5); Warning and Error share 1 and 2 with WidgetErrorState,
    /// but None is 0 there.
    /// </summary>
    public enum ViewErrorState
    {
        Ok,
        Warning,
        Error,
        // chosen: the tree holds no value for this
        Halted,
        Information,
        None
    }

    public enum ViewTooltipAttribute
    {
        Regular,
        Bold,
        Hint,
        // chosen: the tree holds no value for this
        NotForTranslation
    }
    public enum ViewTooltipBlockType
    {
        Text,
        JavaScript,
        CSS,
        XML,
        BridaNiaExpression,
        // chosen: the tree holds no value for this
        HTML,
        Markdown,
        MarkdownInline,
        Value
    }
    /// <summary>
    /// After is 0 here but 2 in WidgetRelativePosition, and None is last (4), so the default reads
    /// as After.
    /// </summary>
    public enum WidgetClickPlace
    {
        After, Before, Over, OverAdornerVisualChilds, None
    }

     public enum ViewPropertyType
     {
        Binary, Boolean, Expression, Password, Text, Icon, Style, ExpressionStyle, Enumeration,
        // chosen: the tree holds no value for this
        Dependency,
        General,
        Name,
        Numeric,
        SpecialExpression,
        Type
     }
    public enum WidgetKind
    {
        Custom, Text, Placeholder, BlockInstance, If, IfBranch,
        // chosen: the tree holds no value for this
        Builtin,
        Element,
        Inline,
        Service
    }

    /// <summary>
    /// No None member exists, so the default value 0 is Delete.
    /// </summary>
    public enum WidgetChangeOperation
    {
        Delete, Insert, Change,
        // chosen: the tree holds no value for this
        Create,
        Update
    }
    public enum WidgetRelativePosition
    {
        Before, Over, After
    }

    /// <summary>
    /// Relative (0) is the default width type.
    /// </summary>
    public enum WidthType
    {
        Relative, Absolute, AdjustToContent, AdjustToHeader, AdjustToContentAndHeader,
        // chosen: the tree holds no value for this
        Pixel,
        Star,
        StarMaximum,
        StarMinimum,
        StarVariable
    }

    public enum ToolbarType
    {
        Default, Debugger, TopPane,
        // chosen: the tree holds no value for this
        Horizontal,
        InApplication,
        Primary,
        Text,
        TopBar,
        WithSubmenu
    }

    /// <summary>
    /// Values follow declaration, not size: Large is 2 while Medium is 3 and Regular 4, so ordering
    /// by number does not order by size.
    /// </summary>
    public enum ToolbarSize
    {
        Small,
        Normal,
        // chosen: the tree holds no value for this
        Large,
        Medium,
        Regular
    }

    public enum ToolbarSubMenuPosition
    {
        Top, Bottom,
        // chosen: the tree holds no value for this
        AlignMenuBox,
        BelowLeft,
        Right,
        RightCentered,
        Row
    }
    public enum WidgetErrorState
    {
        None,
        Warning,
        Error
    }
    public enum TextEditingStartMode
    {
        Append,
        Prepend,
        Replace
    }
    public enum TeamEditionType
    {
        InviteTeam,
        DeployToProduction
    }
    public enum TutorialElementKey
    {
        CreateModule,
        ApplicationDetailsContainer,
        ApplicationDetailsScrollableArea,
        ApplicationDetailsNavigateBack,
        ApplicationDetailsHomeModule
    }
    public enum TopPaneElementKeys
    {
        TopPaneContainer,
        TopPaneOneCPButton,
        TopPaneMiniHub
    }
    /// <summary>
    /// Its only member, Tools_Container, is also its default value 0.
    /// </summary>
    public enum ToolsElementKeys
    {
        Tools_Container
    }
           
    public enum VersionConflictMessageType
    {
        Default,
        NoConflicts,
        DefaultWithoutOverride,
        NoConflictsWithoutOverride,
        // chosen: the tree holds no value for this
        ConflictsAndUnpublishMerge,
        Overwritten,
        OverwrittenUnpublishMerge,
        UnpublishMergeNothing
    }

    /// <summary>
    /// Generic (0) is the default; the member named Default is 8, so default(TreeType) is Generic,
    /// not TreeType.Default.
    /// </summary>
    public enum TreeType
    {
        Generic,
        ESpaceTree,
        ContentTree,
        ScopeTree,
        RecordTree,
        DebuggerTree,
        PickerTree,
        // chosen: the tree holds no value for this
        Browse,
        Default,
        IntegrationsPicker,
        Legacy,
        LinearFilter,
        Multi,
        Navigation,
        NoImage,
        None,
        Normal,
        Objects,
        Panel,
        Root,
        ST_THREADS,
        SearchableBlueRow,
        TreeView
    }
    
    /// <summary>
    /// Each member takes its position as value, from InstallerId at 0 to WindowsVersionName at 30;
    /// DotNetVersion (4) and NetFrameworkVersion (25) are distinct members with distinct values.
    /// </summary>
    public enum SystemProperties
    {
        InstallerId,
        SSId,
        ActivationCode,
        LUV,
        DotNetVersion,
        OSVersion,
        RunningInX64Mode,
        IsElevated,
        ElevationType,
        WindowsTheme,
        HardwareAcceleration,
        DisplayColorDepth,
        PrimaryScreenResolution,
        SecondScreenResolution,
        ThirdScreenResolution,
        OverRemoteDesktop,
        IsTabletPC,
        DPIX,
        DPIY,
        NumberOfScreens,
        OSDescription,
        OSArchitecture,
        ProcessArchitecture,
        // chosen: the tree holds no value for this
        BridaNiaVersion,
        MostRecentValidActivationCode,
        NetFrameworkVersion,
        OSInfo,
        ProcessBitness,
        ProcessIsRunningAsAdmin,
        ServiceStudioId,
        WindowsVersionName
    }
    
}
