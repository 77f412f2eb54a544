/*
 * Handles how an exception-handling flow reference element loads, saves, undoes and merges its
 * IsAsync flag, and builds its property lists. The property lists are created lazily and held in
 * static fields, so every instance shares them. The full list puts the inherited name, description
 * and original-name descriptors first and the IsAsync descriptor after them, then lets
 * CustomizePropertiesOrder reorder it. Each path (undo deserialization, binary serialization, XML
 * attribute load and save, merge) calls the base class first and then handles `_isAsync`. Scope
 * lookups go through nested cache and entry types that pass their work to the abstract base
 * implementations.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;

using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;


namespace ServiceStudio.Model.NewRuntime
{
    [SuppressMessage("ReSharper", "CollectionNeverUpdated.Local")]
    public sealed partial class ReferenceFlowExceptionHandlingFlow
    {
        /// <summary>
        /// Static fields, so one set of lists serves every instance of this type once it has been
        /// built.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built on first read without taking a lock of its own; PropertyCollection calls
                // this getter while it holds the type lock.
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>() {
                        IsAsyncPropertyDescriptor,
                    
};
                }
                return specificProperties;
            }
        }
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The lock is taken on the type object so that concurrent first reads build each
                // shared list only once.
                lock (typeof(ReferenceFlowExceptionHandlingFlow))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>() {
                            NamePropertyDescriptor,
                            DescriptionPropertyDescriptor,
                            OriginalNamePropertyDescriptor,
 
                        };
                    }
                    // The combined list copies inheritedProperties, so it can only be built after
                    // that list exists.
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        // Inherited descriptors come before the specific one, giving Name,
                        // Description, OriginalName, IsAsync before CustomizePropertiesOrder runs.
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }



        /// <summary>
        /// Turns the ReferenceWebFlow parent into the IParent interface with an as-cast and passes
        /// it to the model API constructor.
        /// </summary>
        public ReferenceFlowExceptionHandlingFlow(ReferenceWebFlow parent, String name, BridaNia.ObjectKeys.ObjectKey originalKey)
            : this(parent as global::ServiceStudio.Model.Interfaces.IParent<ReferenceFlowExceptionHandlingFlow>, name, originalKey)
        { }

        [ModelAPIConstructor]
        public ReferenceFlowExceptionHandlingFlow(global::ServiceStudio.Model.Interfaces.IParent<ReferenceFlowExceptionHandlingFlow> parent, String name, BridaNia.ObjectKeys.ObjectKey originalKey)
            : base(parent.AsAbstractObject, name, originalKey)
        {
 
            // OnAfterInit runs while the write lock is held, and the finally block releases the
            // lock even if OnAfterInit throws.
            EnterWriteLock();
            try
            {
                OnAfterInit();
 
            }
            finally { ExitWriteLock(); }
        }

        //for kind create instance (Only used in Kind.CreateReference())
        private ReferenceFlowExceptionHandlingFlow(BridaNia.ObjectKeys.ObjectKey key)
            : base(key)
        { }

        // undo deserializer (deserialize from Operations table)
        public ReferenceFlowExceptionHandlingFlow(IUndoDeserializer reader)
            : base(reader)
        {
 
            // The base constructor has already read the base state, so IsAsync is read next; the
            // read order must match the order in which the stored record was written.
            reader.Read(out _isAsync);
        
        }


        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // Base fields go out first, and the flag is written after them only when the writer
            // asks for this property.
            if (writer.ShouldSerialize(IsAsyncPropertyMetadata))
            {
                writer.Write(_isAsync);
            }

        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
 
            // Assigns the field directly rather than calling SetIsAsync, so loading creates no
            // undo operation and raises no property-update event.
            _isAsync = loader.GetBoolean(IsAsyncPropertyMetadata);
        
        }
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // The attribute is added only when ShouldSave allows it for this object and property.
            if (saver.ShouldSave(this, IsAsyncPropertyMetadata))
            {
                saver.AddAttribute(IsAsyncPropertyMetadata, _isAsync);
            }
            }


        
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            // After a merge, the update notification is raised only when wasSet reports that the
            // merge set IsAsync.
            if (wasSet(IsAsyncPropertyMetadata))
            {
                OnPropertyUpdate(IsAsyncPropertyMetadata);
            }
        }














        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // The object on the other side of the merge is cast to this type, so its IsAsync can
            // be read.
            var match = (ReferenceFlowExceptionHandlingFlow)
                Match.ForeignObject;
            // Properties the match says to skip are collected in skippedProperties for the caller
            // and are not copied.
            if (Match.SkipProperty(IsAsyncPropertyMetadata))
            {
                skippedProperties.Add(IsAsyncPropertyMetadata);
            }
            else
            {
              // Calls the setter with SetReason.Merge, so the copy is recorded for undo and raises
              // an update only when the value really changes.
              SetIsAsync(match.IsAsync, SetReason.Merge);
            }
        }



        /// <summary>
        /// Creates a new scope entry on every call, tied to the given parent and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceFlowExceptionHandlingFlowScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceFlowExceptionHandlingFlowScopeCache(this);
        }

        #region Agregators
        /// <summary>
        /// Cache of top-level scope entries for this element; its owner is the object that created
        /// it.
        /// </summary>
        private class ReferenceFlowExceptionHandlingFlowScopeCache : AbstractReferenceFlowExceptionHandlingFlowScopeCache
        {
            private ReferenceFlowExceptionHandlingFlow Owner { get { return (ReferenceFlowExceptionHandlingFlow)owner; } }

            public ReferenceFlowExceptionHandlingFlowScopeCache(ReferenceFlowExceptionHandlingFlow owner)
                : base(owner)
            {
            }
            ///<summary>It is expected that the caller has the object write lock taken.</summary>
            protected override void AddEntries()
            {
                // Adds nothing beyond the entries the base cache provides.
                base.AddEntries();
              }
            #endregion
        }

        /// <summary>
        /// Scope entry wrapping this element; all of its behaviour comes from the base entry type.
        /// </summary>
        private class ReferenceFlowExceptionHandlingFlowScopeEntry : AbstractReferenceFlowExceptionHandlingFlowScopeEntry
        {
            private ReferenceFlowExceptionHandlingFlow Owner { get { return (ReferenceFlowExceptionHandlingFlow)OwnerObject; } }
            public ReferenceFlowExceptionHandlingFlowScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceFlowExceptionHandlingFlow owner)
              : base(parent, context, owner)
            {
            }
 
        }
    }
}
