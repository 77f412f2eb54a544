/*
 * Reads a model object's property values as text and converts them to typed values, while
 * subclasses supply the raw attribute and element text and resolve references. Every typed getter
 * goes through the virtual GetString and passes the text to OmlAttrParser, so overriding GetString
 * changes the source for all of them at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation.Oml;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Serialization {
	internal abstract class BaseObjectAttributeReader : IObjectAttributeReader, IObjectSimpleAttributeReader {
		protected abstract String InnerGetAttributeString(IPropertyMetadata property);
		protected abstract String InnerGetElementString(IPropertyMetadata property);
		public abstract Type LoadReference<Type>(IReferer referer, IPropertyMetadata referenceProperty) where Type: class, IObject;
		public abstract IEnumerable<KeyValuePair<String, String>> GetAttributes();
		/// <summary>
		/// Attributes and elements are separate sources: the scalar getters read attributes, while
		/// GetElementString and GetElementBinary read element text.
		/// </summary>
		public virtual String GetString(IPropertyMetadata property) {
			return this.InnerGetAttributeString(property);
		}
		public virtual Int32 GetInteger(IPropertyMetadata property) {
			return OmlAttrParser.GetInteger(this.GetString(property));
		}
		public virtual Nullable<Int32> GetNullableInteger(IPropertyMetadata property) {
			return OmlAttrParser.GetNullableInteger(this.GetString(property));
		}
		public virtual Int64 GetLongInteger(IPropertyMetadata property) {
			return OmlAttrParser.GetLongInteger(this.GetString(property));
		}
		public virtual Nullable<Int64> GetNullableLongInteger(IPropertyMetadata property) {
			return OmlAttrParser.GetNullableLongInteger(this.GetString(property));
		}
		public virtual Boolean GetBoolean(IPropertyMetadata property) {
			return OmlAttrParser.GetBoolean(this.GetString(property));
		}
		public virtual Type GetEnum<Type>(IPropertyMetadata property) {
			return OmlAttrParser.GetEnum<Type>(this.GetString(property));
		}
		public virtual Type GetEnumWithFallback<Type>(IPropertyMetadata property, Type fallbackValue) {
			return OmlAttrParser.GetEnumWithFallback(this.GetString(property), fallbackValue);
		}
		public virtual ObjectKey GetKey(IPropertyMetadata property) {
			return OmlAttrParser.GetKey(this.GetString(property));
		}
		public virtual Guid GetGuid(IPropertyMetadata property) {
			return OmlAttrParser.GetGuid(this.GetString(property));
		}
		public virtual CultureInfo GetCultureInfo(IPropertyMetadata property) {
			return OmlAttrParser.GetCultureInfo(this.GetString(property));
		}
		/// <summary>
		/// A null result from OmlAttrParser becomes default(DateTime), so callers never see a
		/// missing value here.
		/// </summary>
		public virtual DateTime GetDateTime(IPropertyMetadata property) {
			Nullable<DateTime> readDateTime = OmlAttrParser.GetDateTime(this.GetString(property));
			return readDateTime != null ? readDateTime.Value : default(DateTime);
		}
		public virtual Hash GetHash(IPropertyMetadata property) {
			return OmlAttrParser.GetHash(this.GetString(property));
		}
		/// <summary>
		/// The reader passes itself in, so PreviousValue reads its parts through these same
		/// getters.
		/// </summary>
		public virtual PreviousValue GetPreviousValue(IPropertyMetadata property) {
			return PreviousValue.GetPreviousValue(this, property);
		}
		/// <summary>
		/// Element text holds Base64. Empty text yields null rather than an empty array, and
		/// malformed Base64 makes Convert.FromBase64String throw FormatException.
		/// </summary>
		public virtual Byte[] GetElementBinary(IPropertyMetadata property) {
			String text = this.GetElementString(property);
			return text.IsEmpty() ? null : Convert.FromBase64String(text);
		}
		public virtual String GetElementString(IPropertyMetadata property) {
			return this.InnerGetElementString(property);
		}
		/// <summary>
		/// The default answer is true; subclasses can override it to change how expressions are
		/// loaded.
		/// </summary>
		public virtual Boolean LoadExpressionOrSQLExpressionAsElement(IPropertyMetadata property) {
			return true;
		}
	}
}
