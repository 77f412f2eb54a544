/*
 * Extra import data tied to an XML tag: the configuration's TagName names it, CreateAdditionalData
 * reads it, and Serialize writes it.
 */
using System.Xml.Linq;

namespace ServiceStudio.Import
{
    public interface IImportAdditionalData
    {
        void Serialize(XStreamingElement elem);

        IImportAdditionalDataConfiguration Configuration { get; }
    }

    public interface IImportAdditionalDataConfiguration
    {
        string TagName { get; }
        IImportAdditionalData CreateAdditionalData(XElement element);
    }
}
