using System;

namespace BridaNia.RuntimeCommon {

    // Further markers of the C# to Java translation; they carry the same settings as STAttribute.

    /// <summary>
    /// Java code added next to the translated member.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class STAdditionalCodeAttribute : STAttribute {
    }

    /// <summary>
    /// How the translated member produces its result.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class STProducesAttribute : STAttribute {
    }

    /// <summary>
    /// The exceptions the translated member declares.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class STExceptionAttribute : STAttribute {
    }
}
