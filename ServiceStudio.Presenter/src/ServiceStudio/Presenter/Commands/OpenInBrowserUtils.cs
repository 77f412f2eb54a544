/*
 * Builds the browser URL for a module's screen or web entry and opens it. The public entry points
 * resolve a destination and its module name, then funnel into the full Execute overload. That
 * overload logs in, builds the URI through GetUri, wraps it in a preview-in-devices URI sized by
 * GetDeviceSizeName, opens it, marks the module as opened and raises BrowserOpened. For reactive
 * modules with custom URLs, GetUri swaps the screen name for its page name and may append
 * placeholder values for mandatory parameters.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Presenter.Login;
using ServiceStudio.ServerCommunications;
using ServiceStudio.View;
using System;
using System.Linq;
using WebScreen = ServiceStudio.Model.NRNodes.WebScreen;

namespace ServiceStudio.Presenter.Commands
{
    public static class OpenInBrowserUtils
    {
        internal const string MENU_TEXT = "Open in _Browser";

        /// <summary>
        /// Raised after each successful open. Because it is static, handlers stay attached to the
        /// class until they unsubscribe.
        /// </summary>
        internal static event Action<ITopLevelPresenter> BrowserOpened;

        /// <summary>
        /// The last published name is used only when the module was uploaded to the current server
        /// and that name is non-empty; otherwise the module's own name is returned.
        /// </summary>
        public static string GetPublishedESpaceName(ESpace eSpace, ITopLevelPresenter topLevelPresenter)
        {
            if (topLevelPresenter.ESpaceUploadedToCurrentServer(eSpace) && !BridaNia.RuntimeCommon.StringUtils.IsEmpty(eSpace.LastPublishESpaceName))
            {
                return eSpace.LastPublishESpaceName;
            }
            return eSpace.Name;
        }

        /// <summary>
        /// Old-runtime modules need at least one WebEntry. New-runtime modules qualify if they have
        /// a default screen or, failing that, any WebScreen.
        /// </summary>
        public static bool CanOpenShowOpenInBrowser(ESpace eSpace)
        {
            if (!eSpace.IsNewRuntime)
            {
                return eSpace.GetAllChildrenOfType<WebEntry>().Any();
            }
            else if (eSpace.DefaultScreen == null)
            {
                return eSpace.GetAllChildrenOfType<WebScreen>().Any();
            }
            return true;
        }

        /// <summary>
        /// Picks one destination and opens it. If none is found, it returns without opening
        /// anything.
        /// </summary>
        public static void ExecuteForDefaultScreen(ESpace eSpace, IAggregatorPresenter target, bool inPTA = false)
        {
            if (eSpace.IsNewRuntime)
            {
                IWebDestination webDestination = null;
                // A default screen that is not an IWebDestinationWithUrl, including a null one,
                // falls back to the first WebScreen.
                if (eSpace.DefaultScreen is IWebDestinationWithUrl)
                {
                    webDestination = eSpace.DefaultScreen;
                }
                else
                {
                    webDestination = eSpace.GetAllChildrenOfType<WebScreen>().FirstOrDefault();
                }

                if (webDestination != null)
                {
                    Execute(webDestination, target, inPTA);
                    return;
                }
            }
            else
            {
                var entries = eSpace.GetAllChildrenOfType<WebEntry>();

                if (entries.Any())
                {
                    var defaultEntry = entries.FirstOrDefault(entry => entry.IsDefault);
                    if (defaultEntry == null)
                    {
                        // With no IsDefault entry, this takes the smallest entry under the default
                        // comparer. LINQ's OrderBy therefore requires WebEntry to be comparable.
                        defaultEntry = entries.OrderBy(entry => entry).First();
                    }
                    Execute(defaultEntry, target, inPTA);
                    return;
                }
            }
        }

        /// <summary>
        /// Takes the name and owning module from the destination, with fromUser true and no device
        /// size or reference, so the published module name is used.
        /// </summary>
        public static void Execute(IWebDestination defaultScreen, ITopLevelPresenter topLevelPresenter, bool inPTA = false)
        {
            Execute(defaultScreen.AsAbstractObject.Name, topLevelPresenter, true, inPTA, defaultScreen.OwnerESpace, defaultScreen.GetParent() as AbstractFlow, null, null);
        }

        public static void Execute(WebEntry entry, IAggregatorPresenter aggregator, bool inPTA = false)
        {
            Execute(entry.Name, aggregator, true, inPTA, entry.OwnerESpace, entry.Parent as AbstractFlow, null, null);
        }

        public static void Execute(String screen, ITopLevelPresenter topLevelPresenter, bool fromUser, bool inPta, ESpace eSpace, AbstractFlow parent, MultiDeviceSize? deviceSize, Reference reference)
        {
            // A reference supplies its original name; otherwise the published name rule applies.
            // The application key is left null so GetUri can look it up.
            var originalESpaceName = reference == null ? GetPublishedESpaceName(eSpace, topLevelPresenter) : reference.GetOriginalNameOrName();
            Execute(originalESpaceName, screen, topLevelPresenter, fromUser, inPta, eSpace, parent, deviceSize, null);
        }

        public static void Execute(String eSpaceName, String screen, ITopLevelPresenter topLevelPresenter, bool fromUser, bool inPta, ESpace eSpace, AbstractFlow parent, MultiDeviceSize? deviceSize, BridaNia.ObjectKeys.ObjectKey applicationKey = null)
        {
            var communicationsProvider = topLevelPresenter.ServerCommunicationsProvider.Concrete();
            // Every later step, including recording, marking the module and the event, happens
            // only if this login succeeds.
            if (topLevelPresenter.LoginService.TryAutoLoginOrShowLoginDialog(topLevelPresenter, communicationsProvider.LoginInfo, default(LoginOptions)))
            {
                // A call with only a module name and no ESpace is treated as old runtime.
                bool isNewRuntime = eSpace != null ? eSpace.IsNewRuntime : false;
                var uri = GetUri(eSpaceName, screen, topLevelPresenter, inPta, eSpace, applicationKey, isNewRuntime);
                var deviceSizeString = GetDeviceSizeName(eSpace, parent, deviceSize);
                // Mobile preview is chosen for a mobile module or when the phone size is requested
                // explicitly.
                var isMobileOrTabletSize = eSpace?.IsMobileEspace == true || deviceSize == MultiDeviceSize.MIN_PHONE;
                uri = communicationsProvider.GetPreviewInDevicesUri(deviceSizeString, isMobileOrTabletSize, uri);

                // Recording is limited to opens the user triggered.
                if (fromUser && Runtime.Instance.Recorder.IsActive)
                {
                    Runtime.Instance.Recorder.RecordOpenInBrowser(screen);
                }

                Runtime.Instance.Open(topLevelPresenter, uri);

                if (eSpace != null)
                {
                    eSpace.OpenedInBrowser = true;
                }

                // The null check avoids invoking an event that has no subscribers.
                if (BrowserOpened != null)
                {
                    BrowserOpened(topLevelPresenter);
                }
            }
        }

        public static Uri GetUri(String eSpaceName, String screenName, ITopLevelPresenter topLevelPresenter, bool inPta, ESpace eSpace, BridaNia.ObjectKeys.ObjectKey applicationKey, bool isNewRuntime)
        {
            var computedScreenName = screenName;

            // When the application-key feature is unavailable, any key passed in is discarded.
            // When it is available and no key was given, the key is looked up from the module.
            if (ModelFeatures.ModelFeatures.ALD.CanBeUsedInServerAndServiceStudio(topLevelPresenter))
            {
                if (applicationKey == null)
                {
                    applicationKey = topLevelPresenter.ApplicationInformationService.GetModuleApplicationKey(eSpace);
                }
            }
            else
            {
                applicationKey = null;
            }

            if (eSpace != null && eSpace.IsReactiveEspace && ModelFeatures.ModelFeatures.SEOReactive.CanBeUsedInServerAndServiceStudio(topLevelPresenter))
            {
                // Screens are matched by exact, case-sensitive name against screenName.
                var screen = eSpace.GetAllChildrenOfType<WebScreen>().Where(webScreen => webScreen.Name.Equals(screenName)).FirstIfSingleOrDefault();

                // Only custom-URL screens change the name. For example, a screen with PageName
                // "welcome", QueryString structure and a mandatory Text parameter q gives
                // "welcome?q=m".
                if (screen != null && screen.CustomURL)
                {
                    if (!screen.PageName.IsNullOrEmpty())
                    {
                        computedScreenName = screen.PageName;
                    }

                    if (screen.URLStructure == BridaNia.Model.Implementation.Enumerations.URLStructure.QueryString)
                    {
                        computedScreenName += GetInputParametersUri(screen.InputParameters);
                    }
                }
            }

            return topLevelPresenter.ServerCommunicationsProvider.Concrete().DebuggerService.GetEntryPointUri(eSpaceName, isNewRuntime, inPta, computedScreenName, true, null, applicationKey);
        }

        /// <summary>
        /// Only mandatory parameters are emitted, so a sequence without them yields an empty
        /// string. Each item must cast to both parameter base classes.
        /// </summary>
        private static string GetInputParametersUri(ISSSequence<ServiceStudio.Model.Variables.SerializableInputParameter> inputParameters)
        {
            // prefix becomes "&" after the first mandatory parameter, so parameters are appended as
            // "?name=value&name=value". For example, Text and Integer parameters with empty
            // defaults give "?a=m&b=1".
            string prefix = "?";
            string result = "";
            foreach (var inputParameter in inputParameters)
            {
                if (((AbstractInputParameter)inputParameter).IsMandatory)
                {
                    var defaultValue = ((AbstractSerializableInputParameter)inputParameter).Type.GetDefaultValue().ToString();
                    // Placeholders apply only when the type's own default prints empty. Other
                    // types keep the empty value and still add "name=".
                    if (defaultValue.IsNullOrEmpty())
                    {
                        // Any other type whose default is empty is written as an empty value.
                        switch (((AbstractSerializableInputParameter)inputParameter).Type.UnderlyingType)
                        {
                            case BridaNia.RuntimeCommon.TypeKind.Text:
                                defaultValue = "m";
                                break;
                            case BridaNia.RuntimeCommon.TypeKind.Integer:
                                defaultValue = "1";
                                break;
                            case BridaNia.RuntimeCommon.TypeKind.DateTime:
                                defaultValue = "2000-01-01";
                                break;
                        }
                    }

                    result += prefix + ((AbstractInputParameter)inputParameter).Name + "=" + defaultValue;
                    prefix = "&";
                }
            }

            return result;
        }

        /// <summary>
        /// An explicit deviceSize applies only when parent is null; otherwise it is replaced by the
        /// size configured on the flow or the module.
        /// </summary>
        internal static string GetDeviceSizeName(ESpace eSpace, AbstractFlow parent, MultiDeviceSize? deviceSize)
        {
            var actualDeviceSize = String.Empty;
            if (deviceSize.HasValue)
            {
                actualDeviceSize = deviceSize.Value.ToString();
            }

            if (parent != null)
            {
                MultiDeviceSize screenDeviceSize;
                // Flows that are not web flows use the module-wide size instead.
                if (parent as IWebFlow is IWebFlow webFlow) 
                {
                    screenDeviceSize = MultiDeviceCommands.GetWebFlowDeviceSize(webFlow);
                }
                else
                {
                    screenDeviceSize = MultiDeviceCommands.GetESpaceDeviceSize(eSpace);
                }

                // AUTO is resolved to the module's default size only when the module has something
                // to open.
                if (screenDeviceSize == MultiDeviceSize.AUTO && CanOpenShowOpenInBrowser(eSpace))
                {
                    screenDeviceSize = MultiDeviceCommands.GetDefaultDeviceSize(eSpace);
                }

                // A size that is still AUTO becomes an empty string.
                if (screenDeviceSize == MultiDeviceSize.AUTO)
                {
                    actualDeviceSize = "";
                }
                else
                {
                    actualDeviceSize = screenDeviceSize.ToString();
                }
            }

            // Desktop is the baseline, so MIN_DESKTOP also maps to empty. For example, an explicit
            // MIN_PHONE with no parent yields "MIN_PHONE", while an explicit MIN_DESKTOP yields
            // "".
            return actualDeviceSize == MultiDeviceSize.MIN_DESKTOP.ToString() ? String.Empty : actualDeviceSize;
        }
    }
}
