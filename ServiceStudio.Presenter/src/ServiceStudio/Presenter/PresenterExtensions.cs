/*
 * Collects static extension helpers that the presenter layer uses to turn model objects into what
 * the views display: casts between presenter interfaces, module status summaries, error states
 * gathered from verify messages, merge decorations for icons and text, descriptions, and tooltips.
 * Tooltip strings are built from markup fragments and looked-up resource texts. They then pass
 * through ToSingleLineToolTipString or ToMultiLineToolTipString, which truncate to the class
 * constants and XML-escape, and through ApplyIndentation, which prefixes non-breaking spaces.
 * Merge decorations flow from a Match's difference flags through GetConflictDecoration or Reduce
 * into the Decorate icon overlays, while ToTextDecorations turns LCS diff atoms into positioned
 * text spans. TryRunExclusive guards work with a lock integer that its caller owns and passes by
 * reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Match = ServiceStudio.Merge.Match;
using Microsoft.Win32;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.Concurrency;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.Communication;
using BridaNia.Communication.Identity.Login;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Internal;
using BridaNia.ObjectKeys;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework;
using ServiceStudio.Framework.Merge;
using ServiceStudio.Framework.Model;
using ServiceStudio.Merge;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using static ServiceStudio.Model.EntityActions;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.Services;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Properties;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.Verify;
using ServiceStudio.View;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Spreadsheet;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.Debugger;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.ProcessNodes;
using static ServiceStudio.Model.ScriptNodes;
using ServiceStudio.UserSettings;
using Expressions = ServiceStudio.Expressions;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Expressions.ExpressionElements;
using Script = ServiceStudio.Model.Script;
using ServiceStudio.BuiltInBehaviors;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using ErrorState = ServiceStudio.View.ErrorState;

namespace ServiceStudio.Presenter
{
    public static partial class PresenterExtensions
    {
        /// <summary>
        /// ConvertToViewIcon returns this default value for empty icons, so a ViewIcon equal to it
        /// means there is nothing to draw.
        /// </summary>
        public static readonly ViewIcon EmptyViewIcon = default;

        // Marker that merge display values use for a line end; it is drawn but takes no text position.
        private const string LineEndChar = "\u21B5"; // chosen: the tree holds no value for this

        public static readonly string NoDescriptionTooltipString = "No description"; // chosen: the tree holds no value for this

        // Tooltip limits
        const int SingleLineMaxLength = 100;
        /// <summary>
        /// Truncation budget for ToSingleLineToolTipString: Truncate keeps max / 2 = 25 characters
        /// from each end, so a 120-character value becomes 25 + "..." + 25 = 53 characters.
        /// SingleLineMaxLength (100) is the Detail length from which GetToolTipForMessage starts
        /// including the message detail.
        /// </summary>
        const int MultiLineMaxLongPropertyLength = 50;

        /// <summary>
        /// Cap for ToMultiLineToolTipString: TruncateEnd keeps the first 500 characters and appends
        /// "...", so a 620-character text becomes 503 characters before XML escaping.
        /// </summary>
        const int MultiLineMaxLength = 500;
        /// <summary>
        /// GetAbstractTypeTextToolTip swaps the ordinary spaces in type names for this character,
        /// and Indentation is built from two of it.
        /// </summary>
        const char NonBreakingSpaceCharacter = '\u00A0';

        /// <summary>
        /// ApplyIndentation puts this two-character prefix on the first line and after each "\n",
        /// which is how nested tooltip sections get indented.
        /// </summary>
        public static readonly string Indentation = NonBreakingSpaceCharacter.ToString() + NonBreakingSpaceCharacter.ToString();

        /// <summary>
        /// Given an <see cref="IInputParameter"/> from <see cref="IInputParametersConsumer"/> this method
        /// returns the <see cref="Argument"/> that corresponds to it.
        /// </summary>
        [DoNotObfuscate]
        internal static Argument ArgumentFor(this IInputParametersConsumer source, IInputParameter parameter)
            => (Argument)source.GetCorrespondingArgument(parameter);

        /// <summary>
        /// Sorts items by Order and yields them with separators between groups. A separator is
        /// emitted when the group order changes between two consecutive items that share the same
        /// right-alignment, so items on opposite alignments get no separator between them even
        /// across groups. Being an iterator, nothing runs until the sequence is enumerated.
        /// </summary>
        public static IEnumerable<InteractionItem> InOrder(this IEnumerable<InteractionItem> items)
        {
            // Null until the first item is yielded, which keeps a separator from appearing before
            // the first item.
            InteractionItem previous = null;

            foreach (InteractionItem item in items.OrderBy(x => x.Order))
            {
                if (previous != null && previous.Order.GroupOrder != item.Order.GroupOrder && previous.IsRightAligned == item.IsRightAligned)
                {
                    // When both items share a parent text, the separator carries that text;
                    // otherwise the separator's parent text is null.
                    bool differentParent = previous.ParentItemText != item.ParentItemText;

                    // No separator is produced when the parent changes and the previous item's
                    // parent text starts with the looked-up resource text. A previous item with a
                    // null parent text fails this test and still gets a separator.
                    if (!(differentParent && previous.ParentItemText != null && previous.ParentItemText.StartsWith(StringResources.LookupString(44362))))
                        yield return InteractionItem.Separator(differentParent ? null : item.ParentItemText, item.Label);
                }

                yield return item;
                // previous tracks the last real item and is never a separator, because separators
                // are yielded but not assigned here.
                previous = item;
            }
        }

        public static bool IsPTAVersioningOrSharingEnabled(this ITopLevelPresenter topLevelPresenter)
        {
            // Returns false whenever the NewPersonalAreaUX feature is off, whatever the server
            // reports. The flags are nullable, so comparing with true counts an unknown (null)
            // value as disabled; either flag being true is enough.
            return FeaturesProvider.Values.NewPersonalAreaUX ? topLevelPresenter.ServerCommunicationsProvider.IsPTAVersioningEnabled == true
                || topLevelPresenter.ServerCommunicationsProvider.IsPTASharingEnabled == true : false;
        }

        public static bool IsPTAVersioningEnabled(this ITopLevelPresenter topLevelPresenter)
        {
            // Same feature gate as IsPTAVersioningOrSharingEnabled, reading only the versioning
            // flag; null reads as false.
            return FeaturesProvider.Values.NewPersonalAreaUX ? topLevelPresenter.ServerCommunicationsProvider.IsPTAVersioningEnabled == true : false;
        }

        public static bool IsPTASharingEnabled(this ITopLevelPresenter topLevelPresenter)
        {
            // Same feature gate, reading only the sharing flag; null reads as false.
            return FeaturesProvider.Values.NewPersonalAreaUX ? topLevelPresenter.ServerCommunicationsProvider.IsPTASharingEnabled == true : false;
        }

        /// <summary>
        /// Builds a telemetry fragment naming the default property and the full path of the
        /// telemetry proxy of its value. The Safe wrapper turns any exception thrown while reading
        /// the property or building the path into an empty string, so the telemetry caller is not
        /// interrupted.
        /// </summary>
        public static string GetDefaultPropertyValueExtraTelemetryInfo(this AbstractObject obj) => Safe.Function(() =>
        {
            PropertyDescriptor property = obj.DefaultProperty;
            // Objects without a default property contribute nothing.
            if (property == null)
                return string.Empty;

            // Only AbstractObject values can supply a proxy; a string or number value, or a null
            // proxy, yields an empty string below.
            AbstractObject proxy = (property.GetValue(obj) as AbstractObject)?.GetProxyObjectForTelemetry();
            // The path comes from FullPath(false, true): without the eSpace, with objToString set.
            return proxy == null ? string.Empty :
                $"{StringResources.LookupString(44330)}{property.Name}{StringResources.LookupString(44328)}{proxy.FullPath(false, true)}{StringResources.LookupString(44333)}";
        }).OnError(_ => string.Empty).ExecuteWithSilentErrorHandling();

        /// <summary>
        /// Same pattern as GetDefaultPropertyValueExtraTelemetryInfo, but for the object's own
        /// proxy: the fragment combines the proxy's kind display name and its full path, and any
        /// exception becomes an empty string.
        /// </summary>
        public static string GetExtraObjectTelemetryInfo(this IObjectWithProxyForTelemetry value) => Safe.Function(() =>
        {
            var proxyValue = value.GetProxyObjectForTelemetry();
            string kindName = proxyValue?.KindDisplayName();
            // Both the proxy and its kind name are required; if either is null the fragment is
            // empty.
            return proxyValue == null || kindName == null ? string.Empty :
                $"{StringResources.LookupString(44345)}{kindName}{StringResources.LookupString(44351)}{proxyValue.FullPath(false, true)}{StringResources.LookupString(44348)}";
        }).OnError(_ => string.Empty).ExecuteWithSilentErrorHandling();


        /// <param name="objToString">
        /// If this flag is <see langword="true"/> then the <see langword="ToString"/> method will be called
        /// on the DisplayName of each <paramref name="obj"/>. This allows the name to show a fully qualified representation
        /// of the name on <see cref="TypeIdentifier"/>s.
        /// This flag should be <see langword="false"/> when the includeESpace flag is set.
        /// </param>
        public static string FullPath(this AbstractObject obj, bool includeESpace, bool objToString = false)
            => obj.ObjectFullPath(includeESpace, objToString);

        /// <summary>
        /// Direct casts: an argument that does not implement the concrete interface throws
        /// InvalidCastException, while a null argument passes through as null.
        /// </summary>
        public static IAggregatorPresenter Concrete(this IBaseAggregatorPresenter presenter) => (IAggregatorPresenter) presenter;

        public static ITopLevelPresenter Concrete(this IBaseTopLevelPresenter presenter) => (ITopLevelPresenter) presenter;

        /// <summary>
        /// Uses as rather than a cast, so a presenter of another type becomes null before
        /// AndCheckNotNull receives it.
        /// </summary>
        public static T As<T>(this IBaseTopLevelPresenter presenter) where T : class, ITopLevelPresenter
            => (presenter as T).AndCheckNotNull();

        /// <summary>
        /// Casts the presenter's Aggregator property, so it depends on that aggregator implementing
        /// IAggregatorPresenter.
        /// </summary>
        public static IAggregatorPresenter Aggregator(this IPresenter presenter) => (IAggregatorPresenter) presenter.Aggregator;

        public static AbstractPresenter AsPresenter(this IPresenter presenter) => (AbstractPresenter) presenter;

        /// <summary>
        /// Decides whether an object's text can be edited directly; the first matching kind wins,
        /// in this order: writable name, writable label, comment, diagram entity. Name and label
        /// are editable when their descriptors are not read-only for this object, comments when
        /// they are not read-only. Anything else returns false.
        /// </summary>
        public static bool SupportsInPlaceTextEditing(this AbstractObject obj)
        {
            if (obj is IObjectWithWritableName objWithName)
                return !objWithName.NamePropertyDescriptor.IsReadOnly(obj);

            if (obj is IObjectWithWritableLabel objWithLabel)
                return !objWithLabel.LabelPropertyDescriptor.IsReadOnly(obj);

            if (obj is Comment commentInPlace)
                return !commentInPlace.IsReadOnly;

            // A diagram entity has no text of its own here; the answer is whatever the checks give
            // for the entity it shows.
            if (obj is DiagramEntity entity)
                return entity.Entity.SupportsInPlaceTextEditing();

            return false;
        }

        /// <summary>
        /// Gets the <see cref="AbstractObject.ViewGeneration"/> of the highest ancestor that is not an <see cref="ESpace"/>.
        /// Notice that the topmost parent of a dependency is the origin ESpace, so calling <see cref="GetGenerationOfHighestAncestorExceptForESpace"/>
        /// on a dependency will not return that dependency's generation.
        /// </summary>
        public static long GetGenerationOfHighestAncestorExceptForESpace(this AbstractObject obj)
        {
            // Stops below the ESpace: for InteractionScript, it goes InteractionScript -> Interaction; for widgets, Widget -> Screen.
            while (obj.GetParent() != null && !(obj.GetParent() is ESpace))
                obj = obj.GetParent();
            // If the object has no parent, or its parent is already an ESpace, the object's own
            // generation is returned.
            return obj.ViewGeneration;
        }

        /// Checks whether an id is one of the specified IDs.
        public static bool IsOneOf(this string id, params MessageId[] messageIds) => messageIds.Any(msg => msg.IdInResourceBaseName == id);

        /// <summary>
        /// Web block tabs are resolved by walking up the parents until a different tab is found or
        /// the root is reached. If only the root yields WebBlocks, that is what is returned.
        /// </summary>
        // Tab that web block elements report: they belong to the tab of the element that holds them.
        private const string WebBlocksESpaceTreeTab = "WebBlocks"; // chosen: the tree holds no value for this

        /// <summary>
        /// Asks each object's kind for its tab, starting with obj and moving up one parent per
        /// pass. The loop goes on only while the tab just read equals WebBlocksESpaceTreeTab and a
        /// parent remains, so the first ancestor with a different tab decides. Example: an element
        /// reporting WebBlocks whose parent reports some tab X returns X; if the root also reports
        /// WebBlocks, WebBlocks is returned.
        /// </summary>
        public static string GetESpaceTreeTab(this AbstractObject obj)
        {
            string tab;
            do
            {
                tab = obj.AbstractObjectKind.GetESpaceTreeTabForObject(obj);
                // obj moves to the parent after the tab is read, so the while condition checks
                // that a parent exists while tab still belongs to the child.
                obj = obj.GetParent();
            }
            while (obj != null && tab == WebBlocksESpaceTreeTab);

            return tab;
        }

        /// <summary>
        /// The tab comes from GetESpaceTreeTab, so web block elements are checked against the tab
        /// of the first ancestor that reports a different one.
        /// </summary>
        public static bool IsESpaceTreeTabVisible(this AbstractObject obj, ESpace activeEspace) =>
            EspaceTreeTabHelper.IsTabEnabled(GetESpaceTreeTab(obj), activeEspace);

        /// <summary>
        /// Casts to IAggregatorPresenter, then reads its View; a null presenter yields null because
        /// the cast passes null through and the other overload uses ?..
        /// </summary>
        public static IAggregatorView GetView(this IBaseAggregatorPresenter aggregator) => aggregator.Concrete().GetView();

        public static IAggregatorView GetView(this IAggregatorPresenter aggregator) => aggregator?.View;

        /// <summary>
        /// Same as the aggregator overload: cast, then a null-tolerant read of View.
        /// </summary>
        public static ITopLevelView GetView(this IBaseTopLevelPresenter topLevelPresenter) => topLevelPresenter.Concrete().GetView();

        public static ITopLevelView GetView(this ITopLevelPresenter topLevelPresenter) => topLevelPresenter?.View;

        /// <summary>
        /// Determines whether the EditorType is docked
        /// comparing with the required editorType or mergeContext
        /// </summary>
        public static bool IsDocked(this EditorType editorType, MergeContext mergeContext) => editorType == EditorType.Docked || mergeContext.IsMerge();

        /// <summary>
        /// Determines whether the <see cref="EditorType"/> is modal
        /// comparing it with the required editorType or mergeContext
        /// </summary>
        public static bool IsModal(this EditorType editorType, MergeContext mergeContext) => editorType == EditorType.StandaloneModal && mergeContext.IsNone();

        /// <summary>
        /// Reports whether the module's last upload went to the server this session is logged in
        /// to. Not being logged in, or a module with no recorded upload server, gives false before
        /// any comparison.
        /// </summary>
        public static bool ESpaceUploadedToCurrentServer(this ITopLevelPresenter aggregator, ESpace eSpace)
        {
            if (!aggregator.ServerCommunicationsProvider.IsLoggedIn)
                return false;

            // We now compare the complete hostname since we the connected to SystemId column, which is always the full hostname saved.
            string currentServer = aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo.GetCompleteHostName();

            if (eSpace.LastUploadServer.IsEmpty())
                return false;

            // string == is an ordinal, case-sensitive comparison, so host names differing only in
            // letter case do not match.
            return eSpace.LastUploadServer == currentServer;
        }

        /// <summary>
        /// DateTime.MinValue marks a module that has never been uploaded; otherwise the text is the
        /// last-upload label followed by the formatted date.
        /// </summary>
        public static string Status(this ModuleInfo moduleInfo)
        {
            if (moduleInfo.UploadDate == DateTime.MinValue)
                return PresenterTexts.ESpaceOpen_NotUploadedToRepository;

            return PresenterTexts.ESpaceOpen_UploadLastTime + moduleInfo.UploadDate.GetDateTimeString();
        }

        /// <summary>
        /// Uses the same MinValue test as Status, so the two agree; the default(DateTime) set by
        /// CreateModuleInfo equals MinValue and reads as unpublished.
        /// </summary>
        public static bool IsPublished(this ModuleInfo moduleInfo) => moduleInfo.UploadDate != DateTime.MinValue;

        /// <summary>
        /// Example: uploader "user1" gives " - user1"; an empty or null uploader gives an empty
        /// string.
        /// </summary>
        public static string ExtraInfo(this ModuleInfo moduleInfo) =>
            !moduleInfo.UploaderUsername.IsEmpty() ? " - " + moduleInfo.UploaderUsername : string.Empty;

        /// <summary>
        /// Picks the icon for the most severe message: messages are sorted by descending severity
        /// and the first one's type selects the icon. OrderByDescending is stable, so among equal
        /// severities the earliest message wins. No messages, or a type outside the three handled,
        /// gives Icon.Empty.
        /// </summary>
        public static Icon StateIcon(this ModuleInfo moduleInfo)
        {
            if (!moduleInfo.Messages.IsNullOrEmpty())
            {
                switch (moduleInfo.Messages.OrderByDescending(m => m.Type.GetSeverity()).First().Type)
                {
                    case MessageType.Information:
                        return StringResources.LookupString(47350).ToIcon();

                    case MessageType.Warning:
                        return StringResources.LookupString(47911).ToIcon();

                    case MessageType.Error:
                        return StringResources.LookupString(47957).ToIcon();

                    default:
                        return Icon.Empty;
                }
            }

            return Icon.Empty;
        }

        /// <summary>
        /// Null, not an empty string, when there are no messages; otherwise each message text on
        /// its own line.
        /// </summary>
        public static string StateMessages(this ModuleInfo moduleInfo) =>
            moduleInfo.Messages.IsNullOrEmpty() ? null : moduleInfo.Messages.Select(m => m.Message).StrCat(Environment.NewLine);

        /// <summary>
        /// Builds a ModuleInfo for an eSpace with no repository record: inactive, no uploader, and
        /// UploadDate set to default(DateTime), which equals DateTime.MinValue, so IsPublished
        /// returns false and Status reports it as not uploaded. DefaultThemeIsMobile is false when
        /// the eSpace has no default theme.
        /// </summary>
        public static ModuleInfo CreateModuleInfo(this ESpace eSpace, string applicationName, ObjectKey applicationKey, bool isAppIsolated)
        {
            return new ModuleInfo
            {
                VersionId = -1,
                Name = eSpace.Name,
                Description = eSpace.Description,
                Key = eSpace.Key,
                IsActive = false,
                UploadDate = default(DateTime),
                UploaderUsername = null,
                UploaderName = null,
                Version = -1,
                Kind = 0,
                DefaultThemeIsMobile = eSpace.DefaultTheme != null && eSpace.DefaultTheme.Mobile,
                ApplicationName = applicationName,
                ApplicationKey = applicationKey,
                ApplicationIsIsolated = isAppIsolated
            };
        }

        /// <summary>
        /// Used when no owning application is known: application name and key are null and the
        /// application is not isolated.
        /// </summary>
        public static ModuleInfo CreateModuleInfo(this ESpace eSpace) => eSpace.CreateModuleInfo(null, null, false);

        /// <summary>
        /// Counts every visible verify message of the object and its intermediate children, since
        /// this filter ignores none.
        /// </summary>
        public static ErrorState GetErrorState(this AbstractObject obj, IAggregatorPresenter aggregator) =>
            obj.GetErrorState(aggregator, _ => false);

        /// <summary>
        /// Restricts the result to messages about prop: a message is skipped unless one of its
        /// PropertyNames entries has an IdInResourceBaseName equal to prop.Name. Example: for a
        /// property named Label, a message listing only Width is ignored.
        /// </summary>
        public static ErrorState GetErrorState(this AbstractObject obj, PropertyDescriptor prop, IAggregatorPresenter aggregator) =>
            obj.GetErrorState(aggregator, msg => !prop.Name.IsOneOf(msg.PropertyNames));

        /// <summary>
        /// This method checks every verify message in an object and its children for errors and returns the aggregated modified state
        /// </summary>
        /// <param name="ignoreFilter">Used to ignore verify messages that are visible in the GUI, above use an example to ignore testing values properties</param>
        private static ErrorState GetErrorState(this AbstractObject obj, IAggregatorPresenter aggregator, Predicate<VerifyMessage> ignoreFilter)
        {
            // repositoryLocalCopyOutOfDate becomes true on the first Error message and selects
            // ErrorState.Error below; hasWarning records whether any counted warning was seen.
            bool repositoryLocalCopyOutOfDate = false;
            bool hasWarning = false;
            foreach (VerifyMessage m in obj.GetVisibleSelfAndIntermediateObjectChildrenVerifyMessages(aggregator))
            {
                // Messages about test values, and messages matched by ignoreFilter, do not affect
                // the state.
                if (m.IsForTestValue || ignoreFilter(m))
                    continue;

                if (m.Type == MessageType.Error)
                {
                    repositoryLocalCopyOutOfDate = true;
                    // An error outranks any warning, so the scan stops at the first error without
                    // reading the remaining messages.
                    break;
                }

                if (m.Type == MessageType.Warning)
                    hasWarning = true;
            }

            // Example: messages [Warning, Error] give Error; [Warning, Information] give Warning;
            // no messages, or only skipped ones, give NoErrorOrWarning.
            return repositoryLocalCopyOutOfDate ? ErrorState.Error :
                  (hasWarning ? ErrorState.Warning : ErrorState.NoErrorOrWarning);
        }

        /// <summary>
        /// Gets the icon of the given ObjectReferenceParameterExpression by finding the object referenced in
        /// the argument and obtaining its icon.
        /// If it fails to find an argument it will get the icon of the expression's scope entry.
        /// </summary>
        internal static Icon GetIconForExpression(this AbstractObject source, Expressions.AbstractExpression referenceExpression)
        {
            // Walks the compound identifier chain through Rest links, keeping the referenced
            // object of the last Rest in the chain; each Rest is cast to
            // ReferenceExpressionElement on the way. If the root is not a CompoundIdentifier or
            // has no Rest, no object is found, and the scope entry's icon is used instead, falling
            // back to Icon.Empty.
            AbstractObject referedObject = null;
            var compound = referenceExpression.RootExpressionElement as CompoundIdentifier;

            while (compound != null && compound.Rest != null)
            {
                referedObject = ((ReferenceExpressionElement) compound.Rest).ReferedObject;
                compound = compound.Rest as CompoundIdentifier;
            }

            if (referedObject != null)
                return referedObject.Icon;

            return source.GetScopeEntry(referenceExpression)?.Icon ?? Icon.Empty;
        }

        /// <summary>
        /// Depth-first pre-order: the presenter comes first, then each child followed by its own
        /// descendants, in ChildPresenters order. GetAllDescendants differs: it is breadth-first
        /// and leaves out the presenter itself.
        /// </summary>
        public static IEnumerable<IPresenter> GetSelfAndDescendants(this IPresenter presenter) =>
            presenter.ChildPresenters.SelectMany(GetSelfAndDescendants).Prepend(presenter);

        /// <summary>
        /// Direct cast; a presenter that is not an AbstractEditorPresenter throws
        /// InvalidCastException.
        /// </summary>
        public static void Activate(this IEditorPresenter presenter) => ((AbstractEditorPresenter)presenter).Activate();

        /// <summary>
        /// Selection goes through the owner aggregator window, which holds the selected top-level
        /// presenter.
        /// </summary>
        internal static void SelectTopLevelPresenter(this ITopLevelPresenter presenter) =>
            presenter.GetOwnerAggregatorWindow().SelectedTopLevelPresenter = presenter;

        /// <summary>
        /// Help is shown through the presenter's aggregator, using the presenter's own HelpId.
        /// </summary>
        internal static void ShowHelpForPresenter(this AbstractPresenter presenter) => presenter.Aggregator.ShowHelpTopic(presenter.HelpId);

        /// <summary>
        /// Passes along the description of the current documentation shortcut key from
        /// ShortcutKeysMappings.Current.
        /// </summary>
        internal static void ShowHelpTopic(this ITopLevelPresenter presenter, int helpId) =>
            HelpCommands.ShowHelpTopic(presenter, helpId, ShortcutKeyExtensions.GetDescription(ShortcutKeysMappings.Current.OpenDocumentationShortcutKey, null));

        /// <summary>
        /// This method checks if the user is also the same user that is logged in into the window
        /// or if the logged in user is a guest user.
        /// So even if the username of the current presenter doesn't belong to the same user, if the loggedin user is a guest,
        /// then this method will also return true since the current page username will be reset to Guest anyway
        /// </summary>
        internal static bool IsSameLoginUser(this IAggregatorWindow window, IExtendedLoginInfo userInfo)
        {
            // Returns true when the window is not logged in, or when the connection details match
            // (ignoring auth protocol and username) and the usernames also match
            // case-insensitively or userInfo has no username. Different connection details give
            // false.
            IExtendedLoginInfo loginInfo = window.ServerCommunicationsProvider.LoginInfo;

            // With no session there is no logged-in user to conflict with, so any userInfo is
            // accepted.
            if (!window.ServerCommunicationsProvider.IsLoggedIn)
                return true;

            // userInfo may be null here; its username then reads as null, which
            // GuiUserNamesAreSame counts as a match.
            if (Common.ExtendedLoginInfo.ExtendedLoginInfoExtensions.AreEqualIgnoringAuthProtocolAndUsername(userInfo, loginInfo))
            {
                // Since the server treats login in a case insensitive manner, we have to do case insensitive comparisons too.
                return GuiUserNamesAreSame(userInfo?.UserName, loginInfo.UserName);
            }
            return false;
        }

        /// <summary>
        /// True for the Name and Type properties of an attribute of an anonymous structure, whose
        /// rows carry no owner of their own.
        /// </summary>
        internal static bool IsNameOrTypePropertyInAnonymousStructure(this AbstractObject obj, PropertyDescriptor property)
        {
            // Compares descriptors by reference against the two static descriptors of
            // AnonymousStructureAttribute; any other property of such an attribute returns false.
            return obj is AnonymousStructureAttribute
                && (property == AnonymousStructureAttribute.NamePropertyDescriptor || property == AnonymousStructureAttribute.TypePropertyDescriptor);
        }

        internal static void OpenLastClosedEspace(this IAggregatorWindow window)
        {
            // Takes the most recently closed eSpace record; nothing happens when there is none.
            ESpaceInstanceInformation lastClosedEspaceInfo = ESpaceInstances.RemoveLastClosedEspace();
            if (lastClosedEspaceInfo != null)
            {
                //It could be that the espace exists in the database but the file doesn't exist in the local hard drive
                if (lastClosedEspaceInfo.Path != null && !File.Exists(lastClosedEspaceInfo.Path))
                {
                    Runtime.Instance.ShowMessage(window.SelectedTopLevelPresenter, PresenterMessageId.OpenErrorFileNotFound, lastClosedEspaceInfo.Path);
                    return;
                }
                else
                {
                    // The selected top-level presenter is captured before the slow operation
                    // starts, so the load is tied to the presenter selected at the moment of the
                    // call.
                    ITopLevelPresenter owner = window.SelectedTopLevelPresenter;
                    Runtime.Instance.DoSlowOperation(owner, () =>
                    {
                        const string message = "SS OpenLastClosedEspace";

                        // Records a telemetry open event carrying the eSpace key before loading.
                        SSTelemetry.SystemEvent.Open(message, null, new[] { lastClosedEspaceInfo.Key.ToString() });

                        // A recorded path means a local file; it is passed twice to
                        // LoadAndOpenESpaceAsync, while a null path falls to the repository
                        // download below.
                        if (lastClosedEspaceInfo.Path != null)
                        {
                            ESpaceLoader.LoadAndOpenESpaceAsync(owner, lastClosedEspaceInfo.Path, lastClosedEspaceInfo.Path, false, false, null, null, "", false, true, false, null, false);
                        }
                        else
                        {
                            //This Espace is from the repository and doesn't exist yet locally, so we need to download it
                            // Version 0 downloads the latest version; the owner application is not known
                            // for a closed module.
                            DownloadAndOpen.ExecuteCreatingNewAggregatorAsync(owner, StudioTexts.DownloadESpaceFromRepository_CMDArgument + lastClosedEspaceInfo.Name + StringResources.LookupString(44304),
                                ownerApplicationName: null, ownerApplicationKey: null, ownerAppIsIsolated: false, version: 0,
                                eSpaceKey: lastClosedEspaceInfo.Key, eSpaceName: lastClosedEspaceInfo.Name, initialLastSavePath: null,
                                silentUpgrade: false, forceModified: false, eSpaceOpenedFrom: ESpaceOpenedFromSource.EspaceBrowser);
                        }
                    });
                }
            }
        }


        /// <summary>
        /// Returns the changed bits based on typecheck changes it has constraint options 
        /// to only look for data inside the given object and ignoring intermediate object children
        /// </summary>
        internal static Pair<AbstractObject, Pair<AbstractObject, PropertyDescriptor>> ResolvePropertyOwner(this AbstractObject obj, PropertyDescriptor prop, MergeContext mergeContext)
            => obj.ResolvePropertyOwnerFlagged(prop, mergeContext, false);

        /// <summary>
        /// Returns the changed bits based on typecheck changes it has constraint options 
        /// to only look for data inside the given object according if any set objects can
        /// be searched. If <see langword="true"/> any <see cref="IObjectWithTypeProperty"/> can be searched, if
        /// <see langword="false"/> only data inside the given object will be analyzed
        /// </summary>
        internal static Pair<AbstractObject, Pair<AbstractObject, PropertyDescriptor>> ResolvePropertyOwnerFlagged(this AbstractObject obj, PropertyDescriptor prop, MergeContext mergeContext, bool ignoreSetObjects)
            => obj.ResolvePropertyOwnerCore(prop, mergeContext, ignoreSetObjects, true);

        /// <summary>
        /// Returns the changed bits based on typecheck changes it has constraint options 
        /// to only look for data inside the given object according if any set objects can
        /// be searched. If <see langword="true"/> any <see cref="IObjectWithTypeProperty"/> can be searched, if
        /// <see langword="false"/> only data inside the given object will be analyzed.
        /// If <see langword="true"/> will replace the maintain type setting option of object
        /// <see cref="IObjectWithTypeProperty"/> with the maintain value setting option
        /// </summary>
        internal static Pair<AbstractObject, Pair<AbstractObject, PropertyDescriptor>> ResolvePropertyOwnerCore(this AbstractObject obj, PropertyDescriptor prop, MergeContext mergeContext, bool ignoreSetObjects, bool ignoreTypeObjectSetOption)
        {
            // Resolves which object and property own what the user is pointing at. The result is
            // Pair(owner, Pair(object, property)), and the inner pair is null when no property is
            // given. The checks run in a fixed order and the first that applies returns, so
            // reordering them changes which objects take precedence. ResolvePropertyOwner passes
            // ignoreSetObjects false; ResolvePropertyOwnerFlagged always passes
            // ignoreTypeObjectSetOption true.
            if (prop is TestValueGenericPropertyDescriptor)
            {
                // The generic test-value descriptor is swapped for the object's own test value
                // descriptor before any other check; the cast throws if obj does not implement
                // IObjectWithTestValue.
                prop = ((IObjectWithTestValue) obj).TestValuePropertyDescriptor;
            }
            // Keyboard shortcuts are no longer PropertyExtenders. Need to search manually.
            if (obj is IPropertyObject pObj)
            {
                // For a property object, the owner is its parent and the property is the
                // associated property's descriptor; any prop passed in is discarded.
                prop = pObj.AssociatedProperty.AsPropertyDescriptor;
                obj = obj.GetParent();
                return Pair.Create(obj, Pair.Create(obj, prop));
            }

            // Skipped when ignoreSetObjects is true.
            if (obj is IAttributeReferenceProvider attRefProv && !ignoreSetObjects)
            {
                AbstractObject pointingObject = attRefProv.PreviewAttributes.FirstIfSingleOrDefault();
                // When a pointing object is found it becomes the owner, while the inner pair keeps
                // the original obj and prop; with no prop the inner pair is null.
                if (pointingObject != null)
                {
                    if (prop == null)
                        return Pair.Create(pointingObject, (Pair<AbstractObject, PropertyDescriptor>) null);
                    else
                        return Pair.Create(pointingObject, Pair.Create(obj, prop));
                }
            }

            if (obj is AnonymousStructureAttribute anonymAtt)
            {
                // With ignoreTypeObjectSetOption true the attribute's type becomes the owner; with
                // false the attribute itself does. The same object fills both pair positions.
                obj = ignoreTypeObjectSetOption ? anonymAtt.AttributeType : (AbstractObject)anonymAtt;
                return Pair.Create(obj, (prop != null) ? Pair.Create(obj, prop) : null);
            }

            /* If the user hasn't passed through any property yet, we search the ancestors
                 * until we find an object with a property and assume that's the object the user is interested on */
            if (prop == null)
            {
                // With no property, climbs out of intermediate objects to the first
                // non-intermediate ancestor and returns it with a null inner pair.
                while (obj is IIntermediateObject)
                    obj = obj.GetParent();

                return Pair.Create(obj, (Pair<AbstractObject, PropertyDescriptor>) null);
            }

            if (obj is Permission perm)
            {
                // A permission is shown as a property of its parent, keyed by the permission's
                // role, so a role-specific descriptor is built and the parent becomes the owner.
                prop = new PermissionPropertyDescriptor(perm.Role);
                obj = obj.GetParent();
                return Pair.Create(obj, Pair.Create(obj, prop));
            }
            else if ((obj as RecordListToExcelAttribute) is var recListToExcelAtt && recListToExcelAtt != null)
            {
                // Likewise an Excel export attribute becomes a property of its parent, built from
                // its Parent and a reference to its attribute parent and attribute.
                prop = new RecordListToExcelAttributePropertyDescriptor(recListToExcelAtt.Parent,
                    new RecordAttributeReference(recListToExcelAtt.AttributeParent, recListToExcelAtt.Attribute));
                obj = obj.GetParent();
                return Pair.Create(obj, Pair.Create(obj, prop));
            }

            // Starting point for the climb: the object and property as given. It changes only when
            // a parent exposes a wrapper property for it.
            Pair<AbstractObject, PropertyDescriptor> ancestorPair = Pair.Create(obj, prop);

            // Search the parent properties while we are still inside intermediate objects
            while (obj is IIntermediateObject)
            {
                // Grab the parent of the current object to analyze that one now
                obj = obj.GetParent();

                // Looks among the parent's properties for a wrapper whose wrapped object is the
                // current ancestorPair object and whose first or second wrapped property is its
                // property. Example: property P of intermediate child C maps to parent property W
                // when W wraps C and P; the pair becomes (parent, W), and the next level looks for
                // a wrapper of that.
                Pair<AbstractObject, PropertyDescriptor> pair =
                    obj.GetProperties((o, p) => true, mergeContext, false).FirstOrDefault(candidate =>
                        candidate.Second is IWrapperPropertyDescriptor wrapper && wrapper.WrappedObject == ancestorPair.First &&
                        (wrapper.WrappedProperty == ancestorPair.Second || wrapper.SecondWrappedProperty == ancestorPair.Second));

                // When no wrapper is found the previous pair is kept, so the next level still
                // searches for a wrapper of the older object; the returned owner is the first
                // non-intermediate ancestor either way.
                if (pair != null)
                    ancestorPair = pair;
            }

            return Pair.Create(obj, ancestorPair);
        }

        /// <summary>
        /// Runs action only if the critical section on lockVariable can be entered without waiting;
        /// otherwise the call is skipped and a telemetry line naming methodName is logged. Callers
        /// that must exclude each other have to pass the same shared int field.
        /// </summary>
        internal static void TryRunExclusive(ref int lockVariable, Action action, string methodName = "No Context")
        {
            if (!InterlockedUtils.TryEnterCriticalSection(ref lockVariable))
            {
                Runtime.Instance.LogToTelemetry($"Not able to lock method: {methodName}. Reentrant race was avoided.");
                return;
            }

            // The release sits in finally, so an exception from action still frees the section; it
            // is reached only after a successful enter.
            try
            {
                action();
            }
            finally
            {
                InterlockedUtils.ExitCriticalSection(ref lockVariable);
            }
        }

        /// <summary>
        /// Filters a sequence of command targets returning those that can process a specified command.
        /// </summary>
        /// <param name="recursive">When set, only the diagram entities of the entities in the sequence are returned.</param>
        internal static IEnumerable<T> FilterCommandTargets<T>(this IEnumerable<T> commandTargets, bool recursive) where T : class, ICommandTarget
        {
            // Deferred iterator over the targets. In recursive mode only the DiagramEntity
            // referers of each AbstractEntity are yielded and every other target is dropped;
            // otherwise each target is mapped or filtered by the switch below.
            foreach (T target in commandTargets)
            {
                // If it is a query, also check diagram entities
                if (recursive)
                {
                    if (target is AbstractEntity entity)
                    {
                        foreach (DiagramEntity diagramEntity in entity.ReferersOfType<DiagramEntity>())
                        {
                            // The double cast through object lets the generic T carry a
                            // DiagramEntity; it throws InvalidCastException if T cannot hold one.
                            yield return (T)(object) diagramEntity;
                        }
                    }

                    continue;
                }

                switch (target)
                {
                    // The following elements have to be filtered because they are generated by a query.
                    // Otherwise we would perform the same refactoring multiple times.
                    case DiagramEntity diagramEntity: yield return (T)(object) diagramEntity.Entity; break;
                    // An attribute reference is replaced by its parent, as a diagram entity is
                    // replaced by its entity, so the command acts on the element that owns them.
                    case AttributeReference attributeReference: yield return (T)(object) attributeReference.Parent; break;
                    // These query parts are dropped and nothing is yielded in their place.
                    case Filter _:
                    case JoinCondition _:
                    case AttributeSort _:
                    case DataSource _:
                    case DataSetImplicitParameter _:
                        break;
                    default:
                        yield return target; break;
                }
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the dialog presenter is not an
        /// AbstractEditorPresenter.
        /// </summary>
        internal static AbstractEditorPresenter AsEditorPresenter(this IDialogPresenter presenter) =>
            presenter as AbstractEditorPresenter;

        /// <summary>
        /// Both map a nullable SegmentationKind plus key through GetApplicationType, which decides
        /// the fallback.
        /// </summary>
        internal static ApplicationItemKind GetApplicationItemKind(this ApplicationInfo info) => info.ApplicationKind.GetApplicationType(info.Key);
        internal static ApplicationItemKind GetEntryItemKind(this ApplicationOrModuleListEntry entry) => entry.SegmentationKind.GetApplicationType(entry.Key);

        /// <summary>
        /// Example: (null, "Admin") and ("admin", "ADMIN") match; ("a", "b") does not.
        /// </summary>
        private static bool GuiUserNamesAreSame(string userA, string userB) =>
            // If the userInfo username is null, the user is a guest user and that is exactly the same user that is currently logged in
            userA.IsEmpty() || StringUtils.EqualsIgnoreCase(userA, userB);

        /// <summary>
        /// Maps segmentation kinds to list item kinds. Standard splits by key:
        /// Constants.OthersApplicationKey becomes EmbeddedComponents and any other key WebApp. A
        /// null kind, or a kind not in the switch, also falls through to EmbeddedComponents.
        /// </summary>
        private static ApplicationItemKind GetApplicationType(this SegmentationKind? kind, ObjectKey key)
        {
            if (kind.HasValue)
            {
                switch (kind.Value)
                {
                    case SegmentationKind.Consumer:
                        return ApplicationItemKind.Consumer;
                    case SegmentationKind.Standard:
                        return key != Constants.OthersApplicationKey ? ApplicationItemKind.WebApp : ApplicationItemKind.EmbeddedComponents;
                    case SegmentationKind.Extension:
                        return ApplicationItemKind.Extension;
                    case SegmentationKind.MobileApp_Deprecated:
                        return ApplicationItemKind.Mobile;
                    case SegmentationKind.ExtensionUI:
                        return ApplicationItemKind.ExtensionUI;
                }
            }

            return ApplicationItemKind.EmbeddedComponents;
        }

        /// <summary>
        /// Breadth-first, excluding the presenter itself: children are queued level by level, so
        /// all direct children come before any grandchild.
        /// </summary>
        internal static IEnumerable<AbstractPresenter> GetAllDescendants(this AbstractPresenter presenter)
        {
            Queue<AbstractPresenter> queue = new Queue<AbstractPresenter>(presenter.ChildPresenters);

            Action<AbstractPresenter> enqueue = p => queue.Enqueue(p);

            while (queue.Count > 0)
            {
                AbstractPresenter item = queue.Dequeue();

                yield return item;

                // Children are enqueued only after the item is yielded, so changes a consumer
                // makes to the item's children before resuming are picked up.
                item.ChildPresenters.Apply(enqueue);
            }
        }

        /// <summary>
        /// Pre-order: a flushable presenter is flushed before its children, recursively through the
        /// whole tree; presenters that are not IFlushablePresenter are passed over but their
        /// children are still visited.
        /// </summary>
        internal static void FlushPresenterTree(this IPresenter presenter)
        {
            if (presenter is IFlushablePresenter flushable)
                flushable.Flush();

            presenter.ChildPresenters.Apply(p => p.FlushPresenterTree());
        }

        /// <summary>
        /// Leaves Decoration unchanged when the view object holds no model object.
        /// </summary>
        public static void Decorate<Type>(this IViewObject<Type> viewObj, IPresenter presenter) where Type : AbstractObject
        {
            Type obj = viewObj.Object;
            if (obj != null)
                viewObj.Decoration = obj.GetDecoration(presenter);
        }

        /// <summary>
        /// Adds the merge overlay matching decoration. Any value outside the listed cases,
        /// including None, breakpoint flags and combined flag values, returns the icon unchanged.
        /// LocalDeleted and ParentDeleted use the same overlay resource.
        /// </summary>
        public static Icon Decorate(this Icon icon, Decoration decoration)
        {
            switch (decoration)
            {
                case Decoration.LocalCreated:
                    return icon.WithOverlay(StringResources.LookupString(47661));
                case Decoration.LocalModified:
                    return icon.WithOverlay(StringResources.LookupString(47698));
                case Decoration.LocalDeleted:
                    return icon.WithOverlay(StringResources.LookupString(46370));
                case Decoration.ForeignCreated:
                    return icon.WithOverlay(StringResources.LookupString(47751));
                case Decoration.ForeignModified:
                    return icon.WithOverlay(StringResources.LookupString(47797));
                case Decoration.ForeignDeleted:
                    return icon.WithOverlay(StringResources.LookupString(47864));
                case Decoration.Moved:
                    return icon.WithOverlay(StringResources.LookupString(46443));
                case Decoration.Renamed:
                    return icon.WithOverlay(StringResources.LookupString(48059));
                case Decoration.ParentDeleted:
                    return icon.WithOverlay(StringResources.LookupString(46370));
                case Decoration.Ignored:
                    return icon.WithOverlay(StringResources.LookupString(46495));
                case Decoration.Accepted:
                    return icon.WithOverlay(StringResources.LookupString(48099));
                default:
                    return icon;
            }
        }

        /// <summary>
        /// Outside a merge there is nothing to show. In a merge, the property's difference and
        /// merge state come from ForcedMatchOrMatch and are combined with whether this presenter
        /// shows the local side.
        /// </summary>
        public static Decoration GetDecoration(this AbstractObject obj, IPresenter presenter, PropertyDescriptor property)
        {
            if (presenter.MergeContext.IsNone())
                return Decoration.None;

            // The coloring, to be coherent with the conflict decoration, should always come from myself
            PropertyPair pair = obj.ForcedMatchOrMatch.GetPropertyPair(property);

            return Property.ComputeDecoration(pair.Difference, presenter.MergeContext.IsLocalPresenter(), pair.MergeState);
        }

        /// <summary>
        /// In a merge only the conflict decoration is returned, so breakpoints are not shown.
        /// Outside a merge, breakpointable objects collect flags: Breakpoint, plus
        /// DisabledBreakpoint when it is disabled, plus one of the two suspension flags. Objects
        /// that are not breakpointable get None.
        /// </summary>
        public static Decoration GetDecoration<Type>(this Type obj, IPresenter presenter) where Type : AbstractObject
        {
            Decoration decoration = Decoration.None;

            if (presenter.MergeContext.IsMerge())
            {
                return GetConflictDecoration(obj.ForcedMatchOrMatch, presenter.MergeContext);
            }

            // Logic for breakpoints
            if (obj is IBreakpointable breakpointableObj)
            {
                if (DebuggerManager.HasBreakpoint(breakpointableObj))
                {
                    decoration |= Decoration.Breakpoint;

                    if (DebuggerManager.BreakpointIsDisabled(breakpointableObj))
                    {
                        decoration |= Decoration.DisabledBreakpoint;
                    }
                }

                // Active-thread suspension takes precedence: NonActiveThreadSuspendedHere is
                // checked only when the active thread is not stopped on this object.
                if (DebuggerManager.ActiveThreadIsSuspendedAt(presenter.Aggregator(), breakpointableObj))
                {
                    decoration |= Decoration.ActiveThreadSuspendedHere;
                }
                else if (DebuggerManager.NonActiveThreadIsSuspendedAt(presenter.Aggregator(), breakpointableObj))
                {
                    decoration |= Decoration.NonActiveThreadSuspendedHere;
                }
            }

            return decoration;
        }

        /// <summary>
        /// Turns LCS diff atoms into text decorations, one per run of consecutive atoms sharing an
        /// operation, with start and end as positions in the displayed text. Positions skip
        /// LineEndChar markers, and deleted atoms advance the position only when includeDeleted is
        /// true. Example: Equal "ab", Insert "c" plus a marker, Equal "d" give spans Equal 0–2,
        /// Insert 2–3, Equal 3–4. Requires a sequence and a merge context other than None; as an
        /// iterator, these checks run on first enumeration.
        /// </summary>
        public static IEnumerable<TextDecoration> ToTextDecorations(this IEnumerable<LCSAtom> seq, MergeContext mergeContext, bool includeDeleted)
        {
            {
                seq.MustBeSet();
                mergeContext.MustNotBeEqualTo(MergeContext.None);

                LCSOperation lastOperation = default(LCSOperation);
                int start = 0;
                int index = 0;

                StringBuilder elementDisplay = new StringBuilder();

                foreach (LCSAtom atom in seq)
                {
                    // Don't regard special chars when calculating the Decoration length;
                    int removeNonTextLength = atom.DisplayValue.Length - Regex.Matches(atom.DisplayValue, LineEndChar).Count;

                    // A change of operation closes the previous run at the current index and opens
                    // a new one starting there; lastOperation starts at default(LCSOperation), so
                    // the first atom opens a run without closing one.
                    if (lastOperation != atom.Operation)
                    {
                        // Equal runs are yielded too, carrying Decoration.None from
                        // GetTextDecoration.
                        if (lastOperation != default(LCSOperation))
                            yield return new TextDecoration(
                                startPosition: start,
                                endPosition: index,
                                decoration: lastOperation.GetTextDecoration(mergeContext),
                                toolTip: () => lastOperation == LCSOperation.Delete ? StringResources.LookupString(44323) + elementDisplay.ToString() : ""
                            );

                        // elementDisplay is cleared for the new run so it collects only that run's
                        // display text.
                        elementDisplay.Length = 0;

                        start = index;
                        lastOperation = atom.Operation;
                    }

                    elementDisplay.Append(atom.DisplayValue);

                    // Example: with includeDeleted false, a Delete run of "xy" adds nothing to
                    // index and gives a zero-length span at the deletion point; with it true the
                    // span is two characters wide.
                    if ((atom.Operation != LCSOperation.Delete) || includeDeleted)
                        index += removeNonTextLength;
                }

                // The final run has no later change to close it, so it is yielded after the loop;
                // an empty sequence yields nothing.
                if (lastOperation != default(LCSOperation))
                    yield return new TextDecoration(
                        startPosition: start,
                        endPosition: index,
                        decoration: lastOperation.GetTextDecoration(mergeContext),
                        toolTip: () => ""
                    );
            }
        }

        /// <summary>
        /// Collapses a decoration to the one overlay shown, checked in this priority: Conflict,
        /// ModifiedMyself, Created together with Deleted (shown as ModifiedMyself), Created,
        /// Deleted, else None. Outside a merge the decoration is returned unchanged.
        /// </summary>
        public static Decoration Reduce(this Decoration decoration, MergeContext mergeContext)
        {
            if (mergeContext.IsNone())
                return decoration;

            if (decoration.IsSetIn(Decoration.Conflict))
                return Decoration.Conflict;

            // Any modifications
            if (decoration.IsSetIn(Decoration.ModifiedMyself))
                return Decoration.ModifiedMyself;

            if (decoration.IsSetIn(Decoration.Created) && decoration.IsSetIn(Decoration.Deleted))
                return Decoration.ModifiedMyself;

            if (decoration.IsSetIn(Decoration.Created))
                return Decoration.Created;

            if (decoration.IsSetIn(Decoration.Deleted))
                return Decoration.Deleted;

            return Decoration.None; // No justified overlay
        }

        /// <summary>
        /// Web widgets are compared by their content difference, other objects by their visible
        /// difference; GetConflictInfo makes the same split.
        /// </summary>
        public static DifferenceType GetDifference(AbstractObject obj) => (obj is AbstractWebWidget) ? obj.Match.ContentDiff : obj.Match.VisibleDifference;

        /// <summary>
        /// True when the match is an unmerged conflict; the difference and merge state outputs are
        /// not needed here.
        /// </summary>
        public static bool HasConflict(Match match)
        {
            return GetConflictInfo(match, out DifferenceType difference, out MergeState mergeState);
        }

        /// <summary>
        /// Web widgets read ContentDiff and their own merge state; other objects read
        /// VisibleDifference and MergeState. A conflict needs both the Conflict difference flag and
        /// a merge state that MergeStateHelper does not count as merged.
        /// </summary>
        private static bool GetConflictInfo(Match match, out DifferenceType difference, out MergeState mergeState)
        {
            if (match.AnyObject is AbstractWebWidget)
            {
                difference = match.ContentDiff;
                mergeState = match.GetSelfMergeState();
            }
            else
            {
                difference = match.VisibleDifference;
                mergeState = match.MergeState;
            }

            // Conflicts only exist when one of the elements is left unmerged
            return !MergeStateHelper.IsMerged(mergeState) && DifferenceType.Conflict.IsSetIn(difference);
        }

        /// <summary>
        /// Maps an LCS operation to a text decoration without consulting mergeContext; an operation
        /// other than Equal, Insert or Delete throws ArgumentOutOfRangeException.
        /// </summary>
        private static Decoration GetTextDecoration(this LCSOperation operation, MergeContext mergeContext)
        {
            switch (operation)
            {
                case LCSOperation.Equal: return Decoration.None;
                case LCSOperation.Insert:
                    {
                        return Decoration.Created;
                    }
                case LCSOperation.Delete: return Decoration.Deleted;
            }
            throw new ArgumentOutOfRangeException(nameof(operation));
        }

        /// <summary>
        /// Computes a match's decoration, checked in order: an unmerged conflict gives Conflict, a
        /// merged state gives ModifiedMyself, and otherwise the difference flags are read from the
        /// point of view of the presenter's side.
        /// </summary>
        private static Decoration GetConflictDecoration(Match match, MergeContext context)
        {
            bool hasConflict = GetConflictInfo(match, out DifferenceType difference, out MergeState mergeState);

            // There are conflicts
            if (hasConflict)
                return Decoration.Conflict;

            bool merged = MergeStateHelper.IsMerged(mergeState);

            if (merged)
                return Decoration.ModifiedMyself;

            // The same flags map differently per side: the local presenter maps FMyself to Created
            // and DMyself to Deleted, while the other side maps D to Created and F to Deleted.
            bool isLocal = context.IsLocalPresenter();

            // Allow for simple matches to display changes on the second level match up the tree
            if (isLocal)
            {
                if (DifferenceType.FMyself.IsSetIn(difference))
                    return Decoration.Created;
                if (DifferenceType.DMyself.IsSetIn(difference))
                    return Decoration.Deleted;
                if (DifferenceType.OMyself.IsSetIn(difference))
                    return Decoration.ModifiedMyself;
                // A parent-level flag alone is not enough: ModifiedMyself is shown only if some
                // child hidden from the diff tree has local differences, so changes in hidden
                // children surface on the visible parent.
                if (DifferenceType.PMyselfOrChildren.IsSetIn(difference) && match.Children.Any(c => !c.IsUserVisibleInDiffTree && c.VisibleDifference.HasLocalDifferences()))
                    return Decoration.ModifiedMyself;
            }
            else
            {
                if (DifferenceType.D.IsSetIn(difference))
                    return Decoration.Created;
                if (DifferenceType.F.IsSetIn(difference))
                    return Decoration.Deleted;
                if (DifferenceType.P.IsSetIn(difference))
                    return Decoration.ModifiedMyself;
                // Same as the local case, but with POutsideMe and foreign differences of hidden
                // children.
                if (DifferenceType.POutsideMe.IsSetIn(difference) && match.Children.Any(c => !c.IsUserVisibleInDiffTree && c.VisibleDifference.HasForeignDifferences()))
                    return Decoration.ModifiedMyself;
            }

            return Decoration.None;
        }

        /// <summary>
        /// Finds a description by object kind, first match wins: synthetic objects use their
        /// concrete object; objects with a description return it, trimmed when trim is set; action
        /// signatures build one from their kind's description; static records use their kind's;
        /// placeholder argument widgets use their parameter's. Anything else gives null.
        /// </summary>
        public static string GetDescription(this AbstractObject obj, bool trim = true)
        {
            if (obj is ISyntheticObject synObj)
            {
                return synObj.ConcreteObject.GetDescription(trim);
            }

            if (obj is IObjectWithDescription objectWithDescription)
            {
                string description = objectWithDescription.CompleteDescription;

                // Empty or null descriptions are returned as they are.
                if (trim && !description.IsEmpty())
                    description = description.Trim();

                return description;
            }

            if (obj is AbstractElementActionSignature signature)
            {
                // For entity actions the kind description is passed through F: first, for
                // GetEntity only, with an empty string or " records" depending on
                // IsRestrictedInQueries, then for every entity action with the client or server
                // short name based on IsClientEntity.
                string name = signature.AbstractObjectKind.GetDescription();

                if (obj is AbstractEntityAction entityActionObj)
                {

                    if (entityActionObj is GetEntity)
                    {
                        if (entityActionObj.Parent.IsRestrictedInQueries)
                            name = name.F(String.Empty);
                        else
                            name = name.F(" records");
                    }

                    name = name.F(entityActionObj.Parent.IsClientEntity ? WebIDETexts.ShortName_CLT : WebIDETexts.ShortName_SRV); 
                }

                return name;
            }

            if (obj is StaticRecord sr)
            {
                AbstractObjectKind kindObj =
                    sr.AbstractObjectKind;

                // A static record without a kind falls through to the remaining checks and returns
                // null unless it is also a placeholder argument widget.
                if (kindObj != null)
                    return kindObj.GetDescription();
            }

            if (obj is IPlaceholderArgumentWidget placeholderArgumentWidget)
            {
                var placeholderParameter = placeholderArgumentWidget.GetPlaceholderParameter();

                if (placeholderParameter != null)
                    return placeholderParameter.AsAbstractObject.GetDescription(trim);
            }

            return null;
        }

        /// <summary>
        /// Resolves scope entry descriptions in order: builtin functions and their parameters carry
        /// their own; runtime properties, and entries owned by a runtime property object, are
        /// looked up by name; anonymous structure attributes describe their type; anything else
        /// describes its owner object, or gives null without one.
        /// </summary>
        public static string GetDescription(this ScopeEntry scopeEntry)
        {
            if (scopeEntry is BuiltinFunction builtinFunction && (ScopeEntry)builtinFunction != null)
                return builtinFunction.Description;

            if (scopeEntry is BuiltinFunctionParameter builtinFBuiltinFunctionParameter && (ScopeEntry)builtinFBuiltinFunctionParameter != null)
                return builtinFBuiltinFunctionParameter.Description;
            else if (scopeEntry is RuntimeProperty runtimeProperty)
            {
                // Example: a runtime property named Count under a parent whose owner has tag name
                // T is looked up as (T, Count); with no parent owner, by Count alone.
                return scopeEntry.Parent.OwnerObject != null ?
                    RuntimePropertiesDescriptions.GetDescription(scopeEntry.Parent.OwnerObject.TagName, scopeEntry.Name)
                    : RuntimePropertiesDescriptions.GetDescription(scopeEntry.Name);
            }
            else if (scopeEntry.OwnerObject is AbstractValidRuntimeProperty runtimeVariableObj)
            {
                return scopeEntry.Parent.OwnerObject != null ? RuntimePropertiesDescriptions.GetDescription(scopeEntry.Parent.OwnerObject.TagName, runtimeVariableObj.Name)
                    : RuntimePropertiesDescriptions.GetDescription(runtimeVariableObj.Name);
            }
            else if (scopeEntry.OwnerObject is AnonymousStructureAttribute anonymousAttribute)
            {
                // We might have no Type being referenced here, in case we are in the middle of a split in Logic.
                return anonymousAttribute.Type?.GetDescription();
            }

            return scopeEntry.OwnerObject?.GetDescription();
        }

        /// <summary>
        /// Kind descriptions are keyed by the kind's tag name.
        /// </summary>
        public static string GetDescription(this AbstractObjectKind kind) => KindsDescriptions.GetDescription(kind.TagName);

        /// <summary>
        /// Returns the description for <paramref name="kind"/>, adding "client" or "server" depending on
        /// whether the <paramref name="parentFlow"/> is in the client or in the server.
        /// </summary>
        public static string GetDescription(this DataSet.Kind kind, AbstractFlow parentFlow) => 
            KindsDescriptions.GetDescription(kind.TagName).F(parentFlow.IsInsideClientSide ? WebIDETexts.ShortName_CLT : WebIDETexts.ShortName_SRV);

        /// <summary>
        /// Returns the description for <paramref name="kind"/>, adding "client" or "server" depending on
        /// whether the node <paramref name="execActionNodeKind"/> is in the client or in the server.
        /// </summary>
        public static string GetDescription(this AbstractEntityActionKind kind, AbstractNodeKind execActionNodeKind) => 
            KindsDescriptions.GetDescription(kind.TagName).F(execActionNodeKind is ExecuteClientAction.Kind ? StringResources.LookupString(46084) : StringResources.LookupString(46093));

        /// <summary>
        /// Wrapper descriptors are described by what they wrap: the wrapped object's tag name and
        /// the wrapped property's name, or the property name alone when no object is wrapped. Other
        /// descriptors use the owner's tag name, null for a null owner. A non-null
        /// GetDescriptionOverride result replaces the looked-up text.
        /// </summary>
        public static string GetDescription(this PropertyDescriptor property, AbstractObject ownerObject)
        {
            string description;

            if (property is IWrapperPropertyDescriptor wrapper)
            {
                description = wrapper.WrappedObject != null ?
                    PropertiesDescriptions.GetDescription(wrapper.WrappedObject.TagName, wrapper.WrappedProperty.Name) :
                    PropertiesDescriptions.GetDescription(wrapper.WrappedProperty.Name);
            }
            else
            {
                description = PropertiesDescriptions.GetDescription(ownerObject?.TagName, property.Name);
            }

            return property.GetDescriptionOverride(ownerObject, description) ?? description;
        }

        /// <summary>
        /// Only builtin functions have examples; every other entry gives an empty string, not null.
        /// </summary>
        public static string GetExamples(this ScopeEntry scopeEntry)
        {
            if (scopeEntry is BuiltinFunction builtinFunction && (ScopeEntry)builtinFunction != null)
                return builtinFunction.Examples;

            return "";
        }

        /// <summary>
        /// Web widgets have no kind text. An ESpace puts its ESpaceType display name and a resource
        /// separator before its kind name. A null object gives null.
        /// </summary>
        public static string GetObjectKindDescription(this AbstractObject obj)
        {
            if (obj is AbstractWebWidget)
                return string.Empty;

            if (obj is ESpace eSpace)
                return eSpace.ESpaceType.DisplayName() + StringResources.LookupString(46102) + obj.AbstractObjectKind.GetDisplayName(obj);

            return obj?.AbstractObjectKind.GetDisplayName(obj);
        }

        /// <summary>
        /// Passes no owner and no view, so the generic overload accepts only icons without binary
        /// data.
        /// </summary>
        public static ViewIcon ConvertToViewIcon(this Icon icon) => icon.ConvertToViewIcon<object>(null, null);

        public static ViewIcon ConvertToViewIcon<TOwner>(this Icon icon, TOwner ownerObject, IWebView view) where TOwner : class
        {
            if (icon.IsEmpty())
                return EmptyViewIcon;

            // Binary icons are written to the view's binary store, which needs both an owner and a
            // view; without them only file-based icons are allowed.
            if (ownerObject == null || view == null)
                icon.Binary.MustNotBeSet();

            // iconGeneration is the checksum of the binary content, or empty for file icons, so
            // the value follows the binary content.
            return new ViewIcon
            {
                iconGeneration = icon.Binary != null ? icon.ByteChecksum : string.Empty,
                overlay = GetOverlayPath(icon),
                options = new string[0],
                source = GetIconSource(ownerObject, icon, view),
                supportsHighContrast = icon.SupportsHighContrast
            };
        }

        /// <summary>
        /// A file path wins over binary data; a binary icon is saved in the view's binary store
        /// under the owner and its store path is returned; an icon with neither gives an empty
        /// string.
        /// </summary>
        private static string GetIconSource<TOwner>(TOwner ownerObject, Icon icon, IWebView view) where TOwner : class
        {
            if (icon.ImageFile != null)
                return ToRootedPath(icon.ImageFile);

            if (icon.Binary == null)
                return string.Empty;

            view.SaveInBinaryStore(ownerObject, icon);
            return view.GetBinaryPath(icon.Binary);
        }

        private static string GetOverlayPath(Icon icon) =>
            icon.OverlayFile != null ? ToRootedPath(icon.OverlayFile) : string.Empty;

        /// <summary>
        /// Example: "icons/a.png" becomes "/icons/a.png"; a path already starting with '/' is kept
        /// as is. Only the forward slash is checked.
        /// </summary>
        private static string ToRootedPath(string path) =>
            !path.StartsWith(Path.AltDirectorySeparatorChar.ToString()) ? Path.AltDirectorySeparatorChar + path : path;

        /// <summary>
        /// Text naming what kind of thing a scope entry is: functions come first; runtime
        /// properties get a fixed label, except inside a query, where entries with names other than
        /// one specific resource name use the output parameter kind name; otherwise the owner
        /// kind's display name in lower case, or null with no owner.
        /// </summary>
        private static string GetScopeEntryKindText(ScopeEntry scopeEntry)
        {
            if (scopeEntry.IsFunction)
                return StringResources.LookupString(46861);

            if (scopeEntry is RuntimeProperty || scopeEntry.OwnerObject is AbstractValidRuntimeProperty)
            {
                if (scopeEntry.Parent.OwnerObject is AbstractQuery && scopeEntry.Name != StringResources.LookupString(46852))
                    return GenericOutputParameter.Kind.Instance.DisplayName.ToLower();

                return StringResources.LookupString(46870);
            }

            AbstractObject owner = scopeEntry.OwnerObject;
            return owner != null ? owner.AbstractObjectKind.GetDisplayName(owner).ToLower() : null;
        }

        /// <summary>
        /// Spaces become non-breaking so a multi-word type name stays on one line; a null type
        /// gives the unknown-type text.
        /// </summary>
        private static string GetAbstractTypeTextToolTip(AbstractType abstractType) => abstractType?.DisplayName.Replace(' ', NonBreakingSpaceCharacter) ?? WebIDETexts.UnknownType;

        /// <summary>
        /// Custom draggable kinds supply their own name and description. For the DataSet kind the
        /// description is passed through F with a client or server text chosen by
        /// context.IsInsideClientSide, so context must not be null for that kind.
        /// </summary>
        public static string GetToolTipForTools(this IDraggableKind kind, AbstractObject context)
        {
            if (kind is CustomObjectDraggableKind customKind)
                return GetToolTipForTools(customKind.DisplayName, customKind.Description);

            string description = kind.AsAbstractObjectKind.GetDescription();

            if (kind == DataSet.Kind.Instance)
                description = description.F(context.IsInsideClientSide ? StringResources.LookupString(46903) : StringResources.LookupString(46904));

            return GetToolTipForTools(kind.AsAbstractObjectKind.DisplayName, description);
        }

        /// <summary>
        /// Formats name and description as markup: the name in Bold, a LineBreak, then the
        /// description after FixDescription. Example: ("Assign", "Sets values") gives
        /// &lt;Bold&gt;Assign&lt;/Bold&gt;&lt;LineBreak/&gt;Sets values. An empty description
        /// returns the bare name with no markup.
        /// </summary>
        [DoNotObfuscate]
        public static string GetToolTipForTools(string name, string description)
        {
            if (description.IsEmpty())
                return name;

            const string tipBreakOpeningTag = "<Bold>";
            const string tipBreakClosingTag = "</Bold>";
            const string lineSeparator = "<LineBreak/>";
            return tipBreakOpeningTag + name + tipBreakClosingTag + lineSeparator + description.FixDescription();
        }

        /// <summary>
        /// Gets texts from verify messages,
        /// grouping them by type so that an inline tooltip shows the different issues
        /// </summary>
        private static string GetVerifyMessagesTooltipText(IEnumerable<VerifyMessage> messages)
        {
            // Errors come first, then warnings, each under its own resource header with details
            // joined by new lines; an extra line break separates the two sections when both exist.
            // Each section goes through ToMultiLineToolTipString, so it is cut at 500 characters
            // and XML-escaped. No errors or warnings give an empty string.
            string tooltipMessage = "";

            string errors = messages.Where(m => m.Type == MessageType.Error).Select(e => e.MessageDefinition.Detail).StrCat(Environment.NewLine);
            string warnings = messages.Where(m => m.Type == MessageType.Warning).Select(e => e.MessageDefinition.Detail).StrCat(Environment.NewLine);

            if (!errors.IsEmpty())
                tooltipMessage += StringResources.LookupString(45249) + errors.ToMultiLineToolTipString() + "\n";

            if (!warnings.IsEmpty())
            {
                if (!errors.IsEmpty())
                    tooltipMessage += Environment.NewLine;

                tooltipMessage += StringResources.LookupString(45292) + warnings.ToMultiLineToolTipString() + "\n";
            }

            return tooltipMessage;
        }

        /// <summary>
        /// Get the verify messages tooltip in <paramref name="obj"/>.
        /// </summary>
        public static string GetVerifyMessagesToolTip(this AbstractObject obj, IAggregatorPresenter aggregator) => GetVerifyMessagesTooltipText(obj.GetVisibleSelfAndIntermediateObjectChildrenVerifyMessages(aggregator).Where(m => !m.IsForTestValue));

        /// <summary>
        /// Get the verify messages tooltip in <paramref name="obj"/> from <paramref name="prop"/>.
        /// </summary>
        public static string GetVerifyMessagesToolTip(this AbstractObject obj, PropertyDescriptor prop)
        {
            // Uses the property's associated visible messages as they are; unlike the object
            // overload, test-value messages are not filtered out here.
            return GetVerifyMessagesTooltipText(prop.GetVisibleAssociatedVerifyMessages(obj));
        }

        /// <summary>
        /// Formats a typed element as its display name followed by its type in parentheses, or the
        /// name alone when the type text is empty; synthetic objects are replaced by their concrete
        /// object first.
        /// </summary>
        private static string GetTruncatedLineToolTipWithType(IObjectWithTypeProperty t)
        {
            if (t is ISyntheticObject synthetic)
                t = (IObjectWithTypeProperty) synthetic.ConcreteObject;

            string truncatedLineToolTip = t.AsAbstractObject.DisplayName;

            var typeDescription = t.GetTruncatedTypeValue();
            if (!typeDescription.IsEmpty())
                truncatedLineToolTip += StringResources.LookupString(45301) + typeDescription + ")";

            return truncatedLineToolTip;
        }

        /// <summary>
        /// A set Type, or no type descriptor to read, uses the type's display name, or the
        /// unknown-type text when Type is null. Otherwise the type descriptor's current value is
        /// rendered through its string representation.
        /// </summary>
        private static string GetTruncatedTypeValue(this IObjectWithTypeProperty t)
        {
            if (t.Type != null || t.TypePropertyDescriptor == null)
                return GetAbstractTypeTextToolTip(t.Type);

            PropertyDescriptor typeProperty = t.TypePropertyDescriptor.AsPropertyDescriptor;
            return typeProperty.GetStringRepresentation(t, typeProperty.GetValue(t), false);
        }

        /// <summary>
        /// Arguments without a parameter show only their display name.
        /// </summary>
        private static string GetTruncatedLineToolTip(this Argument a) => a.Parameter != null ?
            GetTruncatedLineToolTipWithType(a.Parameter) : a.DisplayName;

        /// <summary>
        /// Appends lines describing obj to text, then recurses into its intermediate children so
        /// their properties join the same tooltip. Style sheets, JavaScript and interaction scripts
        /// add nothing and also end the recursion for their children. Inside the default-property
        /// block, sections follow a fixed order: property value, provider description, arguments,
        /// then output parameters.
        /// </summary>
        private static void AppendPropertiesToolTip(AbstractObject obj, ref string text, IPresenter presenter)
        {
            if ((obj is AbstractStyleSheet) || (obj is JavaScript) || (obj is InteractionScript))
                return;

            PropertyDescriptor p = obj.DefaultProperty;

            if (p != null)
            {
                string displayName = p.GetDisplayNameWithGroup(obj);
                object value = p.GetValue(obj);

                string valueText = String.Empty;
                
                // In the local presenter of a merge, the property's merged text is shown instead
                // of the stored value when one exists.
                PropertyPair pair = presenter.MergeContext.IsLocalPresenter() ? obj.Match?.GetPropertyPair(p) : null;
                object showValue = pair != null && pair.HasMergedText ? pair.MergedText : value;
                valueText = p.GetStringRepresentation(obj, showValue, false);

                // The owner suffix is taken from the stored value, not from the merged text.
                if (value is AbstractObject abstractObject)
                {
                    string abstractObjectOwnerName = abstractObject.GetOwner();

                    if (!StringUtils.IsEmpty(abstractObjectOwnerName))
                        valueText += $" ({WebIDETexts.OwnerWithSeparators_TLT}{abstractObjectOwnerName}" + StringResources.LookupString(45836);
                }

                // Intermediate objects with an empty value are left out, while other objects show
                // the empty-value text instead of a blank.
                if (!(obj is IIntermediateObject) || !valueText.IsEmpty())
                {
                    text += StringResources.LookupString(45826) + displayName + StringResources.LookupString(45830);

                    text += valueText.ToMultiLineToolTipString(p.PropertyType).OrEmptyValueText().ApplyIndentation() + "\n";
                }

                var pDescriptor = obj as IInputParametersConsumer;
                // Applies when obj takes its parameters from an object other than itself.
                if (pDescriptor != null && pDescriptor.ParametersProvider != null && pDescriptor.ParametersProvider.AsAbstractObject != pDescriptor.AsAbstractObject)
                {
                    string achievementDescription = GetDescription(pDescriptor.ParametersProvider.AsAbstractObject);

                    if (!achievementDescription.IsEmpty())
                    {
                        // The end of text is cut by the length of the separator resource before
                        // the provider description is added.
                        text = StringUtils.RightCut(text, StringResources.LookupString(45853).Length);
                        text += StringResources.LookupString(45843) +
                            achievementDescription.FixDescription().ToMultiLineToolTipString().ApplyIndentation() +
                            StringResources.LookupString(45847);
                    }

                    // Lists only arguments whose parameter is mandatory or whose argument has a
                    // value, each as its truncated name and type followed by its value expression,
                    // or the empty-value text.
                    var correspondingArguments = pDescriptor.ParametersProvider.Parameters.Select(param => new { requiredParam = param, methodCallArg = pDescriptor.ArgumentFor(param) })
                        .Where(x => x.requiredParam.IsMandatory || x.methodCallArg.Value != null).Select(x => x.methodCallArg);

                    if (!correspondingArguments.IsEmpty())
                    {
                        text += StringResources.LookupString(45864) +
                                correspondingArguments.Select(arg => arg.GetTruncatedLineToolTip().ApplyIndentation() + StringResources.LookupString(45816) +
                                arg.Value.ToMultiLineExpressionToolTip().OrEmptyValueText()).StrCat(StringResources.LookupString(45853)) + "\n";
                    }
                }

                // Outputs are listed for execute actions that have output parameters, except
                // targets implementing IExecutableWebDestinationWithNoOutputs; the next two blocks
                // do the same for script actions and processes.
                if (obj is AbstractExecuteAction execActionObj && execActionObj.Action != null && !(execActionObj.Action is IExecutableWebDestinationWithNoOutputs) && !execActionObj.Action.OutputParameters.IsEmpty())
                {
                    text += StringResources.LookupString(45886) + execActionObj.Action.OutputParameters.Select(ap => GetTruncatedLineToolTipWithType(ap).ApplyIndentation()).StrCat(StringResources.LookupString(45853)) + "\n";
                }

                if (obj is ExecuteScriptAction execScriptActionObj && execScriptActionObj.ScriptAction != null && !execScriptActionObj.ScriptAction.OutputParameters.IsEmpty())
                {
                    text += StringResources.LookupString(45886) + execScriptActionObj.ScriptAction.OutputParameters.Select(ap => GetTruncatedLineToolTipWithType(ap).ApplyIndentation()).StrCat(StringResources.LookupString(45853)) + "\n";
                }

                if (obj is ExecuteProcess execProcessObj && execProcessObj.Process != null && !execProcessObj.Process.OutputParameters.IsEmpty())
                {
                    text += StringResources.LookupString(45886) + execProcessObj.Process.OutputParameters.Select(ap =>
                        GetTruncatedLineToolTipWithType(ap).ApplyIndentation())
                        .StrCat(StringResources.LookupString(45853)) + "\n";
                }
            }

            // Custom objects are not descended into; for other objects each direct intermediate
            // child adds its own lines through this same method.
            if (!(obj is ICustomObject))
            {
                var children = obj.GetDirectChildrenOfType<IIntermediateObject>();

                foreach (IIntermediateObject c in children)
                {
                    AppendPropertiesToolTip(c.AsAbstractObject, ref text, presenter);
                }
            }
        }

        /// <summary>
        /// When Detail is shorter than SingleLineMaxLength the tooltip is the extra info alone;
        /// otherwise the detail comes first, followed by the extra info on a new line when there is
        /// any. Both parts go through ToMultiLineToolTipString.
        /// </summary>
        public static string GetToolTipForMessage(this MessageDefinition msg)
        {
            string text = msg.ExtraInfo.ToMultiLineToolTipString();

            if (msg.Detail.Length < SingleLineMaxLength)
            {
            }
            else if (!text.IsEmpty())
            {
                text = msg.Detail.ToMultiLineToolTipString() + Environment.NewLine + text;
            }
            else
            {
                text = msg.Detail.ToMultiLineToolTipString();
            }

            return text;
        }

        /// <summary>
        /// Value text for a property tooltip; ServicesExtension properties contribute nothing. An
        /// AbstractObject value gets its owner appended, then the text is truncated, escaped and,
        /// for syntax types other than plain text, wrapped for highlighting.
        /// </summary>
        public static string GetValueForToolTip(IProperty prop)
        {
            string text = String.Empty;

            PropertyType type = prop.PropertyType;
            if (type != PropertyType.ServicesExtension)
            {
                string propertyValue = prop.ValueStringRepresentation;

                if (!propertyValue.IsEmpty())
                {
                    if (prop.Value is AbstractObject ao)
                    {
                        string owner = ao.GetOwner();

                        if (!StringUtils.IsEmpty(owner))
                            propertyValue += $" ({WebIDETexts.OwnerWithSeparators_TLT}{owner}" + StringResources.LookupString(45888);
                    }

                    propertyValue = propertyValue.ToMultiLineToolTipString(prop.PropertyType);
                }

                text += propertyValue;
            }

            return text;
        }

        /// <summary>
        /// Builds the full property tooltip, or null when there is nothing to show. Sections are
        /// added in order: value, description, expected expression type, record field mandatory and
        /// default, argument parameter details, errors, warnings; each is separated from earlier
        /// text by a blank line. The property is cast directly to Property, so other IProperty
        /// types throw.
        /// </summary>
        public static string GetToolTipForProperty(this IProperty prop)
        {
            // Unloaded properties, unloaded owners, and image or binary values get no tooltip.
            if (!prop.IsLoaded)
                return null;

            Property p = (Property) prop;

            AbstractObject ownerObject = p.RealPropertyOwner;

            if (ownerObject != null && !ownerObject.IsLoaded)
                return null;

            if (prop.PropertyType == PropertyType.ImageFile || prop.PropertyType == PropertyType.BinaryData)
                return null;

            string toolTip = GetValueForToolTip(prop);

            string propDescription = p.Description;
            if (!StringUtils.IsEmpty(propDescription))
            {
                if (!StringUtils.IsEmpty(toolTip))
                    toolTip += "\n\n";

                toolTip += StringResources.LookupString(45915) + propDescription.FixDescription() + StringResources.LookupString(45919);
            }

            if (p.RealPropertyOwner != null && prop.PropertyType.IsExpression())
            {
                // Get Expected type of expression
                PropertyDescriptor realPropDesc = p.RealPropertyDescriptor;
                var realPropOwner = p.RealPropertyOwner;

                // Same test-value substitution as ResolvePropertyOwnerCore, so the expected type
                // is read from the real test value descriptor.
                if (realPropDesc is TestValueGenericPropertyDescriptor)
                    realPropDesc = ((IObjectWithTestValue) realPropOwner).TestValuePropertyDescriptor;

                if (realPropDesc is IExpressionPropertyDescriptor expDesc)
                {
                    var required = realPropOwner.GetRequiredExpressionTypes(expDesc);

                    // Nothing is added when the expression accepts any type.
                    if (!required.AllowsAnyType)
                    {
                        if (!toolTip.IsEmpty())
                            toolTip += "\n\n";

                        toolTip += WebIDETexts.PropertyType_ToolTip + (StringResources.LookupString(45915) + required.GetDisplayName() + StringResources.LookupString(45919)).ApplyIndentation();
                    }
                }
            }

            // Record literal fields show whether the attribute is mandatory and, when set, its
            // default value on a single line.
            if (p.RealPropertyOwner is RecordLiteralField recLiteralField)
            {
                var recAttribute = recLiteralField.Attribute;

                if (recAttribute != null)
                {
                    if (!toolTip.IsEmpty())
                        toolTip += "\n\n";

                    toolTip += WebIDETexts.PropertyType_ToolTip + (StringResources.LookupString(45915) + (recAttribute.IsMandatory ?
                                StudioTexts.Mandatory_CapitalCase : StudioTexts.Optional_CapitalCase) + StringResources.LookupString(45919)).ApplyIndentation();

                    string defValue = recAttribute.DefaultValue?.GetText();
                    if (!defValue.IsEmpty())
                    {
                        toolTip += "\n\n";
                        toolTip += WebIDETexts.PropertyDefaultValue_ToolTip + (StringResources.LookupString(45915) + defValue.ToSingleLineToolTipString() + StringResources.LookupString(45919)).ApplyIndentation();
                    }
                }
            }

            // For arguments, the text depends on the input parameter kind: mandatory flag and
            // default value for abstract input parameters, the search flag for simple query
            // parameters, the expand-inline flag for advanced query parameters; each flag is shown
            // with the Mandatory or Optional label.
            if (p.RealPropertyOwner is Argument arg && arg.Parameter is IInputParameter inputParam)
            {
                if (inputParam is AbstractInputParameter abstractInputParam)
                {
                    if (!toolTip.IsEmpty())
                        toolTip += "\n\n";

                    toolTip += WebIDETexts.PropertyParameterIsMandatory_ToolTip + (StringResources.LookupString(45915) + (abstractInputParam.IsMandatory ? StudioTexts.Mandatory_CapitalCase : StudioTexts.Optional_CapitalCase) + StringResources.LookupString(45919)).ApplyIndentation();

                    string defValue = abstractInputParam.DefaultValue?.GetText();
                    if (!defValue.IsEmpty())
                    {
                        toolTip += "\n\n";
                        toolTip += WebIDETexts.PropertyDefaultValue_ToolTip + (StringResources.LookupString(45915) + defValue.ToSingleLineToolTipString() + StringResources.LookupString(45919)).ApplyIndentation();
                    }
                }
                else if (inputParam is SimpleQueryParameter simpleQueryParam)
                {
                    if (!toolTip.IsEmpty())
                        toolTip += "\n\n";
                    toolTip += WebIDETexts.PropertyParameterIsFilter_ToolTip + (StringResources.LookupString(45915) + (simpleQueryParam.IsSearchParam ? StudioTexts.Mandatory_CapitalCase : StudioTexts.Optional_CapitalCase)
                                                                    + StringResources.LookupString(45919)).ApplyIndentation();
                }
                else if (inputParam is AdvancedQueryParameter advancedQueryParam)
                {
                    if (!toolTip.IsEmpty())
                        toolTip += "\n\n";

                    toolTip += WebIDETexts.PropertyParameterExpandedInEditor_ToolTip + (StringResources.LookupString(45915) + (advancedQueryParam.ExpandInline ?
                                StudioTexts.Mandatory_CapitalCase : StudioTexts.Optional_CapitalCase) + StringResources.LookupString(45919)).ApplyIndentation();
                }
            }

            // Records whether the errors section was added, so the warnings section is joined with
            // the resource separator instead of a blank line.
            bool hasErrorsOrWarnings = false;

            if (prop.HasErrors)
            {
                hasErrorsOrWarnings = true;

                if (!toolTip.IsEmpty())
                    toolTip += "\n\n";

                toolTip += WebIDETexts.ParametersErrors_Tooltip + prop.Errors.ToMultiLineToolTipString() + StringResources.LookupString(46051);
            }

            if (prop.HasWarnings)
            {
                if (hasErrorsOrWarnings)
                {
                    toolTip += StringResources.LookupString(46075);
                }
                else if (!toolTip.IsEmpty())
                    toolTip += "\n\n";

                toolTip += WebIDETexts.ParametersWarnings_Tooltip + prop.Warnings.ToMultiLineToolTipString() + StringResources.LookupString(46051);
            }

            if (toolTip.IsEmpty())
                return null;

            // Long path names are simplified on the assembled text, before the header with the
            // property display name is put in front.
            toolTip = ModelExtensions.SimplifyLongPathNames(toolTip);

            return $"{StringResources.LookupString(45570)}{prop.DisplayName}{StringResources.LookupString(45574)}{StringResources.LookupString(46075)}{toolTip}";
        }

        /// <summary>
        /// Substitutes the empty-value text for null or empty strings; the two helpers below do the
        /// same with their own resource texts.
        /// </summary>
        private static string OrEmptyValueText(this string str) =>
            StringUtils.IsEmpty(str) ? WebIDETexts.PropertyValueEmpty_ToolTip : str;

        private static string OrEmptyVariableText(this string str) =>
            StringUtils.IsEmpty(str) ? StringResources.LookupString(45612) : str;

        private static string OrEmptyAttributeValueText(this string str) =>
            StringUtils.IsEmpty(str) ? StringResources.LookupString(45620) : str;

        /// <summary>
        /// A null expression becomes null text, which the formatting treats as an empty string.
        /// </summary>
        private static string ToSingleLineExpressionToolTip(this Expressions.AbstractExpression expression) =>
            (expression?.GetText()).ToSingleLineToolTipString(PropertyType.Expression);

        private static string ToMultiLineExpressionToolTip(this Expressions.AbstractExpression expression) =>
            (expression?.GetText()).ToMultiLineToolTipString(PropertyType.Expression);

        /// <summary>
        /// Example: a 120-character value keeps its first and last 25 characters around "...", 53
        /// characters before escaping; null is treated as empty.
        /// </summary>
        public static string ToSingleLineToolTipString(this string str)
        {
            // Line breaks are removed before truncating, so the 50-character limit counts only
            // visible text. Escaping comes last, so entities such as &amp; can push the result
            // past 50 characters without being cut in half.
            return StringUtils.EscapeXml((str ?? string.Empty).Replace("\n", null).Truncate(MultiLineMaxLongPropertyLength));
        }

        /// <summary>
        /// Keeps the first 500 characters plus "...", then escapes; line breaks are kept, unlike
        /// the single-line form. Null becomes an empty string.
        /// </summary>
        public static string ToMultiLineToolTipString(this string str)
        {
            return StringUtils.EscapeXml((str ?? string.Empty).TruncateEnd(MultiLineMaxLength));
        }

        public static string ToSingleLineToolTipString(this string str, PropertyType propertyType)
        {
            str = str.ToSingleLineToolTipString();

            // Plain text is not wrapped; other syntax types are wrapped in a Language element
            // naming the highlighting type, with a StackPanel inside for this single-line form.
            if (!StringUtils.IsEmpty(str) && propertyType.GetSyntaxHighlightingType() is var language && language != SyntaxHighlightingType.Text)
            {
                str = $"<Language lang=\"{language}\"><StackPanel>{str}</StackPanel></Language>";
            }

            return str;
        }

        /// <summary>
        /// Used to really replace the double breakline with a single breakline as the BridaNia parses for strings won't
        /// normalize any break lines
        /// </summary>
        public static string FixDescription(this string str)
        {
            // Null or empty input is returned unchanged. String.Replace does not revisit the text
            // it produces, so a longer run of breaks can leave a new double break behind; the loop
            // repeats until none remains.
            if (!StringUtils.IsEmpty(str))
            {
                str = str.Trim();

                while (str.Contains(BridaNia.RuntimeCommon.Constants.DoubleBreakLine))
                {
                    str = str.Replace(BridaNia.RuntimeCommon.Constants.DoubleBreakLine, BridaNia.RuntimeCommon.Constants.NewLine);
                }
            }

            return str;
        }

        public static string ToMultiLineToolTipString(this string str, PropertyType propertyType)
        {
            str = str.ToMultiLineToolTipString();

            if (!StringUtils.IsEmpty(str) && propertyType.GetSyntaxHighlightingType() is var language && language != SyntaxHighlightingType.Text)
            {
                // Unlike the single-line form, no StackPanel is placed inside the Language
                // element.
                str = $"<Language lang=\"{language}\">{str}</Language>";
            }

            return str;
        }

        /// <summary>
        /// Example: "a\nb" becomes two non-breaking spaces, "a", a new line, two non-breaking
        /// spaces, "b". Only "\n" is matched, so a carriage return before it stays where it is.
        /// </summary>
        private static string ApplyIndentation(this string str) =>
            Indentation + str.Replace("\n", "\n" + Indentation);

        private static string Truncate(this string str, int max)
        {
            // Keeps max / 2 characters from each end; with an odd max the integer division drops
            // one character, e.g. max 7 keeps 3 + "..." + 3. Text of exactly max characters is
            // unchanged.
            return str.Length > max ? StringUtils.Left(str, max / 2) + "..." + StringUtils.Right(str, max / 2) : str;
        }

        private static string TruncateEnd(this string str, int max)
        {
            // Example: max 500 on a 600-character string gives the first 500 characters plus
            // "...".
            return str.Length > max ? StringUtils.Left(str, max) + "..." : str;
        }

        /// <summary>
        /// The tooltip of an object in an editor: its name in bold, preceded by its kind when
        /// withKind is set, and followed by its description when withDescription is set.
        /// </summary>
        public static string GetToolTipForEditor(this AbstractObject obj, IPresenter presenter, bool withDescription, bool withKind = false)
        {
            // A null object has no tooltip. With withKind the kind's display name comes before the
            // object name; the description is requested only when withDescription is set, and an
            // empty one leaves the bare name without markup.
            if (obj == null)
                return null;

            string name = withKind ? obj.AbstractObjectKind.DisplayName + " " + obj.DisplayName : obj.DisplayName;
            return GetToolTipForTools(name, withDescription ? obj.GetDescription() : null);
        }

        /// <summary>
        /// The tooltip of a scope entry: its name in bold, then its type.
        /// </summary>
        public static string GetToolTip(this ScopeEntry entry, IPresenter presenter)
        {
            // Null entries give null; the type text comes from GetAbstractTypeTextToolTip, so a
            // missing type shows the unknown-type text.
            return entry == null ? null : GetToolTipForTools(entry.DisplayName, GetAbstractTypeTextToolTip(entry.Type));
        }

        public static string GetToolTip(this IWidget widget, IPresenter presenter, MergeContext mergeContext)
        {
            // The description is included only outside a merge, since IsNone() is passed as
            // withDescription; the kind is not shown.
            string toolTip = GetToolTipForEditor(widget.AsAbstractObject, presenter, mergeContext.IsNone(), false);

            // With the ShowWidgetRepresentationId setting on, the widget id is appended after a
            // LineBreak element, on a new line when there is already text; a null tooltip becomes
            // text holding only the id line.
            if (Settings.Instance.ShowWidgetRepresentationId)
            {
                var widgetTooltip = (toolTip ?? string.Empty).TrimEnd();

                if (!widgetTooltip.IsEmpty())
                    widgetTooltip += Environment.NewLine;
                    
                widgetTooltip += "<LineBreak />" + widget.Id?.ToString() + Environment.NewLine;
                toolTip = widgetTooltip;
            }

            return toolTip;
        }
    }
}
