// Members cut from AbstractURLSerializableInputParameter.Generated.cs: Metadata collection helpers of another generator design,
// built on InterfaceCollection_AddLast/IndexOf/RemoveWhere/RemoveAt, which exist nowhere; only the left-out ESpace.ChildAccessorsAndTelemetry.cs calls
// them (the built class adds metadata through IParent<AbstractMetadata>). Left out of the build.
using System;
using System.Diagnostics;

namespace ServiceStudio.Model {
    public static partial class Variables {
        public abstract partial class AbstractURLSerializableInputParameter {
            /// <summary>Appends the specified <paramref name="child"/> at the end of this collection.</summary>
            [DebuggerStepThrough()]
            protected void AddMetadata(AbstractMetadata child) {
                // The delegate re-initializes the collection before adding, so the append works
                // even when the list has not been created yet; AndCheckResult checks that Add
                // succeeded.
                InterfaceCollection_AddLast(child, MetadataCollectionMetadata, delegate() {
                    Metadata = Collections.Initialize<AbstractMetadata>(Metadata, (AbstractObject)this, MetadataCollectionMetadata);
                    ((C5.IList<AbstractMetadata>)Metadata).Add(child).AndCheckResult();
                }
                );
            }

            public int IndexOfMetadata(AbstractMetadata child) {
                return InterfaceCollection_IndexOf(child, MetadataCollectionMetadata);
            }

            /// <summary>Removes all elements that match the condition defined by <paramref name="match"/>.</summary>
            /// <returns>The number of elements that match the condition defined by <paramref name="match"/> have been removed from the collection.</returns>
            /// <param name="match">The <see cref="Predicate"/> delegate that defines the conditions of the elements to remove.</param>
            public int RemoveMetadataWhere(Predicate<AbstractMetadata> match) {
                return InterfaceCollection_RemoveWhere(match, MetadataCollectionMetadata);
            }

            /// <summary>Removes the element at the specified <paramref name="indexInParent"/> of collection.</summary>
            [DebuggerStepThrough()]
            public void RemoveMetadataAt(int indexInParent) {
                // Index-based removal; a valid index is required by the underlying C5 list.
                InterfaceCollection_RemoveAt(MetadataCollectionMetadata, delegate() {
                    ((C5.IList<AbstractMetadata>)Metadata).RemoveAt(indexInParent);
                }
                , indexInParent);
            }
        }
    }
}
