/*
 * Presents a picker of data integration options and starts whichever one the user picks. Provider
 * and tenant connector lists are fetched from the integration builder service inside a
 * slow-operation wrapper. They are grouped into picker sections alongside two fixed options: an
 * Excel import and a new integration. The chosen option is dispatched either by its value or, for
 * connectors, by the display name of its parent section. Connector choices open a browser journey
 * whose id is persisted in settings and reported to telemetry, so that a later completion can be
 * matched back through FindJourney and TrackJourneyCompleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework.Messages;
using ServiceStudio.Model;
using ServiceStudio.Presenter.Forge;
using ServiceStudio.Presenter.IntegrationBuilder;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using BridaNia.Communication.Identity.Identity;
using BridaNia.Communication.Identity.Identity.ServerIdentity;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter.GuidedDataIntegration
{
    /// <summary>
    /// Stateless static entry points: every call fetches fresh connector lists, and the only
    /// persisted state is the journey record written to Settings.
    /// </summary>
    public class GuidedDataIntegrationProvider
    {
        private const string pickElementOptionTitle = "Get your data";
        private const string pickElementOptionKind = "GuidedDataIntegration";
        private const string pickElementOptionOpen = "Open";
        private const string pickElementOptionDisplayWebBrowser = "Open in browser";
        /// <summary>
        /// Used both as the display name and as the value of a fixed option, so the switch in
        /// RequestAccessCodeAndOpenGYDSearch can match it directly.
        /// </summary>
        private const string pickElementSectionOptionNewIntegration = "New integration";
        /// <summary>
        /// Display name of the tenant connector section; the default branch of the dispatch switch
        /// compares the parent's display name against this exact text.
        /// </summary>
        private const string pickElementSectionOptionYourConnectors = "Your connectors";
        private const string pickElementSectionOptionCantFindConnector = "Can't find your connector?";
        /// <summary>
        /// Display name of the public provider section, matched against the parent's display name
        /// just like the tenant section.
        /// </summary>
        private const string pickElementSectionOptionBridaNiaForge = "BridaNia Forge";
        private const string pickElementSectionOptionImportExcel = "Import Excel";
        /// <summary>
        /// Serves as option value, display name and the command name passed to Command.Execute for
        /// the Excel import.
        /// </summary>
        private const string pickElementSectionOptionImportNewEntitiesExcel = "Import new entities from Excel";
        private const string dataBar = "Data";
        private const string integrationsTree = "integrations";
        private const string pickElementOptionBrowserDescription = "This option will be opened in your browser";
        private const string selectOptionEventType = "DataIntegration_SelectOption";
        private const string importExcelEventType = "DataIntegration_ImportExcel";
        private const string startJourneyEventType = "DataIntegration_StartJourney";
        private const string completeJourneyEventType = "DataIntegration_CompleteJourney";
        private const string finishCommandEventType = "DataIntegration_FinishCommand";

        /// <summary>
        /// Returns false when the user cancels, the Excel import creates nothing, or an exception
        /// is swallowed by the silent handler, which reports it under the data integration
        /// exception type.
        /// </summary>
        public static bool SafeShowGetYourDataDialog(ITopLevelPresenter topLevelPresenter, ESpace eSpace, string tutorialJourneyId = null)
        {
            return Safe.Function(() => LoadIntegrationOptions(topLevelPresenter, eSpace, tutorialJourneyId))
                .ExecuteWithSilentErrorHandling(StringResources.LookupString(257149), ExceptionType.DataIntegration);
        }

        private static bool LoadIntegrationOptions(ITopLevelPresenter topLevelPresenter, ESpace eSpace, string tutorialJourneyId)
        {
            IEnumerable<IntegrationProvider> integrationProviders = null;
            IEnumerable<TenantConnector> tenantConnectors = null;
            // Both fetches run inside one slow operation. Either list can come back null when its
            // fetch fails silently; the checks below then simply leave that section out.
            Runtime.Instance.DoSlowOperation(topLevelPresenter, () =>
            {
                integrationProviders = GetPublicIntegrationConnectors(topLevelPresenter);
                tenantConnectors = GetTenantConnectors(topLevelPresenter);
            });

            List<IPickerElement> elements = new List<IPickerElement>();
            // IsNullOrEmpty covers both a failed fetch (null) and a tenant with no connectors, so
            // no empty section header appears.
            if (!tenantConnectors.IsNullOrEmpty())
            {
                PickerElement yourConnectorsSection = new PickerElement(pickElementSectionOptionYourConnectors, String.Empty, null, false, false, true, "My_Connectors".ToIcon());
                elements.Add(yourConnectorsSection);
                PickerElementExtensions.AddTenantConnectorElements(tenantConnectors, yourConnectorsSection, StringResources.LookupString(257221));
            }
            if (!integrationProviders.IsNullOrEmpty())
            {
                PickerElement section = new PickerElement(pickElementSectionOptionBridaNiaForge, null);
                elements.Add(section);
                PickerElementExtensions.AddIntegrationProviderElements(integrationProviders, section, StringResources.LookupString(257221));
            }
            // The file-based options share one section. GetOptionDescriptor identifies it by
            // reference, so it must remain this same instance.
            PickerElement fileOptions = new PickerElement(pickElementOptionKind, null);
            // CreatePickerElements keeps no reference to the element it builds; the new option is
            // tied to fileOptions only through the parent passed to its constructor.
            CreatePickerElements(pickElementSectionOptionImportNewEntitiesExcel, fileOptions, "Excel_Entities_16.png".ToIcon());
            CreatePickerElements(pickElementSectionOptionNewIntegration, fileOptions, "Plus_6.png".ToIcon());
            elements.Add(fileOptions);

            PickerElement option = (PickerElement)ItemsPickerProvider.PickElement(
                topLevelPresenter,
                "Supercharge with integrations",
                "Choose a pre-built connector from BridaNia Forge, your own connector, or explore new data sources. Want more? Create a new integration and connect any API and data source you need",
                elements,
                null,
                null,
                TreeType.IntegrationsPicker,
                false,
                false,
                true,
                null,
                null,
                "Search integrations",
                0,
                GetOptionDescriptor);
            // A null pick means the dialog was dismissed, so nothing is tracked or opened.
            if (option == null)
            {
                return false;
            }

            return RequestAccessCodeAndOpenGYDSearch(topLevelPresenter, eSpace, integrationProviders, tenantConnectors, option, tutorialJourneyId);

            // Local function capturing fileOptions. The section itself, its children and a null
            // element get one description string; connector entries get the other.
            string GetOptionDescriptor(IPickerElement element)
            {
                if (element == null || element.Parent == fileOptions || element == fileOptions)
                {
                    return StringResources.LookupString(256143);
                }
                return StringResources.LookupString(256130);
            }
        }

        /// <summary>
        /// Returns true for every connector choice and for the new integration option; only the
        /// Excel branch can return false.
        /// </summary>
        private static bool RequestAccessCodeAndOpenGYDSearch(ITopLevelPresenter topLevelPresenter, ESpace eSpace, IEnumerable<IntegrationProvider> integrationProviders, IEnumerable<TenantConnector> tenantConnectors, IPickerElement option, string tutorialJourneyId)
        {
            // For the two fixed options the value equals the name passed to CreatePickerElements.
            // For connectors it is the text compared against Name by FindByName.
            string type = option.Value.ToString();
            // Tracked before dispatch, so the selection is reported even if the chosen action
            // later fails. PreTrackEvent reads option.Parent, so every selectable option must sit
            // under a section.
            PreTrackEvent(option, tutorialJourneyId);
            switch (type)
            {
                case pickElementSectionOptionNewIntegration:
                    // A journey record is written only for tutorial runs, since these options open
                    // no external journey that would otherwise need to be matched up.
                    if (!String.IsNullOrEmpty(tutorialJourneyId))
                    {
                        SaveDataIntegrationJourney(Guid.NewGuid(), eSpace, type, true, tutorialJourneyId);
                    }

                    OpenCreateNewConnector(topLevelPresenter);
                    break;
                case pickElementSectionOptionImportNewEntitiesExcel:
                    if (!String.IsNullOrEmpty(tutorialJourneyId))
                    {
                        SaveDataIntegrationJourney(Guid.NewGuid(), eSpace, type, true, tutorialJourneyId);
                    }
                    IBaseAggregatorPresenter presenter = Runtime.Instance.GetAggregator(topLevelPresenter.OwnerESpace);
                    bool startJourney = false;
                    // The import runs as a named command so its model changes are grouped under
                    // that command. startJourney is captured by the lambda to carry the result
                    // back out.
                    Command.Execute(presenter.GetPresenterContext(),
                        pickElementSectionOptionImportNewEntitiesExcel,
                        () => {
                            bool startJourneyResult = ImportFromExcelOption(presenter, eSpace, out IEnumerable<Entity> createdEntities);
                            if (startJourneyResult)
                            {
                                startJourney = true;
                            }
                            // Returning null yields no command result, so nothing is selected when
                            // the import created no entities or was cancelled.
                            if (!startJourney)
                            {
                                return null;
                            }
                            return CommandResult.Select(createdEntities).AllowingToChangeESpaceTreeTab();
                        });

                    return startJourney;
                default:
                    // Connector options are told apart by the section they belong to, because
                    // their values are arbitrary connector names.
                    switch (option.Parent.DisplayName)
                    {
                        case pickElementSectionOptionYourConnectors:
                            // FindByName uses First, so type must match a connector from the same
                            // list the picker was built from. Otherwise it throws, and the outer
                            // silent handler catches it.
                            var tenantConnectorElement = tenantConnectors.FindByName(type) as TenantConnector;
                            OpenNewGYDJourney(topLevelPresenter, eSpace, tenantConnectorElement, tutorialJourneyId);
                            break;
                        case pickElementSectionOptionBridaNiaForge:
                            var integrationProvider = integrationProviders.FindByName(type) as IntegrationProvider;
                            OpenNewGYDJourney(topLevelPresenter, eSpace, integrationProvider, tutorialJourneyId);
                            break;
                    }

                    break;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when TryCreateDataModelFromExcel succeeds. The out parameter is set to
        /// an empty sequence on every path before any entities are produced.
        /// </summary>
        private static bool ImportFromExcelOption(IBaseAggregatorPresenter presenter, ESpace eSpace, out IEnumerable<Entity> createdEntities)
        {
            string fileName = Runtime.Instance.ShowOpenFileDialog(presenter, "Select an Excel file", Runtime.LastUsedFolder.OpenExcel, null, Runtime.FileDialogFilter.Excel);

            // The loop body runs at most once: it either breaks on a missing file or returns. A
            // cancelled dialog (null or empty name) skips it entirely.
            while (!string.IsNullOrEmpty(fileName))
            {
                if (!File.Exists(fileName))
                {
                    break;
                }

                createdEntities = Enumerable.Empty<Entity>();
                bool csvSuccess = BootstrapFromExcelCommands.TryCreateDataModelFromExcel(eSpace, null,
                    fileName, presenter, false, out _, out createdEntities, out string errorMessage, out bool hasSheetDifferentFromHeaders);

                // The error dialog can appear even when creation reports success. Choosing Help
                // opens the topic linked to the message.
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    MessageDefinition messageDefinition = MessageDefinition.GetMessage(CommandMessageId.Excel_Error, new string[] { "Select an Excel file", errorMessage });
                    var result = Runtime.Instance.ShowMessage(presenter, messageDefinition);
                    if (result == ShowMessageResult.Help)
                    {
                        Runtime.Instance.ShowHelpTopic(presenter, messageDefinition.HelpRef, "GuidedDataIntegration");
                    }
                }

                // Telemetry is sent for every attempt on an existing file, carrying the error text
                // (possibly empty) and the sheet/header mismatch flag.
                HandleTrackGYDOptionSelected(errorMessage, hasSheetDifferentFromHeaders);
                return csvSuccess;
            }

            createdEntities = Enumerable.Empty<Entity>();
            return false;
        }

        /// <summary>
        /// Public provider journey: the URL carries the journey id, login token, user name,
        /// activation code and host name. The journey is saved with isNew true, and the start event
        /// is tracked.
        /// </summary>
        private static void OpenNewGYDJourney(ITopLevelPresenter topLevelPresenter, ESpace eSpace, IntegrationProvider provider, string tutorialJourneyId)
        {
            var journeyId = Guid.NewGuid();
            // The token may be null when the fetch failed silently; the URL is still built and
            // opened with it.
            var loginToken = TryGetAuthUrl(topLevelPresenter);
            var loginInfo = topLevelPresenter.ServerCommunicationsProvider.LoginInfo;
            var activationCode = topLevelPresenter.ServerCommunicationsProvider.ActivationCode;
            var url = IntegrationUrlExtensions.BuildIntegrationUrl(provider, journeyId.ToString(), loginToken, loginInfo.UserName, activationCode, loginInfo.HostInfo.HostName);
            // The browser is opened before the journey is saved. SaveDataIntegrationJourney does
            // nothing when eSpace is null.
            RuntimeImplementation.Instance.Open(topLevelPresenter, new Uri(url));
            SaveDataIntegrationJourney(journeyId, eSpace, provider.Name, true, tutorialJourneyId, loginInfo);
            TrackGDJStartJourney(provider.EntryPoint, journeyId, provider.Name, true, tutorialJourneyId);
        }

        /// <summary>
        /// Tenant connector journey: the URL is built only from the connector, the journey id and
        /// the token, and the journey is stored with isNew false.
        /// </summary>
        private static void OpenNewGYDJourney(ITopLevelPresenter topLevelPresenter, ESpace eSpace, TenantConnector connector, string tutorialJourneyId)
        {
            var journeyId = Guid.NewGuid();
            var loginToken = TryGetAuthUrl(topLevelPresenter);
            var loginInfo = topLevelPresenter.ServerCommunicationsProvider.LoginInfo;
            var url = TenantUrlExtensions.BuildTenantUrl(connector, journeyId.ToString(), loginToken);
            RuntimeImplementation.Instance.Open(topLevelPresenter, new Uri(url));
            SaveDataIntegrationJourney(journeyId, eSpace, connector.ProviderName, false, tutorialJourneyId, loginInfo);
            TrackGDJStartJourney(connector.EntryPoint, journeyId, connector.ProviderName, false, tutorialJourneyId);
        }

        /// <summary>
        /// Obtains a server call token for the current login, then exchanges it for a login token.
        /// Any exception is reported silently and the method returns the default value.
        /// </summary>
        private static string TryGetAuthUrl(ITopLevelPresenter topLevelPresenter)
        {
            return Safe.Function(() =>
                {
                    var loginInfo = topLevelPresenter.ServerCommunicationsProvider.LoginInfo;
                    var activationCode = topLevelPresenter.ServerCommunicationsProvider.ActivationCode;
                    var token = ServerIdentityHttpClient.ForServiceStudio.TokenManager.GetTokenForServerCall(loginInfo);
                    return IntegrationBuilderClient.Instance.FetchLoginToken(loginInfo, activationCode, token);
                })
                .ExecuteWithSilentErrorHandling(StringResources.LookupString(257633), ExceptionType.DataIntegration);
        }

        /// <summary>
        /// Returns null when the id is not a valid Guid, is unknown, or belongs to a stored journey
        /// of another type (the as cast). For example, "abc" fails TryParse and returns null.
        /// </summary>
        internal static DataIntegrationJourney FindJourney(string journeyId)
        {
            if (Guid.TryParse(journeyId, out Guid id))
            {
                return Settings.Instance.Journeys.GetValueOrDefault(id) as DataIntegrationJourney;
            }
            return null;
        }

        /// <summary>
        /// The optional loginInfo is absent for the fixed options, leaving HostName and UserName
        /// null. Created is recorded in UTC.
        /// </summary>
        private static void SaveDataIntegrationJourney(Guid journeyId, ESpace eSpace, string providerName, bool isNew, string tutorialJourneyId, IExtendedLoginInfo loginInfo = null)
        {
            // With no eSpace there is no key to attach the journey to, so nothing is persisted.
            if (eSpace != null)
            {
                DataIntegrationJourney journey = new DataIntegrationJourney
                {
                    Id = journeyId,
                    ESpaceKey = eSpace.Key.ToString(),
                    HostName = loginInfo?.HostInfo?.HostName,
                    UserName = loginInfo?.UserName,
                    ProviderName = providerName,
                    Created = DateTime.UtcNow,
                    IsNew = isNew,
                    TutorialJourneyId = tutorialJourneyId,
                };
                Settings.Instance.SaveJourney(journey);
            }
        }

        private static void OpenCreateNewConnector(ITopLevelPresenter topLevelPresenter)
        {
            // Switches the owning window's browser presenter to one category, filtered by
            // framework segmentation, with the picker as origin.
            topLevelPresenter.GetOwnerAggregatorWindow().BridaNiaBrowserPresenter.FilterForCategory(OpenForgeFrom.DataIntegrationsPicker, "Enterprise Connectors", SegmentationKind.Framework);
        }

        private static void CreatePickerElements(string elementName, IPickerElement parentSection, Icon icon)
        {
            new PickerElement(elementName, elementName, parentSection, true, false, false, icon);
        }

        #region "public"
        /// <summary>
        /// Keeps only providers that have a name and an absolute https entry point. A null response
        /// stays null, and failures are reported silently.
        /// </summary>
        private static List<IntegrationProvider> GetPublicIntegrationConnectors(ITopLevelPresenter topLevelPresenter)
        {
            return Safe.Function(() =>
                {
                    var activationCode = topLevelPresenter.ServerCommunicationsProvider.ActivationCode;
                    IntegrationProvider[] availableConnectors = IntegrationBuilderClient.Instance.FetchProviders(activationCode);
                    return availableConnectors?.Where(provider => provider.HasHttpsEntryPoint()).ToList();
                })
                .ExecuteWithSilentErrorHandling(StringResources.LookupString(257668), ExceptionType.DataIntegration);
        }

        #endregion

        #region "extended connectors"
        /// <summary>
        /// Needs both the activation code and a server token for the current login; a null response
        /// stays null.
        /// </summary>
        private static List<TenantConnector> GetTenantConnectors(ITopLevelPresenter topLevelPresenter)
        {
            return Safe.Function(() =>
                {
                    var loginInfo = topLevelPresenter.ServerCommunicationsProvider.LoginInfo;
                    var activationCode = topLevelPresenter.ServerCommunicationsProvider.ActivationCode;
                    var token = ServerIdentityHttpClient.ForServiceStudio.TokenManager.GetTokenForServerCall(loginInfo);
                    var availableConnectors = IntegrationBuilderClient.Instance.FetchTenantConnectors(loginInfo, activationCode, token);
                    return availableConnectors?.ToList();
                })
                .ExecuteWithSilentErrorHandling(StringResources.LookupString(257697), ExceptionType.DataIntegration);
        }

        #endregion

        /// <summary>
        /// Reports a journey start with the same id stored by SaveDataIntegrationJourney, so the
        /// completion event can be correlated with it.
        /// </summary>
        private static void TrackGDJStartJourney(string providerUrl, Guid ssUid, string itemName, bool newProvider, string tutorialJourneyId)
        {
            const string EventType = "DataIntegration_StartJourney";

            var parameters = new TelemetryParameters();
            parameters.Add(ParameterName.EventOrigin, "DataIntegration_StartJourney");
            parameters.Add(ParameterName.ProviderUrl, providerUrl);
            parameters.Add(ParameterName.JourneyId, ssUid);
            parameters.Add(ParameterName.IntegrationName, itemName);
            parameters.Add(ParameterName.NewIntegration, newProvider);
            parameters.Add(ParameterName.TutorialJourneyId, tutorialJourneyId);

            SSTelemetry.SystemEvent.Generic(EventType, parameters: parameters);
        }

        /// <summary>
        /// Called from outside this class. Both the event type and the origin parameter use the
        /// same resource string.
        /// </summary>
        internal static void TrackExcelImport(string origin, string action, string detail)
        {
            string eventType = StringResources.LookupString(256303);

            var parameters = new TelemetryParameters();
            parameters.Add(StringResources.LookupString(256329), StringResources.LookupString(256303));
            parameters.Add(StringResources.LookupString(256327), action);
            parameters.Add(StringResources.LookupString(256349), origin);
            parameters.Add(StringResources.LookupString(256354), detail);

            SSTelemetry.SystemEvent.Generic(eventType, parameters: parameters);
        }

        /// <summary>
        /// Reads its id, provider, isNew and tutorial id from the stored journey, typically one
        /// returned by FindJourney; journey must be non-null.
        /// </summary>
        internal static void TrackJourneyCompleted(string completionKind, DataIntegrationJourney journey, bool isSuccess)
        {
            string eventType = StringResources.LookupString(256368);

            var parameters = new TelemetryParameters();
            parameters.Add(StringResources.LookupString(256400), StringResources.LookupString(256368));
            parameters.Add(StringResources.LookupString(256430), journey.Id);
            parameters.Add(StringResources.LookupString(256420), completionKind);
            parameters.Add(StringResources.LookupString(256457), journey.ProviderName);
            parameters.Add(StringResources.LookupString(256448), journey.IsNew);
            parameters.Add(StringResources.LookupString(256465), isSuccess);
            parameters.Add(StringResources.LookupString(256482), journey.TutorialJourneyId);

            SSTelemetry.SystemEvent.Generic(eventType, parameters: parameters);
        }

        /// <summary>
        /// option.Parent must be non-null. For a fixed option the parent is the file section, so
        /// its display name is reported.
        /// </summary>
        private static void PreTrackEvent(IPickerElement option, string tutorialJourneyId)
        {
            string eventType = StringResources.LookupString(256496);

            var parameters = new TelemetryParameters();
            parameters.Add(StringResources.LookupString(256019), StringResources.LookupString(256496));
            parameters.Add(StringResources.LookupString(256041), option.DisplayName);
            parameters.Add(StringResources.LookupString(256034), option.Parent.DisplayName);
            parameters.Add(StringResources.LookupString(256059), tutorialJourneyId);

            SSTelemetry.SystemEvent.Generic(eventType, parameters: parameters);
        }

        /// <summary>
        /// Sent after each Excel attempt on an existing file, whatever the outcome.
        /// </summary>
        private static void HandleTrackGYDOptionSelected(string errorMessage, bool hasSheetDifferentFromHeaders)
        {
            string eventType = StringResources.LookupString(256073);

            var parameters = new TelemetryParameters();
            parameters.Add(StringResources.LookupString(256085), StringResources.LookupString(256073));
            parameters.Add(StringResources.LookupString(256099), hasSheetDifferentFromHeaders);
            parameters.Add(StringResources.LookupString(256124), errorMessage);

            SSTelemetry.SystemEvent.Generic(eventType, parameters: parameters);
        }
    }
}

internal static class IntegrationExtensions
{
    internal static bool HasHttpsEntryPoint(this IObjectWithEntryPoint provider)
    {
        string potentialUrl = provider.EntryPoint;

        if (potentialUrl.IsNullOrEmpty() || provider.Name.IsNullOrEmpty()) return false;
        if (!Uri.TryCreate(potentialUrl, UriKind.Absolute, out Uri url)) return false;

        return url.Scheme == Uri.UriSchemeHttps;
    }

    /// <summary>
    /// LINQ First throws InvalidOperationException when no element matches. Comparison is ordinal
    /// and case-sensitive, and the first match wins if names repeat.
    /// </summary>
    internal static IObjectWithEntryPoint FindByName(this IEnumerable<IObjectWithEntryPoint> elements, string elementName)
    {
        return elements.First(x => x.Name == elementName);
    }
}
