/*
 * Presents either a ConfigureAiAgentView or a ConfigureAiAgentViewModule as IConfigureAiAgentView.
 * Every event accessor, property and SetServerState call casts the base class's Component to
 * IConfigureAiAgentViewModule and forwards to it. The adapter therefore keeps no state: reads
 * return the component's current values, and subscriptions land on the component's events. If
 * Component does not implement that interface, each member throws an InvalidCastException when
 * used.
 */
namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Handed out by the View properties of ConfigureAiAgentView and ConfigureAiAgentViewModule,
    /// each of which caches a single instance.
    /// </summary>
    internal class ConfigureAiAgentViewAdapter : ViewAdapter<IConfigureAiAgentViewModuleReact>, global::ServiceStudio.View.IConfigureAiAgentView
    {
        
        /// <summary>
        /// Used by ConfigureAiAgentView.View, which passes the view itself.
        /// </summary>
        public ConfigureAiAgentViewAdapter(ConfigureAiAgentView view) : 
                base(view)
        {
        }
        
        /// <summary>
        /// Used by the module's GetViewAdapter. viewName defaults to null here, while the module's
        /// View property passes an empty string.
        /// </summary>
        public ConfigureAiAgentViewAdapter(IConfigureAiAgentViewModuleReact module, string viewName = null) : 
                base(module, viewName)
        {
        }
        
        public global::ServiceStudio.View.IConfigureAiAgentView View
        {
            get
            {
                // The adapter is its own view; reading View never creates another object.
                return this;
            }
        }
        
        /// <summary>
        /// Subscribing adds the handler to the component's CopyUrlClicked; the handler then
        /// receives the URL string the module passes.
        /// </summary>
        public event global::ServiceStudio.View.ConfigureAiAgentViewCopyUrlClickedEventHandler CopyUrlClicked
        {
            // The cast is repeated on every access; nothing is cached in the adapter.
            add
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).CopyUrlClicked += value;
            }
            // Removal needs the same delegate instance that was added, following normal C# event
            // rules.
            remove
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).CopyUrlClicked -= value;
            }
        }
        
        /// <summary>
        /// Forwards to StartServerClicked, whose handlers receive the port as a string.
        /// </summary>
        public event global::ServiceStudio.View.ConfigureAiAgentViewStartServerClickedEventHandler StartServerClicked
        {
            add
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).StartServerClicked += value;
            }
            remove
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).StartServerClicked -= value;
            }
        }
        
        /// <summary>
        /// Forwards to StopServerClicked, whose handlers take no arguments.
        /// </summary>
        public event global::ServiceStudio.View.ConfigureAiAgentViewStopServerClickedEventHandler StopServerClicked
        {
            add
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).StopServerClicked += value;
            }
            remove
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).StopServerClicked -= value;
            }
        }
        
        /// <summary>
        /// Forwards to DoneClicked, another event without arguments.
        /// </summary>
        public event global::ServiceStudio.View.ConfigureAiAgentViewDoneClickedEventHandler DoneClicked
        {
            add
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).DoneClicked += value;
            }
            remove
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).DoneClicked -= value;
            }
        }
        
        /// <summary>
        /// HelpClicked and SetUpAgentClicked are forwarded the same way; neither carries arguments.
        /// </summary>
        public event global::ServiceStudio.View.ConfigureAiAgentViewHelpClickedEventHandler HelpClicked
        {
            add
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).HelpClicked += value;
            }
            remove
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).HelpClicked -= value;
            }
        }
        
        public event global::ServiceStudio.View.ConfigureAiAgentViewSetUpAgentClickedEventHandler SetUpAgentClicked
        {
            add
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).SetUpAgentClicked += value;
            }
            remove
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).SetUpAgentClicked -= value;
            }
        }
        
        /// <summary>
        /// Forwards to AutoStartToggled, whose handlers receive the enabled flag.
        /// </summary>
        public event global::ServiceStudio.View.ConfigureAiAgentViewAutoStartToggledEventHandler AutoStartToggled
        {
            add
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).AutoStartToggled += value;
            }
            remove
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).AutoStartToggled -= value;
            }
        }
        
        /// <summary>
        /// Forwards to AutoMergeAndPublishSelected, whose handlers receive the allowed flag.
        /// </summary>
        public event global::ServiceStudio.View.ConfigureAiAgentViewAutoMergeAndPublishSelectedEventHandler AutoMergeAndPublishSelected
        {
            add
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).AutoMergeAndPublishSelected += value;
            }
            remove
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).AutoMergeAndPublishSelected -= value;
            }
        }
        
        /// <summary>
        /// Forwards to ReadTimeoutChanged, whose handlers receive the new value as an unparsed
        /// string.
        /// </summary>
        public event global::ServiceStudio.View.ConfigureAiAgentViewReadTimeoutChangedEventHandler ReadTimeoutChanged
        {
            add
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).ReadTimeoutChanged += value;
            }
            remove
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).ReadTimeoutChanged -= value;
            }
        }
        
        /// <summary>
        /// Forwards to WriteTimeoutChanged, which also carries the value as an unparsed string.
        /// </summary>
        public event global::ServiceStudio.View.ConfigureAiAgentViewWriteTimeoutChangedEventHandler WriteTimeoutChanged
        {
            add
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).WriteTimeoutChanged += value;
            }
            remove
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).WriteTimeoutChanged -= value;
            }
        }
        
        /// <summary>
        /// Both accessors go straight to the component. When the component is
        /// ConfigureAiAgentViewModule, Port is an auto-property, so a write only stores the string.
        /// </summary>
        public string Port
        {
            get
            {
                // Returns the component's current value on every read; there is no local copy that
                // could go stale.
                return ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).Port;
            }
            set
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).Port = value;
            }
        }
        
        /// <summary>
        /// MinPort and MaxPort pass through unchanged; no range check happens in the adapter.
        /// </summary>
        public string MinPort
        {
            get
            {
                return ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).MinPort;
            }
            set
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).MinPort = value;
            }
        }
        
        public string MaxPort
        {
            get
            {
                return ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).MaxPort;
            }
            set
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).MaxPort = value;
            }
        }
        
        /// <summary>
        /// ConfiguredPort is forwarded separately from Port; the two are only sent together by
        /// SetServerState.
        /// </summary>
        public string ConfiguredPort
        {
            get
            {
                return ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).ConfiguredPort;
            }
            set
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).ConfiguredPort = value;
            }
        }
        
        /// <summary>
        /// The URL template is forwarded as given, without substituting any port.
        /// </summary>
        public string UrlTemplate
        {
            get
            {
                return ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).UrlTemplate;
            }
            set
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).UrlTemplate = value;
            }
        }
        
        /// <summary>
        /// When the component is ConfigureAiAgentViewModule, writing IsRunning here does not call
        /// the script's setServerState; use SetServerState for that.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).IsRunning;
            }
            set
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).IsRunning = value;
            }
        }
        
        /// <summary>
        /// AutoStartEnabled is forwarded as a plain flag; changes from the script side come through
        /// AutoStartToggled instead.
        /// </summary>
        public bool AutoStartEnabled
        {
            get
            {
                return ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).AutoStartEnabled;
            }
            set
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).AutoStartEnabled = value;
            }
        }
        
        /// <summary>
        /// AutoMergeAndPublishAllowed is forwarded as a plain flag; script-side changes arrive
        /// through AutoMergeAndPublishSelected.
        /// </summary>
        public bool AutoMergeAndPublishAllowed
        {
            get
            {
                return ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).AutoMergeAndPublishAllowed;
            }
            set
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).AutoMergeAndPublishAllowed = value;
            }
        }
        
        /// <summary>
        /// Timeouts stay strings end to end; nothing here parses ReadTimeout.
        /// </summary>
        public string ReadTimeout
        {
            get
            {
                return ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).ReadTimeout;
            }
            set
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).ReadTimeout = value;
            }
        }
        
        /// <summary>
        /// WriteTimeout is forwarded the same way as ReadTimeout.
        /// </summary>
        public string WriteTimeout
        {
            get
            {
                return ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).WriteTimeout;
            }
            set
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).WriteTimeout = value;
            }
        }
        
        /// <summary>
        /// MinTimeout is forwarded without being compared with either timeout.
        /// </summary>
        public string MinTimeout
        {
            get
            {
                return ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).MinTimeout;
            }
            set
            {
                ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).MinTimeout = value;
            }
        }
        
        /// <summary>
        /// Forwards the three arguments in the same order. The module then passes them to its
        /// script-side setServerState.
        /// </summary>
        public void SetServerState(bool isRunning, string port, string configuredPort)
        {
            ((global::ServiceStudio.View.IConfigureAiAgentViewModule)(this.Component)).SetServerState(isRunning, port, configuredPort);
        }
        
        /// <summary>
        /// Explicit implementation that exposes the base class's ViewName through the IWebView
        /// contract.
        /// </summary>
        string global::ServiceStudio.View.IWebView.ViewName
        {
            get
            {
                return this.ViewName;
            }
        }
    }
}
