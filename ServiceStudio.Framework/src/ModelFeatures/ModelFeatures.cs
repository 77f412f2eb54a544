/*
 * Defines the model features this tool knows and answers whether a feature may be loaded, used in
 * the tool, used on the connected server, or both. Each feature field is built by Define during
 * static initialization and appended to one shared list, which is the only source of the tool-side
 * status. Server-side answers come from the status and enabled flag that a logged-in server
 * reports for its connected environment, reached from an ESpace through the runtime's server
 * communications provider. The ESpace and provider overloads each resolve one step and then call
 * the overload that takes the server info. Verify messages are built per usage that the eSpace's
 * features manager reports, checking the tool first and then login, server knowledge, enabled
 * state, preview status and other environments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation.Oml;

using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Verify;

namespace ServiceStudio.ModelFeatures
{
    /// <summary>
    /// The model features this tool knows, and the checks of whether a feature may be loaded, used in the
    /// tool and used in the connected server. Ids follow the "ModelFeature_&lt;Name&gt;" form that
    /// ModelFeaturesVerifyMessagesManager maps; every feature is defined Stable in the tool and as predating
    /// continuous delivery, so a server that reports nothing about it still accepts it.
    /// </summary>
    public static class ModelFeatures
    {
        /// <summary>
        /// This list must be declared above the feature fields, because static field initializers
        /// run in textual order; declared below them, it would still be null when Define adds to
        /// it, and the type would fail to initialize.
        /// </summary>
        private static readonly List<ModelFeature> all = new List<ModelFeature>();

        /// <summary>
        /// Callers see the features in the order their fields are declared, since Define appends
        /// each one as it runs.
        /// </summary>
        public static IEnumerable<ModelFeature> All => all;

        #region Definitions of all Model Features
        /// <summary>
        /// The name passed in comes from nameof, so renaming a field also changes the feature's Id
        /// ("ModelFeature_" + name), and with it what server data and stored headers match against.
        /// </summary>
        public static readonly ModelFeature ALD = Define(nameof(ALD));
        public static readonly ModelFeature AggregateStartIndex = Define(nameof(AggregateStartIndex));
        public static readonly ModelFeature BridaNiaUIForReactive = Define(nameof(BridaNiaUIForReactive));
        public static readonly ModelFeature BulkEntityActions = Define(nameof(BulkEntityActions));
        public static readonly ModelFeature ClientVariableInsideDataSource = Define(nameof(ClientVariableInsideDataSource));
        public static readonly ModelFeature ClientVariables = Define(nameof(ClientVariables));
        public static readonly ModelFeature ConsumeSOAP = Define(nameof(ConsumeSOAP));
        public static readonly ModelFeature CrossDeviceKind = Define(nameof(CrossDeviceKind));
        public static readonly ModelFeature CustomToolNameOnLogin = Define(nameof(CustomToolNameOnLogin));
        public static readonly ModelFeature DBMSPropertyHide = Define(nameof(DBMSPropertyHide));
        public static readonly ModelFeature DataSetView = Define(nameof(DataSetView));
        public static readonly ModelFeature DeleteRuleOnSystemReferences = Define(nameof(DeleteRuleOnSystemReferences));
        public static readonly ModelFeature DynamicTitles = Define(nameof(DynamicTitles));
        public static readonly ModelFeature ElementsMetadata = Define(nameof(ElementsMetadata));
        public static readonly ModelFeature ExternalDatabasesIntegration = Define(nameof(ExternalDatabasesIntegration));
        public static readonly ModelFeature ExposeSOAP = Define(nameof(ExposeSOAP));
        public static readonly ModelFeature HumanActivitiesReactiveDestination = Define(nameof(HumanActivitiesReactiveDestination));
        public static readonly ModelFeature IsUserProviderPropertyHide = Define(nameof(IsUserProviderPropertyHide));
        public static readonly ModelFeature LibraryModules = Define(nameof(LibraryModules));
        public static readonly ModelFeature MarkInIsolatedDB = Define(nameof(MarkInIsolatedDB));
        public static readonly ModelFeature MobilePublicNRScreens = Define(nameof(MobilePublicNRScreens));
        public static readonly ModelFeature MobileSSO = Define(nameof(MobileSSO));
        public static readonly ModelFeature MultiTenant = Define(nameof(MultiTenant));
        public static readonly ModelFeature MultilingualClientSide = Define(nameof(MultilingualClientSide));
        public static readonly ModelFeature NonQueryableStaticEntities = Define(nameof(NonQueryableStaticEntities));
        public static readonly ModelFeature O12NewSystemReferences = Define(nameof(O12NewSystemReferences));
        public static readonly ModelFeature PWAMobile = Define(nameof(PWAMobile));
        public static readonly ModelFeature PhoenixMobileApp = Define(nameof(PhoenixMobileApp));
        public static readonly ModelFeature ProtectedModule = Define(nameof(ProtectedModule));
        public static readonly ModelFeature PublicNRScreens = Define(nameof(PublicNRScreens));
        public static readonly ModelFeature RaiseInvalidLoginExceptions = Define(nameof(RaiseInvalidLoginExceptions));
        public static readonly ModelFeature ReactiveDownloadNode = Define(nameof(ReactiveDownloadNode));
        public static readonly ModelFeature ReactiveEmail = Define(nameof(ReactiveEmail));
        public static readonly ModelFeature ReactiveEmailAttachments = Define(nameof(ReactiveEmailAttachments));
        public static readonly ModelFeature ReactiveEmailV2 = Define(nameof(ReactiveEmailV2));
        public static readonly ModelFeature ReactiveOffline = Define(nameof(ReactiveOffline));
        public static readonly ModelFeature ReactiveSAMLAuthentication = Define(nameof(ReactiveSAMLAuthentication));
        public static readonly ModelFeature ReadOnlyMetadata = Define(nameof(ReadOnlyMetadata));
        public static readonly ModelFeature ReferenceCreatedByTool = Define(nameof(ReferenceCreatedByTool));
        public static readonly ModelFeature ReferenceDatabaseView = Define(nameof(ReferenceDatabaseView));
        public static readonly ModelFeature ReferencedEntityActions = Define(nameof(ReferencedEntityActions));
        public static readonly ModelFeature SAMLAuthentication = Define(nameof(SAMLAuthentication));
        public static readonly ModelFeature SEOReactive = Define(nameof(SEOReactive));
        public static readonly ModelFeature SUFreeModule = Define(nameof(SUFreeModule));
        public static readonly ModelFeature ScreenDataDependencies = Define(nameof(ScreenDataDependencies));
        public static readonly ModelFeature SitePropertiesSupportsSecretsO11 = Define(nameof(SitePropertiesSupportsSecretsO11));
        public static readonly ModelFeature StaticEntitiesHighestId = Define(nameof(StaticEntitiesHighestId));
        public static readonly ModelFeature StaticEntityAutoNumber = Define(nameof(StaticEntityAutoNumber));
        public static readonly ModelFeature StrongDependency = Define(nameof(StrongDependency));
        public static readonly ModelFeature ThemeEditor = Define(nameof(ThemeEditor));
        public static readonly ModelFeature ThemeEditorFontResource = Define(nameof(ThemeEditorFontResource));
        public static readonly ModelFeature TraditionalWeb = Define(nameof(TraditionalWeb));
        public static readonly ModelFeature UserProviderESpaceNamePropertyHide = Define(nameof(UserProviderESpaceNamePropertyHide));
        public static readonly ModelFeature UsersSecurityExtension = Define(nameof(UsersSecurityExtension));

        /// <summary>
        /// Registers a feature in All; the display name spaces out the words of the field name.
        /// </summary>
        private static ModelFeature Define(string name)
        {
            // The pattern inserts a space wherever a lowercase letter or digit is followed by an
            // uppercase letter. For example, "ReactiveEmailV2" becomes "Reactive Email V2".
            // "DBMSPropertyHide" becomes "DBMSProperty Hide", because a run of capitals gets no
            // break before the next capital. "ALD" is left unchanged.
            var feature = new ModelFeature("ModelFeature_" + name, Regex.Replace(name, "(?<=[a-z0-9])(?=[A-Z])", " "),
                predatesContinuousDelivery: true, status: ModelFeatureStatus.Stable, isExcludedFromCompiler: false);
            all.Add(feature);
            return feature;
        }
        #endregion

        /// <summary>
        /// Returns this tool's own instance, or null when the tool does not define the feature. The
        /// match uses ModelFeature's == operator, and the returned instance's Status is what every
        /// tool-side check reads.
        /// </summary>
        private static ModelFeature GetFeatureInTool(ModelFeature feature)
        {
            return all.FirstOrDefault(f => f == feature);
        }

        private static ModelFeatureStatus? ParseStatus(string status)
        {
            // Parsing ignores case. A null or unrecognised string gives null instead of throwing,
            // and downstream checks treat null as "no status reported".
            return Enum.TryParse(status, true, out ModelFeatureStatus value) ? value : (ModelFeatureStatus?)null;
        }

        private static global::ServiceStudio.ServerCommunications.API.FeatureInfo FindFeature(IEnumerable<global::ServiceStudio.ServerCommunications.API.FeatureInfo> features, ModelFeature feature)
        {
            // A null feature list gives null, as does an Id the list does not contain. Matching is
            // by Id only, not by instance.
            return features?.FirstOrDefault(f => f.Id == feature.Id);
        }

        private static IServerCommunicationsProvider GetServerCommunicationsProvider(ESpace eSpace)
        {
            // Gives null when there is no eSpace or no runtime instance. That null flows on to
            // GetServerModelFeaturesInfo, which then also gives null.
            return eSpace == null ? null : Runtime.Instance?.GetServerCommunicationsProvider(eSpace);
        }

        private static global::ServiceStudio.ServerCommunications.API.ServerModelFeaturesInfo GetServerModelFeaturesInfo(IServerCommunicationsProvider commProvider)
        {
            // Server info is read only while logged in. Otherwise the result is null, which every
            // caller handles as a server that reports nothing about any feature.
            return commProvider != null && commProvider.IsLoggedIn ? commProvider.ServerModelFeaturesInfo : null;
        }

        /// <summary>
        /// A feature unknown to this tool loads only when it predates continuous delivery.
        /// </summary>
        /// <summary>
        /// The tool's features carry no toggle of their own: one the tool defines counts as on.
        /// </summary>
        public static bool GetFeatureToggleValue(ModelFeature feature)
        {
            // True exactly when the feature is one of the instances in all.
            return GetFeatureInTool(feature) != null;
        }

        public static bool CanBeLoaded(this ModelFeature feature)
        {
            // An unknown feature sends a null status to CanBeLoadedInTool, so the result then
            // depends only on the feature's own properties.
            return feature.CanBeLoadedInTool(GetFeatureInTool(feature)?.Status);
        }

        public static bool CanBeUsedInServer(this ModelFeature feature, global::ServiceStudio.ServerCommunications.API.ServerModelFeaturesInfo serverInfo)
        {
            // If the server info, its connected environment or the feature's entry is missing, the
            // status becomes null and enabled becomes false. The decision is then left to
            // ModelFeaturesExtensions.CanBeUsedInServer.
            var serverFeature = FindFeature(serverInfo?.ConnectedEnvironment, feature);
            return ModelFeaturesExtensions.CanBeUsedInServer(feature, ParseStatus(serverFeature?.Status), serverFeature?.Enabled ?? false);
        }

        /// <summary>
        /// Without a logged-in server there is no server status, so only features that predate continuous
        /// delivery pass.
        /// </summary>
        public static bool CanBeUsedInServer(this ModelFeature feature, IServerCommunicationsProvider commProvider)
        {
            return CanBeUsedInServer(feature, GetServerModelFeaturesInfo(commProvider));
        }

        public static bool CanBeUsedInServer(this ModelFeature feature, ESpace eSpace)
        {
            return CanBeUsedInServer(feature, GetServerCommunicationsProvider(eSpace));
        }

        public static bool CanBeUsedInServiceStudio(this ModelFeature feature, IServerCommunicationsProvider commProvider)
        {
            return CanBeUsedInServiceStudio(feature, GetServerModelFeaturesInfo(commProvider));
        }

        public static bool CanBeUsedInServiceStudio(this ModelFeature feature, global::ServiceStudio.ServerCommunications.API.ServerModelFeaturesInfo serverInfo)
        {
            var featureInTool = GetFeatureInTool(feature);
            // A feature this tool does not define is judged only by whether it can be loaded, and
            // the server is not consulted.
            if (featureInTool == null)
            {
                return feature.CanBeLoadedInTool(null);
            }
            var serverFeature = FindFeature(serverInfo?.ConnectedEnvironment, feature);
            // For a known feature, three values are combined: the tool's own status, the server's
            // parsed status and the server's enabled flag (false when the server does not list the
            // feature).
            return ModelFeaturesExtensions.CanBeUsedInTool(feature, featureInTool.Status, ParseStatus(serverFeature?.Status), serverFeature?.Enabled ?? false);
        }

        public static bool CanBeUsedInServiceStudio(this ModelFeature feature, ESpace eSpace)
        {
            return CanBeUsedInServiceStudio(feature, GetServerCommunicationsProvider(eSpace));
        }

        public static bool CanBeUsedInServerAndServiceStudio(this ModelFeature feature, IServerCommunicationsProvider commProvider)
        {
            // The tool check runs first, and && skips the server check when it fails. Each check
            // resolves the server info from the provider on its own.
            return CanBeUsedInServiceStudio(feature, commProvider) && CanBeUsedInServer(feature, commProvider);
        }

        /// <summary>The server's features as the server communications hold them (ServiceStudio.ServerCommunications.ServiceCenter asks before its provider is set).</summary>
        public static bool CanBeUsedInServerAndServiceStudio(this ModelFeature feature, global::ServiceStudio.ServerCommunications.API.ServerModelFeaturesInfo serverInfo)
        {
            return CanBeUsedInServiceStudio(feature, serverInfo) && CanBeUsedInServer(feature, serverInfo);
        }

        public static bool CanBeUsedInServerAndServiceStudio(this ModelFeature feature, ESpace eSpace)
        {
            return CanBeUsedInServerAndServiceStudio(feature, GetServerCommunicationsProvider(eSpace));
        }

        /// <summary>
        /// A property without a feature can always be used; otherwise its feature must be usable in the tool.
        /// </summary>
        public static bool CanBeUsed(PropertyDescriptor property, AbstractObject obj)
        {
            var feature = property.ModelFeature;
            // A null obj gives a null eSpace, hence no provider and no server info. The feature is
            // then judged with the server reporting nothing.
            return feature == null || CanBeUsedInServiceStudio(feature, obj?.OwnerESpace);
        }

        /// <summary>
        /// The feature named by the command's [Command(ModelFeature = id)], or null when it names none.
        /// </summary>
        public static ModelFeature GetModelFeature(IHasAttribute<CommandAttribute> command)
        {
            var featureId = command.GetAttribute()?.ModelFeature;
            // Single throws when the attribute names an id that is not in all. It also throws when
            // that id occurs more than once. A null attribute or a null ModelFeature id gives
            // null.
            return featureId == null ? null : all.Single(f => f.Id == featureId);
        }

        public static IEnumerable<ModelFeatureUsage> GetUsages(ModelFeature feature, ESpace eSpace)
        {
            // A null eSpace or a missing features manager gives an empty sequence, not null.
            return eSpace?.ModelFeaturesManager?.GetUsages(feature) ?? Enumerable.Empty<ModelFeatureUsage>();
        }

        public static IEnumerable<ModelFeatureUsage> GetModelFeaturesUsages(AbstractObject obj)
        {
            // Usages come only from the concrete ModelFeaturesManager. Any other manager
            // implementation, or a missing owner eSpace, gives an empty sequence.
            return (obj?.OwnerESpace?.ModelFeaturesManager as ModelFeaturesManager)?.GetModelFeaturesUsages(obj)
                   ?? Enumerable.Empty<ModelFeatureUsage>();
        }

        public static IEnumerable<VerifyMessage> GetModelFeaturesVerifyMessages(AbstractObject obj, IServerCommunicationsProvider commProvider)
        {
            // Evaluation is deferred, so the provider's login state is read when the result is
            // enumerated. Usages that need no message are filtered out.
            return GetModelFeaturesUsages(obj).Select(usage => GetModelFeatureVerifyMessage(usage, commProvider)).Where(msg => msg != null);
        }

        /// <summary>
        /// The message for one usage whose feature can't be used here: removed or not yet loadable in the tool,
        /// unknown to or not enabled in the connected server, in technical preview, or missing in some other
        /// environment. Null when the usage is fine.
        /// </summary>
        internal static VerifyMessage GetModelFeatureVerifyMessage(ModelFeatureUsage usage, IServerCommunicationsProvider commProvider)
        {
            var feature = usage.Feature;
            // The message always gets an array, empty when the usage is not tied to a property.
            string[] propertyNames = usage.PropertyName == null ? new string[0] : new[] { usage.PropertyName };
            VerifyMessage Message(VerifyMessageId messageId) => new ModelFeatureVerifyMessage(usage.Object, feature, propertyNames, messageId, feature.Name);

            var toolStatus = GetFeatureInTool(feature)?.Status;
            // Removed and Deleted are checked before anything else, so those features never reach
            // the server checks. A message id specific to the feature is tried first; when Parse
            // gives null, the generic removed message is used.
            if (toolStatus == ModelFeatureStatus.Removed || toolStatus == ModelFeatureStatus.Deleted)
            {
                return Message(VerifyMessageId.Parse("ModelFeature_RemovedFeature_" + feature.Id) ?? VerifyMessageId.ModelFeature_RemovedFeature);
            }
            // This is reached only for features that are neither Removed nor Deleted. A feature
            // the tool does not define arrives here with a null status.
            if (!feature.CanBeLoadedInTool(toolStatus))
            {
                return Message(VerifyMessageId.ModelFeature_InDevelopmentFeature);
            }
            // Features excluded from the compiler skip every server check. Define sets this to
            // false for all features declared here.
            if (feature.IsExcludedFromCompiler)
            {
                return null;
            }

            var serverInfo = GetServerModelFeaturesInfo(commProvider);
            if (serverInfo == null)
            {
                // When no server is logged in, features that predate continuous delivery pass
                // silently, and others are reported.
                return feature.PredatesContinuousDelivery ? null : Message(VerifyMessageId.ModelFeature_NotLoggedIn);
            }
            var serverFeature = FindFeature(serverInfo.ConnectedEnvironment, feature);
            if (serverFeature == null)
            {
                // Same rule when the connected server does not list the feature at all.
                return feature.PredatesContinuousDelivery ? null : Message(VerifyMessageId.ModelFeature_NotKnownInServer);
            }
            var serverStatus = ParseStatus(serverFeature.Status);
            // The server lists the feature but its status and enabled flag do not allow use.
            if (!ModelFeaturesExtensions.CanBeUsedInServer(feature, serverStatus, serverFeature.Enabled))
            {
                return Message(VerifyMessageId.ModelFeature_NotEnabledInServer);
            }

            // A null OtherEnvironments counts as none. An environment that does not list the
            // feature has a null status and enabled false, so it counts as missing whenever
            // CanBeUsedInServer rejects that combination. This is computed here because both the
            // preview branch and the final return use it.
            bool missingElsewhere = (serverInfo.OtherEnvironments ?? new global::ServiceStudio.ServerCommunications.API.ServerInfo[0]).Any(environment => {
                var otherFeature = FindFeature(environment.Features, feature);
                return !ModelFeaturesExtensions.CanBeUsedInServer(feature, ParseStatus(otherFeature?.Status), otherFeature?.Enabled ?? false);
            });
            // Preview on either side takes priority over the plain "missing elsewhere" message.
            if (toolStatus == ModelFeatureStatus.Preview || serverStatus == ModelFeatureStatus.Preview)
            {
                // For example, with the tool at Preview and the server at Stable, this message is
                // returned even if other environments lack the feature.
                if (toolStatus == ModelFeatureStatus.Preview && serverStatus == ModelFeatureStatus.Stable)
                {
                    return Message(VerifyMessageId.ModelFeature_TechnicalPreviewIsNowStable);
                }
                // This covers the remaining preview cases, such as tool Stable with server
                // Preview, or both at Preview. The preview message is picked depending on whether
                // some other environment cannot use the feature.
                return Message(missingElsewhere ? VerifyMessageId.ModelFeature_TechnicalPreview_NotAvailableInSomeEnvironments : VerifyMessageId.ModelFeature_TechnicalPreview);
            }
            // A usage that passed every check gets null unless some other environment cannot use
            // the feature.
            return missingElsewhere ? Message(VerifyMessageId.ModelFeature_NotAvailableInSomeEnvironments) : null;
        }

        /// <summary>
        /// Usages are stored in the header only for the pre-continuous-delivery features that the tool which
        /// saved it knew; when this tool knows more of them the usages have to be calculated again.
        /// </summary>
        public static bool ModelFeaturesNeedToBeRecalculated(this OmlHeader header)
        {
            // Only this tool's pre-continuous-delivery features are offered to the header.
            // Recalculation is needed as soon as any of them is reported missing.
            return header.GetMissingPreContinuousDeliveryModelFeatures(all.Where(f => f.PredatesContinuousDelivery)).Any();
        }
    }
}
