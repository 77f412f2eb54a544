/*
 * Adds a LogOperation extension to ESpace that hands the title, optional description and extra
 * info unchanged to the eSpace's general logger.
 */
using BridaNia.Model.Presenter;
using ServiceStudio.Model;
using System.Collections.Generic;

namespace ServiceStudio.Framework
{
    static class ESpaceLoggingExtensions
    {
        public static void LogOperation(this ESpace eSpace, string title, string description = null, Dictionary<string, object> extraLogInfo = null)
        {
            eSpace.GetGeneralLogger().LogOperation(title, description, extraLogInfo);
        }
    }
}
