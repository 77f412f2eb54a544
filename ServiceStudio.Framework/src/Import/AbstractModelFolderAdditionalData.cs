/*
 * Saves which module tree folder an abstract model folder sits in, so that pasted data can carry
 * it as an XML attribute. The configuration maps the "AbstractModelFolder" tag back to an instance
 * built from the element.
 */
using System;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model;

namespace ServiceStudio.Import
{
    internal sealed class AbstractModelFolderAdditionalData : IImportAdditionalData
    {
        /// <summary>
        /// Serialized by its enum name through ToString and parsed back by name.
        /// </summary>
        public readonly ESpaceTreeFolder ESpaceTreeFolder;

        public AbstractModelFolderAdditionalData(AbstractModelFolder folder)
        {
            this.ESpaceTreeFolder = folder.ESpaceTreeFolder;
        }

        public AbstractModelFolderAdditionalData(XElement element)
        {
            // A missing or unknown value is not an error: TryParse leaves the field at the enum's
            // default value.
            Enum.TryParse<ESpaceTreeFolder>(element.GetAttribute("ESpaceTreeFolder"), out ESpaceTreeFolder);
        }

        public void Serialize(XStreamingElement element)
        {
            element.AddAttribute("ESpaceTreeFolder", this.ESpaceTreeFolder.ToString());
        }

        public IImportAdditionalDataConfiguration Configuration
        {
            get { return AutoRegistryType<AbstractModelFolderAdditionalDataConfiguration>.Instance; }
        }

        /// <summary>
        /// The cast throws if a different data type is stored under this tag.
        /// </summary>
        public static AbstractModelFolderAdditionalData Get(Func<string, IImportAdditionalData> additionalDataGetter)
        {
            return (AbstractModelFolderAdditionalData)additionalDataGetter("AbstractModelFolder");
        }
    }

    internal sealed class AbstractModelFolderAdditionalDataConfiguration : AutoRegistryImportAdditionalDataConfiguration<AbstractModelFolderAdditionalDataConfiguration>
    {
        public override IImportAdditionalData CreateAdditionalData(XElement element)
        {
            return new AbstractModelFolderAdditionalData(element);
        }

        public override string TagName => "AbstractModelFolder";
    }
}
