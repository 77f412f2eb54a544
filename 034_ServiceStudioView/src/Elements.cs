using System;
using System.Runtime.CompilerServices;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Properties;
using BridaNia.Telemetry;
using BridaNia.MetaModel;


namespace ServiceStudio.View
{
    public enum ServerInstanceType
    {
        None,
        ControlCenterSelfhostOnlyInternalServer,
        ReviewServerVM,
        BridaNiaDev,
        BridaNiaNet,
        Unknown
    }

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
        NonActiveThreadSuspendedHere,
        DisabledBreakpoint,
        Record,
        Function,
        DifferentRuntimeReference,        
        ClientAssignedRight,
        Highlighted,
        Error,
    }

    public enum TestState
    {
        None,
        Checking,
        Success,
        Error
    }

    public enum UIEditorTextChangeType
    {
        Insert,
        InsertSpace,
        InsertNewLine,
        InsertFromPaste,
        DeleteForward,
        DeleteBackward,
        DeleteByCut,
        Other
    }

    public enum TextChangeKind
    {
        Undefined,
        DeleteBackward,
        InsertNewLine,
        InsertSpace,
        Insert
    }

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
        Other
    }

    public enum ViewSyntaxHighlightingType
    {
        None,
        BridaNiaExpression,
        JavaScript,
        CSS,
        XML
    }
    public enum ViewErrorState
    {
        Ok,
        Warning,
        Error
    }

    public enum ViewTooltipAttribute
    {
        Regular,
        Bold,
        Hint
    }
    public enum ViewTooltipBlockType
    {
        Text,
        JavaScript,
        CSS,
        XML,
        BridaNiaExpression
    }
    public enum WidgetClickPlace
    {
        After, Before, Over, OverAdornerVisualChilds, None
    }

     public enum ViewPropertyType
     {
        Binary, Boolean, Expression, Password, Text, Icon, Style, ExpressionStyle, Enumeration,
     }
    public enum WidgetKind
    {
        Custom, Text, Placeholder, BlockInstance, If, IfBranch
    }

    public enum WidgetChangeOperation
    {
        Delete, Insert, Change
    }
    public enum WidgetRelativePosition
    {
        Before, Over, After
    }

    public enum WidthType
    {
        Relative, Absolute, AdjustToContent, AdjustToHeader, AdjustToContentAndHeader
    }

    public enum ToolbarType
    {
        Default, Debugger, TopPane
    }

    public enum ToolbarSize
    {
        Small,
        Normal
    }

    public enum ToolbarSubMenuPosition
    {
        Top, Bottom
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
    public enum ToolsElementKeys
    {
        Tools_Container
    }
           
    public enum VersionConflictMessageType
    {
        Default,
        NoConflicts,
        DefaultWithoutOverride,
        NoConflictsWithoutOverride
    }

    public enum TreeType
    {
        Generic,
        ESpaceTree,
        ContentTree,
        ScopeTree,
        RecordTree,
        DebuggerTree,
        PickerTree
    }
    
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
        ProcessArchitecture
    }
    
}
