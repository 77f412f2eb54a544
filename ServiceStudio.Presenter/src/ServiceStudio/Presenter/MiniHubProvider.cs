/*
 * Shows a pop-up hub dialog anchored below an icon, fills it with link groups fetched over REST,
 * and handles clicks on those links. ShowDialog wires the view's close, content and link events to
 * static helpers and stores the dialog in currentDialog, which a handled link click closes. The
 * server authority is looked up on first show and kept in a static field. BuildStatusAndContent
 * and PrefixLifetimeUrl read it to hide lifetime links or to make their relative URLs absolute.
 * Links outside two fixed domains are resolved against the applications host, and resolving may
 * first show a login dialog.
 */
using BridaNia.Communication;
using BridaNia.Communication.Rest;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.Login;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.View;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// The class holds no instance state; every field is static, so all dialogs share the stored
    /// authority and the last shown dialog.
    /// </summary>
    public class MiniHubProvider
    {
        private const string DialogName = "MiniHub";

        /// <summary>
        /// Holds the last dialog shown. CompleteLinkClick closes this one, whichever view raised
        /// the click, and a later ShowDialog replaces it.
        /// </summary>
        private static IDialogPresenter currentDialog;

        /// <summary>
        /// Holds the scheme, host and port of the lifetime URL, or empty when it could not be
        /// parsed. It is null until the first ShowDialog.
        /// </summary>
        private static string serverAuthority;

        /// <summary>
        /// Lazy with a factory uses its default thread-safe mode, so only one instance is created
        /// even under concurrent first access.
        /// </summary>
        private static readonly Lazy<MiniHubProvider> instance = new Lazy<MiniHubProvider>(() => new MiniHubProvider());

        public static MiniHubProvider Instance => instance.Value;

        /// <summary>
        /// Supplies the host name on demand; ResolveUri calls it again after a login, so a value
        /// changed by the login is picked up.
        /// </summary>
        internal delegate string HostProvider();

        private MiniHubProvider()
        {
        }

        public IDialogPresenter ShowDialog(ITopLevelPresenter topLevelPresenter, PointerTarget miniHubIconPosition)
        {
            var (dialogPresenter, dialogView, iMiniHubView) = topLevelPresenter.CreateDialog<IMiniHubView>("MiniHub", "MiniHub");
            // Only null triggers the lookup, so an empty result from a failed parse is kept and
            // never retried.
            if (serverAuthority == null)
            {
                serverAuthority = GetServerAuthority(topLevelPresenter);
            }

            // With an icon 30 wide, LeftOffset is -(650 - 30 + 25) = -645; with a height of 20,
            // TopOffset is 30, one and a half icon heights.
            miniHubIconPosition.LeftOffset = -(650.0 - miniHubIconPosition.Width + 25.0);
            miniHubIconPosition.TopOffset = miniHubIconPosition.Height + miniHubIconPosition.Height / 2.0;
            // The offsets are assigned before Left and Top are read and passed to the view.
            dialogView.ConfigurePosition((int)miniHubIconPosition.Left, (int)miniHubIconPosition.Top);
            // Handlers are attached before Load, so any event the view raises during loading
            // already has a subscriber; the closures capture this call's presenters.
            iMiniHubView.CloseButtonClicked += delegate { CloseDialog(dialogPresenter); };
            // The provider cast and RestService are evaluated each time the view asks for content,
            // not when the dialog is built.
            iMiniHubView.GetContent += () => GetContent(((CommunicationsProvider)topLevelPresenter.ServerCommunicationsProvider).RestService);
            iMiniHubView.LinkClicked += delegate(string title, string url, string description)
            {
                HandleLinkClicked(topLevelPresenter, title, url, description);
            };
            ((IWebView)iMiniHubView).Load();
            dialogPresenter.Display();
            // Stored after Display so that CompleteLinkClick closes the dialog that is actually on
            // screen.
            currentDialog = dialogPresenter;
            MiniHubTelemetryUtils.SendTelemetryOnShow();

            return currentDialog;
        }

        internal static string GetServerAuthority(ITopLevelPresenter topLevelPresenter)
        {
            string result = "";
            if (Uri.TryCreate(topLevelPresenter?.ServerCommunicationsProvider?.ServerCommonService?.GetEnvironmentLifetimeURL(string.Empty), UriKind.Absolute, out var lifetimeUri))
            {
                result = lifetimeUri.GetLeftPart(UriPartial.Authority);
            }

            return result;
        }

        private static void CloseDialog(IDialogPresenter dialogPresenter)
        {
            // Telemetry is sent before closing, and a null presenter is tolerated.
            MiniHubTelemetryUtils.SendTelemetryForCloseButtonClicked();
            dialogPresenter?.Close();
        }

        /// <summary>
        /// Known-domain links only record telemetry and close the dialog, opening nothing here.
        /// Other links are resolved, possibly after a login, and then opened. A link that cannot be
        /// resolved records telemetry with true and leaves the dialog open.
        /// </summary>
        private static void HandleLinkClicked(ITopLevelPresenter topLevelPresenter, string title, string url, string description)
        {
            bool isKnownDomain = IsKnownDomain(url);
            if (isKnownDomain)
            {
                CompleteLinkClick(title, url, description, null, open: false);
                return;
            }

            // The host lambda is read lazily, so ResolveUri can read it again after showing the
            // login dialog.
            Uri uri = ResolveUri(topLevelPresenter, url, () => topLevelPresenter.ServerCommunicationsProvider?.ServerApplicationsInfo?.Host);
            if (uri != null)
            {
                CompleteLinkClick(title, url, description, uri);
            }
            else
            {
                MiniHubTelemetryUtils.SendTelemetryForLinkClicked(title, url, description, true);
            }
        }

        /// <summary>
        /// Shared ending of a handled click: telemetry with false, an optional open of uri, then a
        /// close of the current dialog. With open false, uri is not used and may be null.
        /// </summary>
        private static void CompleteLinkClick(string title, string url, string description, Uri uri, bool open = true)
        {
            MiniHubTelemetryUtils.SendTelemetryForLinkClicked(title, url, description, false);
            if (open)
            {
                Runtime.Instance.Open(uri);
            }

            currentDialog?.Close();
        }

        /// <summary>
        /// Goes through MiniHubService's cache, so repeated calls within its expiry window return
        /// the stored response instead of making a new request.
        /// </summary>
        private MiniHubStatusAndContent GetContent(IRestService restService)
        {
            MiniHubServiceResponse links = MiniHubService.GetLinks(restService);
            return BuildStatusAndContent(links);
        }

        /// <summary>
        /// Lifetime links are hidden until a non-empty authority is known, because their relative
        /// URLs could not be made absolute; other links always show.
        /// </summary>
        internal static bool IsLinkVisible(Link link)
        {
            return !link.IsLifetime || !string.IsNullOrEmpty(serverAuthority);
        }

        /// <summary>
        /// True only for absolute http or https URLs whose host is one of two fixed domains or a
        /// subdomain of one; relative paths return false.
        /// </summary>
        private static bool IsKnownDomain(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || !IsWebScheme(uri))
            {
                return false;
            }

            return IsHostInDomain(uri.Host, "bridania.com") || IsHostInDomain(uri.Host, "transaction4d.io");
        }

        private static bool IsHostInDomain(string host, string domain)
        {
            // Matches the domain itself or any subdomain. The dot prefix stops a host such as
            // "evilbridania.com" from matching.
            return host.Equals(domain, StringComparison.OrdinalIgnoreCase) || host.EndsWith("." + domain, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsWebScheme(Uri uri)
        {
            // Uri.Scheme is lowercase, so the ordinal comparison also accepts a scheme written in
            // upper case.
            return uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp;
        }

        /// <summary>
        /// Maps the wire model to view objects, dropping hidden links and groups without a link
        /// list, and prefixing lifetime URLs. A null response yields the default value, and an
        /// unsuccessful one yields isSuccess false with no content. Errors inside are handled by
        /// ExecuteWithSilentErrorHandling.
        /// </summary>
        internal static MiniHubStatusAndContent BuildStatusAndContent(MiniHubServiceResponse response)
        {
            return Safe.Function<MiniHubStatusAndContent>(() =>
            {
                MiniHubStatusAndContent statusAndContent = default(MiniHubStatusAndContent);
                if (response == null)
                {
                    return statusAndContent;
                }

                statusAndContent.isSuccess = response.IsSuccess;
                if (!response.IsSuccess)
                {
                    return statusAndContent;
                }

                ServiceStudio.View.HubContent hubContent = default(ServiceStudio.View.HubContent);
                if (response.HubContent.HubGroup != null)
                {
                    List<ServiceStudio.View.HubGroup> hubGroups = new List<ServiceStudio.View.HubGroup>(response.HubContent.HubGroup.Count);
                    foreach (HubGroup group in response.HubContent.HubGroup)
                    {
                        ServiceStudio.View.HubGroup viewGroup = new ServiceStudio.View.HubGroup
                        {
                            column = group.Column,
                            groupName = group.GroupName,
                            order = group.Order
                        };
                        // A group with no link list is skipped entirely and is not added to
                        // hubGroups, unlike a group whose links are all hidden, which stays with
                        // an empty array.
                        if (group.Links == null)
                        {
                            continue;
                        }

                        List<ServiceStudio.View.Link> viewLinks = new List<ServiceStudio.View.Link>(group.Links.Count);
                        foreach (Link link in group.Links)
                        {
                            if (!IsLinkVisible(link))
                            {
                                continue;
                            }

                            // The rewritten URL is written back onto the response's Link. Visible
                            // lifetime links always have a non-empty authority, so a second pass
                            // leaves the URL unchanged because it no longer starts with a slash.
                            link.URL = PrefixLifetimeUrl(link.IsLifetime, link.URL);
                            ServiceStudio.View.Link viewLink = new ServiceStudio.View.Link
                            {
                                description = link.Description,
                                isNew = link.IsNew,
                                order = link.Order,
                                title = link.Title,
                                url = link.URL
                            };
                            // Sub-links are not filtered for visibility, and they use the parent's
                            // IsLifetime flag for prefixing.
                            if (link.SubLinks != null)
                            {
                                List<ServiceStudio.View.SubLink> viewSubLinks = new List<ServiceStudio.View.SubLink>(link.SubLinks.Count);
                                foreach (SubLink subLink in link.SubLinks)
                                {
                                    subLink.URL = PrefixLifetimeUrl(link.IsLifetime, subLink.URL);
                                    viewSubLinks.Add(new ServiceStudio.View.SubLink
                                    {
                                        title = subLink.Title,
                                        url = subLink.URL
                                    });
                                }

                                viewLink.subLinks = viewSubLinks.ToArray();
                            }

                            viewLinks.Add(viewLink);
                        }

                        viewGroup.links = viewLinks.ToArray();
                        hubGroups.Add(viewGroup);
                    }

                    // Order values are copied, not sorted, so the array keeps the response's
                    // sequence.
                    hubContent.hubGroups = hubGroups.ToArray();
                }

                statusAndContent.hubContent = hubContent;
                return statusAndContent;
            }).ExecuteWithSilentErrorHandling(nameof(BuildStatusAndContent), ExceptionType.MiniHub);
        }

        internal static Uri ResolveUri(ITopLevelPresenter topLevelPresenter, string url, HostProvider hostProvider, bool allowLogin = true)
        {
            if (Uri.TryCreate(url, UriKind.Absolute, out var absoluteUri) && IsWebScheme(absoluteUri))
            {
                return absoluteUri;
            }

            if (!url.StartsWith("/"))
            {
                url = "/" + url;
            }

            string text = hostProvider();
            // With no host and allowLogin set, the login dialog is shown; after a successful login
            // the host is read again, and null is returned if it is still empty. A declined login
            // falls through with the empty host.
            if (string.IsNullOrEmpty(text) && allowLogin && ((IIdentityLoginService)topLevelPresenter.LoginService).ShowLoginDialog(topLevelPresenter, null, null, null, Icon.Empty))
            {
                text = hostProvider();
                if (string.IsNullOrEmpty(text))
                {
                    return null;
                }
            }

            if (Uri.TryCreate("https://" + text + url, UriKind.Absolute, out var result))
            {
                return result;
            }

            return null;
        }

        internal static string PrefixLifetimeUrl(bool isLifetime, string url)
        {
            if (isLifetime && url.StartsWith("/"))
            {
                return serverAuthority + url;
            }

            return url;
        }
    }
}
