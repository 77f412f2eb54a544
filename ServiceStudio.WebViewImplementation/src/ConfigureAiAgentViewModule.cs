/*
 * Connects the AI agent configuration script module to .NET code. Eleven auto-properties, covering
 * the port range, URL template, running state and timeouts, are handed to the script side by
 * PropertiesValues under camelCase keys. SetServerState pushes a new running state and ports by
 * calling the script's setServerState through ExecutionEngine. In the other direction, the ten
 * methods of the Properties object raise the ten .NET events named in Events, and each call is
 * dropped when nothing is subscribed. The view adapter is built on first use and cached.
 */
namespace ServiceStudio.WebViewImplementation
{
    using System.Collections.Generic;
    
    
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IConfigureAiAgentViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IConfigureAiAgentViewModule
    {
    }

    /// <summary>
    /// Configure AI Agent
    /// </summary>
    public class ConfigureAiAgentViewModule : ReactViewControl.ViewModuleContainer, IConfigureAiAgentViewModuleReact, global::ServiceStudio.View.IConfigureAiAgentViewModule
    {
        
        /// <summary>
        /// Single cached adapter, shared by View and GetViewAdapter.
        /// </summary>
        private global::ServiceStudio.View.IConfigureAiAgentView view;
        
        /// <summary>
        /// Configure AI Agent
        /// </summary>
        public virtual global::ServiceStudio.View.IConfigureAiAgentView View
        {
            get
            {
                // Passes an empty name, which becomes the adapter's name if this is the first
                // call.
                return this.GetViewAdapter("");
            }
        }
        
        internal global::ServiceStudio.View.IConfigureAiAgentView GetViewAdapter(string viewName)
        {
            // Only the first call creates an adapter. Later calls return it and ignore their
            // viewName.
            return this.view ?? (this.view = new ConfigureAiAgentViewAdapter(this, viewName));
        }
        
        /// <summary>
        /// Raised only from the nested Properties class; nothing else in this class invokes these
        /// events.
        /// </summary>
        public event global::ServiceStudio.View.ConfigureAiAgentViewCopyUrlClickedEventHandler CopyUrlClicked;
        
        public event global::ServiceStudio.View.ConfigureAiAgentViewStartServerClickedEventHandler StartServerClicked;
        
        public event global::ServiceStudio.View.ConfigureAiAgentViewStopServerClickedEventHandler StopServerClicked;
        
        public event global::ServiceStudio.View.ConfigureAiAgentViewDoneClickedEventHandler DoneClicked;
        
        public event global::ServiceStudio.View.ConfigureAiAgentViewHelpClickedEventHandler HelpClicked;
        
        public event global::ServiceStudio.View.ConfigureAiAgentViewSetUpAgentClickedEventHandler SetUpAgentClicked;
        
        public event global::ServiceStudio.View.ConfigureAiAgentViewAutoStartToggledEventHandler AutoStartToggled;
        
        public event global::ServiceStudio.View.ConfigureAiAgentViewAutoMergeAndPublishSelectedEventHandler AutoMergeAndPublishSelected;
        
        public event global::ServiceStudio.View.ConfigureAiAgentViewReadTimeoutChangedEventHandler ReadTimeoutChanged;
        
        public event global::ServiceStudio.View.ConfigureAiAgentViewWriteTimeoutChangedEventHandler WriteTimeoutChanged;
        
        /// <summary>
        /// Auto-properties without side effects on set. Ports and timeouts stay unparsed strings,
        /// and the script side gets them through PropertiesValues.
        /// </summary>
        public string Port
        {
            get;
            set;
        }
        
        public string MinPort
        {
            get;
            set;
        }
        
        public string MaxPort
        {
            get;
            set;
        }
        
        /// <summary>
        /// Kept separate from Port; only SetServerState sends both to the script side together.
        /// </summary>
        public string ConfiguredPort
        {
            get;
            set;
        }
        
        public string UrlTemplate
        {
            get;
            set;
        }
        
        /// <summary>
        /// Not updated by SetServerState, so it can differ from the running state last sent to the
        /// script side.
        /// </summary>
        public bool IsRunning
        {
            get;
            set;
        }
        
        public bool AutoStartEnabled
        {
            get;
            set;
        }
        
        public bool AutoMergeAndPublishAllowed
        {
            get;
            set;
        }
        
        public string ReadTimeout
        {
            get;
            set;
        }
        
        public string WriteTimeout
        {
            get;
            set;
        }
        
        /// <summary>
        /// Stored as given, with no comparison against ReadTimeout or WriteTimeout.
        /// </summary>
        public string MinTimeout
        {
            get;
            set;
        }
        
        public void SetServerState(bool isRunning, string port, string configuredPort)
        {
            // Calls the script-side method named setServerState with the arguments in the order
            // isRunning, port, configuredPort. The stored properties are left unchanged.
            this.ExecutionEngine.ExecuteMethod(this, "setServerState", isRunning, port, configuredPort);
        }
        
        protected override string MainJsSource
        {
            get
            {
                // Script path, module name and native object name share the same ConfigureAiAgent
                // stem.
                return "/ServiceStudio.WebViewImplementation/Generated/ConfigureAiAgent.view.js";
            }
        }
        
        protected override string NativeObjectName
        {
            get
            {
                return "ConfigureAiAgent";
            }
        }
        
        protected override string ModuleName
        {
            get
            {
                return "ConfigureAiAgent.view";
            }
        }
        
        protected override object CreateNativeObject()
        {
            // Returns a fresh Properties bound to this module on every call.
            return new Properties(this);
        }
        
        protected override string[] Events
        {
            get
            {
                // Ten names, one for each IProperties method, in the same order and in camelCase.
                return new string[] {
                        "copyUrlClicked",
                        "startServerClicked",
                        "stopServerClicked",
                        "doneClicked",
                        "helpClicked",
                        "setUpAgentClicked",
                        "autoStartToggled",
                        "autoMergeAndPublishSelected",
                        "readTimeoutChanged",
                        "writeTimeoutChanged"};
            }
        }
        
        protected override global::System.Collections.Generic.KeyValuePair<string, object>[] PropertiesValues
        {
            get
            {
                // Rebuilt from the current values on every read, with the booleans boxed. For
                // example, a module whose properties were never set sends port null, isRunning
                // false and minTimeout null.
                return new global::System.Collections.Generic.KeyValuePair<string, object>[] {
                        new global::System.Collections.Generic.KeyValuePair<string, object>("port", this.Port),
                        new global::System.Collections.Generic.KeyValuePair<string, object>("minPort", this.MinPort),
                        new global::System.Collections.Generic.KeyValuePair<string, object>("maxPort", this.MaxPort),
                        new global::System.Collections.Generic.KeyValuePair<string, object>("configuredPort", this.ConfiguredPort),
                        new global::System.Collections.Generic.KeyValuePair<string, object>("urlTemplate", this.UrlTemplate),
                        new global::System.Collections.Generic.KeyValuePair<string, object>("isRunning", this.IsRunning),
                        new global::System.Collections.Generic.KeyValuePair<string, object>("autoStartEnabled", this.AutoStartEnabled),
                        new global::System.Collections.Generic.KeyValuePair<string, object>("autoMergeAndPublishAllowed", this.AutoMergeAndPublishAllowed),
                        new global::System.Collections.Generic.KeyValuePair<string, object>("readTimeout", this.ReadTimeout),
                        new global::System.Collections.Generic.KeyValuePair<string, object>("writeTimeout", this.WriteTimeout),
                        new global::System.Collections.Generic.KeyValuePair<string, object>("minTimeout", this.MinTimeout)};
            }
        }
        
        /// <summary>
        /// Relays calls to the owner's events; its only state is the owner reference.
        /// </summary>
        private class Properties : IProperties
        {
            
            protected ConfigureAiAgentViewModule Owner { get; }
            
            public Properties(ConfigureAiAgentViewModule owner)
            {
                this.Owner = owner;
            }
            
            /// <summary>
            /// The URL arrives as a string and is passed on unchanged; with no handler the call
            /// does nothing.
            /// </summary>
            public void CopyUrlClicked(string url)
            {
                if ((this.Owner.CopyUrlClicked != null))
                {
                    this.Owner.CopyUrlClicked(url);
                }
            }
            
            /// <summary>
            /// The port is passed through as text, so the handler must parse it itself.
            /// </summary>
            public void StartServerClicked(string port)
            {
                if ((this.Owner.StartServerClicked != null))
                {
                    this.Owner.StartServerClicked(port);
                }
            }
            
            /// <summary>
            /// StopServerClicked, DoneClicked, HelpClicked and SetUpAgentClicked take no arguments,
            /// and each is dropped when no handler is attached.
            /// </summary>
            public void StopServerClicked()
            {
                if ((this.Owner.StopServerClicked != null))
                {
                    this.Owner.StopServerClicked();
                }
            }
            
            public void DoneClicked()
            {
                if ((this.Owner.DoneClicked != null))
                {
                    this.Owner.DoneClicked();
                }
            }
            
            public void HelpClicked()
            {
                if ((this.Owner.HelpClicked != null))
                {
                    this.Owner.HelpClicked();
                }
            }
            
            public void SetUpAgentClicked()
            {
                if ((this.Owner.SetUpAgentClicked != null))
                {
                    this.Owner.SetUpAgentClicked();
                }
            }
            
            /// <summary>
            /// The enabled flag goes straight to the handler; the module's AutoStartEnabled
            /// property is not changed here.
            /// </summary>
            public void AutoStartToggled(bool enabled)
            {
                if ((this.Owner.AutoStartToggled != null))
                {
                    this.Owner.AutoStartToggled(enabled);
                }
            }
            
            /// <summary>
            /// The allowed flag goes straight to the handler; AutoMergeAndPublishAllowed is left as
            /// it was.
            /// </summary>
            public void AutoMergeAndPublishSelected(bool allowed)
            {
                if ((this.Owner.AutoMergeAndPublishSelected != null))
                {
                    this.Owner.AutoMergeAndPublishSelected(allowed);
                }
            }
            
            /// <summary>
            /// Seconds arrive as text and reach the handler unparsed; ReadTimeout itself is not
            /// updated.
            /// </summary>
            public void ReadTimeoutChanged(string seconds)
            {
                if ((this.Owner.ReadTimeoutChanged != null))
                {
                    this.Owner.ReadTimeoutChanged(seconds);
                }
            }
            
            /// <summary>
            /// Same as ReadTimeoutChanged: the text is passed on, and WriteTimeout is left
            /// unchanged.
            /// </summary>
            public void WriteTimeoutChanged(string seconds)
            {
                if ((this.Owner.WriteTimeoutChanged != null))
                {
                    this.Owner.WriteTimeoutChanged(seconds);
                }
            }
        }
        
        /// <summary>
        /// Contract that Properties implements; each method matches one entry in Events.
        /// </summary>
        internal interface IProperties
        {
            
            void CopyUrlClicked(string url);
            
            void StartServerClicked(string port);
            
            void StopServerClicked();
            
            void DoneClicked();
            
            void HelpClicked();
            
            void SetUpAgentClicked();
            
            void AutoStartToggled(bool enabled);
            
            void AutoMergeAndPublishSelected(bool allowed);
            
            void ReadTimeoutChanged(string seconds);
            
            void WriteTimeoutChanged(string seconds);
        }
    }
}
