namespace ServiceStudio.Import
{
    public interface IImporter
    {
        /// <summary>
        /// True when this import comes from a paste.
        /// </summary>
        bool IsPasteImporter { get; }
    }
}
