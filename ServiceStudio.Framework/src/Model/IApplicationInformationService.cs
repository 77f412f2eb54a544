using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public interface IApplicationInformationService
    {
        /// <summary>
        /// Finds the database name of the module holding the object with this key.
        /// </summary>
        string GetModuleDatabaseName(BridaNia.ObjectKeys.ObjectKey key);

        /// <summary>
        /// Whether the module and the producer of the reference belong to the same application.
        /// </summary>
        bool AreFromSameApp(ESpace espace, Reference reference);

        /// <summary>
        /// The key of the application the module belongs to, or null when it is not known.
        /// </summary>
        BridaNia.ObjectKeys.ObjectKey GetModuleApplicationKey(ESpace espace);
    }
}
