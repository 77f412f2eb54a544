using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Signatures;

namespace ServiceStudio.Model.Signatures
{
    /// <summary>
    /// Creates element definitions and other initial meta model structures in an eSpace as needed to satisfy invariants
    /// </summary>
    public static class InitialObjects
    {
        /// <summary>
        /// Creates definitions for things that should generally always exist on an eSpace of the given type
        /// </summary>
        public static void Create(ESpace eSpace, SegmentationKind espaceType, PlatformServerVersion targetPlatform = PlatformServerVersion.PlatformServerTechPreview2)
        {
            // Nothing below runs for the Service Center eSpace itself. Every block repeats this
            // key check, so it never gets the reference, roles, session variables or site
            // properties.
            if (eSpace.Key != Constants.ServiceCenterESpaceKey)
            {
                // Reference to service center dependent on the target platform version
                if (targetPlatform == PlatformServerVersion.PlatformServerTechPreview1)
                {
                    ReferencesV12.Create(eSpace);
                }
                else
                {
                    References.Create(eSpace);
                }
            }
               
            // Roles and roles based themes
            if (eSpace.Key != Constants.ServiceCenterESpaceKey && (RuntimeKind.Server | RuntimeKind.Traditional | RuntimeKind.Phone | RuntimeKind.Tablet | RuntimeKind.Watch | RuntimeKind.TV).HasFlag(espaceType.ToRuntimeKind()))
            {
                SystemRoles.Create(eSpace);
            }

            // Session and Session timeout variables
            if (eSpace.Key != Constants.ServiceCenterESpaceKey && RuntimeKind.Server.HasFlag(espaceType.ToRuntimeKind()))
            {
                // We tell this function not to create the WEType otherwise the tests that create elements to compare to a cached eSpace will fail
                // because the cached eSpace already has the WEType.
                SessionVariables.Create(eSpace, null);
            }

            // Site properties
            if (eSpace.Key != Constants.ServiceCenterESpaceKey)
            {
                SiteProperties.Create(eSpace);
            }
        }
    }
}
