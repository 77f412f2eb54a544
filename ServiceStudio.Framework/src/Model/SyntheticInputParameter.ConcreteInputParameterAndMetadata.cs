/*
 * Makes a synthetic input parameter hand most of its behaviour to a concrete input parameter, and
 * gives it a child collection of metadata. The ISyntheticObject members pass through to the
 * class's ConcreteInputParameter property. The metadata collection starts as an empty sequence and
 * is only set up when the first element is added. Callers must call InitializeMetadataWithElement
 * before anything is added straight to Metadata.
 */
using System;
using System.Collections.Generic;

using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;

using BridaNia.Model.Implementation;
using ServiceStudio.Serialization;
using ServiceStudio.Properties;
using ServiceStudio.Expressions;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Hashes;

namespace ServiceStudio.Model {
    public static partial class Variables {

        public sealed partial class SyntheticInputParameter : AbstractInputParameter, ISyntheticObject {

            /// <summary>
            /// Scope entry that passes its parent, context and owner to the base entry. Owner casts
            /// OwnerObject back to SyntheticInputParameter.
            /// </summary>
            private class SyntheticInputParameterScopeEntry : AbstractInputParameterScopeEntry {
                private SyntheticInputParameter Owner {
                    get { return (SyntheticInputParameter)OwnerObject; }
                }

                public SyntheticInputParameterScopeEntry(ScopeEntry parent, AbstractObject context, SyntheticInputParameter owner) :
                    base(parent, context, owner) {
                }
            }

            // Concrete Input Parameter to which this object delegates (most) things to. Created in the static constructor (SyntheticInputParameter.cs), which
            // marks it as affecting the compilation interface.
            public readonly static PropertyMetadata ConcreteInputParameterPropertyMetadata;
            private IInputParameter _concreteInputParameter;
            
            public ISyntheticObject AsSyntheticInputParameter
            {
                get { return this; }
            }

            /// <summary>
            /// Explicit interface members go through the class property, so callers using the
            /// interface get the same get and set logic as direct callers.
            /// </summary>
            IInputParameter ISyntheticObject.ConcreteInputParameter
            {
                get { return ConcreteInputParameter; }
                set { ConcreteInputParameter = value; }
            }

            /// <summary>
            /// Holds an empty sequence until InitializeMetadataWithElement replaces it with a
            /// collection tied to this owner.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

            public static readonly CollectionMetadata MetadataCollectionMetadata;

            public void InitializeMetadataWithElement(AbstractMetadata child) {
                // Assigning the result back matters because the Add below must act on the
                // initialized collection, not on the empty placeholder.
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();
            }

            /// <summary>
            /// Undoes a started initialization by removing the element at indexInParent. The child
            /// argument plays no part in the removal.
            /// </summary>
            public void AbortMetadataInitialization(AbstractMetadata child, int indexInParent) {
                Metadata.RemoveAt(indexInParent);
            }

            /// <summary>
            /// This is an iterator, so nothing runs until it is enumerated. For IIntermediateObject
            /// it yields the metadata collection. For any other type it yields nothing and only
            /// passes the type to the check.
            /// </summary>
            public IEnumerable<CollectionMetadata> EnumerateChildCollectionMetadata<Type>() {
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }       
    }
}
