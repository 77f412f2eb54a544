/*
 * Immutable frame of a debugger call stack.
 */
using System.Diagnostics;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.PluginAPI.Debugger
{
    public class StackElement
    {
        public int StackLevel { get; private set; }
        public string ESpaceName { get; private set; }
        public string FunctionName { get; private set; }
        public Breakpoint FunctionId { get; private set; }
        public string FunctionType { get; private set; }
        public Breakpoint Breakpoint { get; private set; }
        public Breakpoint PreviousBreakpoint { get; private set; }
        public BreakpointType BreakpointType { get; private set; }
        public string ReturnedFunction { get; private set; }

        public StackElement(
           int stackLevel,
           string eSpaceName,
           string functionName,
           Breakpoint functionId,
           string functionType,
           Breakpoint breakpoint,
           Breakpoint previousBreakpoint,
           BreakpointType breakpointType,
           string functionLeft)
        {
            StackLevel = stackLevel;
            ESpaceName = eSpaceName;
            FunctionName = functionName;
            FunctionId = functionId;
            FunctionType = functionType;
            Breakpoint = breakpoint;
            PreviousBreakpoint = previousBreakpoint;
            BreakpointType = breakpointType;
            // The functionLeft argument is stored as ReturnedFunction.
            ReturnedFunction = functionLeft;
        }

        public override bool Equals(object obj)
        {
            var se = obj as StackElement;
            // Equality is the == operator, which compares only StackLevel, Breakpoint and
            // BreakpointType; names, FunctionId and PreviousBreakpoint are ignored.
            return (se != null) && this == se;
        }

        public static bool operator ==(StackElement e1, StackElement e2)
        {
            if (e1 is null)
            {
                return e2 is null;
            }
            if (e2 is null)
            {
                return false;
            }
            return e1.StackLevel == e2.StackLevel && e1.Breakpoint == e2.Breakpoint && e1.BreakpointType == e2.BreakpointType;
        }

        public static bool operator !=(StackElement e1, StackElement e2)
        {
            return !(e1 == e2);
        }

        public override int GetHashCode()
        {
            var breakpointHash = (Breakpoint != null) ? Breakpoint.GetHashCode() : 0;
            var functionIdHash = (FunctionId != null) ? FunctionId.GetHashCode() : 0;
            // Combines Breakpoint, FunctionId and StackLevel by XOR, with a missing breakpoint or
            // id counting as 0.
            return breakpointHash ^ functionIdHash ^ StackLevel;
        }

        public bool IsSuspendedAt(BreakpointId breakpoint)
        {
            // True when the given id matches either the current breakpoint or the function's own
            // id.
            return Breakpoint == breakpoint || FunctionId == breakpoint;
        }
    }
}
