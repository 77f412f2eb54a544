/*
 * Converts the active module to another segmentation kind by switching its kind, saving a copy to
 * a temporary file, closing the current aggregator and reopening that copy in its place. Derived
 * commands supply the target kind and count the elements that kind forbids through
 * GetElementsNotAllowedForModuleKind, and hook in through virtual members such as
 * PrepareApplicationInfo, PrepareForConversion, GetInitialTreeTab and OnConverted. InnerExecute
 * refuses an invalid module, shows forbidden elements as a counted list built by the
 * CollectInstances helpers and ReportElementKind, or, after confirmation, runs the
 * save-close-reopen sequence. The reopened module then goes through OnAfterConversion for
 * verification, telemetry and an optional publish. AppCanBeConvertedTo and ConvertAppTo are
 * offered to derived classes to check and change the owner application's kind on the server.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.Commands
{
    public abstract partial class AbstractConvertModuleCommand<ConcreteConvertModule> : AutoRegistryCommand<ConcreteConvertModule, IAggregatorPresenter>
        where ConcreteConvertModule : AutoRegistryCommand<ConcreteConvertModule, IAggregatorPresenter>, new()
    {
        /// <summary>
        /// Kind the module is switched to for the temporary save. It also names the kind in every
        /// message and forms part of the result telemetry event name. It is set only by the
        /// constructor.
        /// </summary>
        protected BridaNia.MetaModel.Enumerations.SegmentationKind TargetModuleKind;
        /// <summary>
        /// Passed as forcePublish to the static OnAfterConversion. When true, a converted module
        /// that verifies without errors is published without asking the user.
        /// </summary>
        protected bool ForceRepublish;

        private const string fetchingApplicationDetails = "Fetching application details...";
        private const string convertingTo = "Converting '{0}' to {1}...";

        /// <summary>
        /// Returns counts of forbidden elements keyed by report kind. An empty dictionary is the
        /// only case in which InnerExecute offers conversion. Each entry becomes one line of the
        /// report built by GenerateForbiddenElementsReport.
        /// </summary>
        public abstract Dictionary<ReportElementKind, int> GetElementsNotAllowedForModuleKind(ESpace espace);

        protected AbstractConvertModuleCommand(BridaNia.MetaModel.Enumerations.SegmentationKind targetModuleKind, bool forceRepublish)
        {
            this.TargetModuleKind = targetModuleKind;
            this.ForceRepublish = forceRepublish;
        }

        /// <summary>
        /// InnerExecute reads target.ActiveESpace without a null check, so this test is what keeps
        /// it from running with no module open.
        /// </summary>
        protected override bool InnerAppliesTo(IAggregatorPresenter target)
        {
            return target.ActiveESpace != null;
        }

        /// <summary>
        /// Flow: validity check, the PrepareApplicationInfo hook, the forbidden-element check, then
        /// either confirmation and conversion or a report. The result is null on every path;
        /// outcomes reach the user only through messages and telemetry.
        /// </summary>
        protected override CommandResult InnerExecute(IAggregatorPresenter target, IPresenter targetPresenter)
        {
            var aggregator = targetPresenter.Aggregator();

            var espace = target.ActiveESpace;

            // An invalid module is refused before any server lookup or change.
            if (!espace.IsValid)
            {
                Runtime.Instance.ShowMessage(aggregator, PresenterMessageId.ConvertModule_Invalid, SegmentationKindExtensions.DisplayName(this.TargetModuleKind));
                return null;
            }

            ApplicationInfo applicationInfo;

            bool canProceedToConversion;

            // The base implementation always allows conversion and yields a null applicationInfo.
            // Overrides can stop the command here, and whatever they return is handed unchanged to
            // OnConverted at the very end.
            PrepareApplicationInfo(target, targetPresenter, out applicationInfo, out canProceedToConversion);

            if (!canProceedToConversion)
            {
                return null;
            }

            // Computed on the original module, after any PrepareApplicationInfo check and before
            // anything is changed.
            var elementsNotAllowed = GetElementsNotAllowedForModuleKind(espace);

            // Conversion is offered only when the target kind permits every element; otherwise the
            // counts are sent to telemetry and shown as a report.
            if (elementsNotAllowed.Count == 0)
            {
                // Only a Yes answer converts. Any other answer falls to the else branch, which
                // records a cancellation event and changes nothing.
                if (Runtime.Instance.ShowMessage(aggregator, PresenterMessageId.ConvertModule_Valid,
                        SegmentationKindExtensions.DisplayName(target.ActiveESpace.ESpaceType), SegmentationKindExtensions.DisplayName(this.TargetModuleKind)) == ShowMessageResult.Yes)
                {
                    // These locals are declared outside the lambda so the values assigned inside
                    // it are still readable after Command.Execute returns, when the module is
                    // reloaded.
                    string temporaryPath = null;
                    string originalSavePath = null;
                    BridaNia.ObjectKeys.ObjectKey ownerKeyOfOriginalSolution = null;
                    string ownerNameOfOriginalSolution = "";
                    // Read before the kind is switched, so the same value can be written back
                    // right after the save.
                    var originalKind = espace.ESpaceType;

                    // Versions are not created for the save to the temporary path; the whole
                    // preparation runs as one command named by the looked-up string.
                    espace.SkipCreateVersionsIn(() => Command.Execute(aggregator.GetPresenterContext(), StringResources.LookupString(239422),
                                    () =>
                                    {
                                        // Derived preparation runs while the module still has its
                                        // original kind. The base overloads do nothing.
                                        PrepareForConversion(espace, targetPresenter);
                                        // Save caches and compilation units are rebuilt before the
                                        // kind changes so the saved copy is produced from current
                                        // state rather than from output cached under the old kind.
                                        espace.InvalidateAllSaveCaches();
                                        espace.RebuildCompilationUnitsList();
                                        espace.ClearPresenterState();
                                        // The kind is switched only for the duration of the save
                                        // below and restored right after, so the in-memory module
                                        // closed next still reports its original kind.
                                        espace.ESpaceType = this.TargetModuleKind;

                                        // Owner key, owner name and save path are captured before
                                        // Close, because the aggregator and its publish info are
                                        // no longer usable afterwards; they are reapplied to the
                                        // reopened module.
                                        originalSavePath = espace.LastSavePath;
                                        // Prefers the module's PendingApplicationKey and falls
                                        // back to the owner key in the publish info.
                                        ownerKeyOfOriginalSolution = GetOwnerApplicationKey(target, targetPresenter);
                                        ownerNameOfOriginalSolution = aggregator.PublishInfoProvider.OwnerApplicationName;

                                        // The copy goes to a temporary ".clone" file so the module
                                        // on disk at LastSavePath is not overwritten by the
                                        // converted kind; the reopened module is given
                                        // originalSavePath back.
                                        temporaryPath = BridaNia.RuntimeCommon.FileSystemUtils.GetTemporaryDirectory() + espace.Name + ".clone";

                                        // Saved while ESpaceType equals TargetModuleKind, so the
                                        // file written here is the converted copy.
                                        espace.Save(temporaryPath);

                                        espace.ESpaceType = originalKind;
                                        // Closing happens inside the command, after the kind has
                                        // been restored.
                                        aggregator.Close();
                                    })
                                );

                    // The temporary file is loaded and opened in a new aggregator that replaces
                    // the closed one; the remaining steps work on this reopened module, not on
                    // espace.
                    var convertedAggregator = ESpaceLoader.LoadAndOpenESpaceAsync(aggregator, temporaryPath, originalSavePath, false, false, null, null, "", false, true, false, default(bool?), false);

                    // Post-conversion work runs inside the new aggregator's context so telemetry,
                    // publish and message boxes target the converted module.
                    convertedAggregator.ExecuteInContext(() =>
                    {
                        // espace here is the closed original module. It is passed as
                        // originalEspace only for the key check, its ESpaceOpenedFrom value and
                        // telemetry.
                        OnAfterConversion(target, targetPresenter, convertedAggregator, espace, applicationInfo, ownerKeyOfOriginalSolution, ownerNameOfOriginalSolution);
                    }, false, true);
                }
                else
                {
                    // A declined conversion leaves the module untouched and only records the
                    // module name and pending key.
                    var conversionCancelledEvent = "Convert App Canceled";

                    TelemetryParameters conversionCancelledData = new TelemetryParameters();
                    conversionCancelledData.Add(StringResources.LookupString(238872), (string)espace.Name);
                    // With a null PendingApplicationKey, the null-conditional call logs null
                    // instead of throwing.
                    conversionCancelledData.Add(StringResources.LookupString(238867), espace.PendingApplicationKey?.DatabaseValue());

                    SSTelemetry.SystemEvent.Change(conversionCancelledEvent, null, null, null, conversionCancelledData);
                }
            }
            else
            {
                // The event name is a looked-up prefix followed by the target kind's display name,
                // so each target kind produces its own event name.
                var notConvertibleEvent = StringResources.LookupString(238892) + SegmentationKindExtensions.DisplayName(this.TargetModuleKind);

                TelemetryParameters notConvertibleData = new TelemetryParameters();
                notConvertibleData.Add(StringResources.LookupString(238872), (string)espace.Name);
                notConvertibleData.Add(StringResources.LookupString(238867), espace.PendingApplicationKey?.DatabaseValue());
                // The whole dictionary of counts goes into telemetry, beside the module's current
                // kind.
                notConvertibleData.Add(StringResources.LookupString(238908), elementsNotAllowed);
                notConvertibleData.Add(StringResources.LookupString(238941), espace.ESpaceType);

                SSTelemetry.SystemEvent.Change(notConvertibleEvent, null, null, null, notConvertibleData);

                // The same counts are then shown to the user as one bullet line per kind.
                var elementsNotAllowedReport = GenerateForbiddenElementsReport(elementsNotAllowed);

                Runtime.Instance.ShowMessage(aggregator, PresenterMessageId.ConvertModule_NotConvertible, SegmentationKindExtensions.DisplayName(this.TargetModuleKind), elementsNotAllowedReport);
            }
            return null;
        }

        /// <summary>
        /// Copied onto the converted module's MoveToIndependentModulesOnPublish; the base value is
        /// false.
        /// </summary>
        protected virtual bool ShouldMoveToIndependentModulesOnPublish
        {
            get { return false; }
        }

        /// <summary>
        /// Passed to PublishConvertedModule. When true, the publish turns on automatic override
        /// selection in merge.
        /// </summary>
        internal virtual bool OverrideServerVersion
        {
            get { return false; }
        }

        /// <summary>
        /// The base implementation never blocks conversion and provides no application info.
        /// </summary>
        internal virtual void PrepareApplicationInfo(IAggregatorPresenter aggregator, IPresenter targetPresenter, out ApplicationInfo applicationInfo, out bool canProceedToConversion)
        {
            canProceedToConversion = true;
            applicationInfo = null;
        }

        /// <summary>
        /// Null means the tree selection after conversion is left as the reopened aggregator sets
        /// it.
        /// </summary>
        internal virtual ESpaceTreeTab? GetInitialTreeTab()
        {
            return null;
        }

        /// <summary>
        /// Last step of a conversion. It runs after verification, telemetry and any publish, and
        /// gets the converted module plus the info from PrepareApplicationInfo.
        /// </summary>
        internal virtual void OnConverted(IAggregatorPresenter aggregator, IPresenter targetPresenter, ApplicationInfo applicationInfo, ESpace convertedEspace) { }

        /// <summary>
        /// The pending key is read from the aggregator passed in, while the fallback owner key
        /// comes from targetPresenter's aggregator.
        /// </summary>
        internal virtual BridaNia.ObjectKeys.ObjectKey GetOwnerApplicationKey(IAggregatorPresenter aggregator, IPresenter targetPresenter)
        {
            return (aggregator.ActiveESpace.PendingApplicationKey == null) ?
                targetPresenter.Aggregator().PublishInfoProvider.OwnerApplicationKey
                : aggregator.ActiveESpace.PendingApplicationKey;
        }

        /// <summary>
        /// A derived class can override either overload: InnerExecute calls the two-argument one,
        /// and its base implementation forwards here.
        /// </summary>
        internal virtual void PrepareForConversion(ESpace espace)
        {
        }

        internal virtual void PrepareForConversion(ESpace espace, IPresenter targetPresenter)
        {
            PrepareForConversion(espace);
        }

        /// <summary>
        /// Sets the query restriction flag on every static entity; other entities keep their
        /// current value.
        /// </summary>
        protected void SetStaticEntitiesQueryRestrictionStatus(ESpace espace, bool isRestricted)
        {
            espace.Entities.Where(e => e.IsStaticEntity).Apply(p => p.IsRestrictedInQueries = isRestricted);
        }

        protected void DeleteSystemRoles(ESpace espace)
        {
            // ToList so we don't modify an enumeration that is being iterated, since Delete
            // removes the role from SystemRoles.
            foreach (var role in espace.SystemRoles.ToList()) //ToList so we don't modify an enumation that is being iterated
            {
                role.Delete();
            }
        }

        /// <summary>
        /// The report kind is taken from the first object alone, and every object in the sequence
        /// is counted under it. Custom objects use their descriptor's object kind; others use
        /// AbstractObjectKind. An empty sequence adds nothing.
        /// </summary>
        protected static void CollectInstances<T>(IEnumerable<T> objects, Dictionary<ReportElementKind, int> dic) where T : AbstractObject
        {
            T firstObject = objects.FirstOrDefault();
            
            if (firstObject is ServiceStudio.Model.Interfaces.ICustomObject c)
            {
                CollectInstances<T>(new ReportElementKind(c.GetCustomObjectDescriptor().ToObjectKind()), objects, dic);
            }
            else if (firstObject != null)
            {
                CollectInstances<T>(new ReportElementKind(firstObject.AbstractObjectKind), objects, dic);
            }
        }

        /// <summary>
        /// Counts under a kind named explicitly instead of one inferred from the objects, with no
        /// extra description.
        /// </summary>
        protected static void CollectInstances<T>(string reportElementName, IEnumerable<T> objects, Dictionary<ReportElementKind, int> dic) where T : AbstractObject
        {
            CollectInstances(reportElementName, "", objects, dic);
        }

        /// <summary>
        /// extraDescription is appended after the element name, plural or not, in the report text.
        /// </summary>
        protected static void CollectInstances<T>(string reportElementName, string extraDescription, IEnumerable<T> objects, Dictionary<ReportElementKind, int> dic) where T : AbstractObject
        {
            CollectInstances(new ReportElementKind(reportElementName, extraDescription), objects, dic);
        }

        /// <summary>
        /// Counts obj once under a property kind, but only when the string property has a non-empty
        /// value. Property kinds print without a count, so repeated hits still produce a single
        /// report line.
        /// </summary>
        protected static void CollectProperty<T>(T obj, StringPropertyDescriptor<T> property, Dictionary<ReportElementKind, int> dic) where T : AbstractObject
        {
            if (!property.GetValue(obj).IsNullOrEmpty())
            {
                CollectInstances(new ReportElementKind(property), obj.ToEnumerable(), dic);
            }
        }

        /// <summary>
        /// Adds the sequence count to any existing entry for an equal kind. Example: an entry
        /// holding 2, then 3 more objects of the same kind, gives 5.
        /// </summary>
        protected static void CollectInstances<T>(ReportElementKind reportElemKind, IEnumerable<T> objects, Dictionary<ReportElementKind, int> dic) where T : AbstractObject
        {
            // Empty input adds no entry, so a kind never appears in the report with a count of
            // zero.
            if (objects.IsEmpty())
            {
                return;
            }

            if (dic.TryGetValue(reportElemKind, out var existingNbrOccurrences))
            {
                dic[reportElemKind] = existingNbrOccurrences + objects.Count();
            }
            else
            {
                dic.Add(reportElemKind, objects.Count());
            }
        }

        /// <summary>
        /// Each entry becomes "- " plus its report text on a separate line, in dictionary
        /// enumeration order. Example: a plain kind with count 3 yields "- 3 " followed by the
        /// pluralized name.
        /// </summary>
        protected static string GenerateForbiddenElementsReport(Dictionary<ReportElementKind, int> elementsNotAllowed)
        {
            var pluralText = new StringBuilder();
            foreach (var keyValuePair in elementsNotAllowed)
            {
                pluralText.AppendLine($"- {keyValuePair.Key.GetReportText(keyValuePair.Value)}");
            }

            return pluralText.ToString();
        }

        /// <summary>
        /// Three outcomes. With verification errors, the user is warned and nothing is published,
        /// even when forcePublish is set. With forcePublish, the module is published without a
        /// prompt. Otherwise the user is asked, and only Yes publishes.
        /// </summary>
        protected static void OnAfterConversion(IAggregatorPresenter aggregator, ESpace originalEspace, ESpace convertedEspace, BridaNia.MetaModel.Enumerations.SegmentationKind targetKind, bool forcePublish = false, bool overrideServerVersion = false)
        {
            
            // Only error-level verification messages count; any other message does not block
            // publishing.
            var conversionIssuesDetected = convertedEspace.Verify().Any(message => message.IsError);
            if (conversionIssuesDetected)
            {
                var choice = Runtime.Instance.ShowMessage(aggregator, PresenterMessageId.ConvertModule_Converted_WithErrors, targetKind.DisplayName());

                var conversionConvertedWithIssuesEvent = "Module Converted with Problems";

                TelemetryParameters conversionConvertedWithIssuesData = new TelemetryParameters();
                conversionConvertedWithIssuesData.Add(StringResources.LookupString(238976), (string)originalEspace.Name);
                conversionConvertedWithIssuesData.Add(StringResources.LookupString(239003), originalEspace.ESpaceType);
                conversionConvertedWithIssuesData.Add(StringResources.LookupString(239016), convertedEspace.ESpaceType);
                conversionConvertedWithIssuesData.Add(StringResources.LookupString(239034), originalEspace.PendingApplicationKey?.DatabaseValue());
                conversionConvertedWithIssuesData.Add(StringResources.LookupString(239051), convertedEspace.GetVerifyErrors());
                SSTelemetry.SystemEvent.Change(conversionConvertedWithIssuesEvent, null, null, null, conversionConvertedWithIssuesData);
            }
            else
            {
                // Automatic path: telemetry first, then the publish, then return, skipping the
                // confirmation prompt.
                if (forcePublish)
                {
                    var conversionAutomaticConvertedEvent = "Module Automatic Converted";

                    TelemetryParameters data = new TelemetryParameters();
                    data.Add(StringResources.LookupString(238976), (string)originalEspace.Name);
                    data.Add(StringResources.LookupString(239003), originalEspace.ESpaceType);
                    data.Add(StringResources.LookupString(239016), convertedEspace.ESpaceType);
                    data.Add(StringResources.LookupString(239034), originalEspace.PendingApplicationKey?.DatabaseValue());
                    SSTelemetry.SystemEvent.Change(conversionAutomaticConvertedEvent, null, null, null, data);

                    PublishConvertedModule(aggregator, overrideServerVersion);

                    return;
                }
                else if (Runtime.Instance.ShowMessage(aggregator, PresenterMessageId.ConvertModule_Converted, targetKind.DisplayName()) != ShowMessageResult.Yes)
                {
                    var conversionCancelledPublishEvent = "Module Converted Forced Publish Canceled";

                    TelemetryParameters conversionCancelledPublishData = new TelemetryParameters();
                    conversionCancelledPublishData.Add(StringResources.LookupString(238976), (string)originalEspace.Name);
                    conversionCancelledPublishData.Add(StringResources.LookupString(239003), originalEspace.ESpaceType);
                    conversionCancelledPublishData.Add(StringResources.LookupString(239016), convertedEspace.ESpaceType);
                    conversionCancelledPublishData.Add(StringResources.LookupString(239034), originalEspace.PendingApplicationKey?.DatabaseValue());
                    SSTelemetry.SystemEvent.Change(conversionCancelledPublishEvent, null, null, null, conversionCancelledPublishData);

                    return;
                }

                // Reached only after the user answered Yes to the publish prompt.
                var conversionConvertedEvent = "Module Converted Forced Publish";

                TelemetryParameters conversionConvertedData = new TelemetryParameters();
                conversionConvertedData.Add(StringResources.LookupString(238976), (string)originalEspace.Name);
                conversionConvertedData.Add(StringResources.LookupString(239003), originalEspace.ESpaceType);
                conversionConvertedData.Add(StringResources.LookupString(239016), convertedEspace.ESpaceType);
                conversionConvertedData.Add(StringResources.LookupString(239034), originalEspace.PendingApplicationKey?.DatabaseValue());
                SSTelemetry.SystemEvent.Change(conversionConvertedEvent, null, null, null, conversionConvertedData);

                PublishConvertedModule(aggregator, overrideServerVersion);
            }
        }

        /// <summary>
        /// Both branches publish the aggregator as target and presenter; they differ only in the
        /// temporary override flag.
        /// </summary>
        private static void PublishConvertedModule(IAggregatorPresenter aggregator, bool overrideServerVersion)
        {
            if (overrideServerVersion)
            {
                var publishInfoProvider = aggregator.PublishInfoProvider;
                // The override flag must be off on entry; it is set only for this publish and
                // reset in finally so a failing publish never leaves later merges auto-overriding
                // the server version.
                DebugExtensions.MustBeFalse(publishInfoProvider.AutomaticSelectOverrideInMerge);
                publishInfoProvider.AutomaticSelectOverrideInMerge = true;
                try
                {
                    Publish.Instance.Execute(aggregator, aggregator);
                }
                finally
                {
                    publishInfoProvider.AutomaticSelectOverrideInMerge = false;
                }
            }
            else
            {
                Publish.Instance.Execute(aggregator, aggregator);
            }
        }

        /// <summary>
        /// Returns false when the application details cannot be fetched, when the application is
        /// the others application, a reserved one or already of the target kind, when it has more
        /// modules than allowed, or when any module is not of sourceKind. applicationInfo is set by
        /// the fetch even when the result is false.
        /// </summary>
        protected bool AppCanBeConvertedTo(IAggregatorPresenter aggregator, BridaNia.MetaModel.Enumerations.SegmentationKind sourceKind,
            BridaNia.MetaModel.Enumerations.SegmentationKind targetKind, int numberAllowedModules, out ApplicationInfo applicationInfo)
        {
            var serverPagePresenter = aggregator.GetOwnerAggregatorWindow().ServerPagePresenter;

            applicationInfo = Runtime.Instance.DoVerySlowOperation(aggregator, "Fetching application details...",
                () => serverPagePresenter.GetApplicationInfoFromServer(aggregator.PublishInfoProvider.OwnerApplicationKey, aggregator.PublishInfoProvider.OwnerApplicationName, false),
                VerySlowOperationId.ConvertModule_FetchApplicationInfo);

            if (applicationInfo == null)
            {
                return false;
            }

            if (applicationInfo.Key == BridaNia.RuntimeCommon.Constants.OthersApplicationKey || SegmentationHelper.IsReservedApplication(applicationInfo.Key, null) || applicationInfo.ApplicationKind == targetKind)
            {
                return false;
            }

            // Example: numberAllowedModules 1 with two modules in the application gives false.
            if (applicationInfo.Modules.Count > numberAllowedModules)
            {
                return false;
            }

            // An application with no modules passes this check, because All is true on an empty
            // sequence.
            return applicationInfo.Modules.All(m => m.ESpaceKind == sourceKind);
        }

        /// <summary>
        /// The kind is written into applicationInfo before the server call because that object is
        /// what CreateOrUpdateApplication sends. On failure the kind is set back, so the caller's
        /// object still matches the server.
        /// </summary>
        protected bool ConvertAppTo(IAggregatorPresenter aggregator, BridaNia.MetaModel.Enumerations.SegmentationKind targetKind, ApplicationInfo applicationInfo)
        {
            // Serializes conversions issued through this command instance.
            lock (this)
            {
                BridaNia.Communication.IMessage error = null;
                var originalAppKind = applicationInfo.ApplicationKind;
                applicationInfo.ApplicationKind = targetKind;
                // When not logged in the operation returns false without calling the server, and
                // error stays null, so the message shows no detail.
                if (Runtime.Instance.DoVerySlowOperation(aggregator, string.Format("Converting '{0}' to {1}...", applicationInfo.Name, targetKind.DisplayName()),
                        () => aggregator.ServerCommunicationsProvider.IsLoggedIn && aggregator.ServerCommunicationsProvider.ApplicationManagementService.CreateOrUpdateApplication(applicationInfo, out error),
                        VerySlowOperationId.ConvertApp))
                {
                    // Notifies the aggregator that module configuration changed, but only after
                    // the server accepted the update.
                    aggregator.OnEnvironmentChanged(EnvironmentChangeType.ModulesConfigurationUpdated);
                    LogConversionEvent("Convert Available app Finished", applicationInfo);
                    Runtime.Instance.ShowMessage(aggregator, PresenterMessageId.ConvertApplication_Converted, targetKind.DisplayName());
                    return true;
                }
                else
                {
                    // The kind is restored before logging, so the failure event records the
                    // original kind while the success event records the target kind.
                    applicationInfo.ApplicationKind = originalAppKind;
                    LogConversionEvent("Convert Available app Failed", applicationInfo);
                    Runtime.Instance.ShowMessage(aggregator, PresenterMessageId.ConvertApplication_Error, targetKind.DisplayName(), error?.Detail);
                    return false;
                }
            }
        }

        /// <summary>
        /// Records the application name, key and current kind; customParameters, when given, are
        /// appended after them.
        /// </summary>
        private void LogConversionEvent(string eventName, ApplicationInfo applicationInfo, TelemetryParameters customParameters = null)
        {
            TelemetryParameters conversionAppData = new TelemetryParameters();
            conversionAppData.Add(StringResources.LookupString(238715), applicationInfo.Name);
            conversionAppData.Add(StringResources.LookupString(238731), applicationInfo.Key.DatabaseValue());
            conversionAppData.Add(StringResources.LookupString(238724), applicationInfo.ApplicationKind);
            if (customParameters != null) conversionAppData.AddRange(customParameters);

            SSTelemetry.SystemEvent.Change(eventName, null, null, null, conversionAppData);
        }

        /// <summary>
        /// aggregator is the command's original target and referenceAggregator is the reopened one.
        /// All work on the module goes through referenceAggregator; aggregator is passed only to
        /// OnConverted.
        /// </summary>
        private void OnAfterConversion(IAggregatorPresenter aggregator, IPresenter targetPresenter, IAggregatorPresenter referenceAggregator,
            ESpace originalEspace, ApplicationInfo originalApplicationInfo,
            BridaNia.ObjectKeys.ObjectKey ownerKeyOfOriginalSolution, string ownerNameOfOriginalSolution)
        {
            var convertedEspace = referenceAggregator.OwnerESpace;

            // Loading can yield no module, in which case nothing after conversion runs, including
            // publish.
            if (convertedEspace == null)
            {
                return;
            }

            // The module's own post-conversion step runs as a named command in the reopened
            // aggregator's context, before its owner data is restored.
            Command.Execute(referenceAggregator.GetPresenterContext(), StringResources.LookupString(238740), () => { convertedEspace.OnAfterConvert(); });

            // The display name is appended with no separator, giving one event name per target
            // kind.
            var eventName = "Module Convert Result" + TargetModuleKind.DisplayName();
            // The kind, key and name arguments of the event are passed as null; only the module
            // name and owner key go in data.
            string convertedAppKind = null;
            string convertedAppKey = null;
            string convertedAppName = null;
            var data = new TelemetryParameters();
            data.Add(StringResources.LookupString(238780), (string)convertedEspace.Name);
            data.Add(StringResources.LookupString(238775), ownerKeyOfOriginalSolution);
            SSTelemetry.SystemEvent.Change(eventName, convertedAppKind, convertedAppKey, convertedAppName, data);

            // The reopened module loses its owner application, so the key and name captured before
            // closing are restored here; this must happen before publishing, which uses them.
            convertedEspace.PendingApplicationKey = ownerKeyOfOriginalSolution;
            referenceAggregator.PublishInfoProvider.OwnerApplicationName = ownerNameOfOriginalSolution;
            // Conversion must keep the module key; a different key would mean the reopened file is
            // not the same module.
            DebugExtensions.MustBeEqualTo(convertedEspace.Key, originalEspace.Key);
            // Applied only when a derived class names a tab through GetInitialTreeTab.
            var selectedTab = GetInitialTreeTab();
            if (selectedTab.HasValue)
            {
                referenceAggregator.SelectESpaceTreePresenter(selectedTab.Value.DisplayName());
            }
            // Carries over where the original module was opened from, which the reload would
            // otherwise not know.
            convertedEspace.ESpaceOpenedFrom = originalEspace.ESpaceOpenedFrom;
            convertedEspace.MoveToIndependentModulesOnPublish = ShouldMoveToIndependentModulesOnPublish;

            // Verification, telemetry and the optional publish run before the derived class's
            // OnConverted hook.
            OnAfterConversion(referenceAggregator, originalEspace, convertedEspace, TargetModuleKind, ForceRepublish, OverrideServerVersion);
            OnConverted(aggregator, targetPresenter, originalApplicationInfo, convertedEspace);
        }

        public partial class ReportElementKind
        {
            /// <summary>
            /// Holds the base element name as given; GetFullElementName pluralizes it only when
            /// asked.
            /// </summary>
            private readonly string pluralReportElement;
            /// <summary>
            /// Appended after the name. The property constructor leaves it null, and string
            /// concatenation treats null as empty.
            /// </summary>
            private readonly string extraDescription;
            /// <summary>
            /// True only for property kinds, whose report text leaves out the count.
            /// </summary>
            private readonly bool onlyOneOccourance;

            /// <summary>
            /// Property kinds set onlyOneOccourance, so their report text omits the count.
            /// </summary>
            public ReportElementKind(PropertyDescriptor property)
            {
                // Example: a property shown as "Label" is reported as "Label property".
                pluralReportElement = property.DisplayName + " property";
                onlyOneOccourance = true;
            }

            /// <summary>
            /// Elements are reported by the display name of their kind, pluralized by count.
            /// </summary>
            public ReportElementKind(AbstractObjectKind kind) : this(kind.DisplayName)
            {
            }

            /// <summary>
            /// The default empty description adds nothing to the report text.
            /// </summary>
            public ReportElementKind(string elementName, string extraDescription = "")
            {
                pluralReportElement = elementName;
                this.extraDescription = extraDescription;
            }

            /// <summary>
            /// Example: count 3 gives "3 " plus the pluralized name and description; count 1 gives
            /// "1 " plus the singular name. A property kind returns just its name.
            /// </summary>
            public string GetReportText(int elementCount)
            {
                if (onlyOneOccourance)
                {
                    return GetFullElementName();
                }
                // The name is pluralized for every count except 1, including 0.
                return elementCount + " " + GetFullElementName(elementCount != 1);
            }

            /// <summary>
            /// Only the element name is pluralized; the extra description is appended unchanged.
            /// </summary>
            public string GetFullElementName(bool isPlural = false)
            {
                return (isPlural ? Pluralizer.ToPlural(pluralReportElement) : pluralReportElement) + extraDescription;
            }

            /// <summary>
            /// Equality uses all three fields, so the same name with a different description, or a
            /// property kind and a name kind with the same text, stay separate dictionary entries.
            /// Derived report kinds compare equal to a base instance that has the same fields.
            /// </summary>
            public override bool Equals(object obj)
            {
                var kind = obj as ReportElementKind;
                return kind != null &&
                       pluralReportElement == kind.pluralReportElement &&
                       onlyOneOccourance == kind.onlyOneOccourance &&
                       extraDescription == kind.extraDescription;
            }

            /// <summary>
            /// Combines the same three fields that Equals compares, so equal kinds hash alike when
            /// used as dictionary keys.
            /// </summary>
            public override int GetHashCode()
            {
                var hashCode = 1471178968;
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(pluralReportElement);
                hashCode = hashCode * -1521134295 + onlyOneOccourance.GetHashCode();
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(extraDescription);
                return hashCode;
            }

            /// <summary>
            /// Always gives the singular name followed by the description.
            /// </summary>
            public override string ToString()
            {
                return pluralReportElement + extraDescription;
            }
        }

        /// <summary>
        /// Reports entities under a name chosen by GetElementName, with no extra description.
        /// </summary>
        public class ReportEntityKind : ReportElementKind
        {
            public ReportEntityKind(bool isClient) : base(GetElementName(isClient), "")
            {
            }

            /// <summary>
            /// isClient takes precedence over isStatic. Example: isClient true with isStatic true
            /// still yields the local storage folder name followed by " entity".
            /// </summary>
            public static string GetElementName(bool isClient, bool isStatic = false)
            {
                return (isClient ? ESpaceTreeFolder.LocalStorage.DisplayName() : isStatic ? StringResources.LookupString(238821) : ESpaceTreeFolder.Entities.DisplayName()) + " entity";
            }
        }

        public class ReportEntityDependencyKind : ReportElementKind
        {
            /// <summary>
            /// The report line reads the count and the pluralized "Entity dependency", then " is
            /// used by" and the pluralized entity name, plus a clause about linked entities when
            /// isFromSystem is set.
            /// </summary>
            public ReportEntityDependencyKind(bool isClient, bool isStatic = false, bool isFromSystem = false)
                  : base("Entity dependency", " is used by " + Pluralizer.ToPlural(ReportEntityKind.GetElementName(isClient, isStatic)) + (isFromSystem ? ", or one linked with it," : ""))
            {
            }
        }

        public class ReportModuleDependencyKind : ReportElementKind
        {
            /// <summary>
            /// The description names the dependency's module kind in plural, for example " depends
            /// on " followed by its display name and " modules".
            /// </summary>
            public ReportModuleDependencyKind(ESpace eSpace, BridaNia.MetaModel.Enumerations.SegmentationKind dependencyEspaceType)
                    : base("Module dependency", " depends on " + dependencyEspaceType.DisplayName() + " modules")
            {
            }
        }
    }
}
