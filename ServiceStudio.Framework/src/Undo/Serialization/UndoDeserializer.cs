/*
 * Reads values back from an undo snapshot's byte array, in the order they were written, through a
 * BinaryReader built by a replaceable factory. Strings, byte arrays, nullable ints and object
 * references start with a one-byte marker saying whether a value follows and of what kind; plain
 * numbers and bools have no marker. An object reference is either rebuilt inline through the
 * type-id constructors in SerializedObjects or resolved by identifier through ObjectLookup.
 * Read(Type) routes a runtime type to the matching typed Read, and ReadObject first reads a type
 * name to choose that type.
 */
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.ObjectKeys;
using System;
using System.Globalization;
using System.Xml.Linq;
using System.IO;
using ServiceStudio.Expressions;
using ServiceStudio.Undo.ObjectLookups;

namespace ServiceStudio.Undo.Serialization
{
    public sealed class UndoDeserializer : IUndoDeserializer, IBinaryDeserializer
    {
        /// <summary>
        /// Static: setting BinaryReaderFactory changes the reader used by every deserializer
        /// constructed afterwards.
        /// </summary>
        private static Func<MemoryStream, BinaryReader> binaryReaderFactory = buffer => new BinaryReader(buffer);

        private BinaryReader reader;
        private SerializedObjects allSerializedObjects;
        private IUndoAndRedoObjectLookup objectLookup;

        public static Func<MemoryStream, BinaryReader> BinaryReaderFactory
        {
            get { return binaryReaderFactory; }
            set { binaryReaderFactory = value; }
        }
        
        void IUndoDeserializer.Register(ITrackableObject obj)
        {
            // Registered objects go into the dictionary that GetObjects returns, so this must run
            // inside a GetObjects pass.
            allSerializedObjects.RegisterDeserializedObject(obj);
        }

        internal UndoDeserializer(SerializedObjects allSerializedObjects, IUndoAndRedoObjectLookup objectLookup, byte[] data)
        {
            this.allSerializedObjects = allSerializedObjects;
            this.objectLookup = objectLookup;
            reader = binaryReaderFactory(new MemoryStream(data));
        }                                            

        public void Read(out byte value)
        {
            value = reader.ReadByte();
        }

        public void Read(out byte[] value)
        {
            // Byte arrays reuse the String marker, followed by a 32-bit length and then that many
            // bytes.
            SerializationMarker marker = ReadMarker();
            if (marker == SerializationMarker.Null)
            {
                value = null;
            }
            else
            {
                marker.MustBeEqualTo(SerializationMarker.String);
                int stringLength = reader.ReadInt32();
                value = reader.ReadBytes(stringLength);
            }
        }

        public void Read(out int value)
        {
            // Plain ints carry no marker; only the nullable form below does.
            value = reader.ReadInt32();
        }

        public void Read(out uint value)
        {
            value = reader.ReadUInt32();
        }

        public void Read(out int? value)
        {
            var marker = ReadMarker();
            if (marker == SerializationMarker.Null)
            {
                value = null;
            }
            else
            {
                marker.MustBeEqualTo(SerializationMarker.Integer);
                value = reader.ReadInt32();
            }
        }

        public void Read(out string value)
        {
            SerializationMarker marker = ReadMarker();
            if (marker == SerializationMarker.Null)
            {
                value = null;
            }
            else
            {
                marker.MustBeEqualTo(SerializationMarker.String);
                // ReadString reads BinaryReader's own length-prefixed string format.
                value = reader.ReadString();
            }
        }

        public void Read(out ObjectKey value)
        {
            string stringKey;
            Read(out stringKey);

            // Keys travel as their string form through the nullable string format and are parsed
            // back.
            value = ObjectKey.Parse(stringKey);
        }

        public void Read(out ISSSerializable obj)
        {
            SerializationMarker marker = ReadMarker();
            switch (marker)
            {
                case SerializationMarker.Null:

                    obj = null;
                    break;

                case SerializationMarker.EmbeddedObject:

                    // An embedded object is its type id followed by its own fields. The
                    // constructor for that id reads those fields from this same deserializer, and
                    // the new object is then registered with the lookup.
                    int typeId = reader.ReadInt32();
                    obj = allSerializedObjects.CreateInstance(typeId, this);
                    objectLookup.RegisterEmbeddedObject((ITrackableObject)obj);
                    break;

                case SerializationMarker.AbstractObjectIdentifier:

                    AbstractObjectIdentifier id;
                    Read(out id);
                    // A reference by identifier is resolved through ObjectLookup instead of being
                    // rebuilt, so the target must be findable when this runs.
                    obj = ObjectLookup.GetObject<ISSSerializable>(id).AndCheckNotNull();
                    break;

                case SerializationMarker.CollectionIdentifier:

                    CollectionIdentifier collectionId;
                    Read(out collectionId);
                    obj = ObjectLookup.GetObject<ISSSerializable>(collectionId).AndCheckNotNull();
                    break;

                case SerializationMarker.ExpressionElementIdentifier:

                    ExpressionElementIdentifier exprId;
                    Read(out exprId);
                    obj = ObjectLookup.GetObject<ISSSerializable>(exprId).AndCheckNotNull();
                    break;

                default:

                    // Any other marker means the reader is out of step with what was written.
                    throw new InvalidDataException("Unexpected serialization marker: " + marker);
            }
        }

        public void ReadObject(out object obj)
        {
            string typeName;
            Read(out typeName);
            if (typeName != SerializationConstants.NoType)
            {
                // The EnumType name maps to int, so the enum is read back as its integer value.
                // Other names are resolved with Type.GetType.
                Type type = typeName == SerializationConstants.EnumType
                    ? typeof(int)
                    : Type.GetType(typeName);
                obj = Read(type);
            }
            else
            {
                // With no type name, the only valid payload is a Null marker.
                ReadMarker().MustBeEqualTo(SerializationMarker.Null);
                obj = null;
            }
        }

        /// <summary>
        /// The type parameter is named Type, so typeof(Type) here is the caller's type argument,
        /// not System.Type.
        /// </summary>
        public void Read<Type>(out Type obj)
        {
            obj = (Type)Read(typeof(Type));
        }
        
        private object Read(Type type)
        {
            // Branches are tested top to bottom, so a type that matches several takes the first; a
            // type matching none throws NotImplementedException.
            object obj;
            if (typeof(ISSSerializable).IsAssignableFrom(type))
            {
                ISSSerializable newObj;
                Read(out newObj);
                obj = newObj;
            }
            else if (typeof(AbstractObjectIdentifier).IsAssignableFrom(type))
            {
                AbstractObjectIdentifier id;
                Read(out id);
                obj = id;
            }
            else if (typeof(CollectionIdentifier).IsAssignableFrom(type))
            {
                CollectionIdentifier id;
                Read(out id);
                obj = id;
            }
            else if (typeof(ExpressionElementIdentifier).IsAssignableFrom(type))
            {
                ExpressionElementIdentifier id;
                Read(out id);
                obj = id;
            }
            else if (type == typeof(string))
            {
                string value;
                Read(out value);
                obj = value;
            }
            else if (type == typeof(int))
            {
                int value;
                Read(out value);
                obj = value;
            }
            else if (type == typeof(uint))
            {
                uint value;
                Read(out value);
                obj = value;
            }
            else if (type == typeof(bool))
            {
                bool value;
                Read(out value);
                obj = value;
            }
            else if (type == typeof(byte[]))
            {
                byte[] value;
                Read(out value);
                obj = value;
            }
            else if (type == typeof(int?))
            {
                int? value;
                Read(out value);
                obj = value;
            }
            else if (type == typeof(string[]))
            {
                string[] value;
                Read(out value);
                obj = value;
            }
            else if (type == typeof(XElement))
            {
                XElement value;
                Read(out value);
                obj = value;
            }
            else if (type == typeof(CompoundKey))
            {
                CompoundKey value;
                Read(out value);
                obj = value;
            }
            else if (type == typeof(Guid))
            {
                Guid value;
                Read(out value);
                obj = value;
            }
            else if (type.IsEnum)
            {
                string enumAsString;
                Read(out enumAsString);
                // An enum requested directly is read as its name and parsed, unlike the int path
                // that ReadObject uses for EnumType.
                obj = Enum.Parse(type, enumAsString);
            }
            else if (type == typeof(DateTime))
            {
                DateTime value;
                Read(out value);
                obj = value;
            }
            else if (type == typeof(long))
            {
                long value;
                Read(out value);
                obj = value;
            }
            else if (type == typeof(PreviousValue))
            {
                PreviousValue value;
                Read(out value);
                obj = value;
            }
            else
            {
                throw new NotImplementedException("Not implemented yet for type " + type.Name);
            }
            return obj;
        }

        public void Read(out XElement value)
        {
            string xml;
            Read(out xml);
            if (xml == null)
            {
                value = null;
            }
            else
            {
                // A null string gives a null element; anything else must parse as XML.
                value = XElement.Parse(xml);
            }
        }

        private SerializationMarker ReadMarker()
        {
            // A marker is one byte, cast straight to the enum.
            return (SerializationMarker)reader.ReadByte();
        }

        public void Read(out AbstractObjectIdentifier id)
        {
            // Identifiers read their own fields from this deserializer in their constructors.
            id = new AbstractObjectIdentifier(this);
        }

        public void Read(out CollectionIdentifier id)
        {
            id = new CollectionIdentifier(this);
        }

        public void Read(out ExpressionElementIdentifier id)
        {
            id = new ExpressionElementIdentifier(this);
        }

        public void Read(out bool value)
        {
            value = reader.ReadBoolean();
        }

        public void Read(out CompoundKey key)
        {
            string value;
            Read(out value);

            key = CompoundKey.Parse(value);
        }

        public void Read(out DateTime dateTime)
        {
            long ticks;
            Read(out ticks);
            // DateTime.FromBinary decodes a value in the ToBinary format, which also carries the
            // DateTimeKind.
            dateTime = DateTime.FromBinary(ticks);
        }

        public void Read(out long value)
        {
            value = reader.ReadInt64();
        }

        public void Read(out Guid value)
        {
            byte[] bytes;
            this.Read(out bytes);
            // The Guid travels in the marked byte-array format, and new Guid needs exactly 16
            // bytes.
            value = new Guid(bytes);
        }

        public void Read(out CultureInfo culture)
        {
            string cultureCode;
            this.Read(out cultureCode);
            // A code that IsEmpty accepts gives a null culture instead of a lookup.
            culture = cultureCode.IsEmpty() ? null : CultureInfo.GetCultureInfo(cultureCode);
        }

        public void Read(out PreviousValue value)
        {
            SerializationMarker marker = ReadMarker();
            if (marker == SerializationMarker.Null)
            {
                value = null;
            }
            else if (marker == SerializationMarker.EmbeddedObject)
            {
                // PreviousValue reuses the EmbeddedObject marker and reads its own fields through
                // the IBinaryDeserializer view of this reader.
                value = new PreviousValue((IBinaryDeserializer)this);
            }
            else
            {
                throw new InvalidDataException("Unexpected serialization marker: " + marker);
            }
        }
    }
}
