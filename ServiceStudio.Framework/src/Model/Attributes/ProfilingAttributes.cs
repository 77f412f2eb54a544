using System;

// Marker attribute that Model/NRNodes_WebScreen.cs puts on a getter ([Profiling.PerfCheckpoint("...")]) and that is
// declared nowhere else; it names the checkpoint of a performance trace, and no code in this project reads it.
namespace ServiceStudio.Model.Profiling
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor, Inherited = false)]
    public sealed class PerfCheckpointAttribute : Attribute
    {
        public PerfCheckpointAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
