using System.Resources;

namespace BridaNia.Model.Implementation
{
    /// <summary>
    /// The assembly's resources: Strings.cs reads its texts through Implementation.ResourceManager
    /// (Strings.resx beside it).
    /// </summary>
    internal static class Implementation
    {
        internal static readonly ResourceManager ResourceManager =
            new ResourceManager("BridaNia.Model.Implementation.Strings", typeof(Implementation).Assembly);
    }
}
