/*
 * Identifies one element inside a lightweight expression by pairing the owner expression's
 * identifier with the element's identifier within that expression. Resolution first finds the
 * owner through ObjectLookup and then asks it for the element, in three flavours: a lookup that
 * must succeed, a lookup that may fail, and a lookup limited to objects already loaded. Binary
 * serialization writes the owner id and then the element id, and the reader constructor reads them
 * in the same order. Equality and hashing combine both parts, so identifiers of equal elements in
 * different expressions differ.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using System;
using BridaNia.MetaModel;
using ServiceStudio.Undo;

namespace ServiceStudio.LightweightExpressions
{
    public class LightweightElementIdentifier : IObjectIdentifier
    {
        private AbstractObjectIdentifier  ownerId;
        private ElementIdentifier elementIdentifier;

        public Guid OwnerESpaceInstanceId
        {
            get { return ownerId.OwnerESpaceInstanceId; }
        }

        IObjectWithIdentifier IObjectIdentifier.GetObjectForDefaultHandler()
        {
            return ObjectLookup.GetObject<LightweightExpression>(ownerId).GetElement(elementIdentifier);
        }

        IObjectWithIdentifier IObjectIdentifier.TryGetObjectForDefaultHandler()
        {
            // Returns null when the owner expression cannot be found, instead of calling
            // GetElement on it.
            LightweightExpression owner = ObjectLookup.TryGetObject<LightweightExpression>(ownerId);
            return owner == null ? null : owner.GetElement(elementIdentifier);
        }


        IObjectWithIdentifier IObjectIdentifier.TryGetObjectIfLoadedForDefaultHandler()
        {
            // Does not load the owner expression. When the owner is not in memory, the result is
            // null.
            LightweightExpression owner = ObjectLookup.TryGetObjectIfLoaded<LightweightExpression>(ownerId);
            return owner == null ? null : owner.GetElement(elementIdentifier);
        }

        internal LightweightElementIdentifier(IUndoDeserializer reader)
        {
            reader.Read(out ownerId);
            elementIdentifier.Read(reader);
        }

        public LightweightElementIdentifier(LightweightExpression owner)
        {
            ownerId = owner.Id;
            // A new identifier built from an owner always starts with element identifier 0.
            elementIdentifier = new ElementIdentifier(0);
        }

        public void Serialize(IBinarySerializer serializer)
        {
            serializer.Write(ownerId);
            elementIdentifier.Serialize(serializer);
        }

        public void Save(IPropertyMetadata keyProperty, IXmlSerializer saver)
        {
            // XML saving is not supported, so any caller that tries to persist this identifier as
            // a key property gets NotSupportedException.
            throw new NotSupportedException();
        }

        public override string ToString()
        {
            return elementIdentifier.ToString();
        }

        internal ElementIdentifier ElementIdentifier
        {
            get
            {
                return this.elementIdentifier;
            }
        }

        public override bool Equals(object obj)
        {
            var id = obj as LightweightElementIdentifier;
            return id != null && this.ownerId.Equals(id.ownerId) && this.elementIdentifier.Equals(id.elementIdentifier);
        }

        public override int GetHashCode()
        {
            // XOR of both hashes keeps GetHashCode consistent with Equals, which compares the same
            // two fields.
            return this.ownerId.GetHashCode() ^ this.elementIdentifier.GetHashCode();
        }
    }
}
