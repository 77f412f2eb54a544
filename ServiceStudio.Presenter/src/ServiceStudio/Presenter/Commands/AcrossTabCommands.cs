/*
 * Implements commands that work across editor tabs (aggregators) and the server: opening a
 * referenced producer module, opening the modules that consume the current module or one of its
 * elements, refreshing stale references held by other open tabs, and finding usages of an element
 * in consuming modules. The helpers at the top fetch consumer lists from the server's application
 * management service and then reconcile them with modules already open in other aggregators,
 * matching elements across modules by GlobalCompoundKey. OpenModuleInAggregator is the shared way
 * to open a module: it gets another aggregator and hands it a download-and-open command line built
 * from the current login. Cross-module find usages runs as a two-stage pipeline, downloads feeding
 * a BlockingCollection that loaders drain, with one CancellationTokenSource shared with the
 * results pane. Commands that reach the server call ServerOperations.Login first and do nothing
 * when it fails.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using static ServiceStudio.Model.EntityActions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// Holds the cross-tab helper methods and, as nested classes, the command types registered
    /// through the Command attribute; the nested commands call the private static helpers directly.
    /// </summary>
    public static class AcrossTabCommands
    {
        /// <summary>
        /// Produces the suffix appended to producer-command display names: a looked-up string for
        /// Reference and another for Extension; any other kind gets an empty string, so the
        /// caller's concatenation adds nothing.
        /// </summary>
        private static string DisplayReferenceAppliesTo(ReferenceKind referenceKind)
        {
            switch (referenceKind)
            {
                case ReferenceKind.Reference:
                    return StringResources.LookupString(239487);
                case ReferenceKind.Extension:
                    return StringResources.LookupString(239472);
                default:
                    return "";
            }
        }

        /// <summary>
        /// Opens moduleKey in an aggregator other than the caller's and optionally navigates to
        /// elementKey. It reuses the caller's login (host, user name, secret) in a
        /// download-and-open command line, so the target aggregator needs no new login.
        /// onModuleOpened runs inside the target aggregator's context, and only when the requested
        /// module ended up as its active eSpace; otherwise the call has no further effect.
        /// </summary>
        internal static void OpenModuleInAggregator(IAggregatorPresenter aggregator, ObjectKey moduleKey, string moduleName,
            ObjectKey elementKey, bool serverSilentMode = true, Action<IAggregatorPresenter> onModuleOpened = null)
        {
            var moduleAggregator = RuntimeImplementation.Instance.GetAggregatorFor(aggregator, moduleKey, false, moduleName, true, true);
            // Asserts that the runtime did not hand back the caller's own aggregator, since the
            // command line below would then replace the caller's module.
            DebugExtensions.MustNotBe(moduleAggregator, aggregator);
            // No aggregator was obtained, so there is nothing to open and the callback is not
            // invoked.
            if (moduleAggregator == null)
            {
                return;
            }

            var loginInfo = aggregator.ServerCommunicationsProvider.LoginInfo;
            // elementKey is optional: with null the command line is built with a null element
            // argument, and the module opens without navigating to a particular element.
            var commandLineArgs = CommandLineProcessor.BuildDownloadAndOpenArgs(moduleKey.ToString(),
                loginInfo.HostInfo.GetCompleteHostName(), loginInfo.UserName, loginInfo.Secret, moduleAggregator.Id,
                elementKey?.ToString());
            // Silent mode is set just for this request and undone in the finally below, so an
            // exception from HandleCommandLineRequest cannot leave the aggregator silent.
            moduleAggregator.ServerSilentMode = serverSilentMode;
            moduleAggregator.ExecuteInContext(() =>
            {
                try
                {
                    moduleAggregator.HandleCommandLineRequest(commandLineArgs, true, false);
                }
                finally
                {
                    moduleAggregator.ResetServerSilentMode();
                }

                // When the request finished without opening any eSpace, the aggregator is closed
                // so no empty tab is left behind; tabs that are fixed, or already closing or
                // closed, are left alone.
                if (!moduleAggregator.IsClosed && !moduleAggregator.IsClosing && !moduleAggregator.IsFixed &&
                    moduleAggregator.OpenedESpaces.IsEmpty())
                {
                    moduleAggregator.Close();
                    return;
                }

                // The callback is skipped when another module, or none, is active; for example, if
                // the download opened nothing but the tab was fixed, ActiveESpace is null and
                // onModuleOpened is not called.
                if (moduleAggregator.ActiveESpace == null || moduleAggregator.ActiveESpace.Key != moduleKey)
                {
                    return;
                }

                onModuleOpened?.Invoke(moduleAggregator);
            }, false, true);
        }

        /// <summary>
        /// Filter for server consumer lists: unprotected modules pass; a protected module passes
        /// only when settings allow protected modules and extensions for its key.
        /// </summary>
        private static bool IsAllowedConsumer(BasicESpaceInfo consumer)
        {
            return !Constants.IsProtectedESpace(consumer.Key) || Settings.Instance.AllowProtectedESpacesAndExtensions(consumer.Key);
        }

        /// <summary>
        /// Builds the consumer list of a whole module and asks the user to confirm. Server results
        /// are keyed by module key, then corrected using open tabs: a tab whose module no longer
        /// contains a counterpart of eSpace is removed, and a tab whose module does contain one but
        /// is not listed is added. Example: server lists A and B; B is open and its reference was
        /// just removed, C is open and just gained one, so the result is A and C. Returns an empty
        /// sequence when the server returned null, and null when the user cancels.
        /// </summary>
        private static IEnumerable<BasicESpaceInfo> GetConsumersAndValidate(IAggregatorPresenter aggregator, ESpace eSpace, string operationName)
        {
            var eSpaceKey = eSpace.Key;
            // The server call runs as a slow operation; a null server reply passes through as null
            // and is handled right after.
            var consumers = Runtime.Instance.DoSlowOperation<Dictionary<ObjectKey, BasicESpaceInfo>>(aggregator, () =>
            {
                var serverConsumers = aggregator.ServerCommunicationsProvider.ApplicationManagementService.GetConsumers(eSpaceKey);
                if (serverConsumers == null)
                {
                    return null;
                }

                // ToDictionary keys by consumer key, so the local corrections below can remove or
                // add modules by key.
                return serverConsumers.Where(IsAllowedConsumer).ToDictionary(consumer => consumer.Key);
            });

            if (consumers == null)
            {
                return Enumerable.Empty<BasicESpaceInfo>();
            }

            // The key of the eSpace itself; resolving it in another module's eSpace finds that
            // module's reference to this eSpace, or null when there is none.
            var eSpaceGlobalKey = GlobalCompoundKey.Create(eSpace);
            // Tabs showing this same module are skipped, so the module is never listed as its own
            // consumer.
            foreach (var otherAggregator in RuntimeImplementation.Instance.Aggregators
                         .Where(other => other.ActiveESpace != null && other.ActiveESpace.Key != eSpaceKey))
            {
                var otherESpace = otherAggregator.ActiveESpace;
                if (eSpaceGlobalKey.TryGetObject(otherESpace) == null)
                {
                    // Remove is a no-op when the key was not listed, so tabs that never consumed
                    // the module need no separate check.
                    consumers.Remove(otherESpace.Key);
                }
                else if (!consumers.ContainsKey(otherESpace.Key) && otherAggregator.Concrete().CanHandleObjectKey(otherESpace.Key))
                {
                    consumers.Add(otherESpace.Key, new BasicESpaceInfo { Name = otherESpace.Name, Key = otherESpace.Key });
                }
            }

            // An empty result still flows into ConfirmOpenTabs, which then finds no names to ask
            // about and returns an empty ordered sequence, so the caller opens nothing.
            if (consumers.IsEmpty())
            {
                Runtime.Instance.ShowMessage(aggregator, PresenterMessageId.NoConsumers, new[] { operationName, eSpace.Name });
            }

            return ConfirmOpenTabs(aggregator, operationName, consumers);
        }

        /// <summary>
        /// Lazily yields the other aggregators whose module references this aggregator's module. It
        /// yields nothing when the owner eSpace is missing, invalid, or has no public top-level
        /// referenceable element, since then no consumer can use it. Only aggregators connected to
        /// the same host count. Because it is an iterator, each call to Any or Select re-runs the
        /// whole scan.
        /// </summary>
        private static IEnumerable<IAggregatorPresenter> GetConsumerESpacePresenters(IAggregatorPresenter aggregator)
        {
            var ownerESpace = aggregator.OwnerESpace;
            if (ownerESpace == null || !ownerESpace.IsValid ||
                !aggregator.OwnerESpace.GetAllChildrenOfType<ITopLevelReferenceableElement>().Any(element => element.Public))
            {
                yield break;
            }

            // ToArray snapshots the aggregator list, so tabs opening or closing while the caller
            // enumerates lazily do not disturb the loop.
            foreach (var otherAggregator in RuntimeImplementation.Instance.Aggregators.ToArray())
            {
                if (otherAggregator == aggregator || !otherAggregator.IsAggregatorPresenterConnectedToSolution(aggregator))
                {
                    continue;
                }

                // An aggregator with no owner eSpace yields null here and is skipped by the null
                // check on the next line.
                var references = otherAggregator.OwnerESpace?.References.ToArray();
                if (references != null && references.Any(reference => reference.ReferenceKey == aggregator.OwnerESpace.Key))
                {
                    yield return otherAggregator;
                }
            }
        }

        /// <summary>
        /// Only the host names are compared, ignoring case; user names are not compared, so tabs
        /// logged in as different users on the same host count as connected.
        /// </summary>
        private static bool IsAggregatorPresenterConnectedToSolution(this IAggregatorPresenter aggregator, IAggregatorPresenter otherAggregator)
        {
            return string.Equals(aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo.HostName,
                otherAggregator.ServerCommunicationsProvider.LoginInfo.HostInfo.HostName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Asks before opening tabs. Only consumers that are not already the active, handleable
        /// module of some tab are named in the prompt; if every consumer is already open, no prompt
        /// is shown. On Cancel it returns null. Otherwise it returns every consumer, including
        /// those already open, ordered by name.
        /// </summary>
        private static IEnumerable<BasicESpaceInfo> ConfirmOpenTabs(IAggregatorPresenter aggregator, string operationName,
            IDictionary<ObjectKey, BasicESpaceInfo> consumers)
        {
            // The names are joined with a looked-up separator; an empty join means there is
            // nothing new to open.
            var notOpenConsumerNames = consumers.Values
                .Where(consumer => !RuntimeImplementation.Instance.Aggregators.Any(other =>
                    other.ActiveESpace != null && other.ActiveESpace.Key == consumer.Key && other.CanHandleObjectKey(consumer.Key)))
                .Select(consumer => consumer.Name)
                .StrCat(StringResources.LookupString(239502));

            if (!StringUtils.IsEmpty(notOpenConsumerNames) &&
                Runtime.Instance.ShowMessage(aggregator, PresenterMessageId.OpenTabs, new[] { operationName, notOpenConsumerNames }) == ShowMessageResult.Cancel)
            {
                return null;
            }

            return consumers.Values.OrderBy(consumer => consumer.Name);
        }

        /// <summary>
        /// Builds the consumer map for a single element, not a whole module. For a passive element
        /// the consumers of its public direct children are merged, since the children are what
        /// consumers reference. The map is then corrected from open tabs the same way as in
        /// GetConsumersAndValidate, but resolved by the element's key, so an open module that no
        /// longer references this element is dropped even when it still references the module.
        /// </summary>
        private static IDictionary<ObjectKey, BasicESpaceInfo> GetConsumers(IAggregatorPresenter aggregator, ITopLevelReferenceableElement element)
        {
            IDictionary<ObjectKey, BasicESpaceInfo> consumers = null;
            // The assignment happens inside the slow operation's delegate; the loop below relies
            // on consumers having been set by it.
            Runtime.Instance.DoSlowOperation(aggregator, () =>
            {
                if (element is IPassiveTopLevelReferenceableElement)
                {
                    consumers = element.AsAbstractObject.GetDirectChildrenOfType<ITopLevelReferenceableElement>()
                        .Where(child => child.Public)
                        .SelectMany(child => aggregator.ServerCommunicationsProvider.ApplicationManagementService.GetConsumers(child))
                        .Where(IsAllowedConsumer)
                        .Distinct()
                        .ToDictionary(consumer => consumer.Key);
                    return;
                }

                consumers = aggregator.ServerCommunicationsProvider.ApplicationManagementService.GetConsumers(element)
                    .Where(IsAllowedConsumer)
                    .ToDictionary(consumer => consumer.Key);
            });

            var elementKey = GlobalCompoundKey.Create(element.AsAbstractObject);
            foreach (var otherAggregator in RuntimeImplementation.Instance.Aggregators)
            {
                // Skips the caller's own tab, tabs with no active eSpace, and tabs showing the
                // same module as the caller, so the producer is not listed as a consumer of
                // itself.
                if (otherAggregator == aggregator || otherAggregator.ActiveESpace == null ||
                    aggregator.ActiveESpace.Key == otherAggregator.ActiveESpace.Key)
                {
                    continue;
                }

                var otherESpace = otherAggregator.ActiveESpace;
                // A null here means the open module holds no reference to this element, so it is
                // not a consumer and is removed from the server's list.
                if (elementKey.TryGetObject(otherESpace) == null)
                {
                    consumers.Remove(otherESpace.Key);
                    continue;
                }

                // Already listed, or the tab cannot handle its own module key, so nothing is
                // added.
                if (consumers.ContainsKey(otherESpace.Key) || !otherAggregator.Concrete().CanHandleObjectKey(otherESpace.Key))
                {
                    continue;
                }

                consumers.Add(otherESpace.Key, new BasicESpaceInfo { Name = otherESpace.Name, Key = otherESpace.Key });
            }

            return consumers;
        }

        #region Open Producer ESpace

        
        //
        // Open Producer ESpace from Reference
        //
        [ServiceStudio.Commands.Command(InteractionType.ServerMenu, Icon = "ServiceStudio.Common/Images/BridaNia.ico", BypassCommandExecutionLogic = true)]
        public sealed class OpenReferenceElementInProducerESpace : ServerCommand<OpenReferenceElementInProducerESpace, ITopLevelReferenceElement>
        {
            //
            // AppliesTo
            //
            protected override bool InnerAppliesTo(ITopLevelReferenceElement target,
                IPresenter targetPresenter)
            {
                // Offered only for a user-visible element whose enclosing Reference is a plain
                // module reference, not an extension; for a protected producer it is offered only
                // when the protected-modules setting allows that key.
                var visible = target.AsAbstractObject.IsUserVisible;
                if (visible)
                {
                    // Is visible, but which kind of Reference holds this sub-element: the one that was dragged, or an upper level one?
                    var eSpaceReference = ModelExtensions.FindParent<Reference>(target.AsAbstractObject);

                    // FindParent returns the nearest enclosing Reference, which decides the kind
                    // for the element being inspected.
                    if (eSpaceReference.ReferenceKind != ReferenceKind.Reference)
                    {
                        return false;
                    }

                    if (Constants.IsProtectedESpace(eSpaceReference.ReferenceKey))
                    {
                        // Is eSpace Reference, but protected? Offer it only when showing protected and extensions
                        return Settings.Instance.AllowProtectedESpacesAndExtensions(eSpaceReference.ReferenceKey);
                    }

                    return true;
                }

                return false;
            }

            //
            // GetDisplayName
            //
            protected override string GetDisplayName(ITopLevelReferenceElement target,
                IPresenter targetPresenter)
            {
                // The producer name comes from the enclosing Reference; a dedicated constant key
                // gets a fixed looked-up name, while other references get their display name with
                // one looked-up text replaced.
                var publishingReference = ModelExtensions.FindParent<Reference>(target.AsAbstractObject);
                var displayName = publishingReference.ReferenceKey == Constants.ServiceCenterESpaceKey
                    ? StringResources.LookupString(239517)
                    : publishingReference.DisplayName.Replace(StringResources.LookupString(239514), StringResources.LookupString(239512));
                return StringResources.LookupString(239500) + displayName + StringResources.LookupString(239535) +
                       DisplayReferenceAppliesTo(ReferenceKind.Reference);
            }

            //
            // InnerExecute
            //
            protected override CommandResult InnerExecute(ITopLevelReferenceElement target,
                IPresenter targetPresenter)
            {
                // Without a successful login nothing is opened; the command returns null in both
                // outcomes, so the result carries no information.
                if (!ServerOperations.Login(PresenterExtensions.Aggregator(targetPresenter)))
                {
                    return null;
                }

                var eSpaceReference = ModelExtensions.FindParent<Reference>(target.AsAbstractObject);
                // Passing the element's OriginalKey makes the producer tab navigate to the element
                // this reference was made from.
                OpenModuleInAggregator(PresenterExtensions.Aggregator(targetPresenter), eSpaceReference.ReferenceKey, eSpaceReference.Name,
                    target.OriginalKey);
                return null;
            }
        }
        #endregion        
        
        
        #region Open Producer ESpace
        
        //
        // Open Producer ESpace from Reference
        //
        [ServiceStudio.Commands.Command(InteractionType.ServerMenu, BypassCommandExecutionLogic = true)]
        public sealed class OpenProducerESpace : ServerCommand<OpenProducerESpace, Reference>
        {
            //
            // AppliesTo
            //
            protected override bool InnerAppliesTo(Reference target, IPresenter targetPresenter)
            {
                // An extension can only be opened with an external tool; when its installation
                // path lookup returns an empty string the command is hidden.
                if (target.ReferenceKind == ReferenceKind.Extension && StringUtils.IsEmpty(BridaNiaInstallation.GetIntegrationStudioPath()))
                {
                    return false;
                }

                // Same protection rule as for consumers: protected producers are offered only when
                // settings allow that key.
                if (Constants.IsProtectedESpace(target.ReferenceKey))
                {
                    return Settings.Instance.AllowProtectedESpacesAndExtensions(target.ReferenceKey);
                }

                return true;
            }

            protected override Icon GetIcon(Reference target, IPresenter targetPresenter)
            {
                return target.Icon;
            }

            //
            // GetDisplayName
            //
            protected override string GetDisplayName(Reference target, IPresenter targetPresenter)
            {
                // The dedicated constant key gets a fixed looked-up name instead of the
                // reference's display name.
                var displayName = target.ReferenceKey == Constants.ServiceCenterESpaceKey
                    ? StringResources.LookupString(239525)
                    : target.DisplayName;
                // The suffix from DisplayReferenceAppliesTo depends on the reference kind, so
                // module and extension references read differently.
                return StringResources.LookupString(239532) + displayName + StringResources.LookupString(239543) +
                       DisplayReferenceAppliesTo(target.ReferenceKind);
            }

            //
            // InnerExecute
            //
            protected override CommandResult InnerExecute(Reference target, IPresenter targetPresenter)
            {
                if (!ServerOperations.Login(PresenterExtensions.Aggregator(targetPresenter)))
                {
                    return null;
                }
                // Module references open in another tab through OpenModuleInAggregator with no
                // element to select; extensions are passed to the runtime together with the login,
                // the reference key prefixed by a looked-up string, and the external tool path;
                // other kinds do nothing.
                switch (target.ReferenceKind)
                {
                    case ReferenceKind.Reference:
                        OpenModuleInAggregator(PresenterExtensions.Aggregator(targetPresenter), target.ReferenceKey, target.Name, null);
                        break;
                    case ReferenceKind.Extension:
                        Runtime.Instance.OpenExtension(targetPresenter.Aggregator,
                            targetPresenter.Aggregator.ServerCommunicationsProvider.LoginInfo,
                            StringResources.LookupString(239540) + target.ReferenceKey, BridaNiaInstallation.GetIntegrationStudioPath());
                        break;
                    default:
                        //nop
                        break;
                }

                return null;
            }
        }

        #endregion

        #region Open Consumer ESpace(s)

        /// <summary>
        /// Generic base for the open-consumer commands, parameterised by the concrete command and
        /// its target type. It logs in, confirms the module is published, collects and confirms
        /// consumers, and then opens them one at a time in other tabs. Subclasses supply
        /// applicability and display name; they inherit execution, which works from the target's
        /// OwnerESpace.
        /// </summary>
        public abstract class OpenAllConsumers<ConcreteCommandType, TargetType> : AutoRegistryCommand<ConcreteCommandType, TargetType>
            where TargetType : class, ICommandTarget where ConcreteCommandType : OpenAllConsumers<ConcreteCommandType, TargetType>, new()
        {
            /// <summary>
            /// A target outside any module has no consumers, so the command is disabled.
            /// </summary>
            protected override bool InnerCanExecute(TargetType target, IPresenter targetPresenter)
            {
                return target.OwnerESpace != null;
            }

            protected override CommandResult InnerExecute(TargetType target, IPresenter targetPresenter)
            {
                var aggregator = PresenterExtensions.Aggregator(targetPresenter);

                if (!ServerOperations.Login(aggregator))
                {
                    return null;
                }

                // The same looked-up text is the operation name in the not-published message, the
                // no-consumers message and the open-tabs prompt.
                var msg = StringResources.LookupString(239552);
                try
                {
                    var consumers = Runtime.Instance.DoVerySlowOperation(aggregator, StringResources.LookupString(239593),
                        () =>
                        {
                            var eSpaceId = aggregator.ServerCommunicationsProvider.ApplicationManagementService
                                .GetESpaceId(target.OwnerESpace.Key);
                            // An id of zero from the server is treated as not published: the user
                            // is told and null is returned, so nothing is opened.
                            if (eSpaceId == 0)
                            {
                                Runtime.Instance.ShowMessage(aggregator,
                                    PresenterMessageId.NotPublished, new[] { msg });
                                return null;
                            }

                            // May return null when the user cancels the open-tabs prompt, or an
                            // empty sequence when no consumers remain.
                            return GetConsumersAndValidate(aggregator, target.OwnerESpace, msg);
                        }, VerySlowOperationId.LoadConsumers);

                    // Null (not published, or cancelled) skips opening; an empty sequence runs the
                    // loop zero times.
                    if (consumers != null)
                    {
                        // Consumers are opened one after another inside a single slow operation,
                        // each silently and without selecting an element.
                        Runtime.Instance.DoSlowOperation(aggregator, () =>
                            {
                                foreach (var consumerInfo in consumers)
                                {
                                    OpenModuleInAggregator(aggregator, consumerInfo.Key, consumerInfo.Name, null);
                                }
                            });
                    }
                }
                catch (BridaNia.Communication.Identity.Exceptions.CommunicationException e)
                {
                    // Only communication errors from the server calls become a platform server
                    // message here; other exceptions propagate to the caller.
                    Runtime.Instance.ShowPlatformServerMessage(aggregator, e.ToMessageDefinition(aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo));
                }

                return null;
            }
        }

        //
        // Open ALL Consumer ESpace(s)
        //

        [ServiceStudio.Commands.Command(InteractionType.ServerMenu, "ServiceStudio.Presenter/Images/Download.ico", BypassCommandExecutionLogic = true)]
        public class OpenAllConsumers : OpenAllConsumers<OpenAllConsumers, IAggregatorPresenter>
        {
            /// <summary>
            /// Targets the aggregator itself, so execution works on the aggregator's OwnerESpace,
            /// the module currently open.
            /// </summary>
            protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                return StringResources.LookupString(239604);
            }
        }

        //
        // Open ALL Consumer ESpace(s) via EntityDiagram
        //

        [ServiceStudio.Commands.Command(InteractionType.All, Icon = "ServiceStudio.Presenter/Images/Download.ico",
             BypassCommandExecutionLogic = true, ParentDisplayName = "Advanced")]

        public class OpenAllConsumersFromElementFromEntityDiagram : OpenAllConsumers<OpenAllConsumersFromElementFromEntityDiagram, DiagramEntity>
        {
            // ReSharper disable once RedundantNameQualifier
            protected override bool InnerAppliesTo(DiagramEntity target, IPresenter targetPresenter)
            {
                // The diagram variant delegates applicability and display name to the element
                // variant for the diagram's entity; execution is inherited and works from the
                // DiagramEntity's OwnerESpace.
                return AutoRegistryType<OpenAllConsumersFromElement>.Instance.AppliesTo(target.Entity, targetPresenter);
            }

            protected override string GetDisplayName(DiagramEntity target, IPresenter targetPresenter)
            {
                // ReSharper disable once RedundantNameQualifier
                return AutoRegistryType<OpenAllConsumersFromElement>.Instance.GetDisplayName(target.Entity, targetPresenter);
            }
        }

        //
        // Open Consumer(s) of Element
        //
        [ServiceStudio.Commands.Command(InteractionType.ServerMenu, Icon = "ServiceStudio.Presenter/Images/Download.ico", BypassCommandExecutionLogic = true)]
        public class OpenAllConsumersFromElement : OpenAllConsumers<OpenAllConsumersFromElement,
            ITopLevelReferenceableElement>
        {
            //
            // AppliesTo
            //
            protected override bool InnerAppliesTo(ITopLevelReferenceableElement target)
            {
                // Offered only for public elements, and only in debug mode or when running unit
                // tests.
                return target.Public && (Runtime.Instance.DebugMode || Runtime.Instance.RunningUnitTests);
            }

            //
            // GetDisplayName
            //
            protected override string GetDisplayName(ITopLevelReferenceableElement target,
                IPresenter targetPresenter)
            {
                // The element's name has one looked-up text replaced before being framed by two
                // looked-up strings.
                return StringResources.LookupString(239121) +
                       target.AsAbstractObject.Name.Replace(StringResources.LookupString(239138), StringResources.LookupString(239136)) +
                       StringResources.LookupString(239141);
            }
        }
        #endregion

        #region Refresh Open Consumers


        /// <summary>
        /// Refreshes, in each open consumer tab, the references that point at the current module.
        /// Execution runs in two phases: first it records, per consumer, which producer element
        /// each reference maps to and its current signature hash; then each consumer tab applies
        /// renames, deletions and refreshes inside its own context.
        /// </summary>
        [ServiceStudio.Commands.Command(InteractionType.ServerMenu, Icon = "ServiceStudio.Presenter/Images/RefreshReference.ico",
             BypassCommandExecutionLogic = true)]
        public class RefreshAllOpenConsumers : AutoRegistryCommand<RefreshAllOpenConsumers, IAggregatorPresenter>
        {
            // ReSharper disable once RedundantNameQualifier
            protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
            {
#pragma warning disable RCS1223
                // Lists the names of consumer tabs in alphabetical order, joined with two
                // looked-up strings; each call rescans the tabs through
                // GetConsumerESpacePresenters.
                var consumerModuleNames = AcrossTabCommands.GetConsumerESpacePresenters(target)
#pragma warning restore RCS1223
                                                           .Select(x => x.ActiveESpace.Name.Replace(StringResources.LookupString(239244), StringResources.LookupString(239234)))
                                                           .ToList()
                                                           .OrderBy(name => name)
                                                           .ToList()
                                                           .StrCat(StringResources.LookupString(239157), StringResources.LookupString(239178));

                // With no consumer open, a looked-up fallback replaces the empty list in the menu
                // text.
                if (StringUtils.IsEmpty(consumerModuleNames))
                {
                    consumerModuleNames = StringResources.LookupString(239180);
                }

                return StringResources.LookupString(239185) + consumerModuleNames;
            }

            /// <summary>
            /// Enabled when at least one connected tab's module references this module.
            /// </summary>
            protected override bool InnerCanExecute(IAggregatorPresenter target)
            {
                return AcrossTabCommands.GetConsumerESpacePresenters(target).Any();
            }

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                // Name, key and description are captured once here and copied into each consumer's
                // reference later.
                var ownerESpaceKey  = target.OwnerESpace.Key;
                var ownerESpaceName = target.OwnerESpace.Name;
                var descriptionRefresh = target.OwnerESpace.Description;

                // Maps a consumer aggregator's Id to a map from reference element key (as a
                // string) to the producer element and its signature hash. Phase one fills it;
                // phase two reads it per consumer tab.
                var consumerReferences = new Dictionary<string, Dictionary<string, RefreshTarget>>();
                var consumerPresenters = AcrossTabCommands.GetConsumerESpacePresenters(target).ToArray();
                // Phase one runs as a cancellable very slow operation; when DoVerySlowOperation
                // returns false nothing is refreshed. The cancellation token and progress callback
                // are not used inside the delegate.
                if (!RuntimeImplementation.DoVerySlowOperation(target, new VerySlowOperation(VerySlowOperationId.FindingConsumers,
                    StringResources.LookupString(239215), (cancellationToken, reportProgress) =>
                    {
                        // Tabs already closing or closed are skipped, and phase two skips them
                        // again since their state may change in between.
                        foreach (var consumer in consumerPresenters.Where(x => !x.IsClosing && !x.IsClosed))
                        {
                            // Gathers every referenced top-level element under this consumer's
                            // references to the producer module.
                            var lookForRefsToRefresh = consumer.OwnerESpace.References
                                .Where(x => x.ReferenceKey == ownerESpaceKey).SelectMany(x => x.GetAllChildrenOfType<ITopLevelReferenceElement>()).ToArray();
                            foreach (var reference in lookForRefsToRefresh)
                            {
                                // Resolves the reference back to the producer's own element; null
                                // means the producer no longer has that element.
                                var sourceElem = (ITopLevelReferenceableElement)GlobalCompoundKey.Create(reference.AsAbstractObject).TryGetObject(target.ActiveESpace);

                                // Only refreshable source elements are recorded. Any reference
                                // left unrecorded is deleted in phase two if its consumer has at
                                // least one recorded entry.
                                if (sourceElem != null && sourceElem.CanBeRefreshed())
                                {
                                    // Reuses the consumer's existing inner map or starts a new
                                    // one; the assignment below stores a new map. Add throws if
                                    // the same reference key is recorded twice for one consumer.
                                    var consumerPresenter = !consumerReferences.TryGetValue(consumer.Id, out var consumerDictionary) ? new Dictionary<string, RefreshTarget>() : consumerDictionary;
                                    // The hash is taken from the producer side now, so phase two
                                    // can tell whether the consumer's reference is already
                                    // current.
                                    consumerPresenter.Add(reference.AsAbstractObject.Key.ToString(), new RefreshTarget { Element = sourceElem, SignatureHash = target.OwnerESpace.GetFullSignatureHash(sourceElem) });
                                    consumerReferences[consumer.Id] = consumerPresenter;
                                }
                            }
                        }
                    }, false)))
                {
                    return null;
                }

                // Each open consumer refreshes inside its own context and its own very slow
                // operation, so one tab's refresh runs with that tab's state.
                foreach (var consumerPresenter in consumerPresenters)
                {
                    if (consumerPresenter.IsClosing || consumerPresenter.IsClosed)
                    {
                        continue;
                    }
                    consumerPresenter.ExecuteInContext(() =>
                            Runtime.Instance.DoVerySlowOperation(consumerPresenter, StringResources.LookupString(239239), () =>
                            {
                                RefreshAllOpenConsumersInTab(ownerESpaceName, ownerESpaceKey, descriptionRefresh, consumerPresenter, consumerReferences);
                            }, VerySlowOperationId.RefreshAllOpenConsumers), false, true);
                }

                return null;
            }

            /// <summary>
            /// Applies the refresh in a single consumer tab as one named command in that tab's
            /// presenter context. It finds the single reference to the producer, updates its name
            /// and description, and then walks the referenced elements against the map from phase
            /// one. SingleOrDefault throws if the consumer holds more than one reference with that
            /// key.
            /// </summary>
            private void RefreshAllOpenConsumersInTab(string moduleName, ObjectKey originalModuleKey, string originalModuleDescription, IAggregatorPresenter consumerPresenter, Dictionary<string, Dictionary<string, RefreshTarget>> consumerReferences)
            {
                Command.Execute(consumerPresenter.GetPresenterContext(), StringResources.LookupString(239278) + moduleName.Replace(StringResources.LookupString(239268), StringResources.LookupString(239290)) + StringResources.LookupString(239295),
                  () =>
                  {
                      var mainModule = consumerPresenter.OwnerESpace.References.ToArray().SingleOrDefault(reference => reference.ReferenceKey == originalModuleKey);

                      // The consumer no longer references the producer, so there is nothing to
                      // update.
                      if (mainModule is null)
                      {
                          return;
                      }

                      // Name and description are updated even when no element in this consumer
                      // needs refreshing.
                      mainModule.SetName(moduleName);
                      mainModule.Description = originalModuleDescription;

                      // No entry means phase one recorded nothing for this consumer, so its
                      // element references are kept as they are rather than deleted.
                      if (!consumerReferences.TryGetValue(consumerPresenter.Id, out Dictionary<string, RefreshTarget> consumerReverseMap))
                      {
                          return;
                      }                      
                      
                      // ToArray snapshots the children, because deleting references inside the
                      // loop changes the collection being walked.
                      foreach (var reference in mainModule.GetAllChildrenOfType<ITopLevelReferenceElement>().ToArray())
                      {
                          // A reference found in the map is deleted or refreshed below; one not
                          // found is deleted. Example: a consumer references X, Y and Z and phase
                          // one recorded X and Y, so Z is deleted; X is refreshed only if its hash
                          // differs, and Y is removed if it is no longer public.
                          if (consumerReverseMap.TryGetValue(reference.AsAbstractObject.Key.ToString(), out var sourceElemHash))
                          {
                              var sourceElem = sourceElemHash.Element;

                              //it might not be public
                              if (!sourceElem.Public && !reference.Hidden)
                              {
                                  // A hidden reference is kept even when its source is no longer
                                  // public; a visible one is removed with TryDelete(false).
                                  reference.TryDelete(false);
                                  continue;
                              }

                              // Equal hashes mean the reference already matches the producer, so
                              // it is left untouched.
                              if (sourceElem.CanBeRefreshed() && sourceElemHash.SignatureHash != reference.FullSignatureHash)
                              {
                                  sourceElem.RefreshReferenceInConsumer(reference);
                              }
                          }
                          else
                              reference.AsAbstractObject.Delete();
                      }
                  });
            }

            /// <summary>
            /// Pairs a producer element with its full signature hash as taken in phase one, so
            /// phase two compares against the hash from collection time.
            /// </summary>
            internal struct RefreshTarget
            {
                /// <summary>
                /// The producer element a consumer's reference was resolved to.
                /// </summary>
                internal ITopLevelReferenceableElement Element { get; set; }

                /// <summary>
                /// The producer's full signature hash for Element, compared with the reference's
                /// FullSignatureHash.
                /// </summary>
                internal Guid SignatureHash { get; set; }
            }
        }

        /// <summary>
        /// Diagram variant: applicability, display name, can-execute and execution are delegated to
        /// RefreshAllOpenConsumersFromElement, using the diagram's entity.
        /// </summary>
        [ServiceStudio.Commands.Command(InteractionType.All, Icon = "ServiceStudio.Presenter/Images/RefreshReference.ico", BypassCommandExecutionLogic = true,
             ParentDisplayName = "Advanced")]
        public class RefreshAllOpenConsumersFromElementFromEntityDiagram : AutoRegistryCommand<RefreshAllOpenConsumersFromElementFromEntityDiagram, DiagramEntity>
        {
            // ReSharper disable once RedundantNameQualifier
            protected override bool InnerAppliesTo(DiagramEntity target, IPresenter targetPresenter)
            {
                // ReSharper disable once RedundantNameQualifier
                return AutoRegistryType<RefreshAllOpenConsumersFromElement>.Instance.AppliesTo(target.Entity, targetPresenter);
            }

            // ReSharper disable once RedundantNameQualifier
            protected override string GetDisplayName(DiagramEntity target, IPresenter targetPresenter)
            {
                // ReSharper disable once RedundantNameQualifier
                return AutoRegistryType<RefreshAllOpenConsumersFromElement>.Instance.GetDisplayName(target.Entity, targetPresenter);
            }

            // ReSharper disable once RedundantNameQualifier
            protected override bool InnerCanExecute(DiagramEntity target, IPresenter targetPresenter)
            {
                // ReSharper disable once RedundantNameQualifier
                return AutoRegistryType<RefreshAllOpenConsumersFromElement>.Instance.CanExecute(target.Entity, targetPresenter);
            }

            /// <summary>
            /// Passing target.Entity makes the element command resolve consumers of the entity
            /// itself.
            /// </summary>
            protected override CommandResult InnerExecute(DiagramEntity target, IPresenter targetPresenter)
            {
                return AutoRegistryType<RefreshAllOpenConsumersFromElement>.Instance.Execute(target.Entity, targetPresenter);
            }
        }

        /// <summary>
        /// Refreshes one producer element's stale references in other open tabs. A reference counts
        /// as stale when its FullSignatureHash differs from the producer's hash for the element;
        /// references already matching are not listed or touched.
        /// </summary>
        [ServiceStudio.Commands.Command(InteractionType.ServerMenu, Icon = "ServiceStudio.Presenter/Images/RefreshReference.ico", BypassCommandExecutionLogic = true)]
        public class RefreshAllOpenConsumersFromElement : AutoRegistryCommand<RefreshAllOpenConsumersFromElement, ITopLevelReferenceableElement>
        {
            // ReSharper disable once RedundantNameQualifier
            protected override bool InnerAppliesTo(ITopLevelReferenceableElement target)
            {
                // Offered only for public elements, and only in debug mode or when running unit
                // tests.
                return target.Public && (Runtime.Instance.DebugMode || Runtime.Instance.RunningUnitTests);
            }

            /// <summary>
            /// Returns (consumer aggregator, stale reference) pairs. An element that cannot be
            /// refreshed has none. For a passive element its own stale references are collected,
            /// then those of each public direct child mapped to the child reference's parent; the
            /// HashSet holds a pair that it considers equal only once.
            /// </summary>
            private IEnumerable<Pair<IAggregatorPresenter, ITopLevelReferenceElement>> GetConsumersOfElement(ITopLevelReferenceableElement topLevelReferenceableElement)
            {
                if (!topLevelReferenceableElement.CanBeRefreshed())
                {
                    return Enumerable.Empty<Pair<IAggregatorPresenter, ITopLevelReferenceElement>>();
                }

                // Pattern-matching to the passive interface gives access to its direct children,
                // which consumers reference individually.
                if (topLevelReferenceableElement is IPassiveTopLevelReferenceableElement passiveTopLevelReferenceableElement)
                {
                    HashSet<Pair<IAggregatorPresenter, ITopLevelReferenceElement>> res =
                        GetConsumersOfElementGenerator(topLevelReferenceableElement, includePassivePanels: false).LegacyToHashSet();

                    var childrenElements = passiveTopLevelReferenceableElement.AsAbstractObject
                                                .GetDirectChildrenOfType<ITopLevelReferenceableElement>();

                    foreach (var childElement in childrenElements)
                    {
                        if (childElement.Public)
                        {
                            // includePassivePanels true makes the generator return the parent of
                            // the child's reference, which is the consumer's copy of the passive
                            // element.
                            res.AddRange(GetConsumersOfElementGenerator(childElement, includePassivePanels: true));

                        }
                    }

                    return res;
                }

                // Non-passive elements return the lazy query directly, so it is re-evaluated each
                // time it is enumerated.
                return GetConsumersOfElementGenerator(topLevelReferenceableElement, includePassivePanels: false);
            }

            /// <summary>
            /// Builds a lazy query over open tabs: for each tab showing a module other than the
            /// producer, it resolves the element's global key in that module and keeps the match
            /// only when its FullSignatureHash differs from the producer's hash. When
            /// includePassivePanels is true, the reference's parent is paired instead of the
            /// reference itself.
            /// </summary>
            private IEnumerable<Pair<IAggregatorPresenter, ITopLevelReferenceElement>> GetConsumersOfElementGenerator(ITopLevelReferenceableElement topLevelReferenceableElement, bool includePassivePanels)
            {
                GlobalCompoundKey originalElemKey = GlobalCompoundKey.Create(topLevelReferenceableElement.AsAbstractObject);
                // The producer hash is computed once when the query is built and compared against
                // every consumer's reference.
                Guid signatureHash = topLevelReferenceableElement.AsAbstractObject.OwnerESpace
                                                                 .GetFullSignatureHash(topLevelReferenceableElement);

                return RuntimeImplementation.Instance.Aggregators
                                            .Select(x => new { AggregatorPresenter = x, ActiveESpace = x.ActiveESpace })
                                            .Where(x =>
                                             x.ActiveESpace is not null &&
                                             x.ActiveESpace.Key != topLevelReferenceableElement.AsAbstractObject.OwnerESpace.Key)
                                            .Select(x =>
                                                new
                                                {
                                                    AggregatorPresenter = x.AggregatorPresenter,
                                                    Element = (ITopLevelReferenceElement) originalElemKey.TryGetObject(x.ActiveESpace) // get cross-refs, in every eSpace
                                                })
                                            .Where(x => x.Element is not null &&
                                                        (x.Element.FullSignatureHash != signatureHash))
                                            .Select(x =>
                                                Pair.Create(
                                                    x.AggregatorPresenter,
                                                    includePassivePanels ? (ITopLevelReferenceElement)x.Element.AsAbstractObject.GetParent() : x.Element));
            }

            // ReSharper disable once RedundantNameQualifier
            protected override string GetDisplayName(ITopLevelReferenceableElement target, IPresenter targetPresenter)
            {
                // Lists the names of consumer modules holding stale references, sorted
                // alphabetically; a module appears once per stale reference it holds.
                var consumerModuleNames = GetConsumersOfElement(target)
                                          .Select(x => x.First.ActiveESpace.Name.Replace(StringResources.LookupString(239353), StringResources.LookupString(239359)))
                                          .ToList()
                                          .OrderBy(name => name)
                                          .ToList()
                                          .StrCat(StringResources.LookupString(239307), StringResources.LookupString(239304));

                // With no stale references a looked-up fallback replaces the empty list.
                if (StringUtils.IsEmpty(consumerModuleNames))
                {
                    consumerModuleNames = StringResources.LookupString(239298);
                }
                return StringResources.LookupString(239319) + target.AsAbstractObject.Name.Replace(StringResources.LookupString(239340), StringResources.LookupString(239330)) + StringResources.LookupString(239335) + consumerModuleNames;
            }

            /// <summary>
            /// Enabled only while at least one open tab holds a stale reference to this element.
            /// </summary>
            protected override bool InnerCanExecute(ITopLevelReferenceableElement target)
            {
                return GetConsumersOfElement(target).Any();
            }

            /// <summary>
            /// Materializes the stale pairs once inside a slow operation, then refreshes each one
            /// as a separate named command in the context of the consumer that owns the reference.
            /// </summary>
            protected override CommandResult InnerExecute(ITopLevelReferenceableElement target, IPresenter targetPresenter)
            {
                Runtime.Instance.DoSlowOperation(targetPresenter.Aggregator, () =>
                {
                    var consumers = GetConsumersOfElement(target).ToArray();

                    foreach (var consumer in consumers)
                    {
                        // The command name is built from looked-up strings around the element's
                        // name, with one looked-up text replaced.
                        Command.Execute(consumer.First.GetPresenterContext(), StringResources.LookupString(239356) + target.AsAbstractObject.Name.Replace(StringResources.LookupString(237834), StringResources.LookupString(237832)) + StringResources.LookupString(237837), () =>
                        {
                            target.RefreshReferenceInConsumer(consumer.Second);
                        });
                    }
                });

                return null;
            }
        }

        #endregion

        #region Find Usages in EVERY ESpace

        /// <summary>
        /// Results-pane button that opens a remote consumer module and runs find usages in it.
        /// </summary>
        [ServiceStudio.Commands.Command(InteractionType.FindResultsPaneButton, "Open and Find Usages", "ServiceStudio.Presenter/Images/Find.ico", BypassCommandExecutionLogic = true)]
        public sealed class OpenAndFindUsages : AutoRegistryCommand<OpenAndFindUsages, FindConsumersResultsPaneEntry>
        {
            //
            // AppliesTo
            //
            protected override bool InnerAppliesTo(FindConsumersResultsPaneEntry target)
            {
                // Local entries are already searched in an open module, so the button is offered
                // only for remote ones.
                return !target.IsLocal;
            }

            protected override CommandResult InnerExecute(FindConsumersResultsPaneEntry target, IPresenter targetPresenter)
            {
                // The presenter is cast to the results pane; the cast throws if the command runs
                // from any other presenter.
                var findConsumersPeek = (IFindConsumersResultsPanePresenter)targetPresenter;
                // The pane's opened-modules counter is increased before the module is requested.
                findConsumersPeek.IncreaseOpenedModulesCounter();

                // Opening and searching are delegated to FindInModule, which opens the module in
                // another tab.
                AutoRegistryType<FindUsagesInAllESpaces>.Instance.FindInModule(target.SearchObject, target.eSpaceName, target.eSpaceKey, PresenterExtensions.Aggregator(targetPresenter));

                return null;
            }
        }

        // Abstract class to all the "Find Usages in Every ESpace" commands
        [ServiceStudio.Commands.Command(InteractionType.ServerMenu, "", "ServiceStudio.Presenter/Images/FindAll.ico",
         BypassCommandExecutionLogic = true)]
        public abstract class FindUsagesInAllESpacesFromParent<ConcreteCommandType, TargetType> : AutoRegistryCommand<ConcreteCommandType, TargetType, AnyRuntimeApplier>
     where ConcreteCommandType : FindUsagesInAllESpacesFromParent<ConcreteCommandType, TargetType>, new() where TargetType : class, ICommandTarget, IObject
        {
            //
            // GetDisplayName
            // 
            protected override string GetDisplayName(TargetType target, IPresenter targetPresenter)
            {
                return StringResources.LookupString(237849);
            }

            //
            // AppliesTo
            //
            // ReSharper disable once RedundantNameQualifier
            protected override bool InnerAppliesTo(TargetType target, IPresenter targetPresenter)
            {
                // Applicability is decided for the target's parent, the top-level element, while
                // execution below passes the target itself; FindMatchingObject then maps the child
                // kind into each consumer.
                return AutoRegistryType<FindUsagesInAllESpaces>.Instance.AppliesTo(target.GetParent().AsAbstractObject(), targetPresenter) ;
            }

            //
            // InnerExecute
            //
            // ReSharper disable once RedundantNameQualifier
            protected override CommandResult InnerExecute(TargetType target, IPresenter targetPresenter)
            {
                // The AbstractObject overload of Execute lets child objects such as attributes and
                // actions reach the shared search.
                return AutoRegistryType<FindUsagesInAllESpaces>.Instance.Execute(target.AsAbstractObject, targetPresenter);
            }

            /// <summary>
            /// Shares the all-modules find usages shortcut with the other find commands.
            /// </summary>
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.FindUsagesAllModulesShortcutKey;
            }
        }

        /// <summary>
        /// Entity-action variant, adding an extra restriction based on the parent entity.
        /// </summary>
        public class FindUsagesInAllESpacesFromEntityAction : FindUsagesInAllESpacesFromParent<FindUsagesInAllESpacesFromEntityAction, IEntityAction>
        {
            // ReSharper disable once RedundantNameQualifier
            protected override bool InnerAppliesTo(IEntityAction target, IPresenter targetPresenter)
            {
                var available = base.InnerAppliesTo(target, targetPresenter);

                // disable actions that at server only can be used in supporting exposed entities non read-only
                var forbidden = ((AbstractEntity)target.GetParent()).ExposeReadOnly && target is not GetEntity;
                // Available only when the parent element qualifies and the action is not excluded
                // by the read-only rule above.
                return available && !forbidden;
            }
        }

        /// <summary>
        /// Like the following classes, this only binds the generic base to one child kind;
        /// FindMatchingObject holds a matching case for each of these kinds.
        /// </summary>
        public class FindUsagesInAllESpacesFromRoleAction : FindUsagesInAllESpacesFromParent<FindUsagesInAllESpacesFromRoleAction, IRoleAction>
        {
        }

        public class FindUsagesInAllESpacesFromStaticRecord : FindUsagesInAllESpacesFromParent<FindUsagesInAllESpacesFromStaticRecord, StaticRecord>
        {
        }

        public class FindUsagesInAllESpacesFromEntityAttribute : FindUsagesInAllESpacesFromParent<FindUsagesInAllESpacesFromEntityAttribute, EntityAttribute>
        {
        }

        public class FindUsagesInAllESpacesFromStructureAttribute : FindUsagesInAllESpacesFromParent<FindUsagesInAllESpacesFromStructureAttribute, StructureAttribute>
        {
        }

        /// <summary>
        /// Diagram variant that searches for the diagram's entity, with its own looked-up display
        /// name.
        /// </summary>
        [ServiceStudio.Commands.Command(InteractionType.All, "", "ServiceStudio.Presenter/Images/FindAll.ico", BypassCommandExecutionLogic = true,
             ParentDisplayName = "Advanced")]
        public class FindUsagesInAllESpacesFromEntityDiagram : AutoRegistryCommand<FindUsagesInAllESpacesFromEntityDiagram, DiagramEntity>
        {
            protected override string GetDisplayName(DiagramEntity target, IPresenter targetPresenter)
            {
                return StringResources.LookupString(237861);
            }

            // ReSharper disable once RedundantNameQualifier
            protected override bool InnerAppliesTo(DiagramEntity target, IPresenter targetPresenter)
            {
                // ReSharper disable once RedundantNameQualifier
                return AutoRegistryType<FindUsagesInAllESpaces>.Instance.AppliesTo(target.Entity, targetPresenter);
            }

            /// <summary>
            /// Execution goes through the AbstractObject overload with the diagram's entity.
            /// </summary>
            protected override CommandResult InnerExecute(DiagramEntity target, IPresenter targetPresenter)
            {
                return AutoRegistryType<FindUsagesInAllESpaces>.Instance.Execute(target.Entity, targetPresenter);
            }

            /// <summary>
            /// Uses the same shortcut as the element command.
            /// </summary>
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.FindUsagesAllModulesShortcutKey;
            }
        }

        //
        // Find Usages of Object inside every consumer ESpace
        //
        [ServiceStudio.Commands.Command(InteractionType.ServerMenu, "", "ServiceStudio.Presenter/Images/FindAll.ico", BypassCommandExecutionLogic = true,
          ShortcutDescription = "Find usages of the selected element in all modules", ShortcutGroup = ShortcutGroup.SearchAndNavigation,
             ShortcutPosition = 4)]
        public class FindUsagesInAllESpaces : AutoRegistryCommand<FindUsagesInAllESpaces, ITopLevelReferenceableElement>
        {
            /// <summary>
            /// A fixed looked-up display name is used regardless of target.
            /// </summary>
            protected override string GetDisplayName(ITopLevelReferenceableElement target, IPresenter targetPresenter)
            {
                return StringResources.LookupString(237889);
            }

            /// <summary>
            /// Offered for public elements that are not passive; passive elements are handled
            /// through their children instead.
            /// </summary>
            protected override bool InnerAppliesTo(ITopLevelReferenceableElement target)
            {
                return target.Public && target is not IPassiveTopLevelReferenceableElement;
            }

            /// <summary>
            /// Opens moduleKey silently in another tab and, once it is that tab's active module,
            /// finds the counterpart of target there and runs the ordinary FindUsages command on
            /// it. The search is skipped when no counterpart exists or it is not user-visible.
            /// </summary>
            public void FindInModule(AbstractObject target, string moduleName, ObjectKey moduleKey, IAggregatorPresenter aggregator)
            {
                OpenModuleInAggregator(aggregator, moduleKey, moduleName, null, true, moduleAggregator =>
                {
                    if (moduleAggregator == null)
                    {
                        return;
                    }

                    var targetInModule = FindMatchingObject(target, moduleAggregator.ActiveESpace);
                    if (targetInModule != null && targetInModule.IsUserVisible)
                    {
                        AutoRegistryType<FindCommands.FindUsages>.Instance.Execute((ICommandTarget)targetInModule, moduleAggregator);
                    }
                });
            }

            /// <summary>
            /// Maps an object from the producer module to its copy in eSpace. The target must be,
            /// or have as parent, a top-level referenceable element, since the element key is built
            /// from that element.
            /// </summary>
            [DoNotObfuscate]
            internal static AbstractObject FindMatchingObject(AbstractObject target, ESpace eSpace)
            {
                AbstractObject res = null;

                // For child objects such as attributes, actions and static records, the key is
                // taken from the enclosing referenceable element.
                var element = target as ITopLevelReferenceableElement ??
                              target.GetParent() as ITopLevelReferenceableElement;

                GlobalCompoundKey elementKey = GlobalCompoundKey.Create(element.AsAbstractObject);
                // Top-level elements resolve directly. Static records and attributes are matched
                // by OriginalKey among the counterpart's children; entity and role actions by
                // AbstractObjectKind. Other kinds return null. A counterpart of an unexpected type
                // makes the cast throw, and SingleOrDefault throws on more than one match.
                switch (target)
                {
                    case ITopLevelReferenceableElement:
                        res = elementKey.TryGetObject(eSpace);
                        break;
                    case StaticRecord:
                        res = ((ReferenceEntity)elementKey.TryGetObject(eSpace))?.StaticRecords
                                .SingleOrDefault(referenceStaticRecord =>
                                    referenceStaticRecord.OriginalKey == target.Key);
                        break;
                    case EntityAttribute:
                        res = ((ReferenceEntity)elementKey.TryGetObject(eSpace))?.Attributes.SingleOrDefault(
                            referenceEntityAttribute =>
                                referenceEntityAttribute.OriginalKey == target.Key);
                        break;
                    case StructureAttribute:
                        res = ((ReferenceStructure)elementKey.TryGetObject(eSpace))?.Attributes.SingleOrDefault(
                            referenceEntityAttribute =>
                                referenceEntityAttribute.OriginalKey == target.Key);
                        break;
                    case IEntityAction:
                        res = ((ReferenceEntity)elementKey.TryGetObject(eSpace))?.EntityActions.SingleOrDefault(
                            referenceEntityAction =>
                                referenceEntityAction.AbstractObjectKind == target.AbstractObjectKind);
                        break;
                    case IRoleAction:
                        res = ((AbstractRole)elementKey.TryGetObject(eSpace))?.RoleActions.SingleOrDefault(
                            referenceEntityAction =>
                                referenceEntityAction.AbstractObjectKind == target.AbstractObjectKind);
                        break;
                    default:
                        break;
                }

                return res;
            }

            /// <summary>
            /// Accepts any AbstractObject, so the parent-based and diagram commands can pass child
            /// objects into the same search.
            /// </summary>
            public CommandResult Execute(AbstractObject target, IPresenter targetPresenter)
            {
                return InnerExecute(target, targetPresenter);
            }

            /// <summary>
            /// Converts the typed target so the static AbstractObject overload does the work.
            /// </summary>
            protected override CommandResult InnerExecute(ITopLevelReferenceableElement target, IPresenter targetPresenter)
            {
                return InnerExecute(target.AsAbstractObject, targetPresenter);
            }

            /// <summary>
            /// Downloads the consumer's module file through the download service, with
            /// cancellation, and returns its raw bytes; the caller treats null or empty data as
            /// nothing to search.
            /// </summary>
            private static byte[] GetRemoteFile(ObjectKey eSpaceKey, IAggregatorPresenter targetPresenter, CancellationToken cancellationToken)
            {
                var file = targetPresenter.ServerCommunicationsProvider.DownloadService.DownloadESpace(0, eSpaceKey, cancellationToken);
                return file.Data;
            }

            /// <summary>
            /// Main cross-module search. It logs in, loads consumers in a very slow operation, and
            /// records how long that took. With no consumers it reports this and falls back to find
            /// usages in the current module. Otherwise it opens a results pane and searches on a
            /// background task: the current module first, then consumers that are either open in
            /// tabs or downloaded and loaded. It returns null at once without waiting.
            /// </summary>
            private static CommandResult InnerExecute(AbstractObject target, IPresenter targetPresenter)
            {
                // The timing starts before login, so the recorded duration includes the login step
                // as well as loading consumers.
                var usageCollection1 = DateTime.UtcNow;

                var aggregator = PresenterExtensions.Aggregator(targetPresenter);

                // Child objects are resolved to their enclosing referenceable element, which
                // GetConsumers works from.
                var element = target as ITopLevelReferenceableElement ?? target.GetParent() as ITopLevelReferenceableElement;

                IEnumerable<KeyValuePair<ObjectKey, BasicESpaceInfo>>
                    consumers = null;
                
                if (!ServerOperations.Login(aggregator))
                {
                    return null;
                }

                try
                {
                    // OrderBy is lazy, so consumers is a sorted view over the map that re-sorts
                    // each time it is enumerated: by IsEmpty, by the pane mapping and by both
                    // parallel stages.
                    Runtime.Instance.DoVerySlowOperation(aggregator, StringResources.LookupString(237933),
                            () => consumers = GetConsumers(aggregator, element).OrderBy(csm => csm.Value.Name),
                        VerySlowOperationId.LoadFindUsagesConsumers);
                }
                catch (BridaNia.Communication.Identity.Exceptions.CommunicationException e)
                {
                    // A communication error ends the command after showing the platform server
                    // message; no duration is recorded in that case.
                    Runtime.Instance.ShowPlatformServerMessage(aggregator, e.ToMessageDefinition(aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo));
                    return null;
                }

                var telemetryMillis = StringResources.LookupString(237944);
                var usageCollection2 = DateTime.UtcNow;

                // The duration is recorded even when consumers was not assigned.
                SSTelemetry.Statistics.Duration(telemetryMillis, usageCollection2.Subtract(usageCollection1));

                // consumers stays null if the slow operation did not assign it; then no search is
                // started.
                if (consumers != null)
                {
                    string originModuleName = StringResources.LookupString(237958);

                    // With no consumers the user is told, and the command falls back to the
                    // ordinary single-module find usages.
                    if (consumers.IsEmpty())
                    {
                        Runtime.Instance.ShowMessage(aggregator, PresenterMessageId.NoUsages, new []{ originModuleName, element.AsAbstractObject.Name });
                        return AutoRegistryType<FindCommands.FindUsages>.Instance.Execute((ICommandTarget)target, targetPresenter);
                    }

                    // Hand-off queue between the two stages: each item is a consumer key plus the
                    // storage holding that consumer's downloaded file, taken first in, first out.
                    BlockingCollection<Pair<ObjectKey, IStorage>> blockingStorageToLoadESpace = new(new ConcurrentQueue<Pair<ObjectKey, IStorage>>());
                    // One source cancels both stages; the results pane receives its Cancel as the
                    // stop callback.
                    CancellationTokenSource cancellationToConsumersSource = new ();

                    // Pane entries: the owner module first, under a looked-up label, then each
                    // consumer's key and name in name order.
                    IEnumerable<Pair<ObjectKey, string>> consumersMapping =
                        target.OwnerESpace.ToEnumerable().Select(ownerESpace => Pair.Create(ownerESpace.Key, StringResources.LookupString(238031)))
                              .Concat(consumers.Select(csm => csm.Value).Select(info => Pair.Create(info.Key, info.Name)));

                    var resultsPane = aggregator.BottomPanePresenter.GetFindConsumersResultsPanePresenter(target, ((ICommandTarget)element).OwnerESpace, () =>
                                                                                                                                         cancellationToConsumersSource.Cancel(), originModuleName, consumersMapping);

                    // Errors raised after cancellation are ignored; others are reported silently
                    // as crash telemetry and do not interrupt the user.
                    Action<Exception> serverExceptionHandleAction = exception =>
                    {
                        if (cancellationToConsumersSource.IsCancellationRequested)
                        {
                            return;
                        }

                        SSTelemetry.Error.Crash(exception, false,
                                                        ExceptionType.SerializedCommand.ToString(),
                                                        null,
                                                        CrashExperience.Silent.ToString());
                    };

                    // Runs the whole search off the calling thread, so the command returns before
                    // any results arrive.
                    TaskRunnerProvider.Instance.Run(() =>
                    {
                        // The current module is searched first and its end reported, before any
                        // consumer work starts.
                        FindCommands.FindInObject(PresenterExtensions.Aggregator(targetPresenter), target, resultsPane, false, true, default(CancellationToken));
                        resultsPane.HandleFindEnd(target.OwnerESpace.Key);

                        try
                        {
                            var downloadTask = TaskRunnerProvider.Instance.Run(() =>
                            {
                                // Download stage, at most four at a time. Each consumer gets its
                                // own new storage; consumers already open in a tab are searched
                                // directly inside FindUsagesInRemoteConsumer and add nothing to
                                // the queue.
                                Parallel.ForEach(consumers,
                                    new ParallelOptions { CancellationToken = cancellationToConsumersSource.Token, MaxDegreeOfParallelism = 4 },
                                    consumer =>
                                    {
                                        IStorage storageWhereConsumerESpaceIsDownloaded =
                                            Storage.NewStorageWithExtension(StringResources.LookupString(238023));

                                        FindUsagesInAllESpaces.FindUsagesInRemoteConsumer(target,
                                            consumer, aggregator, blockingStorageToLoadESpace,
                                            cancellationToConsumersSource,
                                            resultsPane, serverExceptionHandleAction, storageWhereConsumerESpaceIsDownloaded);
                                    });

                                // CompleteAdding lets waiting loaders stop. Example: five
                                // consumers, two already open in tabs, so three items are queued;
                                // the loader stage still runs five iterations, and the last two
                                // TryTake calls return false only because adding is complete.
                                // Otherwise they would wait until cancellation.
                                blockingStorageToLoadESpace.CompleteAdding();
                            }).ContinueWith(task => serverExceptionHandleAction((Exception) task.Exception), TaskContinuationOptions.OnlyOnFaulted);

                            // Load stage, at most two at a time, with one iteration per consumer;
                            // each iteration takes at most one queued download and loads it as an
                            // unregistered eSpace from its storage path.
                            var loadTask = TaskRunnerProvider.Instance.Run(() =>
                            {
                                Parallel.ForEach(consumers,
                                    new ParallelOptions { CancellationToken = cancellationToConsumersSource.Token, MaxDegreeOfParallelism = 2 },
                                    consumer =>
                                    {
                                        FindUsagesInLocalESpace(target, blockingStorageToLoadESpace,
                                            cancellationToConsumersSource, resultsPane, serverExceptionHandleAction, storagePath => ESpace.LoadUnregistered(storagePath, null, null));
                                    });
                            }).ContinueWith(task => serverExceptionHandleAction((Exception) task.Exception), TaskContinuationOptions.OnlyOnFaulted);

                            // Both tasks are OnlyOnFaulted continuations, which end Canceled when
                            // their stage succeeds, so WaitAll normally ends by throwing an
                            // AggregateException after both finish; the empty catch absorbs it.
                            // Cancelling the shared token ends the wait with
                            // OperationCanceledException instead.
                            Task.WaitAll(new[] { downloadTask, loadTask }, cancellationToConsumersSource.Token);
                        }
                        catch (OperationCanceledException)
                        {
                        }
                        catch (AggregateException)
                        {
                        }
                        finally
                        {
                            // The final pane status depends only on whether cancellation was
                            // requested, not on whether individual consumers failed.
                            if (cancellationToConsumersSource.Token.IsCancellationRequested)
                            {
                                resultsPane.NotifyFindStopped();
                            }
                            else
                            {
                                resultsPane.NotifyFindCompleted();
                            }
                        }
                    });
                }
                return null;
            }

            /// <summary>
            /// Takes one downloaded consumer from the queue, waiting until an item arrives, adding
            /// is complete, or the token is cancelled; then it loads the module with the supplied
            /// loader and searches it. Load or search failures mark that consumer as failed in the
            /// pane and go to the error handler.
            /// </summary>
            [DoNotObfuscate]
            internal static void FindUsagesInLocalESpace(AbstractObject target, BlockingCollection<Pair<ObjectKey, IStorage>> blockingStorageToLoadESpace,
                CancellationTokenSource cancellationToConsumersSource, IFindConsumersResultsPanePresenter resultsPane, Action<Exception> exceptionHandleAction, Func<string, ESpace> eSpaceLoad)
            {
                if (blockingStorageToLoadESpace.TryTake(out Pair<ObjectKey, IStorage> consumerStorage, -1, cancellationToConsumersSource.Token))
                {
                    try
                    {
                        // The loaded eSpace is disposed by the using declaration once this method
                        // returns, whether or not the search ran.
                        using var consumerESpace = eSpaceLoad(consumerStorage.Second.StoragePath);

                        // Cancellation arriving during a load skips the search for this consumer.
                        if (cancellationToConsumersSource.Token.IsCancellationRequested)
                        {
                            return;
                        }

                        CheckForTargetInSideESpace(target, consumerESpace, resultsPane);
                        // The download storage is disposed once the search has finished.
                        consumerStorage.Second.Dispose();
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch (Exception e)
                    {
                        // The false flag marks a non-communication error; in the shown code true
                        // is passed only for communication failures during download.
                        resultsPane.HandleFindError(consumerStorage.First, false);
                        exceptionHandleAction(e);
                    }
                }
            }

            /// <summary>
            /// Searches one consumer module for the counterpart of target and reports the end of
            /// that module. Results go through the aggregator of the pane's parent presenter.
            /// HandleFindEnd is called whether or not a visible counterpart was found.
            /// </summary>
            private static void CheckForTargetInSideESpace(AbstractObject target, ESpace consumerESpace,
                IFindConsumersResultsPanePresenter consumerIFrame)
            {
                var targetInConsumer = FindMatchingObject(target, consumerESpace);

                if (targetInConsumer != null && targetInConsumer.IsUserVisible)
                {
                    FindCommands.FindInObject(PresenterExtensions.Aggregator(((IPresenter)consumerIFrame).ParentPresenter), targetInConsumer, consumerIFrame, false, true, default(CancellationToken));
                }

                consumerIFrame.HandleFindEnd(consumerESpace.Key);
            }

            /// <summary>
            /// Handles one consumer in the download stage. If a tab already shows that module, it
            /// is searched in place and nothing is queued. Otherwise its file is downloaded into
            /// the given storage and queued for the load stage. Cancellation or an empty download
            /// queues nothing. Failures mark the consumer in the pane, with the flag set to true
            /// only for communication errors.
            /// </summary>
            [DoNotObfuscate]
            internal static void FindUsagesInRemoteConsumer(AbstractObject target, KeyValuePair<ObjectKey, BasicESpaceInfo> consumer,
                IAggregatorPresenter aggregator, BlockingCollection<Pair<ObjectKey, IStorage>> blockingStorageToLoadESpace,
                CancellationTokenSource cancellationToConsumersSource, IFindConsumersResultsPanePresenter resultsPane, Action<Exception> exceptionHandleAction,
                IStorage storageWhereConsumerESpaceIsDownloaded)
            {
                try
                {   
                    // Any tab whose active eSpace has the consumer's key counts, including the
                    // caller's own tab.
                    var consumerInstanceInOtherAggregator = RuntimeImplementation.Instance.Aggregators
                                                                                 .Select(a => a.ActiveESpace)
                                                                                 .FirstOrDefault(e => e != null && e.Key == consumer.Key);

                    if (consumerInstanceInOtherAggregator == null)
                    {
                        var cancellationToken = cancellationToConsumersSource.Token;
                        var downloadedESpaceBytes = GetRemoteFile(consumer.Value.Key, aggregator, cancellationToken);
                        // Checking cancellation after the download avoids writing and queueing a
                        // file nobody will load.
                        if (cancellationToken.IsCancellationRequested || downloadedESpaceBytes.IsNullOrEmpty())
                        {
                            return;
                        }
                        // The whole byte array is written to the storage's stream in one call.
                        storageWhereConsumerESpaceIsDownloaded.Write(stream => stream.Write(downloadedESpaceBytes, 0, downloadedESpaceBytes.Length));
                        // Adding with the token makes cancellation end the wait, raising
                        // OperationCanceledException, which the first catch below absorbs.
                        blockingStorageToLoadESpace.Add(Pair.Create(consumer.Value.Key, storageWhereConsumerESpaceIsDownloaded), cancellationToken);
                    }
                    else
                    {
                        CheckForTargetInSideESpace(target, consumerInstanceInOtherAggregator, resultsPane);
                    }
                }
                catch (OperationCanceledException)
                {
                }
                catch (BridaNia.Communication.Identity.Exceptions.CommunicationException)
                {
                    // Communication failures only mark the consumer in the pane; no message is
                    // shown.
                    resultsPane.HandleFindError(consumer.Key, true);
                }
                catch (IOException ioExc)
                {
                    // File errors mark the consumer and also show the user a message with the
                    // exception's message and full text.
                    string errorMessage = StringResources.LookupString(237987);
                    resultsPane.HandleFindError(consumer.Key, false);
                    Runtime.Instance.ShowMessage(aggregator, PresenterMessageId.CustomObject_Error, new[] { errorMessage, ioExc?.Message, ioExc?.ToString() });
                }
                catch (Exception ex)
                {
                    // Other failures mark the consumer and go to the shared handler, which reports
                    // them silently unless the search was cancelled.
                    resultsPane.HandleFindError(consumer.Key, false);
                    exceptionHandleAction(ex);
                }
            }

            /// <summary>
            /// The same all-modules shortcut is used by the parent-based and diagram find commands.
            /// </summary>
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mapping)
            {
                return mapping.FindUsagesAllModulesShortcutKey;
            }
        }

        #endregion
    }
}
