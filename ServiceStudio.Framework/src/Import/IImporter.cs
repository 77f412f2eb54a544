namespace ServiceStudio.Import
{
    public interface IImporter
    {
        /// <summary>
        /// True when this import comes from a paste.
        /// </summary>
        bool IsPasteImporter { get; }

        /// <summary>
        /// Records a hidden reference to upgrade to a direct one once the import ends.
        /// </summary>
        void RegisterUpgradeHiddenReference(ServiceStudio.Model.Interfaces.ITopLevelReferenceElement existingRef, ServiceStudio.Model.AbstractObject originallyReferedObject);
    }
}
