using System;

namespace Plugins
{
    /// <summary>
    /// Marks a generated class (the kind conversions) as one that registers itself: ServiceStudio.Framework's AutoRegistryType loader
    /// creates every AutoRegistryType it finds, so the mark carries no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class AutoRegistrationAttribute : Attribute
    {
    }
}
