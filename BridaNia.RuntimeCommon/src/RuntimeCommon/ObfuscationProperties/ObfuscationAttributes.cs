using System;

namespace BridaNia.RuntimeCommon.ObfuscationProperties {

    /// <summary>
    /// Marks a member whose name must survive obfuscation (it is reached by reflection, binding or
    /// serialization by name).
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed class DoNotObfuscateAttribute : Attribute {
    }

    /// <summary>
    /// Marks a type whose name and public surface must survive obfuscation.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface | AttributeTargets.Enum | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    public sealed class DoNotObfuscateTypeAttribute : Attribute {
    }

    /// <summary>
    /// Keeps the obfuscator from sealing a type that is subclassed at run time (e.g. by proxies).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class DoNotSealTypeAttribute : Attribute {
    }
}
