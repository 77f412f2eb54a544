namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        /// <summary>
        /// XML serializer used to save the module document.
        /// </summary>
        sealed partial class DocSaver : Serialization.BaseXmlSerializer
        {
        }
    }
}
