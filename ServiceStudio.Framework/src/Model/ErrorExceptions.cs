using System;
using BridaNia.Model.DependenciesProviders;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Checks a condition that an upgrade step relies on (ESpace.MoveToOwnerUpgrades). When it does not hold, the failure is
    /// logged with the object it concerns and the caller is told to skip the step, instead of throwing.
    /// </summary>
    internal static class ErrorExceptions
    {
        internal static bool Report(bool condition, string message, params object[] context)
        {
            if (condition)
            {
                return false;
            }
            Providers.Instance.GetGeneralLogger().LogException(new InvalidOperationException(message), string.Join(" ", context));
            return true;
        }
    }
}
