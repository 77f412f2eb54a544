using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Common {

    //
    // This public class allows you to specify trace switches in the Service Studio.exe.config
    //  file; e.g.:
    //
    // <switches>
    //    <add name="ShowExceptionOnOutput" value="1" />
    // </switches>
    //
    // But it also now defines a wildcard that allows you to specify all switches in the config file; e.g.
    //
    // <switches>
    //    <add name="*" value="1" />
    // </switches>
    //
    public class OSTraceSwitch : TraceSwitch {

        #region Constants

        public const string WildcardSwitchName = "*";

        #endregion

        #region Constructors

        public OSTraceSwitch(string displayName, string description) : base(displayName, description) {

            InitOSTraceSwitch();
        }

        public OSTraceSwitch(string displayName, string description, string defaultSwitchValue)
            : base(displayName, description, defaultSwitchValue) {

            InitOSTraceSwitch();
        }

        #endregion

        #region Members

        /// <summary>
        /// Every switch registers itself, so a later verbose override can reach switches created
        /// earlier.
        /// </summary>
        static private List<TraceSwitch> allTraceSwitches = new List<TraceSwitch>();
        static private string[] overrideSwitchNames = new string[0];

        #endregion

        #region Initializer

        private void InitOSTraceSwitch() {

            allTraceSwitches.Add(this);

            // Initializing the trace switch... Apply the override settings
            // directly to this switch.
            //
            if (overrideSwitchNames.Contains(WildcardSwitchName) || overrideSwitchNames.Contains(DisplayName)) {
                Level = TraceLevel.Verbose;
            }
        }

        #endregion

        #region API

        public static void SetTraceLevelToVerbose(string[] switchNames) {

            // Names are trimmed so list entries with spaces, such as " Foo", still match
            // DisplayName.
            switchNames = (from sn in switchNames select sn.Trim()).ToArray();

            overrideSwitchNames = switchNames;

            // This only raises matching switches. Switches not listed keep their level, and
            // earlier overrides are not undone.
            allTraceSwitches.Where(sw => overrideSwitchNames.Contains(sw.DisplayName) || overrideSwitchNames.Contains(WildcardSwitchName)).
                Apply(sw => sw.Level = TraceLevel.Verbose);
        }

        public static void AddSystemDiagnosticsListenerFile(string filepath) {

            // A null or empty path adds nothing. Each call with a path adds one more listener.
            if (!String.IsNullOrEmpty(filepath)) {

                // Create the listener.
                TextWriterTraceListener listener = new TextWriterTraceListener(filepath);

                // Add the listener.
                Trace.Listeners.Add(listener);
            }
        }

        #endregion
    }
}
