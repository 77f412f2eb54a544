/*
 * Wraps the Forge sample app list; it stays null when nothing was fetched.
 */
using System.Collections.Generic;

namespace ServiceStudio.Plugin.ApplicationCreationWizard.SampleApps
{
    internal class ForgeSampleAppsInfo
    {
        public IEnumerable<ForgeSampleApp> SampleApps;
    }
}
