using BridaNia.Model.Implementation;

namespace ServiceStudio.Model.Signatures
{
    /// <summary>
    /// Built-in system roles that are defined as part of the platform Runtime but that are visible in Service Studio from eSpace Projects other then the platform_runtime one
    /// </summary>
    public static class SystemRoles {

        /// <summary>
        /// Creates all System roles
        /// </summary>
        public static void Create(ESpace eSpace) {
            // Both roles are marked persistent and registered under fixed keys, so references to
            // Anonymous and Registered resolve to the same built-in roles in every eSpace.
            SystemRole anonymous = new SystemRole(eSpace, FixedKeys.Anonymous, "Anonymous");
            anonymous.Description = "Unknown guests";
            anonymous.IsPersistent = true;

            SystemRole registered = new SystemRole(eSpace, FixedKeys.Registered, "Registered");
            registered.Description = "Registered users";
            registered.IsPersistent = true;
        }
    }
}
