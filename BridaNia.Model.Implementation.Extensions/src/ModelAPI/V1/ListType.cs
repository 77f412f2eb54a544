/*
 * Represents a list of one element type; it is written as "rtRecordList" with a record type taken
 * from the element, and instances are shared per element type through
 * Extension.GetOrCreateListType.
 */
using BridaNia.Model.Extensions;
using BridaNia.RuntimeCommon;
using System;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
    /// <summary>
    /// Extension type to represent lists
    /// </summary>
    internal class ListType : Type, IListType {

        /// <summary>
        /// Type of the elements of the list
        /// </summary>
        public IType ElementType { get; }

        public override String XifType { get {
                return "rtRecordList";
            } }

        public override String XifRecordType {
            get {
                // An anonymous structure element contributes its record type; any other element
                // contributes its xif type, which for structures and entities is the key that
                // InnerTryResolveType looks up.
                var inner = (Type)ElementType;
                if (inner is AnonymousStructure) return inner.XifRecordType;
                return inner.XifType;
            }
        }

        /// <summary>
        /// Throws because list types are never saved as their own elements.
        /// </summary>
        protected override string TagName {
            get {
                throw new InvalidOperationException();
            }
        }

        public override ExtensionCollectionIndex CollectionIndex {
            get {
                return ExtensionCollectionIndex.ListTypes;
            }
        }

        /// <summary>
        /// Passes no name and no key to the base; the element type is what identifies the list.
        /// </summary>
        public ListType(Extension parent, Type elementType) : base(parent, (string)null, null) {
            this.ElementType = elementType;
        }
    }
}
