using System.Xml.Linq;

namespace BridaNia.Extensibility.Model
{
    /// <summary>
    /// The module whose configuration an ESpaceConfiguration extension point handles.
    /// </summary>
    public interface IESpace
    {
        string Name { get; }
    }

    /// <summary>
    /// A module's XML configuration file handed to ESpaceConfiguration.TransformConfigurationFile.
    /// </summary>
    public class XmlConfigurationFile
    {
        public XmlConfigurationFile(string fileName, XDocument document)
        {
            FileName = fileName;
            Document = document;
        }

        public string FileName { get; private set; }

        public XDocument Document { get; private set; }
    }
}
