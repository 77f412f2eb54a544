/*
 * A log entry exposes its DateTime and redeclares object's ToString.
 */
using System;

namespace BridaNia.Model.DependenciesProviders
{
    public interface ILogEntry
    {
        DateTime Time { get; }
        string ToString();
    }
}
