using System;

namespace ServiceStudio.Framework.DependencyInjection.KnownServices
{
    /// <summary>
    /// Names the known service that a class registered through AutoRegistryDependency.Of implements
    /// (Framework/Merge/PropertyProviders).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class BindKnownServiceAttribute : Attribute
    {
        public BindKnownServiceAttribute(Type serviceType)
        {
            ServiceType = serviceType;
        }

        public Type ServiceType { get; }
    }
}
