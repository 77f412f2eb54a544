/*
 * Identifies an object by two values: the instance id of the ESpace that owns it, and a
 * CompoundKey that locates the object inside that ESpace. Equals and GetHashCode use both values,
 * so an identifier works as a dictionary key. An identifier can be built from an undo stream, from
 * JSON, from an XML attribute or from a live object. It is written back out in binary form, or as
 * text made of the base64 owner id, a separator and the key. To resolve an identifier, the code
 * first finds the ESpace by instance id through ESpaceInstances and then passes the key to
 * CompoundKeyResolver. The Try variants return null when no ESpace is registered under that id.
 */
using System;
using System.Diagnostics;
using Newtonsoft.Json;
using BridaNia.Model.Implementation.Oml;
using BridaNia.MetaModel;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;


namespace ServiceStudio.WeakReferences
{
    /// <summary>
    /// A class that represents the identity of an object with identifier. This identity
    /// must be unique and serve as a key in dictionaries.
    /// </summary>
    [Serializable]
    public sealed class AbstractObjectIdentifier : IObjectIdentifier
    {
        /// <summary>
        /// Separates the owner id from the compound key in SerializeToString. The string
        /// constructor splits at the first occurrence, and TryParse only parses text that contains
        /// it.
        /// </summary>
        private const string Separator = "*";

        [JsonProperty]
        private Guid ownerESpaceInstanceId;

        [JsonProperty]
        private CompoundKey compoundKey;

        #region IObjectIdentifier
        /// <summary>
        /// The owner id is written before the key because the IUndoDeserializer constructor reads
        /// them back in that order. Change both together.
        /// </summary>
        public void Serialize(IBinarySerializer serializer)
        {
            serializer.Write(ownerESpaceInstanceId);
            serializer.Write(compoundKey);
        }

        public void Save(IPropertyMetadata keyProperty, IXmlSerializer saver)
        {
            // Stores the whole identifier, owner id included, as one attribute. The (keyProperty,
            // attrReader) constructor reads it back through the string constructor.
            saver.AddAttribute(keyProperty, this.SerializeToString());
        }
        #endregion

        #region AbstractObjectIdentifier
        internal AbstractObjectIdentifier(IUndoDeserializer reader)
        {
            reader.Read(out ownerESpaceInstanceId);
            reader.Read(out compoundKey);
            compoundKey.MustBeSet();
        }

        [JsonConstructor]
        internal AbstractObjectIdentifier(Guid ownerESpaceInstanceId, CompoundKey compoundKey)
        {
            this.ownerESpaceInstanceId = ownerESpaceInstanceId;
            this.compoundKey = compoundKey;
        }
        /// <summary>
        /// The attribute must hold the full SerializeToString form. The overload below expects only
        /// the key and takes the owner from its ESpace argument.
        /// </summary>
        internal AbstractObjectIdentifier(IPropertyMetadata keyProperty, IObjectAttributeReader attrReader) : this(attrReader.GetString(keyProperty))
        {
        }

        internal AbstractObjectIdentifier(IPropertyMetadata keyProperty, ESpace eSpace, IObjectAttributeReader attrReader)
        {
            this.ownerESpaceInstanceId = eSpace.InstanceId;
            this.compoundKey = CompoundKey.Parse(attrReader.GetString(keyProperty)).AndCheckNotNull();
        }
        /// <summary>
        /// Keeps only the owner's instance id and the absolute key, so the object can be found
        /// again later without holding a reference to it.
        /// </summary>
        internal AbstractObjectIdentifier(AbstractObject obj)
        {
            ESpace espace = obj.OwnerESpace;
            this.ownerESpaceInstanceId = espace.InstanceId;
            this.compoundKey = obj.GetAbsoluteKey();
        }
        #endregion

        #region Public methods
        public CompoundKey CompoundKey
        {
            get
            {
                return this.compoundKey;
            }
        }


        public Guid OwnerESpaceInstanceId
        {
            get
            {
                return this.ownerESpaceInstanceId;
            }
        }

        /// <summary>
        /// Both Equals and GetHashCode depend on this id, so don't change it while the identifier
        /// is stored as a key in a hash-based collection.
        /// </summary>
        public void OverrideESpaceInstanceId(Guid newESpaceInstanceId)
        {
            ownerESpaceInstanceId = newESpaceInstanceId;
        }

        [JsonIgnore]
        public ESpace OwnerESpace
        {
            get
            {
                // The ESpace is looked up on every access, and the result may be null.
                // GetObjectKey and ToString check for this.
                return ESpaceInstances.GetESpaceByInstanceId(this.ownerESpaceInstanceId);
            }
        }

        public ObjectKey GetObjectKey()
        {
            var ownerEspace = this.OwnerESpace;
            if (ownerEspace == null)
                return null; // In AddNew functionality we can have 2 references to the same place and the object is not yet added to the ESpace, so cannot provide an ObjectKey for the abstract object Id;
            return this.CompoundKey.GetObjectKey(ownerEspace);
        }
        #endregion

        #region IObjectIdentifier explicit methods
        //explicit interface implementation for the object identifier making it non-public
        IObjectWithIdentifier IObjectIdentifier.GetObjectForDefaultHandler()
        {
            // Unlike the Try variants below, this checks with AndCheckNotNull both the ESpace
            // lookup and the resolved object, passing the key text to the second check.
            var ownerESpace = ESpaceInstances.GetESpaceByInstanceId(this.ownerESpaceInstanceId).AndCheckNotNull();
            return CompoundKeyResolver.GetObject(this.CompoundKey, ownerESpace).AndCheckNotNull(this.compoundKey.ToString());
        }

        IObjectWithIdentifier IObjectIdentifier.TryGetObjectForDefaultHandler()
        {
            var ownerESpace = ESpaceInstances.GetESpaceByInstanceId(this.ownerESpaceInstanceId);
            if (ownerESpace != null) //can be null if the espace was deleted (actually for unit tests path)
                return CompoundKeyResolver.TryGetObject(this.CompoundKey, ownerESpace);
            return null;
        }

        IObjectWithIdentifier IObjectIdentifier.TryGetObjectIfLoadedForDefaultHandler()
        {
            var ownerESpace = ESpaceInstances.GetESpaceByInstanceId(this.ownerESpaceInstanceId);
            if (ownerESpace != null) //can be null if the espace was deleted (actually for unit tests path)
                return CompoundKeyResolver.TryGetObjectIfLoaded(this.CompoundKey, ownerESpace);
            return null;
        }
        #endregion

        #region Serialization

        /// <summary>
        /// From SerializeToString
        /// </summary>
        [DebuggerNonUserCode]
        public AbstractObjectIdentifier(string serializedForm)
        {
            // For a string "G*K", sep is 1, the text before it ("G") is parsed as the owner id and
            // "K" as the key. Only the first separator splits the string.
            int sep = serializedForm.IndexOf(AbstractObjectIdentifier.Separator);
            // A string with no separator fails this check. TryParse avoids that by testing for the
            // separator first.
            sep.MustNotBeEqualTo(-1);

            this.ownerESpaceInstanceId = OmlAttrParser.GetGuid(serializedForm.Left(sep));
            this.compoundKey = CompoundKey.Parse(serializedForm.Substring(sep + AbstractObjectIdentifier.Separator.Length)).AndCheckNotNull();
        }

        public static AbstractObjectIdentifier TryParse(string id)
        {
            // Only the separator is tested here. A string that contains it but has a malformed id
            // or key is still handed to the constructor's parsing.
            if (id.Contains(AbstractObjectIdentifier.Separator))
                return new AbstractObjectIdentifier(id);
            return null;
        }
        #endregion

        #region Debit & Standard Interfaces
        public override string ToString()
        {
            var ownerESpace = ESpaceInstances.GetESpaceByInstanceId(this.ownerESpaceInstanceId);
            if (ownerESpace == null)
                return this.ownerESpaceInstanceId + "/" + this.compoundKey + " [ESpace Unloaded]";

            var ownerKey = this.compoundKey.GetObjectKey(ownerESpace);
            string ownerName = this.compoundKey.GetObjectKey(ownerESpace).ToString();
            // When the key resolves to the ESpace's own key, the ESpace instance id is appended.
            // This tells apart identifiers that point at the roots of different ESpace instances.
            if (ownerESpace.Key == ownerKey)
                ownerName = ownerName + "[" + ownerESpace.InstanceId.ToBase64() + "]";

            // Uses only an object that is already loaded and, if one is found, prefixes its kind
            // tag name, for example "Tag:Key".
            var obj = this.TryGetAbstractObjectIfLoaded();
            if (obj != null)
                return obj.AbstractObjectKind.TagName + ":" + ownerName;
            return ownerName;
        }

        public override bool Equals(object obj)
        {
            AbstractObjectIdentifier other = obj as AbstractObjectIdentifier;
            if (other == null)
                return false;
            // The owner ids are compared first, so identifiers from different ESpaces are never
            // equal, whatever their keys.
            if (other.ownerESpaceInstanceId != this.ownerESpaceInstanceId)
                return false;

            return this.compoundKey.Equals(other.compoundKey);
        }

        public override int GetHashCode()
        {
            // XORs the hashes of the same two fields that Equals compares, so equal identifiers
            // always get equal hashes.
            return this.ownerESpaceInstanceId.GetHashCode() ^ this.compoundKey.GetHashCode();
        }
        #endregion

        public string SerializeToString()
        {
            // The string constructor parses exactly this form, so the separator and the order of
            // the parts must match it.
            return ownerESpaceInstanceId.ToBase64() + AbstractObjectIdentifier.Separator + this.compoundKey;
        }

        #region AbstractObject wrappers
        /// <summary>
        /// These wrappers go through ObjectLookup with this identifier instead of calling the
        /// explicit default-handler methods directly.
        /// </summary>
        public AbstractObject GetAbstractObject()
        {
            return ObjectLookup.GetObject<AbstractObject>(this);
        }

        public AbstractObject TryGetAbstractObject()
        {
            return ObjectLookup.TryGetObject<AbstractObject>(this);
        }

        public AbstractObject TryGetAbstractObjectIfLoaded()
        {
            return ObjectLookup.TryGetObjectIfLoaded<AbstractObject>(this);
        }
        #endregion
    }
}
