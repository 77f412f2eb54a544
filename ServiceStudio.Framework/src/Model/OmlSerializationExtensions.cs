/*
 * Reads and writes property values during OML serialization by turning a property type into a type
 * name and invoking the matching delegate from a mapper singleton. Expression and unset types are
 * skipped, so reading yields null and writing emits nothing.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel;

namespace ServiceStudio.Model {
  static class OmlSerializationExtensions {

    public static object GetObject(this IObjectAttributeReader reader, IReferer referer, PropertyMetadata propertyMetadata, PropertyType propertyType, bool isMandatory) {

      if (propertyType.IsExpression() || propertyType == PropertyType.Unset) {
        return null;
      }

      // The reader is looked up by a type name that takes isMandatory into account, then invoked
      // immediately.
      return DeserializationPropertyMapper.Instance.Map(propertyType.GetTypeName(
        false,
        "object",
        isMandatory: isMandatory))(reader, referer, propertyMetadata);
    }

    public static void AddAttribute(
      this IXmlSerializer serializer,
      IReferer referer,
      PropertyMetadata propertyMetadata,
      object value,
      PropertyType propertyType,
      bool isMandatory,
      IPropertyMetadata previousValueMetadata = null) {

      if (propertyType.IsExpression() || propertyType == PropertyType.Unset) {
        return;
      }

      // The writer also receives previousValueMetadata, which defaults to null.
      SerializationPropertyMapper.Instance.Map(propertyType.GetTypeName(
        false,
        "object",
        isMandatory: isMandatory))(serializer, referer, previousValueMetadata, propertyMetadata, value);
    }
  }
}
