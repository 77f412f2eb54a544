/*
 * Supplies, for each kind of property value, a delegate that reads that value from an
 * IObjectAttributeReader using the property's metadata. String, integer, nullable integer,
 * boolean, key, Guid and date values go straight to the reader's matching getter. Enums are read
 * as plain integers. Object properties are loaded as references resolved through the referer.
 */
using BridaNia.MetaModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
	internal class DeserializationPropertyMapper : PropertyMapper<DeserializationPropertyMapperDelegate>
	{
		/// <summary>
		/// Single shared instance; the constructor is private, so every caller goes through this
		/// field.
		/// </summary>
		public static readonly DeserializationPropertyMapper Instance = new DeserializationPropertyMapper();

		private DeserializationPropertyMapper()
		{
		}

		protected override DeserializationPropertyMapperDelegate GetString()
		{
			return (IObjectAttributeReader reader, IReferer _, IPropertyMetadata metadata) => reader.GetString( metadata ); //$NON-NLS$
		}

		protected override DeserializationPropertyMapperDelegate GetInteger()
		{
			return (IObjectAttributeReader reader, IReferer _, IPropertyMetadata metadata) => reader.GetInteger( metadata ); //$NON-NLS$
		}

		protected override DeserializationPropertyMapperDelegate GetNullableInteger()
		{
			return (IObjectAttributeReader reader, IReferer _, IPropertyMetadata metadata) => reader.GetNullableInteger( metadata ); //$NON-NLS$
		}

		protected override DeserializationPropertyMapperDelegate GetBoolean()
		{
			return (IObjectAttributeReader reader, IReferer _, IPropertyMetadata metadata) => reader.GetBoolean( metadata ); //$NON-NLS$
		}

		protected override DeserializationPropertyMapperDelegate GetEnum() //CAUTION: don't return an enum here; Enum attrs must be castable to Int32
		{
			// Reading through GetInteger yields an Int32, which matches the serializing mapper
			// writing enums with an (Int32) cast.
			return (IObjectAttributeReader reader, IReferer _, IPropertyMetadata metadata) => reader.GetInteger( metadata ); //$NON-NLS$
		}

		protected override DeserializationPropertyMapperDelegate GetKey()
		{
			return (IObjectAttributeReader reader, IReferer _, IPropertyMetadata metadata) => reader.GetKey( metadata ); //$NON-NLS$
		}

		protected override DeserializationPropertyMapperDelegate GetGuid()
		{
			return (IObjectAttributeReader reader, IReferer _, IPropertyMetadata metadata) => reader.GetGuid( metadata ); //$NON-NLS$
		}

		protected override DeserializationPropertyMapperDelegate GetDateTime()
		{
			return (IObjectAttributeReader reader, IReferer _, IPropertyMetadata metadata) => reader.GetDateTime( metadata ); //$NON-NLS$
		}

		protected override DeserializationPropertyMapperDelegate GetObject()
		{
			// The only delegate that uses the referer; every other kind discards it, since only a
			// reference needs an owner to resolve against.
			return (IObjectAttributeReader reader, IReferer referer, IPropertyMetadata metadata) => reader.LoadReference<AbstractObject>( referer, metadata );
		}
	}
}
