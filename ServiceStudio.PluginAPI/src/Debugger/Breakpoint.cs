/*
 * Parses breakpoint identifier strings into Breakpoint objects, using the BreakpointId base both
 * for the key-based constructor and for string parsing through Init.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.PluginAPI.Debugger
{
#nullable disable
    public class Breakpoint : BreakpointId
    {
        protected Breakpoint()
            : base()
        {
        }

        public Breakpoint(ObjectKey eSpaceKey, ObjectKey objectKey, string compoundKeyStr = null, string debuggerHashStr = null)
            : base(eSpaceKey, objectKey, compoundKeyStr, debuggerHashStr)
        {
        }

        /// <summary>
        /// Returns false without parsing when StringUtils.IsEmpty reports the input empty, and also
        /// when Init throws for any reason, so a malformed string never raises an exception to the
        /// caller.
        /// </summary>
        public static bool TryParse(string breakpointIdStr, out BreakpointId breakpoint)
        {
            breakpoint = null;
            if (StringUtils.IsEmpty(breakpointIdStr))
            {
                return false;
            }

            try
            {
                breakpoint = new Breakpoint();
                breakpoint.Init(breakpointIdStr);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public Breakpoint Context { get; set; }
    }
}
