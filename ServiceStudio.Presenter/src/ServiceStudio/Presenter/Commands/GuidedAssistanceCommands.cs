/*
 * Defines the "get help" commands that open the guided assistance dialog from the main toolbar,
 * from F1 and from context menus across editors, trees, debugger panes and result grids. The
 * generic base supplies the icon, the label and an availability test, which needs a non-null
 * target and a top-level presenter whose provider reports itself available. On execute, the base
 * asks that provider to show the dialog with a context object. The context-menu base fixes the
 * entry point and fills that context from four abstract hooks plus the presenter's type name. Each
 * sealed subclass maps its own target type onto those hooks, using null where nothing fits and
 * turning a help id of zero into a null help reference.
 */
using System.Linq;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NREvents;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.Presenter.GuidanceSmartAssistant;
using ServiceStudio.Presenter.QueryEditors;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using ServiceStudio.View;
using ServiceStudio.View.Debugger;
using ServiceStudio.WeakReferences;
using Icons = ServiceStudio.Presenter.ServiceStudioIcons;

namespace ServiceStudio.Presenter.Commands;

public static partial class GuidedAssistanceCommands
{
        /// <summary>
        /// Opens the dialog outside command routing, with a context the caller has already built.
        /// Like InnerExecute, it does nothing when there is no presenter or no concrete top-level
        /// presenter to reach the provider through.
        /// </summary>
        public static void AdHocOpenGuidedAssistance(IPresenter targetPresenter, GuidedAssistanceEntryPointContext context)
        {       
                var topLevelPresenter = targetPresenter?.TopLevelPresenter?.Concrete();
                if (topLevelPresenter == null)
                {
                        return;
                }

                topLevelPresenter.GuidedAssistanceProvider.ShowGetHelpDialog(context);
        }

    public abstract class AbstractGuidedAssistanceCommand<TConcreteCommandType, TCommandTargetType> : AutoRegistryCommand<TConcreteCommandType, TCommandTargetType>
        where TConcreteCommandType : AutoRegistryCommand<TConcreteCommandType, TCommandTargetType>, new()
        where TCommandTargetType : class, ICommandTarget
    {
        /// <summary>
        /// Instance field, so the localized caption is read from SR each time a command object is
        /// created; the toolbar command also reuses it as its shortcut description.
        /// </summary>
        protected readonly string TriggerPointDisplayName = SR.GetGuidedAssistanceString("GetHelpCaption");
        /// <summary>
        /// Static inside a generic class, so each closed type such as GetHelpToolBar or
        /// GetGuidanceForFolder gets its own flag; the entry point is tracked at most once per
        /// concrete command for the life of the process.
        /// </summary>
        private static bool _telemetryRegistered;

        /// <summary>
        /// Tells telemetry and the dialog which entry point opened it; the context-menu base seals
        /// this to ContextMenu.
        /// </summary>
        protected abstract GuidedAssistanceEntryPointType Source { get; }

        protected override Icon GetIcon(TCommandTargetType target, IPresenter targetPresenter)
        {
            // Default icon for every derived command; GetHelpToolBar overrides it with its own
            // toolbar icon.
            return GuidedAssistanceProvider2.GetHelpIcon;
        }

        protected override string GetDisplayName(TCommandTargetType target, IPresenter targetPresenter)
        {
            return TriggerPointDisplayName;
        }

        protected override bool InnerAppliesTo(TCommandTargetType target, IPresenter targetPresenter)
        {
            // The base routing check runs first; CouldBeAvailable only runs when it passes, and it
            // also records telemetry as a side effect, so applicability checks feed usage
            // tracking.
            return base.InnerAppliesTo(target, targetPresenter) && CouldBeAvailable(target, targetPresenter, Source);
        }

        /// <summary>
        /// Default context carries only the entry point; context-menu commands replace it with one
        /// that also describes the clicked object.
        /// </summary>
        protected virtual GuidedAssistanceEntryPointContext GatherCommandContextForTelemetry(TCommandTargetType target, IPresenter targetPresenter)
        {
            return new GuidedAssistanceEntryPointContext() { EntryPoint = Source };
        }

        protected override CommandResult InnerExecute(TCommandTargetType target, IPresenter targetPresenter)
        {
            var topLevelPresenter = targetPresenter?.TopLevelPresenter?.Concrete();
            if (topLevelPresenter == null)
            {
                // A null result means nothing is shown when there is no concrete top-level
                // presenter.
                return null;
            }

                // The context is built inside the lambda, so it is gathered only when the dialog
                // is actually displayed, not when the result is created.
                return CommandResult.DisplayDialog(() => topLevelPresenter.GuidedAssistanceProvider.ShowGetHelpDialog(GatherCommandContextForTelemetry(target, targetPresenter)));

        }

        /// <summary>
        /// True only for a non-null target when the provider's IsAvailable returns true; "== true"
        /// turns a missing presenter into false instead of a null bool.
        /// </summary>
        private static bool CouldBeAvailable(TCommandTargetType target, IPresenter targetPresenter, GuidedAssistanceEntryPointType entryPointType)
        {
            var topLevelPresenter = targetPresenter?.TopLevelPresenter?.Concrete();
            bool isAvailable = (target != null && topLevelPresenter?.GuidedAssistanceProvider.IsAvailable() == true);

            TrackWhenCommandInvoked(topLevelPresenter, entryPointType, isAvailable);

            return isAvailable;
        }

        /// <summary>
        /// Reports the entry point only on the first check that finds help available for this
        /// closed type; later checks, and checks that find it unavailable, report nothing.
        /// </summary>
        private static void TrackWhenCommandInvoked(ITopLevelPresenter topLevelPresenter, GuidedAssistanceEntryPointType entryPointType, bool isAvailable)
        {
            if (isAvailable && !_telemetryRegistered)
            {
                GuidedAssistanceProvider2.TrackEntryPointOpened(entryPointType, topLevelPresenter);
                _telemetryRegistered = true;
            }
        }
    }

    /// <summary>
    /// Base for every F1 and context-menu variant: subclasses describe their target through the
    /// four hooks, and the Source, context and label logic is sealed so they all report alike.
    /// </summary>
    public abstract class AbstractGuidedAssistanceCommandForContextMenus<TConcreteCommandType, TCommandTargetType> : AbstractGuidedAssistanceCommand<TConcreteCommandType, TCommandTargetType>
    where TConcreteCommandType : AutoRegistryCommand<TConcreteCommandType, TCommandTargetType>, new()
    where TCommandTargetType : class, ICommandTarget
    {
        protected abstract string GetContextTargetObjectKind(TCommandTargetType target, IPresenter targetPresenter);
        protected abstract string GetContextTargetObjectName(TCommandTargetType target, IPresenter targetPresenter);
        protected abstract string GetContextTargetObjectDisplayName(TCommandTargetType target, IPresenter targetPresenter);
        protected abstract string GetContextTargetHelpRef(TCommandTargetType target, IPresenter targetPresenter);
        /// <summary>
        /// Sealed so that every context-menu command reports the same entry point, whatever its
        /// target type.
        /// </summary>
        protected sealed override GuidedAssistanceEntryPointType Source => GuidedAssistanceEntryPointType.ContextMenu;


        /// <summary>
        /// Uses the runtime class name of the presenter that routed the command, so the area
        /// reported is the concrete presenter type and not its interface.
        /// </summary>
        private string GetTargetAreaDisplayName(IPresenter targetPresenterFromCommandRouting)
        {
            return targetPresenterFromCommandRouting.GetType().Name;
        }

        /// <summary>
        /// Builds the full context on each execution, calling each hook once; hooks may return
        /// null, and the fields are then left null.
        /// </summary>
        protected sealed override GuidedAssistanceEntryPointContext GatherCommandContextForTelemetry(TCommandTargetType target, IPresenter targetPresenter)
        {
            return new GuidedAssistanceEntryPointContext()
            {
                EntryPoint = this.Source,
                TargetArea = GetTargetAreaDisplayName(targetPresenter),
                TargetObjectKind = GetContextTargetObjectKind(target, targetPresenter),
                TargetObjectName = GetContextTargetObjectName(target, targetPresenter),
                TargetObjectDisplayName = GetContextTargetObjectDisplayName(target, targetPresenter),
                HelpRef = GetContextTargetHelpRef(target, targetPresenter)
            };
        }

        /// <summary>
        /// Appends the object's display name in double quotes when there is one, for example
        /// Customer gives the help title, a space and "Customer" in quotes; when the hook returns
        /// null only the plain help title is shown.
        /// </summary>
        protected sealed override string GetDisplayName(TCommandTargetType target, IPresenter targetPresenter)
        {
            var text = GuidedAssistanceProvider2.GetHelpTitle;
            var contextTargetObjectDisplayName = GetContextTargetObjectDisplayName(target, targetPresenter);
            return text + (contextTargetObjectDisplayName != null ? " \"" + contextTargetObjectDisplayName + "\"" : string.Empty);
        }

    }

    /// <summary>
    /// Toolbar entry bound to the dedicated GetHelp shortcut, unlike the context-menu commands,
    /// which all use F1.
    /// </summary>
    [Command(InteractionType.Toolbar, ShortcutKey = ShortcutKey.GetHelp, ShortcutGroup = ShortcutGroup.Help)]
    public sealed class GetHelpToolBar : AbstractGuidedAssistanceCommand<GetHelpToolBar, ITopLevelPresenter>
    {
        /// <summary>
        /// The shortcut list shows the same localized caption as the command label.
        /// </summary>
        public override string ShortcutDescription => TriggerPointDisplayName;

        /// <summary>
        /// Reports the main toolbar as its entry point instead of a context menu.
        /// </summary>
        protected override GuidedAssistanceEntryPointType Source => GuidedAssistanceEntryPointType.MainToolbar;
        protected override Icon GetIcon(ITopLevelPresenter target, IPresenter targetPresenter) => Icons.icn_help.ToIcon();

        protected override bool InnerAppliesTo(ITopLevelPresenter target, IPresenter targetPresenter)
        {
            // Hidden for a fixed top-level presenter; the fixed check comes first, so no
            // availability test or telemetry runs in that case.
            return !target.IsFixed && base.InnerAppliesTo(target, targetPresenter);
        }
    }

    [Command(InteractionType.ContextMenu
            | InteractionType.ContextMenu
            | InteractionType.FlowEditorContextMenu
            | InteractionType.ContextMenu
            | InteractionType.ContextMenu,
        ShortcutKey = ShortcutKey.F1,
        IsReadOnly = true)]
    public sealed partial class GetGuidanceForAbstractObject : AbstractGuidedAssistanceCommandForContextMenus<GetGuidanceForAbstractObject, AbstractObject>
    {
        protected override bool InnerAppliesTo(AbstractObject target, IPresenter targetPresenter)
        {
            // These event and activity action kinds never get this command, even though they are
            // abstract objects; for them it returns false before the base check, so telemetry is
            // not triggered.
            if (target is AbstractClientSideEvent or AbstractLifecycleEvent or AbstractBuiltinWebWidgetEvent or AbstractActivityNodeAction)
            {
                return false;
            }

            return base.InnerAppliesTo(target, targetPresenter);
        }

        protected override string GetContextTargetObjectKind(AbstractObject target, IPresenter targetPresenter) => target.KindDisplayName();

        protected override string GetContextTargetObjectName(AbstractObject target, IPresenter targetPresenter) => target.Name;

        protected override string GetContextTargetObjectDisplayName(AbstractObject target, IPresenter targetPresenter) => target.DisplayName;

        /// <summary>
        /// Custom-object kinds supply a help URL through their descriptor; all other objects supply
        /// a numeric help id, which is returned as text.
        /// </summary>
        protected override string GetContextTargetHelpRef(AbstractObject target, IPresenter targetPresenter)
        {
            int? helpId;
            // A custom kind needs both the custom object and a CustomObjectDescriptor; if either
            // cast fails there is no help reference, and there is no fallback to a numeric id.
            if (target.AbstractObjectKind is ICustomObjectKind customObjectKind)
            {
                if (target.AsCustomObject() is not ICustomObject customObject)
                {
                    return null;
                }

                if (customObjectKind.Descriptor is not CustomObjectDescriptor customObjectDescriptor)
                {
                    return null;
                }

                return customObjectDescriptor.GetHelpUrl(customObject);
            }
            else
            {
                helpId = target.GetHelpId();
            }

            // Zero means no help id, for example GetHelpId returning 0 yields null and 42 yields
            // "42".
            if (helpId == 0)
            {
                return null;
            }

            return helpId.ToString();
        }
    }

    [Command(InteractionType.ContextMenu | InteractionType.AllEditorContextMenus,
        ShortcutKey = ShortcutKey.F1,
        IsReadOnly = true)]
    public sealed class GetGuidanceForNoSelectionOnFlowEditors : AbstractGuidedAssistanceCommandForContextMenus<GetGuidanceForNoSelectionOnFlowEditors, NoSelectionCommandTarget>
    {
        /// <summary>
        /// Fixed kind label, because an empty-canvas click has no model object whose kind could be
        /// reported.
        /// </summary>
        private const string noSelectionTargetString = "No Selection Target";
        protected override string GetContextTargetObjectKind(NoSelectionCommandTarget target, IPresenter targetPresenter) => noSelectionTargetString;

        /// <summary>
        /// Name and display name both come from the eSpace tree tab of the object being edited, or
        /// null when nothing is open.
        /// </summary>
        protected override string GetContextTargetObjectName(NoSelectionCommandTarget target, IPresenter targetPresenter) => target.ObjectInEdition?.GetESpaceTreeTab();

        protected override string GetContextTargetObjectDisplayName(NoSelectionCommandTarget target, IPresenter targetPresenter) => target.ObjectInEdition?.GetESpaceTreeTab();

        /// <summary>
        /// Empty-canvas clicks never carry a help reference.
        /// </summary>
        protected override string GetContextTargetHelpRef(NoSelectionCommandTarget target, IPresenter targetPresenter) => null;
    }


    [Command(InteractionType.DataAssertExpectedRecordsToolBar,
        ShortcutKey = ShortcutKey.F1,
        IsReadOnly = true)]
    public sealed class GetGuidanceForVerifyMessage : AbstractGuidedAssistanceCommandForContextMenus<GetGuidanceForVerifyMessage, VerifyMessage>
    {
        protected override string GetContextTargetObjectKind(VerifyMessage target, IPresenter targetPresenter)
        {
            // Walks the identifier to a live object and its kind; any failed cast or lookup along
            // the chain yields null instead of a kind name.
            return target.ObjectIdentifier is AbstractObjectIdentifier verifyObjectID
                && verifyObjectID.TryGetAbstractObject() is AbstractObject abstractObject
                && abstractObject.AbstractObjectKind is AbstractObjectKind aok
                ? aok.DisplayName : null;
        }

        protected override string GetContextTargetObjectName(VerifyMessage target, IPresenter targetPresenter) => null;

        protected override string GetContextTargetObjectDisplayName(VerifyMessage target, IPresenter targetPresenter) => target.MessageDefinition?.Message;

        protected override string GetContextTargetHelpRef(VerifyMessage target, IPresenter targetPresenter)
        {
            // Both a missing definition and a HelpRef of zero give no reference; otherwise the
            // number becomes its string form.
            if (target.MessageDefinition == null || target.MessageDefinition.HelpRef == 0)
            {
                return null;
            }

            return target.MessageDefinition?.HelpRef.ToString();
        }
    }

    [Command(InteractionType.ContextMenu
            | InteractionType.ContextMenu
            | InteractionType.ContextMenu
            | InteractionType.ContextMenu,
        ShortcutKey = ShortcutKey.F1,
        IsReadOnly = true)]
    public sealed class GetGuidanceForFolder : AbstractGuidedAssistanceCommandForContextMenus<GetGuidanceForFolder, IFolder>
    {
        private const string folderString = "Folder";

        protected override bool InnerAppliesTo(IFolder target, IPresenter targetPresenter)
        {
            // Folders shown inside the advanced query editor are excluded before the base check,
            // so F1 there does not reach this command.
            if (targetPresenter.ParentPresenter is IAdvancedQueryEditorPresenter)
            {
                return false;
            }

            return base.InnerAppliesTo(target, targetPresenter);
        }

        protected override string GetContextTargetObjectKind(IFolder target, IPresenter targetPresenter) => folderString;

        protected override string GetContextTargetObjectName(IFolder target, IPresenter targetPresenter) => target.Name;

        protected override string GetContextTargetObjectDisplayName(IFolder target, IPresenter targetPresenter) => target.Name;

        /// <summary>
        /// The help id belongs to the routing presenter, not the folder; it is null when that
        /// presenter is not an AbstractPresenter and null when the id is zero.
        /// </summary>
        protected override string GetContextTargetHelpRef(IFolder target, IPresenter targetPresenter)
        {
            var helpId = (targetPresenter as AbstractPresenter)?.HelpId;

            if (helpId == 0)
            {
                return null;
            }

            return helpId?.ToString();
        }
    }

    [Command(InteractionType.TextEditorContextMenu,
        ShortcutKey = ShortcutKey.F1,
        IsReadOnly = true)]
    public sealed class GetGuidanceForEditorTextArea : AbstractGuidedAssistanceCommandForContextMenus<GetGuidanceForEditorTextArea, ITextSelectionCommandTarget>
    {
        /// <summary>
        /// Two sets of labels: the first is the object kind and the second the display name; they
        /// differ only for JavaScript, whose kind is "JavaScript" and display name "JavaScript
        /// Editor".
        /// </summary>
        private const string sqlEditorString = "SQL Editor";
        private const string cssEditorString = "CSS Editor";
        private const string expressionEditorString = "Expression Editor";
        private const string javaScriptString = "JavaScript";

        private const string sqlEditString = "SQL Editor";
        private const string cssEditString = "CSS Editor";
        private const string expressionEditString = "Expression Editor";
        private const string jsEditString = "JavaScript Editor";

        protected override string GetContextTargetObjectKind(ITextSelectionCommandTarget target, IPresenter targetPresenter)
        {
            // The editor kind is chosen by the type of the parent presenter; any other parent
            // gives null.
            return targetPresenter.ParentPresenter switch
            {
                IAdvancedQueryEditorPresenter _ => sqlEditorString,
                IExpressionEditorPresenter _ => expressionEditorString,
                ICssEditorPresenter => cssEditorString,
                IJSEditorPresenter => javaScriptString,
                _ => null
            };
        }

        protected override string GetContextTargetObjectName(ITextSelectionCommandTarget target, IPresenter targetPresenter) => null;

        /// <summary>
        /// Same type test as the kind, so both values always come from the same branch.
        /// </summary>
        protected override string GetContextTargetObjectDisplayName(ITextSelectionCommandTarget target, IPresenter targetPresenter)
        {
            return targetPresenter.ParentPresenter switch
            {
                IAdvancedQueryEditorPresenter _ => sqlEditString,
                IExpressionEditorPresenter _ => expressionEditString,
                ICssEditorPresenter => cssEditString,
                IJSEditorPresenter => jsEditString,
                _ => null
            };
        }

        protected override string GetContextTargetHelpRef(ITextSelectionCommandTarget target, IPresenter targetPresenter)
        {
            // A help id is read only when the target is itself a presenter whose parent is an
            // AbstractEditorPresenter; in every other case it stays null.
            var helpId = target is IPresenter presenter ? (presenter.ParentPresenter as AbstractEditorPresenter)?.HelpId : null;

            if (helpId == 0)
            {
                return null;
            }

            return helpId?.ToString();
        }
    }

    [Command(InteractionType.ExpressionEditorScopeTreeContextMenu,
        ShortcutKey = ShortcutKey.F1,
        IsReadOnly = true)]
    public sealed class GetGuidanceForExpressionEditorScopeTree : AbstractGuidedAssistanceCommandForContextMenus<GetGuidanceForExpressionEditorScopeTree, ScopeEntry>
    {
        private const string topLevelScopeTreeItem = "Top Level Scope Tree Item";

        /// <summary>
        /// Entries with an owner object report that object's kind; top-level entries with no owner
        /// report the fixed top-level label.
        /// </summary>
        protected override string GetContextTargetObjectKind(ScopeEntry target, IPresenter targetPresenter) => target.OwnerObject?.KindDisplayName() ?? topLevelScopeTreeItem;

        /// <summary>
        /// The entry name is reported only for top-level entries; owned entries are described by
        /// their owner's kind instead.
        /// </summary>
        protected override string GetContextTargetObjectName(ScopeEntry target, IPresenter targetPresenter) => target.OwnerObject == null ? target.Name : null;

        /// <summary>
        /// Without an owner, function entries show as "Function" and other entries show their own
        /// name.
        /// </summary>
        protected override string GetContextTargetObjectDisplayName(ScopeEntry target, IPresenter targetPresenter) => target.OwnerObject?.KindDisplayName() ?? (target.IsFunction ? "Function" : target.Name);

        protected override string GetContextTargetHelpRef(ScopeEntry target, IPresenter targetPresenter)
        {
            // The help id comes from the scope entry itself; zero is mapped to no reference.
            var helpId = target.HelpId;

            if (helpId == 0)
            {
                return null;
            }

            return helpId.ToString();
        }

    }


    [Command(InteractionType.BreakpointListContextMenu,
        ShortcutKey = ShortcutKey.F1,
        IsReadOnly = true)]
    public sealed class GetGuidanceForBreakpointsListItem : AbstractGuidedAssistanceCommandForContextMenus<GetGuidanceForBreakpointsListItem, ExtendedBreakpointId>
    {
        /// <summary>
        /// The breakpoint is resolved to its model object through the presenter's aggregator; when
        /// that lookup returns nothing the kind, display name and help ref are all null.
        /// </summary>
        protected override string GetContextTargetObjectKind(ExtendedBreakpointId target, IPresenter targetPresenter) => target.TryGetObject(targetPresenter.Aggregator())?.KindDisplayName();

        protected override string GetContextTargetObjectName(ExtendedBreakpointId target, IPresenter targetPresenter) => null;

        protected override string GetContextTargetObjectDisplayName(ExtendedBreakpointId target, IPresenter targetPresenter) => target.TryGetObject(targetPresenter.Aggregator())?.KindDisplayName();

        protected override string GetContextTargetHelpRef(ExtendedBreakpointId target, IPresenter targetPresenter)
        {
            var helpId = target.TryGetObject(targetPresenter.Aggregator())?.GetHelpId();

            if (helpId == 0)
            {
                return null;
            }

            return helpId?.ToString();
        }
    }

    [Command(InteractionType.ThreadTreeContextMenu,
        ShortcutKey = ShortcutKey.F1,
        IsReadOnly = true)]
    public sealed class GetGuidanceForThreadTreeItem : AbstractGuidedAssistanceCommandForContextMenus<GetGuidanceForThreadTreeItem, IThreadTreeElement>
    {
        /// <summary>
        /// A thread tree item adds nothing, so its context holds only the entry point and the
        /// presenter's type name, and its label is the plain help title.
        /// </summary>
        protected override string GetContextTargetObjectKind(IThreadTreeElement target, IPresenter targetPresenter) => null;

        protected override string GetContextTargetObjectName(IThreadTreeElement target, IPresenter targetPresenter) => null;

        protected override string GetContextTargetObjectDisplayName(IThreadTreeElement target, IPresenter targetPresenter) => null;

        protected override string GetContextTargetHelpRef(IThreadTreeElement target, IPresenter targetPresenter) => null;
    }

    [Command(InteractionType.VariableContainersTreeContextMenu,
        ShortcutKey = ShortcutKey.F1,
        IsReadOnly = true)]
    public sealed class GetGuidanceForVariableContainersTreeItem : AbstractGuidedAssistanceCommandForContextMenus<GetGuidanceForVariableContainersTreeItem, VariableContainer>
    {
        /// <summary>
        /// The kind, display name and help id all come from the container's root object and are
        /// null when there is none.
        /// </summary>
        protected override string GetContextTargetObjectKind(VariableContainer target, IPresenter targetPresenter) => target.RootObject?.KindDisplayName();

        protected override string GetContextTargetObjectName(VariableContainer target, IPresenter targetPresenter) => null;

        protected override string GetContextTargetObjectDisplayName(VariableContainer target, IPresenter targetPresenter) => target.RootObject?.Name;

        protected override string GetContextTargetHelpRef(VariableContainer target, IPresenter targetPresenter)
        {
            var helpId = target.RootObject?.GetHelpId();

            if (helpId == 0)
            {
                return null;
            }

            return helpId?.ToString();
        }
    }

    [Command(
        InteractionType.ContextMenu
        | InteractionType.ContextMenu
        | InteractionType.FlowEditorContextMenu
        | InteractionType.ContextMenu
        | InteractionType.ContextMenu,
        ShortcutKey = ShortcutKey.F1,
        IsReadOnly = true)]
    public sealed class GetGuidanceForMultiNodeSelection : AbstractGuidedAssistanceCommandForContextMenus<GetGuidanceForMultiNodeSelection, MultipleSelectionCommandTarget>
    {
        private const string elementsMultiSelectionString = "Elements Multi Selection";
        protected override string GetContextTargetObjectKind(MultipleSelectionCommandTarget target, IPresenter targetPresenter) => elementsMultiSelectionString;

        /// <summary>
        /// Only the first selected object is used, for both name and display name; First throws if
        /// the selection is empty.
        /// </summary>
        protected override string GetContextTargetObjectName(MultipleSelectionCommandTarget target, IPresenter targetPresenter) => target.Objects.First().GetESpaceTreeTab();

        protected override string GetContextTargetObjectDisplayName(MultipleSelectionCommandTarget target, IPresenter targetPresenter) => target.Objects.First().GetESpaceTreeTab();

        /// <summary>
        /// A multi-selection never carries a help reference.
        /// </summary>
        protected override string GetContextTargetHelpRef(MultipleSelectionCommandTarget target, IPresenter targetPresenter) => null;
    }

    [Command(InteractionType.FindUsagesInAllESpacesContextMenu,
        ShortcutKey = ShortcutKey.F1,
        IsReadOnly = true)]
    public sealed class GetGuidanceForConsumersResultsPaneItem : AbstractGuidedAssistanceCommandForContextMenus<GetGuidanceForConsumersResultsPaneItem, FindConsumersResultsPaneEntry>
    {
        private const string findConsumersString = "Find Consumers";
        /// <summary>
        /// A fixed kind label; the help reference comes from the entry's search object when it has
        /// a non-zero help id.
        /// </summary>
        protected override string GetContextTargetObjectKind(FindConsumersResultsPaneEntry target, IPresenter targetPresenter) => findConsumersString;

        protected override string GetContextTargetObjectName(FindConsumersResultsPaneEntry target, IPresenter targetPresenter) => null;

        protected override string GetContextTargetObjectDisplayName(FindConsumersResultsPaneEntry target, IPresenter targetPresenter) => null;

        protected override string GetContextTargetHelpRef(FindConsumersResultsPaneEntry target, IPresenter targetPresenter)
        {
            var helpId = target.SearchObject?.GetHelpId();

            if (helpId == 0)
            {
                return null;
            }

            return helpId?.ToString();
        }
    }

    [Command(InteractionType.QueryTestOutputsDataGridContextMenu,
        ShortcutKey = ShortcutKey.F1,
        IsReadOnly = true)]
    public sealed class GetGuidanceForForQueryTestsItem
        : AbstractGuidedAssistanceCommandForContextMenus<GetGuidanceForForQueryTestsItem,
            QueryRecordAttributeCommandTarget>
    {
        private const string sqlEditorTestOutput = "SQL Editor Test Output";
        private const string testOutputString = "Test Output";

        /// <summary>
        /// A fixed kind and display name describe the query test output grid; no name or help
        /// reference is given.
        /// </summary>
        protected override string GetContextTargetObjectKind(QueryRecordAttributeCommandTarget target, IPresenter targetPresenter) => sqlEditorTestOutput;

        protected override string GetContextTargetObjectName(QueryRecordAttributeCommandTarget target, IPresenter targetPresenter) => null;

        protected override string GetContextTargetObjectDisplayName(QueryRecordAttributeCommandTarget target, IPresenter targetPresenter) => testOutputString;

        protected override string GetContextTargetHelpRef(QueryRecordAttributeCommandTarget target, IPresenter targetPresenter) => null;
    }
}
