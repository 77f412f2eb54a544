using BridaNia.ObjectKeys;
using ServiceStudio.Serialization;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        /// <summary>
        /// Base for XML loaders; the compound key type must be a reference type.
        /// </summary>
        private abstract partial class Loader<CompoundKeyType> : BaseXmlDeserializer<XElementReader> where CompoundKeyType: class
        {
        }
    }
}
