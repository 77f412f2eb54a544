/*
 * Fills debugger objects from XML attributes by reflection and declares small value types for
 * debugger state. LoadAttributes matches each attribute's local name to a field of the target and
 * converts the text with ChangeType. AssemblyInfoForDebugger carries hashes and a version, with
 * Invalid as a sentinel value. ESpaceInfoForDebugger compares by key alone.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Reflection;
using System.Xml.Linq;
using ServiceStudio.PluginAPI.Debugger;

namespace ServiceStudio.ServerCommunications.API
{
    public static class DebuggerExtensions
    {
        static public void LoadAttributes(object obj, XElement element)
        {
            var type = obj.GetType();
            foreach (var attr in element.Attributes())
            {
                // Public and non-public instance fields are both searched. Properties are not, and
                // an attribute with no matching field is skipped.
                var field = type.GetField(attr.Name.LocalName,
                        BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    string text = attr.Value;
                    // An empty attribute value leaves the field at its current value instead of
                    // converting an empty string.
                    if (!StringUtils.IsEmpty(text))
                    {
                        field.SetValue(obj, ChangeType(text, field.FieldType));
                    }
                }
            }
        }

        static private object ChangeType(string val, Type desiredType)
        {
            // IsSubclassOf is false for BreakpointId itself, so a field of exactly that type falls
            // through to Convert.ChangeType. Only derived types are parsed here.
            if (desiredType.IsSubclassOf(typeof(BreakpointId)))
            {
				// The bool result of TryParse is not checked, so whatever it writes to res is
				// returned.
				Breakpoint.TryParse(val, out BreakpointId res);
				return res;
            }

            if (desiredType.IsSubclassOf(typeof(Enum)))
            {
                // This accepts enum member names (case-sensitive) and numeric strings. Unknown
                // text throws from Enum.Parse.
                return Enum.Parse(desiredType, val);
            }

            // All other types, such as int, bool or string, go through IConvertible. Text the
            // target type cannot parse throws.
            return Convert.ChangeType(val, desiredType);
        }
    }

    public class AssemblyInfoForDebugger
    {
        public Hash Hash;
        public Hash CompiledButNotDeployedHash;
        public int DebuggerVersion;
        public bool InDebug;

        /// <summary>
        /// A shared instance with invalid hashes and DebuggerVersion -1 marks the case where no
        /// assembly information is available.
        /// </summary>
        public static readonly AssemblyInfoForDebugger Invalid = new AssemblyInfoForDebugger
        {
            Hash = Hash.InvalidHash,
            CompiledButNotDeployedHash = Hash.InvalidHash,
            DebuggerVersion = -1,
            InDebug = false
        };
    }

    public readonly struct ESpaceInfoForDebugger
    {
        public readonly string Name;
        public readonly ObjectKey Key;

        public ESpaceInfoForDebugger(string name, ObjectKey key)
        {
            Name = name;
            Key = key;
        }

        /// <summary>
        /// Equality ignores Name, so two values with the same Key but different names are equal.
        /// GetHashCode also uses only Key, which keeps the two methods consistent.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ESpaceInfoForDebugger info && info.Key == Key;
        }

        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }
    }
}
