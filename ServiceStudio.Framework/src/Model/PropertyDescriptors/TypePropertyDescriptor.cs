/*
 * Holds a global flag that lets hidden types be allowed. It starts as the runtime debug mode, and
 * AllowHiddenTypesIn turns it on only while a given action runs.
 */
using System;
using BridaNia.RuntimeCommon;
namespace ServiceStudio.Model.PropertyDescriptors {
    public static class TypePropertyDescriptor {
        static bool allowHiddenTypes = Runtime.Instance.DebugMode;

        public static bool AllowHiddenTypes => allowHiddenTypes;

        public static void AllowHiddenTypesIn( Action action ) {
            // The flag must be false on entry, so calls cannot nest. The finally block sets it
            // back to false even if the action throws, whatever its value was at startup.
            allowHiddenTypes.MustBeFalse();
            allowHiddenTypes = true;
            try {
                action();
            }
            finally {
                allowHiddenTypes = false;
            }
        }
    }
}
