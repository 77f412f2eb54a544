/*
 * Models a schema document imported by a web reference, holding its URL and text, with a nested
 * Kind that gives the framework its properties, child collection, tag names and allowed parent
 * kind. Instances come from the public constructors or, on load and merge, from the Kind through
 * an object key. The visitor, action and scope hooks each hand this concrete type to the matching
 * overload or subclass, so code that walks the model reaches schema-specific handling. Parent
 * casts to WebReference, the one parent kind that IsAllowedInKind accepts.
 */
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using C5;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    #region Object Kind

    public sealed class WebReferenceExternalSchema : AbstractWebReferenceExternalData
    {
        #region ObjectKind Template

        /// <summary>
        /// Per-kind metadata, reached through Instance: it declares no runtime properties, URL and
        /// Data as the two properties, and the metadata collection as its sole child collection.
        /// </summary>
        public sealed class Kind : AbstractWebReferenceExternalDataKind<Kind>
        {
            public sealed override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => System.Linq.Enumerable.Empty<Triplet<string, bool, string>>();

            public sealed override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWebReferenceExternalData.URLPropertyDescriptor, AbstractWebReferenceExternalData.URLPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWebReferenceExternalData.DataPropertyDescriptor, AbstractWebReferenceExternalData.DataPropertyMetadata);
                }
            }

            public sealed override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return AbstractWebReferenceExternalData.MetadataCollectionMetadata;
                }
            }

            public override string TagName => "WebReferenceExternalSchema";

            public override string DisplayName => "WebReferenceExternalSchema";

            public override bool ExcludeFromAutoDoc
            { get { return true; } }

            /// <summary>
            /// Loading and merging both build a bare instance from the key through the private
            /// constructor, which skips the write lock and OnAfterInit that the public constructor
            /// runs.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new WebReferenceExternalSchema(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new WebReferenceExternalSchema(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Both tests must pass, so a schema is rejected under any parent kind except
                // WebReference.Kind, even where the base check alone would accept it.
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<WebReference.Kind>.Instance;
            }

            public override string DocName
            { get { return "Schema"; } }

            public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.WebReferenceExternalSchema;
        }

        #endregion
        #region DisplayName

        public sealed override string DisplayName
        {
            get
            {
                // Built from URL each time it is read, e.g. a URL of types.xsd shows "Schema
                // imported from types.xsd"; a null URL concatenates as empty text.
                return "Schema imported from " + URL;
            }
        }

        #endregion

        #region ObjectKind

        public sealed override AbstractWebReferenceExternalDataKind AbstractWebReferenceExternalDataKind
        {
            get
            {
                return ServiceStudio.Model.WebReferenceExternalSchema.Kind.Instance;
            }
        }

        #endregion

        #region Parent

        public WebReference Parent
        {
            get
            {
                // The cast throws if the parent is not a WebReference; a null parent passes
                // through as null.
                return (WebReference)GetParent();
            }
        }

        #endregion

        #region PreProcess Methods, Constructors and Public Methods

        #region Execute

        public sealed override void Execute(ParentDependentAction action)
        {
            // Passes the owning WebReference along with this object, so the action can work
            // relative to the parent.
            action.Execute(Parent, this);
        }

        #endregion

        #region Accept

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        #endregion

        #region RecursiveVisitor 

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion

        // GetCollectionsThatMayHaveChildrenOfType<Type>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Only IIntermediateObject maps to the metadata collection; any other type goes to
            // CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing. As an iterator,
            // neither branch runs until the result is enumerated.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            { yield return AbstractWebReferenceExternalData.MetadataCollectionMetadata; }
            else
            { CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Same rule as the method above, for direct children only; both give the single
            // metadata collection.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            { yield return AbstractWebReferenceExternalData.MetadataCollectionMetadata; }
            else
            { CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); }
        }
        /// <summary>
        /// Lists the text resources collection ahead of the metadata collection, although
        /// Kind.Children names only the metadata collection.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return AbstractObject.TextResourcesCollectionMetadata;

                yield return AbstractWebReferenceExternalData.MetadataCollectionMetadata;
            }
        }

        #endregion

        #region WebReferenceExternalSchema

        /// <summary>
        /// The cast selects the IParent overload below, so both public constructors share one
        /// initialization path.
        /// </summary>
        public WebReferenceExternalSchema(WebReference parent, string url, string data) : this((ServiceStudio.Model.Interfaces.IParent<WebReferenceExternalSchema>)parent, url, data)
        {

        }

        [ModelAPIConstructor]
        public WebReferenceExternalSchema(ServiceStudio.Model.Interfaces.IParent<WebReferenceExternalSchema> parent, string url, string data) : base(((ServiceStudio.Model.Interfaces.IObject)parent).AsAbstractObject, url, data)
        {
            #region Lock
            // OnAfterInit runs under the write lock, and the finally block releases the lock even
            // if it throws.
            EnterWriteLock();
            try
            {
                #endregion

                OnAfterInit();
                #region UnLock
            }
            finally
            {
                ExitWriteLock();
            }
            #endregion
        }

        /// <summary>
        /// Reached only through Kind.CreateInstanceFromLoader and CreateInstanceOnMerge; the base
        /// constructor receives just the key, with no parent, URL or data.
        /// </summary>
        private WebReferenceExternalSchema(BridaNia.ObjectKeys.ObjectKey key) : base(key)
        {

        }

        /// <summary>
        /// Rebuilds the object from an undo stream by delegating entirely to the base reader
        /// constructor.
        /// </summary>
        public WebReferenceExternalSchema(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) { }

        #endregion

        #region Cache

        #region AsScopeEntry

        /// <summary>
        /// Wraps this object in a scope entry nested under the given parent entry and evaluated in
        /// the given context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new WebReferenceExternalSchemaScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // Supplies the cache that holds this object's top-level scope entries.
            return new WebReferenceExternalSchemaScopeCache(this);
        }

        #region WebReferenceExternalSchemaScopeCache

        private class WebReferenceExternalSchemaScopeCache : AbstractWebReferenceExternalDataScopeCache
        {
            /// <summary>
            /// Hides the base Owner so members of this cache see the concrete type; the cast relies
            /// on the constructor only accepting a WebReferenceExternalSchema.
            /// </summary>
            private new WebReferenceExternalSchema Owner => (WebReferenceExternalSchema)owner;

            public WebReferenceExternalSchemaScopeCache(WebReferenceExternalSchema owner) : base(owner)
            {

            }

            /// <summary>
            /// Adds no entries beyond those the base cache already adds.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        #endregion

        #region WebReferenceExternalSchemaScopeEntry

        private class WebReferenceExternalSchemaScopeEntry : AbstractWebReferenceExternalData.AbstractWebReferenceExternalDataScopeEntry
        {
            /// <summary>
            /// Hides the base Owner with a typed view of OwnerObject, which the constructor always
            /// sets from a WebReferenceExternalSchema.
            /// </summary>
            private new WebReferenceExternalSchema Owner => (WebReferenceExternalSchema)OwnerObject;

            public WebReferenceExternalSchemaScopeEntry(ScopeEntry parent, AbstractObject context, WebReferenceExternalSchema owner) : base(parent, context, owner)
            {

            }
        }

        #endregion

        #endregion

        #endregion

    }
    #endregion
}
