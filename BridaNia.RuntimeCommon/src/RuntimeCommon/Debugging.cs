using System;
using BridaNia.ObjectKeys;

namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// Why a debugged thread stopped.
    /// </summary>
    public enum BreakpointType {
        None,
        Breakpoint,
        Return,
        Exception
    }

    /// <summary>
    /// Marks the events that the debugger server sends.
    /// </summary>
    public interface IDebuggerEvent {
    }

    /// <summary>
    /// Identifies a breakpoint: the module key, the element key and, for elements found through a
    /// path, the compound key, plus the debugger hash of the element. The text form (ToString, read
    /// back by Init and TryParse) is "eSpaceKey:objectKey:compoundKey:debuggerHash", the last two
    /// parts possibly empty.
    /// </summary>
    public class BreakpointId : IEquatable<BreakpointId> {

        private const char Separator = ':';

        protected BreakpointId() {
        }

        public BreakpointId(ObjectKey eSpaceKey, ObjectKey objectKey, string compoundKeyStr = null, string debuggerHashStr = null) {
            ESpaceKey = eSpaceKey;
            ObjectKey = objectKey;
            CompoundKeyString = compoundKeyStr;
            DebuggerHashStr = debuggerHashStr;
        }

        public ObjectKey ESpaceKey { get; private set; }

        public ObjectKey ObjectKey { get; private set; }

        public string CompoundKeyString { get; private set; }

        public string DebuggerHashStr { get; private set; }

        /// <summary>
        /// Fills the id from its text form; throws FormatException for text that is not one.
        /// </summary>
        public void Init(string breakpointIdStr) {
            string[] parts = (breakpointIdStr ?? string.Empty).Split(new[] { Separator }, 4);
            if (parts.Length < 2) {
                throw new FormatException("'" + breakpointIdStr + "' is not a breakpoint id.");
            }
            ESpaceKey = ObjectKey.Parse(parts[0]);
            ObjectKey = ObjectKey.Parse(parts[1]);
            CompoundKeyString = parts.Length > 2 && parts[2].Length > 0 ? parts[2] : null;
            DebuggerHashStr = parts.Length > 3 && parts[3].Length > 0 ? parts[3] : null;
        }

        public static bool TryParse(string breakpointIdStr, out BreakpointId breakpoint) {
            breakpoint = null;
            if (string.IsNullOrEmpty(breakpointIdStr)) {
                return false;
            }
            try {
                var parsed = new BreakpointId();
                parsed.Init(breakpointIdStr);
                breakpoint = parsed;
                return true;
            } catch (FormatException) {
                return false;
            }
        }

        public override string ToString() {
            return ToString(true);
        }

        /// <summary>
        /// The text form; without <paramref name="includeDebuggerHash"/> the debugger hash part is
        /// left empty (what the debugger server is sent, as it matches breakpoints by element).
        /// </summary>
        public string ToString(bool includeDebuggerHash) {
            return ESpaceKey + Separator.ToString() + ObjectKey.ToString("F") + Separator + CompoundKeyString + Separator + (includeDebuggerHash ? DebuggerHashStr : null);
        }

        public bool Equals(BreakpointId other) {
            return !ReferenceEquals(other, null) && Equals(ESpaceKey, other.ESpaceKey) && Equals(ObjectKey, other.ObjectKey)
                && CompoundKeyString == other.CompoundKeyString;
        }

        public override bool Equals(object obj) {
            return Equals(obj as BreakpointId);
        }

        public override int GetHashCode() {
            return ObjectUtils.GetHashCodeBasedOnParts(ESpaceKey, ObjectKey, CompoundKeyString);
        }
    }
}
