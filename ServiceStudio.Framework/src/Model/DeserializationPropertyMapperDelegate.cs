/*
 * Signature for reading one property value from an attribute reader, given the referer and the
 * metadata.
 */
using BridaNia.MetaModel;
using BridaNia.Model.Implementation;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    using Model.Interfaces;


    internal delegate object DeserializationPropertyMapperDelegate(IObjectAttributeReader reader, IReferer referer, IPropertyMetadata metadata);
}
