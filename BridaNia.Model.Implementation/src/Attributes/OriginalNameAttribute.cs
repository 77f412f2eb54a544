using System;

namespace BridaNia.Model.Implementation.Attributes
{
    /// <summary>
    /// The original (pre-rename) name of a model class, kind, scope class or member, as its generator
    /// recorded it. It only carries the value written at the use site.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class OriginalNameAttribute : Attribute
    {
        public OriginalNameAttribute(string originalName)
        {
            OriginalName = originalName;
        }

        public string OriginalName { get; }
    }
}
