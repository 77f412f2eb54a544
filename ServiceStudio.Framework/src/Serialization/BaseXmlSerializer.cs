/*
 * Turns model objects into XML-shaped output through a few abstract hooks that subclasses
 * implement for their own format: InnerAddAttribute, AddElement, AddValue and InnerSaveChildren.
 * The typed AddAttribute overloads convert values to text and leave out default values: empty
 * strings, zero, false, zero enums, empty GUIDs, default dates and null. A loader must therefore
 * read a missing attribute as that default. The SaveChild and SaveChildren family picks a tag name
 * and passes the children to InnerSaveChildren, turning a single null child into an empty
 * collection. ValueIsSavedInOml applies the same default test to a boxed value.
 */
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using System;
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;
using BridaNia.MetaModel;
using ServiceStudio.Expressions;
using ServiceStudio.SQLExpressions;
using ServiceStudio.JavascriptExpressions;
using ServiceStudio.LightweightExpressions;

namespace ServiceStudio.Serialization
{
    public abstract partial class BaseXmlSerializer : IXmlSerializer
    {
        protected abstract void InnerAddAttribute(IPropertyMetadata property, string value);

        public virtual void AddAttribute(IPropertyMetadata property, string value)
        {
            // Values that StringUtils.IsEmpty reports as empty are not written at all.
            if (!StringUtils.IsEmpty(value))
            {
                InnerAddAttribute(property, value);
            }
        }

        public virtual void AddAttribute(IPropertyMetadata property, int value)
        {
            // Zero is the default and is left out: 0 writes nothing, while 5 writes "5".
            if (value != 0)
            {
                InnerAddAttribute(property, value.ToString());
            }
        }

        public virtual void AddAttribute(IPropertyMetadata property, int? value)
        {
            // Unlike the plain int overload, a nullable zero is written as "0". Only null is left
            // out, so absence and zero stay distinct.
            if (value != null)
            {
                InnerAddAttribute(property, ((int)value).ToString());
            }
        }

        public virtual void AddAttribute(IPropertyMetadata property, System.Int64 value)
        {
            if (value != 0)
            {
                InnerAddAttribute(property, value.ToString());
            }
        }

        public virtual void AddAttribute(IPropertyMetadata property, System.Int64? value)
        {
            // Same rule as the nullable int overload: a stored 0 is kept and only null is skipped.
            if (value != null)
            {
                InnerAddAttribute(property, ((System.Int64)value).ToString());
            }
        }


        public virtual void AddAttribute(IPropertyMetadata property, bool value)
        {
            // Only true is written, as "Yes". False leaves the attribute out, so a reader takes
            // absence as false.
            if (value)
            {
                InnerAddAttribute(property, "Yes");
            }
        }

        public virtual void AddAttribute(IPropertyMetadata property, Enum value)
        {
            // The enum's numeric value decides: a member equal to 0 is omitted, and any other
            // member is written by its name from Enum.ToString.
            if (Convert.ToInt32(value) != 0)
            {
                InnerAddAttribute(property, value.ToString());
            }
        }

        public virtual void AddAttribute(IPropertyMetadata property, Guid value)
        {
            // The empty GUID is left out; any other GUID is written as the Base64 text from
            // Base64.ToBase64.
            if (!value.Equals(Guid.Empty))
            {
                InnerAddAttribute(property, Base64.ToBase64(value));
            }
        }

        public virtual void AddAttribute(IPropertyMetadata property, System.Globalization.CultureInfo value)
        {
			// Only null is skipped; the culture is stored by its Name.
			if (value != null)
			{
				InnerAddAttribute(property, value.Name);
			}
        }
		
        public void AddAttribute(IPropertyMetadata property, Hash hash)
        {
            {
                // Debug check that this serializer writes at least one hash type, either general
                // or debugger, when asked with no owner.
                DebugExtensions.MustBeTrue(ShouldSerializeHash(Hashes.HashType.General, null) || ShouldSerializeHash(Hashes.HashType.Debugger, null));
            }
            // Null and invalid hashes are skipped; a valid hash is written as Base64 of its value.
            if (hash != null && hash.IsValid)
            {
                InnerAddAttribute(property, Base64.ToBase64(hash.Value));
            }
        }

        public virtual void AddOwnKey(AbstractObject obj)
        {
            // An object's own key is written in the short "S" format, unlike the full format that
            // the key overload uses by default. When the parsed key needs a parent, the loader's
            // GetOwnKey fills it in from the parent object's key.
            AddAttribute(FrameworkConstants.Properties.Key, obj.Key, false);
        }

        public virtual void AddAttribute(IPropertyMetadata property, ObjectKey value, bool fullFormat = true)
        {
            if (value != null)
            {
                if (fullFormat)
                    InnerAddAttribute(property, value.ToString());
                else
                    InnerAddAttribute(property, value.ToString("S"));
            }
        }

        // Note: This should not be used for References saved in the EspaceReference property of an ESpaceReference
        public virtual void SaveReference(IReferer referer, IPropertyMetadata referenceProperty, IPropertyMetadata previousValueProperty, AbstractObject referedObject)
        {
            if (referedObject != null)
            {
                // The reference text comes from the referred object and is relative to the
                // referer. A null target writes nothing, and the previous-value property is not
                // used here.
                string refKey = referedObject.GetReferenceKey(referer.AsAbstractObject, null);
                InnerAddAttribute(referenceProperty, refKey);
            }
        }

        public virtual void AddElement(IPropertyMetadata property, byte[] value)
        {
            // Bytes are stored as standard Base64 text. Null passes through unchanged to the
            // subclass's AddElement.
            this.AddElement(property, value == null ? null : System.Convert.ToBase64String(value));
        }

        public void AddElement(IPropertyMetadata property, ObjectKey value, bool fullFormat)
        {
            // Unlike the key AddAttribute overload, a null key is not skipped here. The key goes
            // through MustBeSet before it is formatted.
            value.MustBeSet();
            if (fullFormat)
                this.AddElement(property, value.ToString());
            else
                this.AddElement(property, value.ToString("S"));
        }

        public void AddAttribute(IPropertyMetadata property, DateTime value)
        {
            if (value != default(DateTime))
            {
                // The default DateTime is skipped. Other values use a fixed yyyy-MM-dd HH:mm:ss
                // pattern, so fractions of a second are not kept.
                InnerAddAttribute(property, value.ToString("yyyy-MM-dd HH:mm:ss", Constants.DateTimeFormatProvider));
            }
        }

        public virtual void AddAttribute(IPropertyMetadata property, PreviousValue value)
        {
            if (value != null)
            {
                // A previous value writes itself through this serializer, so it decides which
                // attributes or elements it emits.
                value.Serialize(property, this);
            }
        }

        public abstract void AddElement(IPropertyMetadata property, string value);

        protected abstract void InnerSaveChildren<Type>(string aggregatorTagName, IEnumerable<Type> children, int count) where Type : IXmlSerializable;

        /// <summary>
        /// A single child collection may be empty: a null child saves as an empty collection.
        /// </summary>
        private static IEnumerable<T> OptionalChild<T>(T child) => child == null ? System.Linq.Enumerable.Empty<T>() : child.ToEnumerable();

        public void SaveChild(AbstractObject parent, CollectionMetadata collection, AbstractObject child)
        {
            // The tag name comes from the collection through the overridable GetCollectionTagName,
            // and a null child becomes an empty sequence.
            InnerSaveChildren(GetCollectionTagName(collection), OptionalChild(child), 0);
        }

        public void SaveChild(IPropertyMetadata property, CollectionIndex collectionIndex, AbstractObject child)
        {
            InnerSaveChildren(GetCollectionTagName(property, collectionIndex), OptionalChild(child), 0);
        }

        public void SaveChildren<Type>(AbstractObject parent, CollectionMetadata collection, IEnumerable<Type> children, int count) where Type : IObject
        {
            InnerSaveChildren(GetCollectionTagName(collection), children, count);
        }

        public void SaveChild(string aggregatorTagName, IXmlSerializable child)
        {
            InnerSaveChildren(aggregatorTagName, OptionalChild(child), 0);
        }
        public void SaveChildren<Type>(string aggregatorTagName, System.Collections.Generic.IEnumerable<Type> children) where Type : IXmlSerializable
        {
            InnerSaveChildren(aggregatorTagName, children, 0);
        }

        public void SaveCacheableChild<Type>(AbstractObject parent, CollectionMetadata collection, Type child)where Type : IObject
        {
            // Goes through the virtual SaveCacheableChildren, so an override of that method
            // handles single cacheable children too.
            this.SaveCacheableChildren(parent, collection, OptionalChild(child), 0);
        }

        public virtual void SaveCacheableChildren<Type>(AbstractObject parent, CollectionMetadata collection, IEnumerable<Type> children, int count) where Type : IObject
        {
            // By default cacheable children are saved inline like any other collection. This
            // matches the loader's default LoadCacheableChildren, which reads them back at once.
            InnerSaveChildren(GetCollectionTagName(collection), children, count);
        }

        public virtual void SaveChildrenInSeparateFragment<Type>(string fragment, System.Collections.Generic.IEnumerable<Type> children) where Type : IXmlSerializable
        {
            // Unsupported unless overridden; the base implementation always throws, as do
            // SaveMessages and SaveTwinCollections.
            throw new InvalidOperationException();
        }

        public virtual void SaveMessages(string aggregatorTagName, IEnumerable<Verify.VerifyMessage> children)
        {
            throw new InvalidOperationException();
        }

        public virtual bool ShouldConcatTwinCollections
        {
            get
            {
                return false;
            }
        }

        protected virtual string GetCollectionTagName(CollectionMetadata collection)
        {
            // The default tag is the collection index's text. BaseXmlDeserializer.LoadChildren
            // looks for the same name through collectionIndex.ToString(), so the two must change
            // together.
            return collection.Index.ToString();
        }

        protected virtual string GetCollectionTagName(IPropertyMetadata property, CollectionIndex collectionIndex)
        {
            return collectionIndex.ToString();
        }

        /// <summary>
        /// Whether hashes of the given type are written; each serializer decides for the output it
        /// produces.
        /// </summary>
        public abstract bool ShouldSerializeHash(Hashes.HashType hash, AbstractObject owner);

        /// <summary>
        /// By default every collection and every property is saved; overrides can filter them.
        /// </summary>
        public virtual bool ShouldSave(AbstractObject parent, CollectionMetadata collection)
        {
            return true;
        }

        public virtual bool ShouldSave(AbstractObject obj, IPropertyMetadata property)
        {
            return true;
        }

        public virtual void SaveTwinCollections<Type>(AbstractObject parent, CollectionMetadata col1, IEnumerable<Type> children1,
                                      CollectionMetadata col2, IEnumerable<Type> children2)
            where Type : IXmlSerializable
        {
            throw new InvalidOperationException();
        }

        public abstract void AddValue(string value);

        public virtual bool SaveExpressionOrSQLExpressionAsElement(IPropertyMetadata property)
        {
            return true;
        }

        public virtual bool IsDocSaver { get { return false; } }
        public virtual bool IsSignatureSerializer { get { return false; } }

        /// <summary>
        /// Each expression kind is stored as its text, and a null expression writes nothing.
        /// </summary>
        public void AddAttribute(IPropertyMetadata property, AbstractExpression value)
        {
            if(value != null)
            {
                InnerAddAttribute(property, value.GetText());
            }
        }

        public void AddAttribute(IPropertyMetadata property, AbstractSQLExpression value)
        {
            if (value != null)
            {
                InnerAddAttribute(property, value.GetText());
            }
        }

        public void AddAttribute(IPropertyMetadata property, JavascriptExpression value)
        {
            if (value != null)
            {
                InnerAddAttribute(property, value.GetText());
            }
        }

        public void AddAttribute(IPropertyMetadata property, AbstractLightweightExpression value)
        {
            if (value != null)
            {
                InnerAddAttribute(property, value.GetText());
            }
        }

        /// <summary>
        /// Applies the AddAttribute skip rules to a boxed value. It returns false for null, false,
        /// 0, 0L, an empty string, a zero enum, an empty GUID, an invalid hash or the default
        /// DateTime. Any type with no rule here counts as saved.
        /// </summary>
        public static bool ValueIsSavedInOml(object value)
        {
            if (value == null) return false;
            
            if (value is bool)
            {
                var boolValue = (bool)value;
                return boolValue;
            }

            if (value is int)
            {
                var intValue = (int)value;
                return intValue != 0;
            }

            if (value is long)
            {
                var longValue = (long)value;
                return longValue != 0;
            }

            if (value is string)
            {
                var stringValue = value as string;
                return !StringUtils.IsEmpty(stringValue);
            }

            if(value is Enum)
            {
                var enumValue = value as Enum;
                return Convert.ToInt32(enumValue) != 0;
            }

            if (value is Guid)
            {
                var guidValue = (Guid)value;
                return !guidValue.Equals(Guid.Empty);
            }

            if (value is Hash)
            {
                var hashValue = value as Hash;
                return hashValue.IsValid;
            }

            if (value is DateTime)
            {
                var dateTimeValue = (DateTime)value;
                return dateTimeValue != default(DateTime);
            }

            return true;
        }
    }
}
