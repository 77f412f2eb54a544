/*
 * Declares the action and application-kind enums and the callback signatures of an application
 * details view. Most callbacks are void notifications. The getters return ApplicationDetails or
 * URL strings, and the create-module callback returns a bool to its caller.
 */
using System.Runtime.CompilerServices;

using ServiceStudio.Properties;

namespace ServiceStudio.View
{
    /// <summary>
    /// Open has value 0 and each later member counts up by one in declaration order, so inserting a
    /// member in the middle renumbers every member after it.
    /// </summary>
    public enum ActionType
    {
        Open,
        SetHome,
        UnsetHome,
        MoveTo,
        Delete,
        // chosen: the tree holds no value for this
        ArtifactsFolder,
        ManageAccount,
        OpenWith,
        StartFree,
        Structure,
        SubscribePlan,
        ViewPayment
    }

    /// <summary>
    /// Library and LIBRARY are two distinct members with different values, since C# enum names are
    /// case-sensitive.
    /// </summary>
    public enum ApplicationKind
    {
        WebResponsive,
        Mobile,
        Service,
        Unknown,
        Reactive,
        ReactiveLibrary,
        // chosen: the tree holds no value for this
        APPLICATION,
        INDEPENDENT_MODULES,
        LIBRARY,
        Library,
        Smartphones,
        Tablets,
        WORKFLOW,
        Watches,
        Web
    }

    public delegate void ApplicationDetailsViewAddDependencyClickedEventHandler();

    public delegate void ApplicationDetailsViewConvertToServiceClickedEventHandler();

    /// <summary>
    /// Unlike the other callbacks here, this one returns a bool. With several handlers attached,
    /// only the last handler's result reaches the invoker.
    /// </summary>
    public delegate bool ApplicationDetailsViewCreateModuleClickedEventHandler(string moduleName, NewModuleType moduleType);

    public delegate void ApplicationDetailsViewDeleteApplicationClickedEventHandler();

    public delegate void ApplicationDetailsViewDownloadApplicationClickedEventHandler();

    public delegate void ApplicationDetailsViewEditApplicationClickedEventHandler();

    public delegate ApplicationDetails ApplicationDetailsViewGetApplicationDetailsEventHandler();

    public delegate string ApplicationDetailsViewGetNativeAppBuilderUrlEventHandler();

    public delegate string ApplicationDetailsViewGetPwaAppUrlEventHandler();

    public delegate void ApplicationDetailsViewHomeLinkClickedEventHandler();

    public delegate void ApplicationDetailsViewHomeModuleBecameVisibleEventHandler();

    public delegate void ApplicationDetailsViewModuleActionClickedEventHandler(string moduleKey, ActionType actionType);

    public delegate void ApplicationDetailsViewNotifyIsCreatingModuleChangedEventHandler(bool newValue);

    public delegate void ApplicationDetailsViewOpenAppEventHandler();

    public delegate void ApplicationDetailsViewOpenDependencyClickedEventHandler(string dependencyKey);

    public delegate void ApplicationDetailsViewOpenDocEventHandler(double helpId);

    public delegate void ApplicationDetailsViewOpenInBrowserClickedEventHandler();

    /// <summary>
    /// Carries a TelemetrySystemEvent alongside the new tab id string.
    /// </summary>
    public delegate void ApplicationDetailsViewSelectedTabChangedEventHandler(string newTabId, TelemetrySystemEvent data);

    public delegate void ApplicationDetailsViewTogglePWAEventHandler(bool value);
}
