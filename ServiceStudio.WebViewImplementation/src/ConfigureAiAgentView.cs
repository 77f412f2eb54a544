/*
 * Dialog view for configuring the AI agent server that owns a ConfigureAiAgentViewModule and
 * forwards to it. Ten events are stored on the module, from the copy-URL, start and stop clicks to
 * the timeout changes. Eleven properties read and write the module's values directly, so this view
 * keeps no state beyond its cached adapter. SetServerState hands a running flag and two port
 * strings to the module, which passes them on to the script side. Callers can use this view or the
 * adapter from View, which is built around this view.
 */
namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Configure AI Agent
    /// </summary>
    public class ConfigureAiAgentView : global::ServiceStudio.WebViewImplementation.Framework.ExtendedReactView, global::ServiceStudio.View.IConfigureAiAgentViewModule
    {
        
        /// <summary>
        /// Cached adapter; stays null until View is read.
        /// </summary>
        private global::ServiceStudio.View.IConfigureAiAgentView view;
        
        /// <summary>
        /// Configure AI Agent
        /// </summary>
        public global::ServiceStudio.View.IConfigureAiAgentView View
        {
            get
            {
                // The first read creates the adapter around this view, and later reads reuse it.
                return this.view ?? (this.view = new ConfigureAiAgentViewAdapter(this));
            }
        }
        
        /// <summary>
        /// Configure AI Agent
        /// </summary>
        public ConfigureAiAgentView() : 
                base(new ConfigureAiAgentViewModule())
        {
        }
        
        protected ConfigureAiAgentViewModule MainModule
        {
            get
            {
                // Expects base.MainModule to be the ConfigureAiAgentViewModule that the
                // constructor passed to the base; every member below goes through this cast.
                return ((ConfigureAiAgentViewModule)(base.MainModule));
            }
        }
        
        public event global::ServiceStudio.View.ConfigureAiAgentViewCopyUrlClickedEventHandler CopyUrlClicked
        {
            add
            {
                // The handler is stored on the module's event and receives the URL string that the
                // module's Properties passes in.
                this.MainModule.CopyUrlClicked += value;
            }
            remove
            {
                this.MainModule.CopyUrlClicked -= value;
            }
        }
        
        public event global::ServiceStudio.View.ConfigureAiAgentViewStartServerClickedEventHandler StartServerClicked
        {
            add
            {
                // The handler receives the port as a string, exactly as given to the module's
                // Properties.
                this.MainModule.StartServerClicked += value;
            }
            remove
            {
                this.MainModule.StartServerClicked -= value;
            }
        }
        
        public event global::ServiceStudio.View.ConfigureAiAgentViewStopServerClickedEventHandler StopServerClicked
        {
            add
            {
                // The StopServerClicked, DoneClicked, HelpClicked and SetUpAgentClicked handlers
                // take no arguments.
                this.MainModule.StopServerClicked += value;
            }
            remove
            {
                this.MainModule.StopServerClicked -= value;
            }
        }
        
        public event global::ServiceStudio.View.ConfigureAiAgentViewDoneClickedEventHandler DoneClicked
        {
            add
            {
                this.MainModule.DoneClicked += value;
            }
            remove
            {
                this.MainModule.DoneClicked -= value;
            }
        }
        
        public event global::ServiceStudio.View.ConfigureAiAgentViewHelpClickedEventHandler HelpClicked
        {
            add
            {
                // Stored on the module, like every event in this view; removal must reach the same
                // module event.
                this.MainModule.HelpClicked += value;
            }
            remove
            {
                this.MainModule.HelpClicked -= value;
            }
        }
        
        public event global::ServiceStudio.View.ConfigureAiAgentViewSetUpAgentClickedEventHandler SetUpAgentClicked
        {
            add
            {
                this.MainModule.SetUpAgentClicked += value;
            }
            remove
            {
                this.MainModule.SetUpAgentClicked -= value;
            }
        }
        
        public event global::ServiceStudio.View.ConfigureAiAgentViewAutoStartToggledEventHandler AutoStartToggled
        {
            add
            {
                // The handler receives the enabled flag unchanged.
                this.MainModule.AutoStartToggled += value;
            }
            remove
            {
                this.MainModule.AutoStartToggled -= value;
            }
        }
        
        public event global::ServiceStudio.View.ConfigureAiAgentViewAutoMergeAndPublishSelectedEventHandler AutoMergeAndPublishSelected
        {
            add
            {
                // The handler receives the allowed flag unchanged.
                this.MainModule.AutoMergeAndPublishSelected += value;
            }
            remove
            {
                this.MainModule.AutoMergeAndPublishSelected -= value;
            }
        }
        
        public event global::ServiceStudio.View.ConfigureAiAgentViewReadTimeoutChangedEventHandler ReadTimeoutChanged
        {
            add
            {
                // Read and write timeout handlers receive the new value as an unparsed string
                // named seconds.
                this.MainModule.ReadTimeoutChanged += value;
            }
            remove
            {
                this.MainModule.ReadTimeoutChanged -= value;
            }
        }
        
        public event global::ServiceStudio.View.ConfigureAiAgentViewWriteTimeoutChangedEventHandler WriteTimeoutChanged
        {
            add
            {
                this.MainModule.WriteTimeoutChanged += value;
            }
            remove
            {
                this.MainModule.WriteTimeoutChanged -= value;
            }
        }
        
        public string Port
        {
            get
            {
                // Ports are held as strings. This view neither parses them nor compares Port with
                // MinPort and MaxPort.
                return this.MainModule.Port;
            }
            set
            {
                this.MainModule.Port = value;
            }
        }
        
        public string MinPort
        {
            get
            {
                // MinPort and MaxPort are stored separately; nothing here checks that MinPort is
                // below MaxPort.
                return this.MainModule.MinPort;
            }
            set
            {
                this.MainModule.MinPort = value;
            }
        }
        
        public string MaxPort
        {
            get
            {
                return this.MainModule.MaxPort;
            }
            set
            {
                this.MainModule.MaxPort = value;
            }
        }
        
        public string ConfiguredPort
        {
            get
            {
                // ConfiguredPort is kept apart from Port; SetServerState sends both.
                return this.MainModule.ConfiguredPort;
            }
            set
            {
                this.MainModule.ConfiguredPort = value;
            }
        }
        
        public string UrlTemplate
        {
            get
            {
                // Stored as given; the view does not insert the port into it.
                return this.MainModule.UrlTemplate;
            }
            set
            {
                this.MainModule.UrlTemplate = value;
            }
        }
        
        public bool IsRunning
        {
            get
            {
                // Setting IsRunning only changes the module's stored value. SetServerState is the
                // call that sends the running state to the script side.
                return this.MainModule.IsRunning;
            }
            set
            {
                this.MainModule.IsRunning = value;
            }
        }
        
        public bool AutoStartEnabled
        {
            get
            {
                // A plain flag on the module; toggles reported by the script side arrive through
                // AutoStartToggled, not through this setter.
                return this.MainModule.AutoStartEnabled;
            }
            set
            {
                this.MainModule.AutoStartEnabled = value;
            }
        }
        
        public bool AutoMergeAndPublishAllowed
        {
            get
            {
                // A plain flag on the module; selections reported by the script side arrive
                // through AutoMergeAndPublishSelected.
                return this.MainModule.AutoMergeAndPublishAllowed;
            }
            set
            {
                this.MainModule.AutoMergeAndPublishAllowed = value;
            }
        }
        
        public string ReadTimeout
        {
            get
            {
                // Timeouts are strings as well. MinTimeout is stored without being compared with
                // ReadTimeout or WriteTimeout.
                return this.MainModule.ReadTimeout;
            }
            set
            {
                this.MainModule.ReadTimeout = value;
            }
        }
        
        public string WriteTimeout
        {
            get
            {
                return this.MainModule.WriteTimeout;
            }
            set
            {
                this.MainModule.WriteTimeout = value;
            }
        }
        
        public string MinTimeout
        {
            get
            {
                return this.MainModule.MinTimeout;
            }
            set
            {
                this.MainModule.MinTimeout = value;
            }
        }
        
        public void SetServerState(bool isRunning, string port, string configuredPort)
        {
            // Does not change Port, ConfiguredPort or IsRunning on the module. The module sends
            // the three values to the script's setServerState instead, so those properties can
            // still hold older values afterwards.
            this.MainModule.SetServerState(isRunning, port, configuredPort);
        }
    }
}
