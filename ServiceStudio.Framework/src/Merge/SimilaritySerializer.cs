/*
 * Serializes an object tree into an in-memory list of raw values instead of a byte stream; GetData
 * returns the list. Markers and type ids produce nothing, so the list holds only the written
 * integers, strings, booleans and byte arrays. Objects under the root are embedded, property
 * objects are reduced to their general hash, text resources are skipped, and node link collections
 * are not serialized. Every undo and hash mode reports false.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model;
using ServiceStudio.Serialization;

namespace ServiceStudio.Merge
{
    class SimilaritySerializer : BaseBinarySerializer
    {
        /// <summary>
        /// Only objects that are children of this root are embedded; any other object is written as
        /// a reference.
        /// </summary>
        internal AbstractObject root;
        private readonly List<object> buffer;

        public SimilaritySerializer(AbstractObject root)
        {
            this.buffer = new List<object>();
            this.root = root;
        }

        /// <summary>
        /// Every type maps to 0, so type ids add no distinction to the output.
        /// </summary>
        protected override int GetTypeId(Type type)
        {
            return 0;
        }

        /// <summary>
        /// Returns the live buffer, not a copy, so later writes also appear in it.
        /// </summary>
        public List<object> GetData()
        {
            return this.buffer;
        }

        /// <summary>
        /// Markers are dropped, so an empty collection adds nothing to the buffer.
        /// </summary>
        protected override void WriteMarker(SerializationMarker marker)
        {
            
        }

        public override void Write(int i)
        {
            this.buffer.Add(i);
        }

        public override void Write(ushort i)
        {
            this.buffer.Add(i);
        }

        public override void Write(uint i)
        {
            this.buffer.Add(i);
        }

        public override void Write(string s)
        {
            this.buffer.Add(s);
        }

        public override void Write(bool b)
        {
            this.buffer.Add(b);
        }

        public override void Write(byte [] b)
        {
            this.buffer.Add(b);
        }

        /// <summary>
        /// Each element of a collection goes through the base writer. A property object writes its
        /// general hash value instead of a reference, a text resource writes nothing, and anything
        /// else uses the base reference handling.
        /// </summary>
        protected override void WriteObjectReference(ISSSerializable obj, bool isCollection)
        {
            var collection = obj as ISSCollection;
            if (collection != null)
            {
                if (collection.Count == 0)
                {
                    WriteMarker(SerializationMarker.Null);
                }
                else
                {
                    collection.Apply(elem => base.Write(elem));
                }
            }
            else if (obj is IPropertyObject)
            {
                base.Write(((IPropertyObject)obj).AsAbstractObject.GetHash(Hashes.HashType.General).Value);
            }
            else if (!(obj is TextResources))
            {
                base.WriteObjectReference(obj, isCollection);
            }
        }

        protected override bool ShouldEmbed(ISSSerializable obj)
        {
            var abstractObject = obj as AbstractObject;
            return abstractObject != null
                && !(abstractObject is IPropertyObject)
                && !(abstractObject is TextResources)
                && (abstractObject.IsChildOf(this.root));
        }

        /// <summary>
        /// Node link collections are never serialized here; all other metadata follows the base
        /// rule.
        /// </summary>
        public override bool ShouldSerialize(Metadata metadata)
        {
            if (metadata == AbstractNode.LinksCollectionMetadata)
                return false;

            return base.ShouldSerialize(metadata);
        }

        public override bool ForUndo
        {
            get
            {
                return false;
            }
        }

        public override bool ForGeneralHash
        {
            get
            {
                return false;
            }
        }

        public override bool ForCompilationHash
        {
            get
            {
                return false;
            }
        }

        public override bool ForCompilationInterfaceHash
        {
            get
            {
                return false;
            }
        }

        public override bool ForDebuggerHash
        {
            get
            {
                return false;
            }
        }

        public override void Write(long l)
        {
            this.buffer.Add(l);
        }
    }
}
