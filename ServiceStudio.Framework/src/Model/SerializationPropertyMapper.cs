/*
 * Supplies, for each kind of property value, a delegate that writes a boxed value as an attribute
 * through an IXmlSerializer using the property's metadata. Each delegate casts the value to the
 * type its kind implies, so a value of another type throws InvalidCastException. A null value
 * throws for every kind except string, nullable integer and object. Object values are saved as
 * references together with the previous-value metadata.
 */
using System;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;

using BridaNia.ObjectKeys;
using BridaNia.MetaModel;


namespace ServiceStudio.Model
{
	internal class SerializationPropertyMapper : PropertyMapper<SerializationPropertyMapperDelegate>
	{
		/// <summary>
		/// Single shared instance behind a private constructor.
		/// </summary>
		public static readonly SerializationPropertyMapper Instance = new SerializationPropertyMapper();

		private SerializationPropertyMapper()
		{
		}

		protected override SerializationPropertyMapperDelegate GetString()
		{
			return (IXmlSerializer serializer, IReferer _, IPropertyMetadata prevMetadata, IPropertyMetadata metadata, object value) => serializer.AddAttribute( metadata, (string)value );
		}

		protected override SerializationPropertyMapperDelegate GetInteger()
		{
			return (IXmlSerializer serializer, IReferer _, IPropertyMetadata prevMetadata, IPropertyMetadata metadata, object value) => serializer.AddAttribute( metadata, (Int32)value );
		}

		protected override SerializationPropertyMapperDelegate GetNullableInteger()
		{
			// Casting to Int32? lets a null value through, where the plain integer delegate would
			// throw.
			return (IXmlSerializer serializer, IReferer _, IPropertyMetadata prevMetadata, IPropertyMetadata metadata, object value) => serializer.AddAttribute( metadata, (Int32?)value );
		}

		protected override SerializationPropertyMapperDelegate GetBoolean()
		{
			return (IXmlSerializer serializer, IReferer _, IPropertyMetadata prevMetadata, IPropertyMetadata metadata, object value) => serializer.AddAttribute( metadata, (Boolean)value );
		}

		protected override SerializationPropertyMapperDelegate GetEnum()
		{
			// Enums are written as Int32, which the deserializing mapper reads back with
			// GetInteger; unboxing to Int32 works only for enums whose underlying type is int.
			return (IXmlSerializer serializer, IReferer _, IPropertyMetadata prevMetadata, IPropertyMetadata metadata, object value) => serializer.AddAttribute( metadata, (Int32)value );
		}

		protected override SerializationPropertyMapperDelegate GetKey()
		{
			return (IXmlSerializer serializer, IReferer _, IPropertyMetadata prevMetadata, IPropertyMetadata metadata, object value) => serializer.AddAttribute( metadata, (ObjectKey)value, true );
		}

		protected override SerializationPropertyMapperDelegate GetGuid()
		{
			return (IXmlSerializer serializer, IReferer _, IPropertyMetadata prevMetadata, IPropertyMetadata metadata, object value) => serializer.AddAttribute( metadata, (Guid)value );
		}

		protected override SerializationPropertyMapperDelegate GetDateTime()
		{
			return (IXmlSerializer serializer, IReferer _, IPropertyMetadata prevMetadata, IPropertyMetadata metadata, object value) => serializer.AddAttribute( metadata, (DateTime)value );
		}

		protected override SerializationPropertyMapperDelegate GetObject()
		{
			// Only the object delegate uses the referer and the previous-value metadata; every
			// other kind ignores both.
			return (IXmlSerializer serializer, IReferer referer, IPropertyMetadata previousValueMetadata, IPropertyMetadata metadata, object value) => serializer.SaveReference( referer, metadata, previousValueMetadata, (AbstractObject)value );
		}
	}
}
