/*
 * Debugger local state read from JSON. With opt-in serialization only members carrying
 * JsonProperty are read or written, and several JSON keys differ from the property names, e.g.
 * "elementKey" fills FunctionId and "moduleName" fills ESpaceName.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.PluginAPI.Debugger
{
    [JsonObject(MemberSerialization.OptIn)]
    public class LocalState
    {

        /// <summary>
        /// Kept as a raw integer; the BreakpointType property casts it without a range check, so an
        /// unknown number yields an undeclared enum value.
        /// </summary>
        [JsonProperty(PropertyName = "breakpointType")]
        private int breakpointType;
        [JsonProperty(PropertyName = "currentBreakpoint")]
        public string CurrentBreakpoint { get; set; }
        [JsonProperty(PropertyName = "previousBreakpoint")]
        public string PreviousBreakpoint { get; set; }
        /// <summary>
        /// Not annotated, so it is derived on read and never serialized itself.
        /// </summary>
        public BreakpointType BreakpointType { get { return (BreakpointType)breakpointType; } }
        [JsonProperty(PropertyName = "elementKey")]
        public string FunctionId { get; set; }
        [JsonProperty(PropertyName = "elementName")]
        public string ElementName { get; set; }
        [JsonProperty(PropertyName = "elementType")]
        public string ElementType { get; set; }
        [JsonProperty(PropertyName = "functionLeft")]
        public string FunctionLeft { get; set; }
        [JsonProperty(PropertyName = "moduleName")]
        public string ESpaceName { get; set; }
    }
}
