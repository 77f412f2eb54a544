using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public interface IApplicationInformationService
    {
        /// <summary>
        /// Finds the database name of the module holding the object with this key.
        /// </summary>
        string GetModuleDatabaseName(BridaNia.ObjectKeys.ObjectKey key);
    }
}
