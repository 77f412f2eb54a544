/*
 * Builds the decorations and detail text for a tree that compares the references a local module
 * holds against a foreign copy read from a host. Each Match pairs a local and a foreign object.
 * Predicates such as IsMissing, IsUnavailable, IsIncompatible, IsModified and IsAllowed feed the
 * match-level Decorate, which picks one Decoration. The node-level Decorate then rolls child
 * decorations up into folders and parents, so children must be decorated first. The
 * GetDetailMessages family reads a node's Decoration, MatchType and check state to choose message
 * ids, and ReportDifferences walks the match subtree, appending indented lines to a shared ref
 * string and raising a shared ref MessageType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using ServiceStudio.View;
using NewRuntime = ServiceStudio.Model.NewRuntime;
using WebWidgets = ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Presenter.AddRemoveReferences
{
    public static partial class ReferenceUtils
    {
        /// <summary>
        /// Looks up the definition by casting the presenter id to MessageId and passing the
        /// parameters, then appends its Detail one source line at a time. Each line is indented by
        /// depth * 4 spaces, so depth 2 gives 8 spaces, and any leftover "{0}" placeholder is
        /// stripped.
        /// </summary>
        static void AddMessage(PresenterMessageId id, int depth, ref string details, ref MessageType msgType, params string[] parameters)
        {
            var messageDefinition = MessageDefinition.GetMessage((MessageId)id, parameters);
            // Severity rule: Info messages never change msgType, and once Error is reached this
            // method never replaces it. Any other type overwrites the current one, so Warning then
            // Error gives Error, but Error then Warning stays Error.
            if (msgType != MessageType.Error && messageDefinition.Type != MessageType.Info)
                msgType = messageDefinition.Type;
            // Lines are joined with Environment.NewLine and one more newline is added, so the next
            // message always starts on a fresh line.
            details += messageDefinition.Detail.Split('\n').Select(x => new string(' ', depth * 4) + x.Replace("{0}", "")).StrCat(Environment.NewLine) + Environment.NewLine;
        }

        /// <summary>
        /// Uses the same indentation and placeholder stripping as AddMessage, but the text comes
        /// from the caller and msgType is never touched.
        /// </summary>
        static void AddCustomMessage(int depth, ref string details, string mainText, params string[] parameters)
        {
            // F is called only when parameters are given; with none, mainText is used exactly as
            // it stands.
            var message = parameters.Length == 0 ? mainText : mainText.F(parameters);
            details += message.Split('\n').Select(x => new string(' ', depth * 4) + x.Replace("{0}", "")).StrCat(Environment.NewLine) + Environment.NewLine;
        }

        /// <summary>
        /// Dispatches on the node kind: folders, nodes whose object is a whole Reference, and
        /// everything else, which is treated as a reference unit. A non-folder node with a null
        /// Object falls into the last branch.
        /// </summary>
        public static void GetDetailMessages(IAggregatorPresenter aggregator, IReferenceTreePresenter tree, TreeViewNode<ServiceStudio.Merge.Match> node, ref string details, ref MessageType messageType, string hostName, IApplicationInformationService applicationInformationService)
        {
            if (node.IsFolder)
                GetFolderDetailMessages(node, ref details, ref messageType, hostName);
            else if (node.Object?.GetObject() is Reference)
                GetReferenceDetailMessages(tree, node, ref details, ref messageType, hostName, applicationInformationService);
            else
                GetReferenceUnitDetailMessages(aggregator, node, ref details, ref messageType, applicationInformationService);
        }

        /// <summary>
        /// Returns true only if some non-folder descendant is visible; folders count only through
        /// their own contents. A null node or one without children gives false.
        /// </summary>
        public static bool HasAnyVisibleChildren(TreeViewNode<ServiceStudio.Merge.Match> node)
        {
            if (node == null || !node.HasChildren)
                return false;
            // When the node is expanded with materialized Children, those are used; otherwise
            // GetChildrenWhenCollapsed supplies them, so the answer does not depend on the expand
            // state.
            IViewBoundList<TreeViewNode<ServiceStudio.Merge.Match>> nodes = node.IsExpanded && node.Children != null ? node.Children : node.GetChildrenWhenCollapsed();
            return nodes.Any(n => n.IsFolder ? HasAnyVisibleChildren(n) : n.IsVisible);
        }

        /// <summary>
        /// Folder text depends only on the decoration rolled up by the node-level Decorate: Updated
        /// gives the modified message, IncompatibleReference the incompatible one, and anything
        /// else the no-difference message.
        /// </summary>
        static void GetFolderDetailMessages(TreeViewNode<ServiceStudio.Merge.Match> node, ref string details, ref MessageType messageType, string hostName)
        {
            DebugExtensions.MustBeTrue(node.IsFolder);
            if (node.Decoration == Decoration.Updated)
                AddMessage(PresenterMessageId.ARR_ModifiedRef, 0, ref details, ref messageType, node.DisplayName, hostName);
            else if (node.Decoration == Decoration.IncompatibleReference)
                AddMessage(PresenterMessageId.ARR_IncompatibleRef, 0, ref details, ref messageType, node.DisplayName, hostName);
            else
                AddMessage(PresenterMessageId.ARR_NoDifference, 0, ref details, ref messageType, node.DisplayName);
        }

        /// <summary>
        /// Chooses the message for a node that stands for a whole referenced module, then for a
        /// reference present on both sides appends the property-level differences.
        /// </summary>
        static void GetReferenceDetailMessages(IReferenceTreePresenter tree, TreeViewNode<ServiceStudio.Merge.Match> node, ref string details, ref MessageType messageType, string hostName, IApplicationInformationService applicationInformationService)
        {
            var match = node.Object.AndCheckNotNull();
            var referenceMatch = (Reference)match.GetObject();
            var localReference = (Reference)match.LocalObject;
            // A local reference that exists but is not user-visible counts as hidden, and a hidden
            // reference on both sides is treated as one that is about to be added.
            bool hidden = localReference != null && !localReference.IsUserVisible;

            // UnavailableReference is tested before MatchType, so an unavailable reference gets
            // only this message, whatever its match type.
            if (node.Decoration == Decoration.UnavailableReference)
                AddMessage(PresenterMessageId.ARR_NoSigRef, 0, ref details, ref messageType, referenceMatch.DisplayName, hostName);
            else if ((match.MatchType == MatchType.InForeignESpaceOnly) || (match.MatchType == MatchType.InBothESpaces && hidden))
            {
                // IsChecked is compared with != false, so a null (indeterminate) check state is
                // handled like checked.
                if (node.IsChecked != false)
                {
                    AddMessage(PresenterMessageId.ARR_AddRef, 0, ref details, ref messageType, referenceMatch.DisplayName);
                }
                else
                {
                    // An unchecked reference that could be added is shown as unchanged, with its
                    // description when it has one.
                    if (referenceMatch.Description.IsEmpty())
                        AddMessage(PresenterMessageId.ARR_NoDifference, 0, ref details, ref messageType, referenceMatch.DisplayName);
                    else
                        AddMessage(PresenterMessageId.ARR_NoDifferenceWithDescription, 0, ref details, ref messageType, referenceMatch.DisplayName, referenceMatch.Description);
                }
            }
            else if (match.MatchType == MatchType.InBothESpaces && !hidden)
            {
                if (node.IsChecked != false)
                {
                    if (node.Decoration == Decoration.Updated)
                    {
                        // Records whether the refresh message was written, so that the generic
                        // modified message is not written as well.
                        bool referencesModified = false;

                        if (node.HasChildren)
                        {
                            // Flattens one folder level: non-folder children are taken as they
                            // are, and folder children are replaced by their own children.
                            // SafeGetChildrenEvenWhenCollapsed also reaches collapsed nodes. The
                            // sequence is lazy and is enumerated again by each Any below.
                            var visibleChildren = tree.SafeGetChildrenEvenWhenCollapsed(node).SelectMany(c =>
                            {
                                if (!c.IsFolder)
                                    return c.ToEnumerable();
                                if (!c.HasChildren)
                                    return Enumerable.Empty<TreeViewNode<ServiceStudio.Merge.Match>>();
                                return tree.SafeGetChildrenEvenWhenCollapsed(c);
                            });

                            // The refresh message needs at least one Updated child and at least
                            // one WillBeRefreshed child; these may be different children. Any
                            // other mix falls through to ARR_ModifiedRef.
                            if (visibleChildren.Any(x => x.Decoration == Decoration.Updated))
                            {
                                if (visibleChildren.Any(x => x.Decoration == Decoration.WillBeRefreshed))
                                {
                                    AddMessage(PresenterMessageId.ARR_RefreshRef, 0, ref details, ref messageType, referenceMatch.DisplayName, hostName);
                                    referencesModified = true;
                                }
                            }
                        }

                        if (!referencesModified)
                        {
                            AddMessage(PresenterMessageId.ARR_ModifiedRef, 0, ref details, ref messageType, referenceMatch.DisplayName, hostName);
                        }
                    }
                    else if (node.Decoration == Decoration.IncompatibleReference)
                    {
                        AddMessage(PresenterMessageId.ARR_IncompatibleRef, 0, ref details, ref messageType, referenceMatch.DisplayName, hostName);
                    }
                    else if (node.Decoration == Decoration.WillBeRefreshed)
                    {
                        AddMessage(PresenterMessageId.ARR_RefreshFullRef, 0, ref details, ref messageType, referenceMatch.DisplayName);
                    }
                    else
                    {
                        if (referenceMatch.Description.IsEmpty())
                            AddMessage(PresenterMessageId.ARR_NoDifference, 0, ref details, ref messageType, referenceMatch.DisplayName);
                        else
                            AddMessage(PresenterMessageId.ARR_NoDifferenceWithDescription, 0, ref details, ref messageType, referenceMatch.DisplayName, referenceMatch.Description);
                    }
                }

                // Runs for every visible reference on both sides, checked or not.
                // includeTopLevelChildren is false, so the units inside the reference are not
                // itemized here.
                ReportDifferences(match, 0, 0, ref details, false, applicationInformationService, ref messageType);
            }
            else if (match.MatchType == MatchType.InLocalESpaceOnly && !hidden || match.MatchType == MatchType.InBothESpaces && hidden)
                AddMessage(PresenterMessageId.ARR_MissingRef, 0, ref details, ref messageType, referenceMatch.DisplayName, hostName);
        }

        /// <summary>
        /// Chooses the message for a single referenced element, such as an action or entity, and
        /// for elements on both sides usually appends their property differences.
        /// </summary>
        public static void GetReferenceUnitDetailMessages(IAggregatorPresenter aggregator, TreeViewNode<ServiceStudio.Merge.Match> node, ref string details, ref MessageType messageType, IApplicationInformationService applicationInformationService)
        {
            var match = node.Object.AndCheckNotNull();
            var element = match.GetObject();
            var referenceElement = element as ITopLevelReferenceElement;
            var localReference = match.LocalObject as ITopLevelReferenceElement;
            // Hidden comes from the local element's own Hidden flag, not from IsUserVisible as in
            // the Reference case.
            bool hidden = localReference != null && localReference.Hidden;
            // The host named in these messages is read from the aggregator's login info, unlike
            // the hostName parameter the reference-level methods use.
            string foreignHost = aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo.HostName;
            // Stays empty unless the element was renamed; it is then passed as a parameter to the
            // "modified", "incompatible", "refreshed" and "unavailable" messages.
            string localFullName = string.Empty;

            if (match.MatchType == MatchType.InBothESpaces && IsReferenceUnit(match, applicationInformationService) && !hidden)
            {
                // A rename is noticed only for a visible reference unit present on both sides
                // whose local and foreign display names differ.
                if (match.LocalObject.DisplayName != match.ForeignObject.DisplayName)
                {
                    localFullName = Messages.ARR_WasKnownAs.F(match.LocalObject.DisplayName);
                }
            }

            // Objects that are not top-level elements get no header message, only their
            // differences, including nested top-level children. For an IncompatibleReference node
            // the type is set to Warning directly, replacing whatever type had been gathered so
            // far.
            if (referenceElement == null)
            {
                if (node.Decoration == Decoration.IncompatibleReference)
                    messageType = MessageType.Warning;
                ReportDifferences(match, 0, 0, ref details, true, applicationInformationService, ref messageType);
                return;
            }

            // The license check comes first, so a license requirement hides every other state of
            // the element.
            if (node.Decoration == Decoration.RequiresLicense)
            {
                string identifier = referenceElement.CompleteDescription;
                if (identifier.IsEmpty())
                    AddMessage(PresenterMessageId.ARR_RequiresLicense, 0, ref details, ref messageType, element.DisplayName);
                else
                    AddMessage(PresenterMessageId.ARR_RequiresLicenseWithDescription, 0, ref details, ref messageType, element.DisplayName, identifier);
            }
            else if (node.Decoration == Decoration.UnavailableReference)
            {
                // Turns each unavailable key into the display name of a module via
                // GetKeyDisplayName. Distinct then collapses repeats before the names are joined
                // with ", ".
                AddMessage(PresenterMessageId.ARR_UnavailableRef, 0, ref details, ref messageType, element.DisplayName, localFullName,
                                       //it is expected to have a lot of unknown escape keys, so each dependency will be represented one single time
                                       referenceElement.UnavailableReferences.Select(key => GetKeyDisplayName(key, match)).Distinct().StrCat(", "));
            }
            else if (node.Decoration == Decoration.UnavailableReference)
                AddMessage(PresenterMessageId.ARR_NoSigRef, 0, ref details, ref messageType, element.DisplayName, foreignHost);
            else if (match.MatchType == MatchType.InForeignESpaceOnly || (match.MatchType == MatchType.InBothESpaces && hidden))
            {
                if (node.IsChecked != false)
                {
                    AddMessage(PresenterMessageId.ARR_AddRef, 0, ref details, ref messageType, element.DisplayName);
                }
                else
                {
                    string description = referenceElement.CompleteDescription;
                    // For an AIWarning node the incompatibility text is added to the description.
                    // The result then always contains at least a newline, so the "with
                    // description" message is chosen even when CompleteDescription is empty or the
                    // incompatibility text is null.
                    if (node.Decoration == Decoration.AIWarning)
                        description += Environment.NewLine + GetIncompatibilityMessage(match, aggregator, applicationInformationService);
                    if (description.IsEmpty())
                    {
                        AddMessage(PresenterMessageId.ARR_NoDifference, 0, ref details, ref messageType, element.DisplayName);
                    }
                    else
                    {
                        AddMessage(PresenterMessageId.ARR_NoDifferenceWithDescription, 0, ref details, ref messageType, element.DisplayName, description);
                    }
                }
            }
            else if (match.MatchType == MatchType.InBothESpaces && !hidden)
            {
                // Checked elements on both sides: Updated and IncompatibleReference each write a
                // header, the differences and then a prompt to refresh. WillBeRefreshed writes the
                // header and the differences without the prompt.
                if (node.IsChecked != false)
                {
                    if (node.Decoration == Decoration.Updated)
                    {
                        AddMessage(PresenterMessageId.ARR_ModifiedElem, 0, ref details, ref messageType, element.DisplayName, localFullName, foreignHost);
                        ReportDifferences(match, 0, 0, ref details, true, applicationInformationService, ref messageType);
                        AddMessage(PresenterMessageId.ARR_RefreshToUpdate, 0, ref details, ref messageType);
                    }
                    else if (node.Decoration == Decoration.IncompatibleReference)
                    {
                        AddMessage(PresenterMessageId.ARR_IncompatibleElem, 0, ref details, ref messageType, element.DisplayName, localFullName, foreignHost);
                        ReportDifferences(match, 0, 0, ref details, true, applicationInformationService, ref messageType);
                        AddMessage(PresenterMessageId.ARR_RefreshToUpdate, 0, ref details, ref messageType);
                    }
                    else if (node.Decoration == Decoration.WillBeRefreshed)
                    {
                        AddMessage(PresenterMessageId.ARR_RefreshedElem, 0, ref details, ref messageType, element.DisplayName, localFullName, foreignHost);
                        ReportDifferences(match, 0, 0, ref details, true, applicationInformationService, ref messageType);
                    }
                    else
                    {
                        // With no decoration to explain, only the element name and any description
                        // are shown.
                        string description = referenceElement.CompleteDescription;
                        if (description.IsEmpty())
                        {
                            AddMessage(PresenterMessageId.ARR_NoDifference, 0, ref details, ref messageType, element.DisplayName);
                        }
                        else
                        {
                            AddMessage(PresenterMessageId.ARR_NoDifferenceWithDescription, 0, ref details, ref messageType, element.DisplayName, description);
                        }
                    }
                }
                else
                {
                    // When unchecked, only Updated or IncompatibleReference elements produce text;
                    // any other decoration adds nothing.
                    if (node.Decoration == Decoration.Updated || node.Decoration == Decoration.IncompatibleReference)
                    {
                        AddMessage(PresenterMessageId.ARR_ModifiedRemovedElem, 0, ref details, ref messageType, element.DisplayName, localFullName, foreignHost);
                        ReportDifferences(match, 0, 0, ref details, true, applicationInformationService, ref messageType);
                    }
                }
            }
            else if ((match.MatchType == MatchType.InLocalESpaceOnly && !hidden) || (match.MatchType == MatchType.InBothESpaces && hidden))
            {
                if (node.IsChecked == false)
                {
                    AddMessage(PresenterMessageId.ARR_MissingRemovedElem, 0, ref details, ref messageType, element.DisplayName, foreignHost);
                }
                else
                {
                    AddMessage(PresenterMessageId.ARR_MissingElem, 0, ref details, ref messageType, element.DisplayName, foreignHost);
                }
            }
        }

        /// <summary>
        /// Returns the text that explains why an object cannot be used in the local module, trying
        /// in turn: the whole-reference type, mobile screen and block rules, the object kind's
        /// runtime kind, client-side placement, library entity rules, the owning reference, and a
        /// final fallback. Several choices switch wording when the CrossDeviceKind feature is
        /// available.
        /// </summary>
        public static string GetIncompatibilityMessage(ServiceStudio.Merge.Match match, IAggregatorPresenter aggregator, IApplicationInformationService applicationInformationService = null)
        {
            bool canUseCrossDevice = ModelFeaturesExtensions.CanBeUsedInServiceStudio(ModelFeatures.ModelFeatures.CrossDeviceKind, aggregator);
            var obj = match.GetObject();
            var localESpace = match.Tree.LocalESpace;

            if (obj is Reference reference)
            {
                // For a module holding runtime definitions the result is null, so callers must
                // accept a null message.
                if (Constants.IsEspaceContainingRuntimeDefinitions(reference.ReferenceKey))
                    return null;

                switch (reference.ReferenceType)
                {
                    case SegmentationKind.Mobile:
                        return StringResources.LookupString(274275);
                    case SegmentationKind.WebResponsive:
                        return canUseCrossDevice ? StringResources.LookupString(274314) : StringResources.LookupString(274301);
                    case SegmentationKind.CrossDevice:
                        return StringResources.LookupString(274323);
                    case SegmentationKind.Extension:
                    case SegmentationKind.Integration:
                    case SegmentationKind.Plugin:
                        return StringResources.LookupString(274348);
                    case SegmentationKind.Service:
                        return StringResources.LookupString(274365);
                    case SegmentationKind.Library:
                        return StringResources.LookupString(274382);
                    default:
                        // A segmentation kind not listed above raises InvalidOperationException
                        // rather than returning text.
                        throw new InvalidOperationException(StringResources.LookupString(274398));
                }
            }

            // These screen and block rules apply only when the local module is mobile and the
            // MobilePublicNRScreens feature is available.
            if (localESpace.IsMobileEspace && ModelFeaturesExtensions.CanBeUsedInServiceStudio(ModelFeatures.ModelFeatures.MobilePublicNRScreens, aggregator))
            {
                if (obj is NewRuntime.ReferenceWebBlock webBlock && webBlock.HasScreenDestination)
                    return StringResources.LookupString(274419);

                if (obj is NewRuntime.ReferenceWebScreen webScreen)
                {
                    // The verdict depends on the kind of module that owns the screen; a screen
                    // with no owning Reference falls through to the checks below.
                    var screenReference = webScreen.FindParentOrSelf<Reference>();
                    if (screenReference?.IsMobileEspace == true)
                        return StringResources.LookupString(273981);
                    if (screenReference?.IsReactiveEspace == true)
                        return StringResources.LookupString(274025);
                }
            }

            var runtimeKind = obj.AbstractObjectKind.RuntimeKind;
            // HasFlag needs every bit of the local runtime kind to be set in the object's kind;
            // for example Web | Service with a Web local module matches. The text then ends with
            // the local module type's plural display name.
            if (runtimeKind != RuntimeKind.All && runtimeKind.HasFlag(localESpace.RuntimeKind))
                return StringResources.LookupString(274063) + localESpace.ESpaceType.VerbosePluralDisplayName();

            // Only these exact flag combinations have their own text; any other combination falls
            // through to the checks below.
            switch (runtimeKind)
            {
                case RuntimeKind.Web:
                case RuntimeKind.Web | RuntimeKind.WebResponsiveLibrary:
                    return canUseCrossDevice ? StringResources.LookupString(274111) : StringResources.LookupString(274076);
                case RuntimeKind.Mobile:
                case RuntimeKind.MobileLibrary:
                case RuntimeKind.Mobile | RuntimeKind.MobileLibrary:
                    return StringResources.LookupString(274134);
                case RuntimeKind.Service:
                    return StringResources.LookupString(274166);
                case RuntimeKind.Web | RuntimeKind.Mobile:
                    return canUseCrossDevice ? StringResources.LookupString(272717) : StringResources.LookupString(272661);
                case RuntimeKind.Web | RuntimeKind.Service:
                case RuntimeKind.Web | RuntimeKind.Service | RuntimeKind.WebResponsiveLibrary:
                    return canUseCrossDevice ? StringResources.LookupString(272808) : StringResources.LookupString(272753);
                case RuntimeKind.Reactive:
                case RuntimeKind.Reactive | RuntimeKind.ReactiveLibrary:
                    return StringResources.LookupString(274025);
                case RuntimeKind.Mobile | RuntimeKind.Reactive:
                case RuntimeKind.Mobile | RuntimeKind.Reactive | RuntimeKind.MobileLibrary | RuntimeKind.ReactiveLibrary:
                    return canUseCrossDevice ? StringResources.LookupString(272851) : StringResources.LookupString(274134);
                case RuntimeKind.Web | RuntimeKind.Mobile | RuntimeKind.Reactive:
                case RuntimeKind.Web | RuntimeKind.Mobile | RuntimeKind.Reactive | RuntimeKind.MobileLibrary | RuntimeKind.ReactiveLibrary | RuntimeKind.WebResponsiveLibrary:
                    return canUseCrossDevice ? StringResources.LookupString(272398) : StringResources.LookupString(272661);
            }

            // An object that lives on the client side in a non-mobile module gets the same text as
            // the Mobile runtime kinds.
            if (obj.IsInsideClientSide && !localESpace.IsMobileEspace)
                return StringResources.LookupString(274134);

            if (localESpace.IsLibraryEspace)
            {
                // In a library module, an entity whose kind is not allowed for its static or
                // client flags and its owning reference key gets its own text.
                if (obj is ReferenceEntity entity && !AbstractEntityKind<ReferenceEntity.Kind>.Instance.IsAllowedInRuntimeKind(localESpace, entity.IsStaticEntity, entity.IsClientEntity, entity.FindParent<Reference>().ReferenceKey))
                    return StringResources.LookupString(272456);
            }

            var parentReference = obj.FindParentOrSelf<Reference>();
            // When CanReferenceBeUsed returns true for the owning reference, the same text as the
            // library-entity case is returned; otherwise the generic fallback below is used.
            if (parentReference != null && ReferenceCompatibility.CanReferenceBeUsed(localESpace, parentReference))
                return StringResources.LookupString(272456);

            return StringResources.LookupString(272491);
        }

        /// <summary>
        /// A null module or node gives false. Outside library modules the node's own IsVisible
        /// decides, and folders defer to HasAnyVisibleChildren. Entities in a library are filtered
        /// by the runtime-kind rule, and any other leaf in a library counts as visible whatever its
        /// IsVisible says.
        /// </summary>
        public static bool IsNodeVisibleForLibrary(ESpace eSpace, TreeViewNode<ServiceStudio.Merge.Match> node)
        {
            if (eSpace == null || node == null)
                return false;

            if (!eSpace.IsLibraryEspace)
                return node.IsVisible;

            if (node.IsFolder)
                return HasAnyVisibleChildren(node);

            if (node.Object?.AnyObject is ReferenceEntity entity)
                return entity.AbstractEntityKind.IsAllowedInRuntimeKind(eSpace, entity.IsStaticEntity, entity.IsClientEntity, entity.Parent.ReferenceKey);

            return true;
        }

        /// <summary>
        /// Resolves a key to a module name. It first looks for a root Reference in the tree with
        /// that key, never matching UnknownESpaceKey. Otherwise it uses the Reference that contains
        /// the match's own object, so unknown keys show as the element's own module.
        /// </summary>
        private static object GetKeyDisplayName(ObjectKey key, ServiceStudio.Merge.Match match)
        {
            //if exists in object tree then it matches
            AbstractObject referenceContainer = match.Tree.Roots.Select(GetObject).OfType<Reference>().FirstOrDefault(r => r.ReferenceKey == key && key != Constants.UnknownESpaceKey);

            if (referenceContainer == null)
                referenceContainer = match.GetObject().FindParent<Reference>();
            // The result is typed object because it only feeds the StrCat join of names.
            return referenceContainer.DisplayName;
        }

        /// <summary>
        /// Appends the differences of one match and then recurses into its visible children at
        /// depth + 1. topDepth marks the level whose object header is suppressed; callers here pass
        /// 0, 0, so the top object gets no header but each deeper object with differences does.
        /// includeTopLevelChildren decides whether nested top-level elements are descended into.
        /// </summary>
        public static void ReportDifferences(ServiceStudio.Merge.Match match, int depth, int topDepth, ref string details, bool includeTopLevelChildren, IApplicationInformationService applicationInformationService, ref MessageType messageType)
        {
            var obj = match.GetObject();

            if (match.VisibleDifference == DifferenceType.None)
            {
                // With no visible difference, only one generic line is written, at depth + 1, when
                // some hidden property pair with a non-null Property differs; the children are
                // still visited below.
                if (match.Properties.Where(p => p.Difference != DifferenceType.None && p.Property != null && !p.IsVisible).Any())
                    AddMessage(PresenterMessageId.ARR_InternalPropertyChanged, depth + 1, ref details, ref messageType);
            }
            else
            {
                // A local top-level element that is hidden ends the report at once, skipping the
                // hidden-element checks and all children too.
                if (match.MatchType == MatchType.InBothESpaces && match.LocalObject is ITopLevelReferenceElement localElement && localElement.Hidden)
                    return;

                if (match.MatchType == MatchType.InForeignESpaceOnly)
                {
                    // A new foreign object is reported only when it is not itself a unit and its
                    // enclosing unit exists on both sides, so a member added to an existing unit
                    // is listed. GetParentOrSelfReferenceUnit throws if no such ancestor exists.
                    if (!IsReferenceUnit(match, applicationInformationService) && GetParentOrSelfReferenceUnit(match, applicationInformationService).MatchType == MatchType.InBothESpaces)
                    {
                        string message = StringResources.LookupString(272499);
                        if (match.ForeignObject is AbstractInputParameter || match.ForeignObject is ReferenceEntityAttribute || match.ForeignObject is ReferenceStructureAttribute)
                        {
                            // Single needs exactly one property pair whose name equals the
                            // looked-up string, and throws otherwise. That pair's foreign value is
                            // cast to bool to choose the prefix.
                            if ((bool)match.Properties.Single(p => p.Property?.Name == StringResources.LookupString(272962)).ForeignValue)
                            {
                                message = StringResources.LookupString(272518) + message;
                            }
                            else
                            {
                                message = StringResources.LookupString(272531) + message;
                                // A structure attribute whose type fails the validity check gets
                                // an extra suffix on its message.
                                if (obj is ReferenceStructureAttribute structureAttribute && structureAttribute.Type != null && !ReferenceCompatibility.IsStructureAttributeTypeValid(structureAttribute))
                                    message += StringResources.LookupString(272553);
                            }
                        }
                        AddCustomMessage(depth, ref details, message, obj.AbstractObjectKind.GetDisplayName(obj), obj.DisplayName);
                    }
                    // Returning here means the children of a foreign-only object are never
                    // reported separately.
                    return;
                }

                // Objects that exist only locally are always reported; the prefix is added only
                // when the local object tracks usage and is unused.
                if (match.MatchType == MatchType.InLocalESpaceOnly)
                {
                    string message = StringResources.LookupString(273179);
                    bool isUnused = false;
                    if (match.LocalObject is IReferenceElementWithUsage elementWithUsage)
                        isUnused = elementWithUsage.IsUnused;
                    if (isUnused)
                        message = StringResources.LookupString(273196) + message;
                    AddCustomMessage(depth, ref details, message, obj.AbstractObjectKind.GetDisplayName(obj), obj.DisplayName);
                    return;
                }

                DebugExtensions.MustBeEqualTo(match.MatchType, MatchType.InBothESpaces);
                // Even on both sides, nothing is reported if the enclosing top-level element is
                // hidden on the local side.
                var topLevelElement = match.LocalObject.FindParentOrSelf<ITopLevelReferenceElement>();
                if (topLevelElement != null && topLevelElement.Hidden)
                    return;

                // Local visible properties are collected so that properties with no foreign
                // counterpart (MatchedWith == null) can be added after the foreign ones.
                var localProperties = PropertiesExtensions.GetPropertiesInOrder(match.LocalObject, (o, p) => p.IsUserVisible(o), MergeContext.LocalPresenter, false);
                // The final list holds the foreign visible properties in display order, then the
                // local-only ones, then collection-order and extra merge pairs, then the
                // properties of intermediate-object children. The last group makes those
                // children's changes appear as this object's own.
                var properties = PropertiesExtensions.GetPropertiesInOrder(match.ForeignObject, (o, p) => p.IsUserVisible(o), MergeContext.ForeignPresenter, false)
                    .SelectMany(t => t.First.Match.Properties.Where(p => p.Property == t.Second))
                    .Concat(localProperties.Where(t => t.First.MatchedWith == null).SelectMany(t => t.First.Match.Properties.Where(p => p.Property == t.Second)))
                    .Concat(match.Properties.Where(p => p is CollectionOrderPropertyPair || p is MergeExtraPropertyPair))
                    .Concat(match.Children.Where(c => c.GetObject() is IIntermediateObject).SelectMany(c => c.Properties));

                // The header is written before the property lines so they appear under the
                // object's name; at the top depth the caller's own message serves as the header.
                if (depth != topDepth)
                    ReportObjectHeader(obj, depth, ref details);

                var differentProperties = properties.Where(p => p.Difference != DifferenceType.None);
                // A Reference with no differing properties gets the no-difference message, but
                // only while details is still empty, so it never follows other text.
                if (differentProperties.IsEmpty() && obj is Reference reference && string.IsNullOrEmpty(details))
                {
                    AddMessage(PresenterMessageId.ARR_NoDifferenceWithDescription, 0, ref details, ref messageType, reference.DisplayName, reference.Description);
                }
                else
                {
                    foreach (var pair in differentProperties)
                    {
                        // Hidden property pairs appear only when the ShowHiddenProperties user
                        // setting is on.
                        if (!pair.IsVisible && !UserSettings.Settings.Instance.ShowHiddenProperties)
                            continue;
                        // Properties excluded from the signature are never listed, even when they
                        // differ.
                        if (pair.Property != null && pair.Property.GetMetadata(pair.Match.AnyObject).ExcludeFromSignature)
                            continue;

                        string name = pair.DisplayName;
                        // Attribute values are named after their attribute. They are skipped when
                        // they exist only locally or when the pair is the attribute pointer
                        // property itself.
                        var attributeValue = pair.Match.GetObject() as AbstractAttributeValue;
                        if (attributeValue != null)
                        {
                            if (pair.Match.MatchType == MatchType.InLocalESpaceOnly || pair.Property == attributeValue.GetAttributePropertyDescriptor())
                                continue;
                            name = attributeValue.GetAttribute().Name;
                        }

                        // Binary and image values are never printed; only the property name is
                        // reported as changed.
                        if (pair.LocalValue is byte[] || pair.ForeignValue is byte[] || pair.Property != null && pair.Property.PropertyTypeForSyntax.IsOneOf(PropertyType.BinaryData, PropertyType.Image))
                        {
                            AddCustomMessage(depth, ref details, StringResources.LookupString(273188), name);
                        }
                        else if (pair.LocalDisplayValue == pair.ForeignDisplayValue)
                        {
                            AddCustomMessage(depth, ref details, StringResources.LookupString(273200), name);
                        }
                        else if (attributeValue == null)
                        {
                            // Non-attribute properties use the object's own difference report, and
                            // a null report writes nothing.
                            string report = obj.GetARRPropertyDifferenceReport(pair);
                            if (report != null)
                                AddCustomMessage(depth, ref details, StringResources.LookupString(273237), report);
                        }
                        else
                        {
                            // Attribute values print the local and then the foreign string form
                            // with newlines removed, and a null form becomes empty.
                            AddCustomMessage(depth, ref details, StringResources.LookupString(273257), name,
                                StringUtils.RemoveNewLines(pair.LocalStringRepresentation ?? string.Empty),
                                StringUtils.RemoveNewLines(pair.ForeignStringRepresentation ?? string.Empty));
                        }
                    }
                }
            }

            // Runs after the object's own lines, whether or not it had a visible difference. It
            // uses depth + 1 because it writes beneath the object.
            ReportHiddenElementChanges(match.LocalObject, match.ForeignObject, depth + 1, topDepth, ref details);

            // Children are reported only when user-visible, and top-level elements only when
            // includeTopLevelChildren is true.
            var visibleChildren = match.Children.Where(c =>
            {
                var childObject = c.GetObject();
                if (!childObject.IsUserVisible)
                    return false;
                return includeTopLevelChildren || !(childObject is ITopLevelReferenceElement);
            });

            // MatchComparer.ForAddRemoveReferences fixes the order of the child reports.
            foreach (var child in visibleChildren.OrderBy(c => c, MatchComparer.ForAddRemoveReferences))
                ReportDifferences(child, depth + 1, topDepth, ref details, includeTopLevelChildren, applicationInformationService, ref messageType);
        }

        /// <summary>
        /// Reports changes that live in objects the user cannot see. depth is one level below the
        /// object, so depth - 1 is the object's own level for its header.
        /// </summary>
        static void ReportHiddenElementChanges(AbstractObject localObject, AbstractObject foreignObject, int depth, int topDepth, ref string details)
        {
            if (localObject is IWebBlock && foreignObject is IWebBlock)
            {
                // Both objects are known to be non-null web blocks here, so foreignObject.Match
                // can be read.
                bool hasChangedChildren = foreignObject.Match.Children.Any(IsChangedChildMatch);

                // A block counts as changed if any child match has a visible difference, if a
                // hidden image used by one of its image widgets differs, or if a hidden source
                // block of one of its block instances differs.
                if (hasChangedChildren
                    || foreignObject.GetAllChildrenOfType<AbstractWidget>().OfType<WebWidgets.ReferenceImage>().Select(i => i.ActualImage).Where(i => !i.IsUserVisible).Any(i => i.Match.VisibleDifference != DifferenceType.None)
                    || foreignObject.GetAllChildrenOfType<AbstractWidget>().OfType<WebWidgets.ReferenceWebBlockInstance>().Select(w => w.SourceWebBlock).Where(b => !b.AsAbstractObject.IsUserVisible).Any(b => b.AsAbstractObject.Match.VisibleDifference != DifferenceType.None))
                {
                    // The header is written only when the object had no visible difference of its
                    // own, because ReportDifferences has already written one otherwise, and never
                    // at the top depth.
                    if (foreignObject.Match.VisibleDifference == DifferenceType.None && depth - 1 != topDepth)
                        ReportObjectHeader(localObject, depth - 1, ref details);
                    AddCustomMessage(depth, ref details, StringResources.LookupString(273285));
                }
            }

            if (foreignObject != null)
            {
                // Looks at the entity identifier types that the foreign properties depend on. For
                // each one whose counterpart has a different underlying type and whose owner's
                // counterpart is a hidden entity, it names that entity, then the counterpart's
                // type and then this one's.
                foreach (var identifierType in foreignObject.Match.Properties.SelectMany(p => p.GetDependencies()).Select(m => m.GetObject()).OfType<EntityIdentifierType>())
                {
                    if (identifierType.MatchedWith is EntityIdentifierType matchedType && matchedType.UnderlyingType != identifierType.UnderlyingType)
                    {
                        if (((AbstractObject)identifierType.Parent).MatchedWith is ReferenceEntity entity && entity.Hidden)
                        {
                            if (foreignObject.Match.VisibleDifference == DifferenceType.None && depth - 1 != topDepth)
                                ReportObjectHeader(localObject, depth - 1, ref details);
                            AddCustomMessage(depth, ref details, StringResources.LookupString(273315), entity.DisplayName, matchedType.UnderlyingType.ToString(), identifierType.UnderlyingType.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes one line naming the object's kind and display name at the given depth, under
        /// which its differences are listed.
        /// </summary>
        static void ReportObjectHeader(AbstractObject obj, int depth, ref string details)
        {
            AddCustomMessage(depth, ref details, StringResources.LookupString(273377), obj.AbstractObjectKind.GetDisplayName(obj), obj.DisplayName);
        }

        public static bool IsAnonymousType(this ServiceStudio.Merge.Match match)
        {
            return match.GetObject() is IAnonymousType;
        }

        /// <summary>
        /// If the object is not allowed locally, it still counts as a unit when the match is
        /// non-null, user-visible and present locally. If allowed, every top-level element is a
        /// unit, and otherwise only a Reference is.
        /// </summary>
        public static bool IsReferenceUnit(this ServiceStudio.Merge.Match match, IApplicationInformationService applicationInformationService)
        {
            var obj = match.GetObject();
            var element = obj as ITopLevelReferenceElement;
            if (!IsAllowed(match, applicationInformationService))
                return match != null && match.IsUserVisible && match.MatchType.IsOneOf(MatchType.InBothESpaces, MatchType.InLocalESpaceOnly);
            if (element == null)
                return obj is Reference;
            return true;
        }

        public static bool IsReferenceUnitOrReference(ServiceStudio.Merge.Match match, IApplicationInformationService applicationInformationService)
        {
            return match.GetObject() is Reference || IsReferenceUnit(match, applicationInformationService);
        }

        /// <summary>
        /// Returns false as soon as one of these checks hits; when none does, the object kind's own
        /// runtime-kind rule for the local module decides. A null object ends in false.
        /// </summary>
        public static bool IsAllowed(ServiceStudio.Merge.Match match, IApplicationInformationService applicationInformationService)
        {
            var obj = match.GetObject();
            var localESpace = match.Tree.LocalESpace;

            // Images whose owning reference is both new-runtime and a library are rejected in web
            // modules.
            if (obj is ReferenceImage image && localESpace.IsWebEspace && image.FindParentOrSelf<Reference>().IsNewRuntime && image.FindParentOrSelf<Reference>().IsLibraryEspace)
                return false;

            // A top-level element for which IsReferenceAccessible returns true gives false here.
            if (obj is ITopLevelReferenceElement element && ReferenceCompatibility.IsReferenceAccessible(localESpace, element, applicationInformationService))
                return false;

            if (obj is ReferenceEntity entity)
            {
                if (!AbstractEntityKind<ReferenceEntity.Kind>.Instance.IsAllowedInRuntimeKind(localESpace, entity.IsStaticEntity, entity.IsClientEntity, entity.FindParent<Reference>()?.ReferenceKey))
                    return false;
            }

            var reference = obj?.FindParentOrSelf<Reference>();
            // A match whose owning reference makes CanReferenceBeUsed return true is rejected as
            // well.
            if (reference != null && ReferenceCompatibility.CanReferenceBeUsed(localESpace, reference))
                return false;

            return obj?.AbstractObjectKind?.IsAllowedInRuntimeKind((AbstractObject)match.Tree.LocalESpace) ?? false;
        }

        public static bool IsCheckedAndNotAllowed(ServiceStudio.Merge.Match match, IApplicationInformationService applicationInformationService)
        {
            return IsChecked(match) && !IsAllowed(match, applicationInformationService);
        }

        public static bool IsContainerReferenceUnit(ServiceStudio.Merge.Match match)
        {
            var obj = match.GetObject();
            return obj is ReferenceWebFlow || obj is Reference;
        }

        /// <summary>
        /// Only top-level elements flagged HiddenWhenIndirectlyReferenced qualify, and entities
        /// never do.
        /// </summary>
        public static bool IsHidableReferenceUnit(ServiceStudio.Merge.Match match)
        {
            var obj = match.GetObject();
            return obj is ITopLevelReferenceElement element && element.HiddenWhenIndirectlyReferenced && !(obj is ReferenceEntity);
        }

        /// <summary>
        /// Walks up the parents until it finds a unit, a Reference or an anonymous type. Reaching a
        /// root that is none of these throws InvalidOperationException.
        /// </summary>
        public static ServiceStudio.Merge.Match GetParentOrSelfReferenceUnit(ServiceStudio.Merge.Match match, IApplicationInformationService applicationInformationService)
        {
            if (IsReferenceUnitOrReference(match, applicationInformationService) || match.IsAnonymousType())
                return match;
            if (match.Parent != null)
                return GetParentOrSelfReferenceUnit(match.Parent, applicationInformationService);
            throw new InvalidOperationException(StringResources.LookupString(272900));
        }

        /// <summary>
        /// Collects every unit below the match, not the match itself, in depth-first pre-order.
        /// </summary>
        public static IEnumerable<ServiceStudio.Merge.Match> GetChildReferenceUnits(ServiceStudio.Merge.Match match, IApplicationInformationService applicationInformationService)
        {
            var result = new List<ServiceStudio.Merge.Match>();
            match.Children.Apply(m => GetReferenceUnits(m, result, applicationInformationService));
            return result;
        }

        /// <summary>
        /// Recursion continues below a unit that has already been added, so units nested inside
        /// units are also collected.
        /// </summary>
        static void GetReferenceUnits(ServiceStudio.Merge.Match match, IList<ServiceStudio.Merge.Match> result, IApplicationInformationService applicationInformationService)
        {
            if (IsReferenceUnit(match, applicationInformationService))
                result.Add(match);

            match.Children.Apply(m => GetReferenceUnits(m, result, applicationInformationService));
        }

        public static IEnumerable<ServiceStudio.Merge.Match> GetDependentReferenceUnits(ServiceStudio.Merge.Match match, IApplicationInformationService applicationInformationService)
        {
            // Maps each surviving dependent to its enclosing unit and drops the match itself. The
            // ForeignHasAlternateLocal test depends only on match, so it keeps all results or
            // none. Several dependents in one unit yield that unit more than once.
            return match.Tree.GetSurvivingDependents(match).Select(m => GetParentOrSelfReferenceUnit(m, applicationInformationService)).Where(m => !m.Equals(match) && !match.Tree.ForeignHasAlternateLocal(match.ForeignObject));
        }

        #region Object from Match

        public static AbstractObject GetObject(this ServiceStudio.Merge.Match match)
        {
            // The foreign object is preferred, so descriptions reflect the incoming version
            // whenever it exists.
            return match.ForeignObject ?? match.LocalObject;
        }

        /// <summary>
        /// Falls back to the local object when the foreign one is missing or is a hidden top-level
        /// element.
        /// </summary>
        public static AbstractObject GetVisibleObject(ServiceStudio.Merge.Match match)
        {
            ITopLevelReferenceElement foreign = match.ForeignObject as ITopLevelReferenceElement;
            if (foreign != null && foreign.Hidden)
                return match.LocalObject;
            if (match.ForeignObject == null)
                return match.LocalObject;
            return match.ForeignObject;
        }

        #endregion

        /// <summary>
        /// Looks only at top-level element children and recurses through them. Empty added model
        /// folders and foreign-only children never count. An unavailable child that is not also
        /// incompatible is skipped along with its whole subtree.
        /// </summary>
        public static bool HasAnyIncompatibleOrMissingOrUnavailableOrUnloadableChildren(this ServiceStudio.Merge.Match match, IApplicationInformationService applicationInformationService)
        {
            return match.Children.Where(c => c.GetObject() is ITopLevelReferenceElement).Any(c =>
            {
                if (IsEmptyModelFolderAdded(c) || c.MatchType == MatchType.InForeignESpaceOnly)
                    return false;
                if (IsUnavailable(c) && !IsUnavailableAndIncompatible(c))
                    return false;
                return IsIncompatible(c, applicationInformationService) || IsMissing(c, applicationInformationService) || IsUnavailableAndIncompatible(c) || IsCheckedAndNotAllowed(c, applicationInformationService) || HasAnyIncompatibleOrMissingOrUnavailableOrUnloadableChildren(c, applicationInformationService);
            });
        }

        /// <summary>
        /// A top-level element changed its signature when its compatibility hashes differ on the two
        /// sides; any other element when its match shows a difference.
        /// </summary>
        static bool HasSignatureRelevantChanges(ServiceStudio.Merge.Match match)
        {
            if (match.LocalObject is ITopLevelReferenceElement localElement && match.ForeignObject is ITopLevelReferenceElement foreignElement)
                return localElement.CompatibilitySignatureHash != foreignElement.CompatibilitySignatureHash;
            return match.Difference != DifferenceType.None;
        }

        /// <summary>
        /// Used as a method group by ReportHiddenElementChanges.
        /// </summary>
        static bool IsChangedChildMatch(ServiceStudio.Merge.Match child)
        {
            return child.VisibleDifference != DifferenceType.None;
        }

        /// <summary>
        /// Decides whether a change breaks compatibility. Exclusions come first, then
        /// identifier-type changes, children, type-specific comparers, parameters of particular
        /// parents, whole top-level elements, signature properties and finally collection order.
        /// </summary>
        public static bool IsIncompatible(ServiceStudio.Merge.Match match, IApplicationInformationService applicationInformationService)
        {
            var obj = match.GetObject();
            // No change relevant to the signature, or any merge action still pending on the match
            // or its properties, means not incompatible.
            if (obj.ExcludeFromCompatibilitySignature || !HasSignatureRelevantChanges(match) || MergeActionExtension.NeedMergeAction(match.MergeAction) || match.Properties.Any(p => MergeActionExtension.NeedMergeAction(p.MergeAction)))
                return false;

            if (!(obj is ITopLevelReferenceElement) && !(obj is ITopLevelReferenceElementParent) && !obj.CollectionMetadata.IncludeInCompatibilitySignature)
                return false;

            // If a dependency is an identifier type present on both sides with different
            // underlying types, the change is incompatible.
            if (match.Properties.Any(p => p.GetDependencies().Where(d => d.GetObject() is EntityIdentifierType).Any(d => d.MatchType == MatchType.InBothESpaces && ((EntityIdentifierType)d.LocalObject).UnderlyingType != ((EntityIdentifierType)d.ForeignObject).UnderlyingType)))
                return true;

            // Only non-top-level children are checked here; nested top-level elements are judged
            // on their own.
            if (match.Children.Where(c => !(c.GetObject() is ITopLevelReferenceElement)).Any(c => IsIncompatible(c, applicationInformationService)))
                return true;

            // For attributes and static records the matching comparer decides, and incompatible
            // means the comparer returned false.
            if (match.AnyObject is ReferenceEntityAttribute)
                return !ReferenceCompatibility.EntityAttributeComparer.Compare(match.LocalObject as ReferenceEntityAttribute, match.ForeignObject as ReferenceEntityAttribute);

            if (match.AnyObject is ReferenceStructureAttribute)
                return !ReferenceCompatibility.StructureAttributeComparer.Compare(match.LocalObject as ReferenceStructureAttribute, match.ForeignObject as ReferenceStructureAttribute);

            if (match.AnyObject is ReferenceStaticRecord)
                return !ReferenceCompatibility.StaticRecordComparer.Compare(match.LocalObject as ReferenceStaticRecord, match.ForeignObject as ReferenceStaticRecord);

            // Under server actions, service API methods and web blocks or screens, only the listed
            // parameter types can be incompatible. Any other child of these parents returns false
            // without reaching the later checks.
            if (match.Parent != null)
            {
                var parentObject = match.Parent.AnyObject;

                if (parentObject is AbstractReferenceServerAction)
                {
                    if (match.AnyObject is ReferenceGenericInputParameter)
                        return !ReferenceCompatibility.GenericInputComparer.Compare(match.LocalObject as ReferenceGenericInputParameter, match.ForeignObject as ReferenceGenericInputParameter);
                    return match.AnyObject is ReferenceGenericOutputParameter && !ReferenceCompatibility.GenericOutputComparer.Compare(match.LocalObject as ReferenceGenericOutputParameter, match.ForeignObject as ReferenceGenericOutputParameter);
                }

                if (parentObject is ReferenceServiceAPIMethod)
                {
                    if (match.AnyObject is ReferenceSerializableInputParameter)
                        return !ReferenceCompatibility.SerializableInputComparer.Compare(match.LocalObject as ReferenceSerializableInputParameter, match.ForeignObject as ReferenceSerializableInputParameter);
                    return match.AnyObject is ReferenceSerializableOutputParameter && !ReferenceCompatibility.SerializableOutputComparer.Compare(match.LocalObject as ReferenceSerializableOutputParameter, match.ForeignObject as ReferenceSerializableOutputParameter);
                }

                if (parentObject is ReferenceWebBlock || parentObject is ReferenceWebScreen || parentObject is NewRuntime.ReferenceWebBlock || parentObject is NewRuntime.ReferenceWebScreen)
                    return match.AnyObject is ReferenceSerializableInputParameter && !ReferenceCompatibility.SerializableInputComparer.Compare(match.LocalObject as ReferenceSerializableInputParameter, match.ForeignObject as ReferenceSerializableInputParameter);
            }

            if (match.AnyObject is ITopLevelReferenceElement)
            {
                var localReferenceElementTopLevel = match.LocalObject as ITopLevelReferenceElement;
                var foreignReferenceElementTopLevel = match.ForeignObject as ITopLevelReferenceElement;

                // A top-level element missing on either side is never incompatible here; IsMissing
                // covers that case.
                if (localReferenceElementTopLevel != null && foreignReferenceElementTopLevel != null)
                    return !ReferenceCompatibility.AreReferencesCompatible(localReferenceElementTopLevel, foreignReferenceElementTopLevel, applicationInformationService);
                return false;
            }

            // Any property that differs and is included in the compatibility signature is
            // incompatible, except extra merge pairs.
            if (match.Properties.Any(p => p.IsActualObjectProperty && !(p is MergeExtraPropertyPair) && p.Difference != DifferenceType.None && p.Property.GetMetadata(obj).IncludeInCompatibilitySignature))
                return true;

            // A collection reorder is incompatible only when the collection is in the signature
            // and IsCollectionOrderChangeCompatible rejects it.
            if (match.Properties.OfType<CollectionOrderPropertyPair>().Any(p => p.Difference != DifferenceType.None && p.CollectionMetadata.IncludeInCompatibilitySignature && !IsCollectionOrderChangeCompatible(match, p.CollectionIndex)))
                return true;

            return false;
        }

        /// <summary>
        /// Reordering action or block parameters, and entity attributes, is always compatible.
        /// Entity indices count as compatible only when both entities are multitenant,
        /// ShowTenantIdentifier differs and the signature hashes match. Any other collection is not
        /// compatible.
        /// </summary>
        private static bool IsCollectionOrderChangeCompatible(ServiceStudio.Merge.Match match, CollectionIndex index)
        {
            if (index == CollectionIndex.ReferenceActionInputParameters || index == CollectionIndex.ReferenceActionOutputParameters)
            {
                if (match.LocalObject is AbstractReferenceServerAction || match.ForeignObject is AbstractReferenceServerAction)
                    return true;

                if (match.LocalObject is ReferenceWebBlock || match.ForeignObject is ReferenceWebBlock || match.LocalObject is NewRuntime.ReferenceWebBlock || match.ForeignObject is NewRuntime.ReferenceWebBlock)
                    return true;
            }

            switch (index)
            {
                case CollectionIndex.ReferenceEntityAttributes:
                    return true;
                case CollectionIndex.ReferenceEntityIndices:
                    {
                        if (!(match.LocalObject is ReferenceEntity localEntity && match.ForeignObject is ReferenceEntity foreignEntity))
                            return false;

                        if (!localEntity.EffectiveIsMultitenant)
                            return false;

                        if (!foreignEntity.EffectiveIsMultitenant)
                            return false;

                        if (localEntity.ShowTenantIdentifier != foreignEntity.ShowTenantIdentifier)
                            return localEntity.CompatibilitySignatureHash == foreignEntity.CompatibilitySignatureHash;

                        return false;
                    }
            }
            return false;
        }

        /// <summary>
        /// Same traversal as the incompatibility check: top-level element children only, with
        /// unavailable but compatible children skipped with their subtrees.
        /// </summary>
        public static bool HasAnyModifiedChildren(ServiceStudio.Merge.Match match)
        {
            return match.Children.Where(c => c.GetObject() is ITopLevelReferenceElement).Any(c =>
            {
                if (IsUnavailable(c) && !IsUnavailableAndIncompatible(c))
                    return false;
                return IsModified(c) || HasAnyModifiedChildren(c);
            });
        }

        /// <summary>
        /// Decides whether a change should be shown as Updated. It looks at properties, then
        /// non-top-level children, then hidden suggested dependencies.
        /// </summary>
        public static bool IsModified(ServiceStudio.Merge.Match match)
        {
            var obj = match.GetObject();
            if (obj.ExcludeFromCompatibilitySignature || !HasSignatureRelevantChanges(match) || MergeActionExtension.NeedMergeAction(match.MergeAction) || match.Properties.Any(p => MergeActionExtension.NeedMergeAction(p.MergeAction)))
                return false;

            //For Reference units and reference parents the collection verification is skipped
            if (!(obj is ITopLevelReferenceElement) && !(obj is ITopLevelReferenceElementParent) && obj.CollectionMetadata.ExcludeFromSignature)
                return false;

            // A pair counts when it is not an ObjectPropertyPair or has a Property. Then any
            // differing extra pair, or any differing property that is neither the reference hash
            // nor excluded from the signature, means modified. A differing collection-order pair
            // means modified unless both sides exclude that collection from the reference.
            foreach (var property in match.Properties)
                if (!(property is ObjectPropertyPair) || property.Property != null) // is a merge property
                    if (property.Difference != DifferenceType.None)
                        if (((property is MergeExtraPropertyPair) && (property.Difference != DifferenceType.None)) || // Solves scenario: An enable property on an action was for instance deleted
                            ((property.Property != null) && (property.Property != Reference.ReferenceHashPropertyDescriptor)
                            && !property.Property.GetMetadata(obj).ExcludeFromSignature))
                            return true;
                        else if (property is CollectionOrderPropertyPair collOrderPP)
                        {
                            var metadata = collOrderPP.CollectionMetadata;
                            if (!match.LocalObject.ExcludeFromReference(metadata) || !match.ForeignObject.ExcludeFromReference(metadata))
                            {
                                return true;
                            }
                        }

            // Nested top-level elements are left to their own decoration; only inner children make
            // this match modified.
            foreach (var child in match.Children)
                if (!(child.GetObject() is ITopLevelReferenceElement) && IsModified(child))
                    return true;

            // BEHAVIOR: if one hidden suggested reference unit was refreshed then an additional line change is needed to refresh the others
            foreach (PropertyPair item in match.Properties)
                foreach (ITopLevelReferenceElement dependency in item.GetDependencies().Select(x => x.GetObject()).OfType<ITopLevelReferenceElement>().Where(x => !(x is ReferenceEntity)))
                    if (dependency.HiddenWhenIndirectlyReferenced && dependency.Hidden && dependency.AsAbstractObject.Match.VisibleDifference != DifferenceType.None)
                        return true;

            // No qualifying change was found, so the element is not modified.
            return false;
        }

        //verifica se existe referencias novas ou em falta no externo
        public static bool IsMissing(ServiceStudio.Merge.Match match, IApplicationInformationService applicationInformationService)
        {
            // An element is missing when it exists only locally, or when the foreign copy is
            // hidden but the local one is not. It must also have no pending merge action and be a
            // reference unit.
            var refForeignLocal = match.ForeignObject as ITopLevelReferenceElement;
            var refLocal = match.LocalObject as ITopLevelReferenceElement;

            if ((match.MatchType == MatchType.InLocalESpaceOnly || (match.MatchType == MatchType.InBothESpaces && refForeignLocal != null && refForeignLocal.Hidden && refLocal != null && !refLocal.Hidden))
                && !MergeActionExtension.NeedMergeAction(match.MergeAction))
                return match.IsReferenceUnit(applicationInformationService);

            return false;
        }

        //verifica se existe um unavailablereference
        public static bool IsUnavailable(ServiceStudio.Merge.Match match)
        {
            Reference foreignReference;

            // A foreign Reference is checked before other top-level elements; a match with no
            // foreign object is never unavailable.
            if ((foreignReference = match.ForeignObject as Reference) != null)
                return foreignReference.Unavailable;
            else if (match.ForeignObject is ITopLevelReferenceElement foreignElement)
                return foreignElement.Unavailable;
            return false;
        }

        //verifica se existe um unavailablereference com incompatibilidades
        public static bool IsUnavailableAndIncompatible(ServiceStudio.Merge.Match match)
        {
            // Unavailable alone is not enough. It also needs a missing local copy, a different
            // signature hash, or an unavailable key other than UnknownESpaceKey.
            var foreignElement = match.ForeignObject as ITopLevelReferenceElement;
            var localElement = match.LocalObject as ITopLevelReferenceElement;

            if (foreignElement == null || !foreignElement.Unavailable)
                return false;

            if (localElement == null)
                return true;

            if (foreignElement.CompatibilitySignatureHash != localElement.CompatibilitySignatureHash)
                return true;

            return foreignElement.UnavailableReferences.Any(x => x != Constants.UnknownESpaceKey);
        }

        /// <summary>
        /// Leaves take their own decoration first, and one with a non-None decoration keeps it.
        /// Folders and undecorated leaves take one from their children, which getChildren must
        /// supply already decorated.
        /// </summary>
        public static void Decorate(ITopLevelPresenter topLevelPresenter, TreeViewNode<ServiceStudio.Merge.Match> node, Func<TreeViewNode<ServiceStudio.Merge.Match>, IEnumerable<TreeViewNode<ServiceStudio.Merge.Match>>> getChildren, IApplicationInformationService applicationInformationService)
        {
            if (!node.IsFolder)
                node.Decoration = Decorate(topLevelPresenter, node.Object, applicationInformationService);

            if (node.IsFolder || node.Decoration == Decoration.None)
            {
                var children = getChildren(node);
                bool hasModifiedChildren = false;
                bool hasRefreshedChildren = false;

                foreach (var child in children)
                {
                    Decoration childDecoration = child.Decoration;

                    if (childDecoration == Decoration.WillBeRefreshed)
                        hasRefreshedChildren = true;
                    else if (childDecoration == Decoration.UnavailableReference)
                    {
                        // The first UnavailableReference or incompatible-type child stops the
                        // scan. For children Updated, Created, UnavailableReference the result is
                        // IncompatibleReference, set at the second child.
                        node.Decoration = Decoration.UnavailableReference;
                        return;
                    }
                    else if ((childDecoration == Decoration.IncompatibleReference) || (childDecoration == Decoration.Created) || (childDecoration == Decoration.UnavailableReference && (child.Object == null || child.Object.MatchType == MatchType.InBothESpaces)))
                    {
                        node.Decoration = Decoration.IncompatibleReference;
                        return;
                    }
                    else if (childDecoration == Decoration.Updated)
                        hasModifiedChildren = true;
                }

                // With no stopping child, Updated wins over WillBeRefreshed. A leaf the local
                // module does not allow gets AIWarning, and anything else gets None.
                if (hasModifiedChildren)
                    node.Decoration = Decoration.Updated;
                else if (hasRefreshedChildren)
                    node.Decoration = Decoration.WillBeRefreshed;
                else if (!node.IsFolder && !IsAllowed(node.Object, applicationInformationService))
                    node.Decoration = Decoration.AIWarning;
                else
                    node.Decoration = Decoration.None;
            }
        }

        /// <summary>
        /// Returns true for a node not visible in a library module while the
        /// EnableLibrariesAddingSystemEntitiesDependenciesFix feature is on. Otherwise it returns
        /// true only for an empty model folder that exists only locally.
        /// </summary>
        internal static bool ShouldShowNode(TreeViewNode<ServiceStudio.Merge.Match> node, ESpace eSpace)
        {
            if (FeaturesProvider.Values.EnableLibrariesAddingSystemEntitiesDependenciesFix && eSpace != null && eSpace.IsLibraryEspace && !IsNodeVisibleForLibrary(eSpace, node))
                return true;

            return IsEmptyModelFolderAdded(node?.Object);
        }

        /// <summary>
        /// A local-only ReferenceModelFolder with no children; a null match gives false.
        /// </summary>
        internal static bool IsEmptyModelFolderAdded(ServiceStudio.Merge.Match match)
        {
            return match is not null && match.MatchType == MatchType.InLocalESpaceOnly && match.LocalObject is ReferenceModelFolder &&
                match.Children.IsEmpty();
        }

        /// <summary>
        /// The checks run in priority order and the first hit wins. For example, a unit that is
        /// both missing and incompatible is decorated Created.
        /// </summary>
        public static Decoration Decorate(ITopLevelPresenter topLevelPresenter, ServiceStudio.Merge.Match match, IApplicationInformationService applicationInformationService)
        {
            //hides the decorations of the node
            if (IsEmptyModelFolderAdded(match))
                return Decoration.None;

            // && binds tighter than ||. So this means AddForeign, or no match-level merge action
            // together with a visible differing property whose own merge action is pending; units
            // then show WillBeRefreshed and other elements None.
            if (match.MergeAction == MergeAction.AddForeign || !MergeActionExtension.NeedMergeAction(match.MergeAction) && match.Properties.Any(p => p.IsVisible && p.Difference != DifferenceType.None && MergeActionExtension.NeedMergeAction(p.MergeAction)))
            {
                if (match.IsReferenceUnit(applicationInformationService))
                    return Decoration.WillBeRefreshed;
                return Decoration.None;
            }
            // Load errors in the root reference mark every match under it as unavailable.
            if (IsReferenceWithLoadErrors(match))
                return Decoration.UnavailableReference;
            if (IsUnavailableAndIncompatible(match))
                return Decoration.UnavailableReference;
            // Unavailable but still compatible elements get no decoration.
            if (IsUnavailable(match))
                return Decoration.None;
            if (IsMissing(match, applicationInformationService))
                return Decoration.Created;
            if (IsIncompatible(match, applicationInformationService) || IsCheckedAndNotAllowed(match, applicationInformationService) || match.HasAnyIncompatibleOrMissingOrUnavailableOrUnloadableChildren(applicationInformationService))
                return Decoration.IncompatibleReference;
            if (IsModified(match) || HasAnyModifiedChildren(match))
                return Decoration.Updated;

            // Needs licensing info to be known and to lack the business-process API, and the
            // element's original key to require it. The cast assumes each top-level element here
            // also implements ISignatureVisibleReferenceElement.
            if (match.GetObject() is ITopLevelReferenceElement referenceElement
                && topLevelPresenter.ServerCommunicationsProvider.ServerLicensingInfo.HasValue
                && !topLevelPresenter.ServerCommunicationsProvider.ServerLicensingInfo.Value.HasBusinessProcessAPI
                && Constants.IsEntityRequiringBusinessProcessAPI(((ISignatureVisibleReferenceElement)referenceElement).OriginalKey))
                return Decoration.RequiresLicense;

            return Decoration.None;
        }

        /// <summary>
        /// Checks if the merge element will generate some operation in the espace
        /// </summary>
        public static bool IsChecked(MergeElement mergeElement)
        {
            // Not yet merged folders
            if (mergeElement is ServiceStudio.Merge.Match match && match.AnyObject is AbstractModelFolder)
            {
                // A model folder counts as checked when any of its children does, applied
                // recursively through nested folders.
                return match.Children.Any(IsChecked);
            }

            switch (mergeElement.MergeAction)
            {
                case MergeAction.AddLocal:
                case MergeAction.AddForeign:
                    return true;
            }

            // With no merge action pending, the element stays in the module unless it exists only
            // on the host; any other pending action means unchecked.
            if (!MergeActionExtension.NeedMergeAction(mergeElement.MergeAction))
                return mergeElement.GetMatch().MatchType != MatchType.InForeignESpaceOnly;

            return false;
        }

        public static string GetMatchName(ServiceStudio.Merge.Match match)
        {
            // Returns the foreign display value of the pair shown as the name column, or null when
            // no such pair exists.
            return match.Properties.FirstOrDefault(p => p.DisplayName == Messages.Cells_Name)?.ForeignDisplayValue;
        }

        public static bool IsReferenceWithLoadErrors(ServiceStudio.Merge.Match match)
        {
            // Climbs to the root match, whose foreign object must be a Reference.
            while (match.Parent != null)
                match = match.Parent;

            if (match.ForeignObject != null)
                return ((Reference)match.ForeignObject).HasDeserializationErrors;

            return false;
        }

        /// <summary>
        /// Refreshes both sides of the match and then, recursively, each ancestor up to the root.
        /// </summary>
        public static void ForceViewRefresh(ServiceStudio.Merge.Match match)
        {
            if (match.LocalObject != null)
                match.LocalObject.ForceViewRefresh(true);

            match.ForeignObject?.ForceViewRefresh(true);

            if (match.Parent != null)
                ForceViewRefresh(match.Parent);
        }
    }
}
