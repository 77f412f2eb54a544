using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using ServiceStudio.Common;
using BridaNia.ObjectKeys;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using BridaNia.FrameworkExtensions;
using ServiceStudio.Model;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
using BridaNia.MetaModel;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.SQLExpressions.SQLElements;
using ServiceStudio.Model.Interfaces;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Hashes;
using ServiceStudio.SQLExpressions;
using ServiceStudio.JavascriptExpressions;
using ServiceStudio.LightweightExpressions;
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;

namespace ServiceStudio.Serialization {
    /// <summary>
    /// Object that writes itself to the binary stream used for undo and hashing.
    /// </summary>
    public interface ISSSerializable : IObjectWithIdentifier {
        void Serialize(IBinarySerializer writer);
    }

    /// <summary>
    /// Object saved as an XML element: attributes first, then property elements, then children,
    /// named by TagName.
    /// </summary>
    public interface IXmlSerializable {
        /// <summary>
        /// Load methods mirror Save methods, so each pair must read what the other wrote.
        /// </summary>
        void LoadPropertyAttributes(IObjectAttributeReader loader);
        void LoadPropertyElements(IObjectAttributeReader loader);
        void LoadChildren(IXmlDeserializer loader);

        void SavePropertyAttributes(IXmlSerializer saver);
        void SavePropertyElements(IXmlSerializer saver);
        void SaveChildren(IXmlSerializer saver);

        string TagName { get; }
    }

    public interface IXmlDeserializer {
        string CurrentElementTagName { get; }

        /// <summary>
        /// Loads the children found under the aggregator tag, creating each through the
        /// constructor.
        /// </summary>
        void LoadChildren<Type>(string aggregatorTagName, Func<Type> constructor) where Type : IXmlSerializable;

        /// <summary>
        /// Loads children kept in a separate fragment; pairs with SaveChildrenInSeparateFragment.
        /// </summary>
        void LoadChildrenInSeparateFragment<Type>(string fragment, Func<Type> constructor) where Type : IXmlSerializable;

        string[] GetElementValues(IPropertyMetadata property);
        string GetElementValue();

        bool LoadExpressionOrSQLExpressionAsElement(IPropertyMetadata property);

        /// <summary>
        /// Lets the loader skip collections that are not needed.
        /// </summary>
        bool ShouldLoad(CollectionMetadata collection);

        /// <summary>
        /// Loads the children of parent's collection; pairs with the SaveChildren/SaveChild
        /// overloads that take the parent.
        /// </summary>
        void LoadChildren(AbstractObject parent, CollectionIndex collectionIndex);

        /// <summary>
        /// Loads a cacheable collection; returns false when its children are left to be loaded
        /// later (lazily), true when the collection is complete.
        /// </summary>
        bool LoadCacheableChildren(AbstractObject parent, CollectionIndex collectionIndex);
    }

    /// <summary>
    /// Writes model objects as XML; overloads pick how each value type is written.
    /// </summary>
    public interface IXmlSerializer {

        void AddElement(IPropertyMetadata property, string value);
        void AddElement(IPropertyMetadata property, byte[] value);
        /// <summary>
        /// fullFormat chooses the full key form over the short one.
        /// </summary>
        void AddElement(IPropertyMetadata property, ObjectKey value, bool fullFormat);
        void AddAttribute(IPropertyMetadata property, string value);
        void AddAttribute(IPropertyMetadata property, int value);
        void AddAttribute(IPropertyMetadata property, int? value);
        void AddAttribute(IPropertyMetadata property, long value);
        void AddAttribute(IPropertyMetadata property, long? value);
        void AddAttribute(IPropertyMetadata property, bool value);
        void AddAttribute(IPropertyMetadata property, Enum value);
        void AddAttribute(IPropertyMetadata property, DateTime value);
        void AddAttribute(IPropertyMetadata property, PreviousValue value);
        void AddAttribute(IPropertyMetadata property, Hash hash);
        void AddAttribute(IPropertyMetadata property, Guid guid);
        void AddAttribute(IPropertyMetadata property, CultureInfo locale);
        void AddAttribute(IPropertyMetadata property, ObjectKey value, bool fullFormat);
        void AddValue(string value);
        void SaveChild(string aggregatorTagName, IXmlSerializable child);
        void SaveChild(AbstractObject parent, CollectionMetadata collection, AbstractObject child);
        void SaveChild(IPropertyMetadata property, CollectionIndex collectionIndex, AbstractObject child);
        void SaveChildren<Type>(AbstractObject parent, CollectionMetadata collection, IEnumerable<Type> children, int count) where Type : IObject;
        void SaveCacheableChild<Type>(AbstractObject parent, CollectionMetadata collection, Type child) where Type : IObject;
        void SaveCacheableChildren<Type>(AbstractObject parent, CollectionMetadata collection, IEnumerable<Type> children, int count) where Type : IObject;

        /// <summary>
        /// Writes two collections of parent; a serializer that concatenates twin collections
        /// writes them as one.
        /// </summary>
        void SaveTwinCollections<Type>(AbstractObject parent, CollectionMetadata col1, IEnumerable<Type> children1,
                                       CollectionMetadata col2, IEnumerable<Type> children2) where Type : IXmlSerializable;

        /// <summary>
        /// Writes the reference from referer to referedObject in referenceProperty.
        /// </summary>
        void SaveReference(IReferer referer, IPropertyMetadata referenceProperty, IPropertyMetadata previousValueProperty, AbstractObject referedObject);

        void AddOwnKey(AbstractObject obj);
        void AddAttribute(IPropertyMetadata property, AbstractExpression value);
        void AddAttribute(IPropertyMetadata property, AbstractSQLExpression value);
        void AddAttribute(IPropertyMetadata property, JavascriptExpression value);
        void AddAttribute(IPropertyMetadata property, AbstractLightweightExpression value);

        /// <summary>
        /// Whether the property or collection of obj is written at all by this serializer.
        /// </summary>
        bool ShouldSave(AbstractObject obj, IPropertyMetadata property);
        bool ShouldSave(AbstractObject parent, CollectionMetadata collection);

        /// <summary>
        /// Whether hashes of the given type (of owner) are written by this serializer.
        /// </summary>
        bool ShouldSerializeHash(HashType hash, AbstractObject owner);

        void SaveChildren<Type>(string aggregatorTagName, IEnumerable<Type> children) where Type : IXmlSerializable;

        void SaveMessages(string aggregatorTagName, IEnumerable<VerifyMessage> children);

        void SaveChildrenInSeparateFragment<Type>(string fragment, IEnumerable<Type> children) where Type : IXmlSerializable;

        /// <summary>
        /// When true, twin collections are written as one collection.
        /// </summary>
        bool ShouldConcatTwinCollections { get; }

        bool SaveExpressionOrSQLExpressionAsElement(IPropertyMetadata property);

        /// <summary>
        /// True when saving for documentation.
        /// </summary>
        bool IsDocSaver { get; }

        /// <summary>
        /// True when the output is used for a signature, so it must be stable.
        /// </summary>
        bool IsSignatureSerializer { get; }
    }

    public interface IObjectSimpleAttributeReader {
        string GetString(IPropertyMetadata property);
        int GetInteger(IPropertyMetadata property);
        int? GetNullableInteger(IPropertyMetadata property);
        long GetLongInteger(IPropertyMetadata property);
        long? GetNullableLongInteger(IPropertyMetadata property);
        bool GetBoolean(IPropertyMetadata property);
        Type GetEnum<Type>(IPropertyMetadata property);
        /// <summary>
        /// Returns fallbackValue when the stored value is not a known member.
        /// </summary>
        Type GetEnumWithFallback<Type>(IPropertyMetadata property, Type fallbackValue);
        ObjectKey GetKey(IPropertyMetadata property);
        Guid GetGuid(IPropertyMetadata property);
        DateTime GetDateTime(IPropertyMetadata property);
        CultureInfo GetCultureInfo(IPropertyMetadata property);
    }

    public interface IObjectAttributeReader: IObjectSimpleAttributeReader {
        Hash GetHash(IPropertyMetadata property);

        PreviousValue GetPreviousValue(IPropertyMetadata property);

        byte[] GetElementBinary(IPropertyMetadata property);

        string GetElementString(IPropertyMetadata property);

        /// <summary>
        /// Resolves a referenced object and records the referer so it can be fixed later.
        /// </summary>
        Type LoadReference<Type>(IReferer referer, IPropertyMetadata referenceProperty) where Type : class, IObject;

        bool LoadExpressionOrSQLExpressionAsElement(IPropertyMetadata property);

        /// <summary>
        /// Yield all attributes of the element we are parsing. This should never be used in the context of
        /// deserializing the object attributes since we always know in advance which element attributes exist.
        /// However, the generic parser, used for instance for mail templates, does not know in advance which
        /// tags will exist, so it uses this method to retrieve them.
        /// </summary>
        IEnumerable<KeyValuePair<string, string>> GetAttributes();
    }

    /// <summary>
    /// Binary writer for undo and hashes; the mode flags change which data is written.
    /// </summary>
    public interface IBinarySerializer {
        /// <summary>
        /// <para>If set to <code>true</code>, indicates the serialization should be made for undo.
        ///
        /// For ex. we check this in objects that are composed of properties referencing
        /// external objects. The external object by default are saved as references to their
        /// respective identifiers, but when serializing for undo we save them as embedded
        /// serializations based on their full state.</para>
        ///
        /// <para>Note: there is no read equivalent of this, because it doesn't make sense in a read context. The host
        /// can always check if the input stream object is a IUndoDeserializer and behave accordingly.</para>
        /// </summary>
        /// <remarks>If <code>ForUndo</code> is <code>false</code>, it means that it is for general hash (i.e. <code>ForGeneralHash</code> is
        /// <code>true)</code> or for General undo stand-alone when an object is changed directly in single mode editors and
        /// its properties do not have undo activated.
        /// </remarks>
        bool ForUndo { get; }

        /// <summary>
        /// <para>If set to <code>true</code>, indicates the serialization should be made for general hash.</para>
        /// </summary>
        /// <remarks>
        /// This is an even more specific flag than <code>ForUndo</code>. If set to <code>true</code>, it implies that <code>ForUndo</code>
        /// is also set as <code>true</code>.
        /// </remarks>
        bool ForGeneralHash { get; }

        /// <summary>
        /// If set to true indicates the serialization should be made for complete service studio hash.
        /// This hash is different from general hash because extra data is required for the server to verify differences between versions.
        /// This implies that ForUndo and ForGeneralHash should also be set to true
        /// BETWEEN VERSIONS
        /// We can still have false true and true at the same time. This new option does not supercede the old ones.
        /// It just provides extra data.
        /// </summary>
        bool ForCompilationHash { get; }

        /// <summary>
        /// If set to true indicates the serialization should be made only for the interface of object.
        /// </summary>
        bool ForCompilationInterfaceHash { get; }

        /// <summary>
        /// If set to true indicates the serialization should be made for debugger.
        /// </summary>
        bool ForDebuggerHash { get; }

        /// <summary>
        /// Determine whether a given property/collection metadata should be serialized or not at this moment, based on current serializer mode
        /// </summary>
        bool ShouldSerialize(Metadata metadata);

        /// <summary>
        /// Returns the value that should determine the order by which to serialize the collection to be ordered
        /// (should be either a <code>PropertyDescriptor</code> or a <code>CollectionMetadata</code> instance).
        /// This is used while serializing collections marked as <code>MustBeOrdered = true</code>
        /// </summary>
        object OrderKeySelector(object obj);

        /// <summary>
        /// A reader must call the matching Read overloads in the same order, or later fields are
        /// misread.
        /// </summary>
        void Write(bool b);
        void Write(byte[] b);
        void Write(int i);
        void Write(uint i);
        void Write(long l);
        void Write(int? i);
        void Write(String s);
        void Write(ObjectKey key);
        void Write(Guid guid);
        void Write(CultureInfo culture);
        void Write(Enum e);
        void Write(XElement elem);
        void Write(CompoundKey key);
        void Write(IObjectIdentifier id);
        void Write(ISSSerializable obj);
        void Write(DateTime dateTime);
        void Write(PreviousValue previousValue);

        /// <summary>
        /// Only collections of IObject can be written.
        /// </summary>
        void Write<ElemType>(ISSCollection<ElemType> obj) where ElemType:IObject; /* Assertion made because we only currently support serializing IObjects */

        /// <summary>
        /// Write takes a value of unknown type; WriteObject writes an embedded object.
        /// </summary>
        void Write(object obj);
        void WriteObject(object obj);
    }

    /// <summary>
    /// Reads in the same order and overloads the serializer used to write.
    /// </summary>
    public interface IBinaryDeserializer {
        void Read(out bool value);
        void Read(out byte[] value);
        void Read(out int value);
        void Read(out uint value);
        void Read(out int? value);
        void Read(out String value);
        void Read(out ObjectKey value);
        void Read(out Guid value);
        void Read(out CultureInfo culture);
        void Read(out XElement value);
        void Read(out CompoundKey key);
        void Read(out AbstractObjectIdentifier id);
        void Read(out CollectionIdentifier id);
        void Read(out ExpressionElementIdentifier obj);
        void Read(out ISSSerializable obj);
        void Read(out long value);
        void Read(out DateTime dateTime);
        void Read(out PreviousValue previousValue);
        /// <summary>
        /// Generic reads must name the same type that was written.
        /// </summary>
        void Read<Type>(out Type obj);
        void ReadObject(out object obj);
    }

    // NOTE ABOUT SERIALIZATION MARKERS:
    // SerializationMarker can only have 256 values.
    // That means it can only have values from 1 to 255 because of the Enum.TryParse used in SerializationMarkerReadEnumByte
    // This enum should be only add new values at the end when needed.
    //   NO values are to be added or removed in the middle of the list as it would break the byte that is serialized
    //    otherwise.
    // Never change Null on purpose or the Xml serializer will stop working. If this null is changed on purpose then
    //   GetXmlSerializerEnumInfo will have to be implemented in the Xml serializer or serialization will break.
    // Please think of what could happen in a merge scenario if we delete a marker or change the order
    public enum SerializationMarker : byte {
        /// <summary>
        /// Null must stay 0; the XML serializer depends on it.
        /// </summary>
        Null,

        /// <summary>
        /// Each marker is written as one byte; new markers go only at the end, since reordering
        /// changes stored bytes.
        /// </summary>
        String,
        DateTime,
        Integer,
        ByteArray,

        /// <summary>
        /// Marks an object embedded by value, not referenced by identifier.
        /// </summary>
        EmbeddedObject,
        AbstractObjectIdentifier,
        CollectionIdentifier,
        ExpressionElementIdentifier
    }
}
