/*
 * Holds user preferences as bindable properties: split-pane sizes for the diff report, advanced
 * query, JavaScript, expression and properties editors, server and MCP timeouts, MCP server
 * options, diagnostics settings, proxy credentials, the last server login, the test-query row
 * limit, debugger and preview flags, and find options. Every setter follows one pattern: compare
 * the incoming value with its backing field, and only on a change store it and call NotifyAndSave
 * with a lambda selecting the property. The proxy-authentication switch also clears the proxy user
 * name and password value when it turns off.
 */
using Password = BridaNia.Communication.Identity.Login.Password;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Common;
using BridaNia.Communication.Identity.Login;

namespace ServiceStudio.UserSettings
{
    public sealed partial class Settings : BindableObject
    {
        /// <summary>
        /// Pane sizes are kept as strings and are neither parsed nor validated here. The != check
        /// is ordinal string equality, so null and "" count as different values and switching
        /// between them still saves.
        /// </summary>
        public string DiffReportTreeHeight
        {
            get { return diffReportTreeHeight; }
            set
            {
                // This guard stops redundant notifications and saves. Setting "200" while the
                // field already holds "200" does nothing, while setting "250" stores the value and
                // then calls NotifyAndSave once.
                if (diffReportTreeHeight != value)
                {
                    // The field is assigned before NotifyAndSave, so anything reacting to the
                    // notification reads the new value through the getter.
                    diffReportTreeHeight = value;
                    NotifyAndSave(s => s.DiffReportTreeHeight);
                }
            }
        }

        public string DiffReportPropertiesHeight
        {
            get { return diffReportPropertiesHeight; }
            set
            {
                if (diffReportPropertiesHeight != value)
                {
                    diffReportPropertiesHeight = value;
                    NotifyAndSave(s => s.DiffReportPropertiesHeight);
                }
            }
        }

        /// <summary>
        /// Boolean toggle following the same change-then-notify pattern, so repeated assignments of
        /// the same value save nothing.
        /// </summary>
        public bool ShowGrid
        {
            get { return showGrid; }
            set
            {
                if (showGrid != value)
                {
                    showGrid = value;
                    NotifyAndSave(s => s.ShowGrid);
                }
            }
        }

        /// <summary>
        /// The four advanced query editor areas are stored independently. Changing the left width
        /// does not adjust the right width, and no total is enforced between them.
        /// </summary>
        public string AdvancedQueryEditorLeftAreaWidth
        {
            get { return advancedQueryEditorLeftAreaWidth; }
            set
            {
                if (advancedQueryEditorLeftAreaWidth != value)
                {
                    advancedQueryEditorLeftAreaWidth = value;
                    NotifyAndSave(s => s.AdvancedQueryEditorLeftAreaWidth);
                }
            }
        }

        public string AdvancedQueryEditorRightAreaWidth
        {
            get { return advancedQueryEditorRightAreaWidth; }
            set
            {
                if (advancedQueryEditorRightAreaWidth != value)
                {
                    advancedQueryEditorRightAreaWidth = value;
                    NotifyAndSave(s => s.AdvancedQueryEditorRightAreaWidth);
                }
            }
        }

        public string AdvancedQueryEditorTopAreaHeight
        {
            get { return advancedQueryEditorTopAreaHeight; }
            set
            {
                if (advancedQueryEditorTopAreaHeight != value)
                {
                    advancedQueryEditorTopAreaHeight = value;
                    NotifyAndSave(s => s.AdvancedQueryEditorTopAreaHeight);
                }
            }
        }

        public string AdvancedQueryEditorBottomAreaHeight
        {
            get { return advancedQueryEditorBottomAreaHeight; }
            set
            {
                if (advancedQueryEditorBottomAreaHeight != value)
                {
                    advancedQueryEditorBottomAreaHeight = value;
                    NotifyAndSave(s => s.AdvancedQueryEditorBottomAreaHeight);
                }
            }
        }

        /// <summary>
        /// JavaScript editor pane sizes work exactly like the advanced query editor ones: four
        /// independent strings, each saved only when it changes.
        /// </summary>
        public string JSEditorLeftAreaWidth
        {
            get { return jsEditorLeftAreaWidth; }
            set
            {
                if (jsEditorLeftAreaWidth != value)
                {
                    jsEditorLeftAreaWidth = value;
                    NotifyAndSave(s => s.JSEditorLeftAreaWidth);
                }
            }
        }

        public string JSEditorRightAreaWidth
        {
            get { return jsEditorRightAreaWidth; }
            set
            {
                if (jsEditorRightAreaWidth != value)
                {
                    jsEditorRightAreaWidth = value;
                    NotifyAndSave(s => s.JSEditorRightAreaWidth);
                }
            }
        }

        public string JSEditorTopAreaHeight
        {
            get { return jsEditorTopAreaHeight; }
            set
            {
                if (jsEditorTopAreaHeight != value)
                {
                    jsEditorTopAreaHeight = value;
                    NotifyAndSave(s => s.JSEditorTopAreaHeight);
                }
            }
        }

        public string JSEditorBottomAreaHeight
        {
            get { return jsEditorBottomAreaHeight; }
            set
            {
                if (jsEditorBottomAreaHeight != value)
                {
                    jsEditorBottomAreaHeight = value;
                    NotifyAndSave(s => s.JSEditorBottomAreaHeight);
                }
            }
        }

        /// <summary>
        /// The expression editor keeps only a top and a bottom height, with no widths.
        /// </summary>
        public string ExpressionEditorTopAreaHeight
        {
            get { return expressionEditorTopAreaHeight; }
            set
            {
                if (expressionEditorTopAreaHeight != value)
                {
                    expressionEditorTopAreaHeight = value;
                    NotifyAndSave(s => s.ExpressionEditorTopAreaHeight);
                }
            }
        }

        public string ExpressionEditorBottomAreaHeight
        {
            get { return expressionEditorBottomAreaHeight; }
            set
            {
                if (expressionEditorBottomAreaHeight != value)
                {
                    expressionEditorBottomAreaHeight = value;
                    NotifyAndSave(s => s.ExpressionEditorBottomAreaHeight);
                }
            }
        }

        /// <summary>
        /// The label and value column widths of the properties area are saved separately, with no
        /// link between them.
        /// </summary>
        public string PropertiesLabelAreaWidth
        {
            get { return propertiesLabelAreaWidth; }
            set
            {
                if (propertiesLabelAreaWidth != value)
                {
                    propertiesLabelAreaWidth = value;
                    NotifyAndSave(s => s.PropertiesLabelAreaWidth);
                }
            }
        }

        public string PropertiesValueAreaWidth
        {
            get { return propertiesValueAreaWidth; }
            set
            {
                if (propertiesValueAreaWidth != value)
                {
                    propertiesValueAreaWidth = value;
                    NotifyAndSave(s => s.PropertiesValueAreaWidth);
                }
            }
        }

        /// <summary>
        /// Timeouts are plain seconds stored as ints without any range check here, so 0 or a
        /// negative number is kept and saved as given.
        /// </summary>
        public int ServerCommunicationLongTimeoutInSeconds
        {
            get { return serverCommunicationLongTimeoutInSeconds; }
            set
            {
                if (serverCommunicationLongTimeoutInSeconds != value)
                {
                    serverCommunicationLongTimeoutInSeconds = value;
                    NotifyAndSave(s => s.ServerCommunicationLongTimeoutInSeconds);
                }
            }
        }

        public int ServerCommunicationShortTimeoutInSeconds
        {
            get { return serverCommunicationShortTimeoutInSeconds; }
            set
            {
                if (serverCommunicationShortTimeoutInSeconds != value)
                {
                    serverCommunicationShortTimeoutInSeconds = value;
                    NotifyAndSave(s => s.ServerCommunicationShortTimeoutInSeconds);
                }
            }
        }

        /// <summary>
        /// The MCP tool read and write timeouts are separate settings, so changing one never
        /// touches the other.
        /// </summary>
        public int McpOmlToolReadTimeoutInSeconds
        {
            get { return mcpOmlToolReadTimeoutInSeconds; }
            set
            {
                if (mcpOmlToolReadTimeoutInSeconds != value)
                {
                    mcpOmlToolReadTimeoutInSeconds = value;
                    NotifyAndSave(s => s.McpOmlToolReadTimeoutInSeconds);
                }
            }
        }

        public int McpOmlToolWriteTimeoutInSeconds
        {
            get { return mcpOmlToolWriteTimeoutInSeconds; }
            set
            {
                if (mcpOmlToolWriteTimeoutInSeconds != value)
                {
                    mcpOmlToolWriteTimeoutInSeconds = value;
                    NotifyAndSave(s => s.McpOmlToolWriteTimeoutInSeconds);
                }
            }
        }

        /// <summary>
        /// Any int is accepted and saved as the port; this setter does not restrict it to a valid
        /// port range.
        /// </summary>
        public int McpServerPort
        {
            get { return mcpServerPort; }
            set
            {
                if (mcpServerPort != value)
                {
                    mcpServerPort = value;
                    NotifyAndSave(s => s.McpServerPort);
                }
            }
        }

        /// <summary>
        /// Flag saved on change.
        /// </summary>
        public bool McpAutoStartEnabled
        {
            get { return mcpAutoStartEnabled; }
            set
            {
                if (mcpAutoStartEnabled != value)
                {
                    mcpAutoStartEnabled = value;
                    NotifyAndSave(s => s.McpAutoStartEnabled);
                }
            }
        }

        /// <summary>
        /// Flag saved on change, independent of McpAutoStartEnabled.
        /// </summary>
        public bool McpAutoMergeAndPublishAllowed
        {
            get { return mcpAutoMergeAndPublishAllowed; }
            set
            {
                if (mcpAutoMergeAndPublishAllowed != value)
                {
                    mcpAutoMergeAndPublishAllowed = value;
                    NotifyAndSave(s => s.McpAutoMergeAndPublishAllowed);
                }
            }
        }

        /// <summary>
        /// The diagnostics switch text and the listener file path are stored verbatim; no parsing
        /// or path checks happen in these setters.
        /// </summary>
        public string SystemDiagnosticsSwitches
        { 
            get { return systemDiagnosticsSwitches; }
            set
            {
                if (systemDiagnosticsSwitches != value)
                {
                    systemDiagnosticsSwitches = value;
                    NotifyAndSave(s => s.SystemDiagnosticsSwitches);
                }
            }
        }

        public string SystemDiagnosticsListenerFile
        {
            get { return systemDiagnosticsListenerFile; } 
            set
            {
                if (systemDiagnosticsListenerFile != value)
                {
                    systemDiagnosticsListenerFile = value;
                    NotifyAndSave(s => s.SystemDiagnosticsListenerFile);
                }
            }
        }
        
        /// <summary>
        /// This is the only setter here with a side effect beyond saving: a real change also runs
        /// ClearProxyCredentials before the property itself is notified.
        /// </summary>
        public bool UseProxyAuthentication
        {
            get => useProxyAuthentication;
            set
            {
                if (useProxyAuthentication != value)
                {
                    useProxyAuthentication = value;
                    // The field must already hold the new value here, because
                    // ClearProxyCredentials reads UseProxyAuthentication. Calling it before the
                    // assignment would test the old value, so credentials would be cleared when
                    // authentication was switched on.
                    ClearProxyCredentials();
                    NotifyAndSave(s => s.UseProxyAuthentication);
                }
            }
        }

        /// <summary>
        /// Acts only when proxy authentication is off. Switching from false to true leaves the
        /// stored user name and password untouched.
        /// </summary>
        private void ClearProxyCredentials()
        {
            if (!UseProxyAuthentication)
            {
                // Goes through the ProxyUserName property, so its change check and its own
                // NotifyAndSave run. A name that is already null causes no extra save.
                ProxyUserName = null;
                // Mutates the existing Password object in place instead of assigning a new one.
                // The ProxyPassword setter and its NotifyAndSave are therefore not invoked by this
                // step.
                ProxyPassword.Value = null;
            }
        }

        public string ProxyUserName
        {
            get { return proxyUserName; }
            set
            {
                if (proxyUserName != value)
                {
                    proxyUserName = value;
                    NotifyAndSave(s => s.ProxyUserName);
                }
            }
        }

        /// <summary>
        /// Only assigning a different Password object passes through this setter's change check and
        /// save. Edits made through the object's Value bypass it.
        /// </summary>
        public Password ProxyPassword
        {
            get { return proxyPassword; }
            set
            {
                if (proxyPassword != value)
                {
                    proxyPassword = value;
                    NotifyAndSave(s => s.ProxyPassword);
                }
            }
        }

        /// <summary>
        /// The last server and its user name are saved independently. Changing the server does not
        /// clear or change the stored user name.
        /// </summary>
        public string LastServer
        {
            get { return lastServer; }
            set
            {
                if (lastServer != value)
                {
                    lastServer = value;
                    NotifyAndSave(s => s.LastServer);
                }
            }
        }

        public string LastServerUserName
        {
            get { return lastServerUserName; }
            set
            {
                if (lastServerUserName != value)
                {
                    lastServerUserName = value;
                    NotifyAndSave(s => s.LastServerUserName);
                }
            }
        }

        /// <summary>
        /// The row limit is stored as given, with no lower or upper bound enforced in this setter,
        /// so zero or negative values are saved unchanged.
        /// </summary>
        public int TestQueryReturnedRowsLimit
        {
            get { return testQueryReturnedRowsLimit; }
            set
            {
                if (testQueryReturnedRowsLimit != value)
                {
                    testQueryReturnedRowsLimit = value;
                    NotifyAndSave(s => s.TestQueryReturnedRowsLimit);
                }
            }
        }

        /// <summary>
        /// Flag saved on change.
        /// </summary>
        public bool BreakOnAllErrors
        {
            get { return breakOnAllErrors; }
            set
            {
                if (breakOnAllErrors != value)
                {
                    breakOnAllErrors = value;
                    NotifyAndSave(s => s.BreakOnAllErrors);
                }
            }
        }

        /// <summary>
        /// Flag saved on change.
        /// </summary>
        public bool IsAutomaticRefreshPreviewDataEnabled
        {
            get { return isAutomaticRefreshPreviewDataEnabled; }
            set
            {
                if (isAutomaticRefreshPreviewDataEnabled != value)
                {
                    isAutomaticRefreshPreviewDataEnabled = value;
                    NotifyAndSave(s => s.IsAutomaticRefreshPreviewDataEnabled);
                }
            }
        }

        /// <summary>
        /// The search text is persisted on every distinct change. Assigning the same string again,
        /// as an unchanged refresh would, triggers no save.
        /// </summary>
        public string FindString
        {
            get { return findString; }
            set
            {
                if (findString != value)
                {
                    findString = value;
                    NotifyAndSave(s => s.FindString);
                }
            }
        }

        /// <summary>
        /// Case-sensitivity option for find, saved on change like the other flags.
        /// </summary>
        public bool FindMatchCase
        {
            get { return findMatchCase; }
            set
            {
                if (findMatchCase != value)
                {
                    findMatchCase = value;
                    NotifyAndSave(s => s.FindMatchCase);
                }
            }
        }
        
    }
}
