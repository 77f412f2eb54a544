/*
 * Counterpart of the deserialization mapper: writes one value to a serializer, given the referer,
 * its metadata and the previous value's.
 */
using BridaNia.MetaModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    internal delegate void SerializationPropertyMapperDelegate(
        IXmlSerializer serializer,
        IReferer referer,
        IPropertyMetadata previousValueMetadata,
        IPropertyMetadata metadata,
        object value);
}
