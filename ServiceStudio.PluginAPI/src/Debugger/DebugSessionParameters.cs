using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.PluginAPI.Debugger
{
    /// <summary>
    /// Parameters for debuging an Expert Based module.
    /// </summary>
    public class DebugSessionParameters
    {
        /// <summary>
        /// Whether to break on any error or only on those that are unhandled.
        /// </summary>
        public bool BreakOnAllErrors { get; set; }
        /// <summary>
        /// List of breakpoints to stop execution.
        /// </summary>
        public IEnumerable<BreakpointId> Breakpoints { get; set; }
        /// <summary>
        /// The eSpace's key to break on.
        /// </summary>
        /// <remarks>This will only break if any breakpoint of this eSpace is reached.</remarks>
        public ObjectKey ESpaceKey { get; set; }
        /// <summary>
        /// For visual debugging only.
        /// </summary>
        /// <remarks>In visual debugging we re-use the same Service Studio instance and one of its windows
        /// to start a new preview session, without closing it.</remarks>
        public string DebugSessionToken { get; set; }

        /// <summary>
        /// Breakpoints must not be null, because ToString and StartDebugSession both enumerate it.
        /// </summary>
        public DebugSessionParameters(ObjectKey eSpaceKey, bool breakOnAllErrors, IEnumerable<BreakpointId> breakpoints, string debugSessionToken = null)
        {
            ESpaceKey = eSpaceKey;
            BreakOnAllErrors = breakOnAllErrors;
            Breakpoints = breakpoints;
            DebugSessionToken = debugSessionToken;
        }

        public override string ToString()
        {
            // Shows only whether a session token is set, since StartDebugSession writes this text to
            // the log.
            return $"[DebugSessionParameters](BreakOnAllErrors = {BreakOnAllErrors}, ESpaceKey = {ESpaceKey}, DebugSessionToken = {(DebugSessionToken == null ? "null" : "***")}, Breakpoints = [{string.Join(", ", Breakpoints)}])";
        }
    }

    public class DeviceEmulationParameters
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        public string UserAgent { get; private set; }
        public bool IsMobile { get; private set; }

        /// <summary>
        /// Default user agent used by Safari when opening on mobile
        /// </summary>
        public const string DefaultMobileUserAgent = "Mozilla/5.0 (iPhone; CPU iPhone OS 9_1 like Mac OS X) " +
                                                     "AppleWebKit/601.1.46 (KHTML, like Gecko) Version/9.0 Mobile/13B143 Safari/601.1";

        /// <summary>
        /// A null userAgent means none was given. This type does not fill in the default.
        /// </summary>
        public DeviceEmulationParameters(int width, int height, bool isMobile, string userAgent = null)
        {
            Width = width;
            Height = height;
            IsMobile = isMobile;
            UserAgent = userAgent;
        }
    }

    public class BrowserErrorMessage
    {
        public BrowserErrorMessageId MessageId { get; set; }
        public string Detail { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
    }
}
