/*
 * Models the screen an eSpace navigates back to, as a child object of that eSpace that owns two
 * child collections: generic input parameters in an unordered collection and metadata objects in
 * an ordered sequence. Both fields start as shared empty placeholders. They are replaced by
 * collections owned by this object either on the first AddChild, through Collections.Initialize
 * and the undo-recording setters, or during XML load in InitializeCollectionDuringLoad. The binary
 * path writes the collections in Serialize and reads them back in the undo-reader constructor,
 * while the XML path goes through InnerLoadChildren and SaveChildren. The nested Kind describes
 * where the object may live and which collections it has, the scope cache puts the input
 * parameters into name lookup, and the explicit interface members adapt the object to the plug-in
 * IPreviousScreen API.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.ModelFeatures;

namespace ServiceStudio.Model {
    /// <summary>
    /// Object that holds information about the previous opened screen.    
    /// </summary>
    public sealed partial class PreviousScreen : AbstractObject  , BridaNia.Model.UI.Mobile.IPreviousScreen, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IClientSideDestination, ServiceStudio.Model.Interfaces.IDestination, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.PluginAPI.Model.UI.IEventHandlerTarget, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.Model.Interfaces.IWebDestination, Interfaces.IParent<ServiceStudio.Model.AbstractMetadata>, Interfaces.IParent<ServiceStudio.Model.Variables.GenericInputParameter> {
        /// <summary>
        /// Input parameters of this screen. The field starts as the empty placeholder and is
        /// swapped for an owned collection by AddChild or by load, so code that reads it must
        /// accept the placeholder as meaning "no parameters".
        /// </summary>
        private ISSCollection<Variables.GenericInputParameter> _inputParameters = Collections.EmptyCollection<Variables.GenericInputParameter>();
        /// <summary>
        /// Metadata children, kept in order. The order matters because RemoveChild works by index
        /// and MergeSequencesOrder reconciles this sequence's order with a foreign copy.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Static, so it is shared by every PreviousScreen. It is filled lazily by
        /// SpecificPropertyCollection and then reused.
        /// </summary>
        private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Inherited part of the shared property list. PropertyCollection builds it under its lock,
        /// and it is currently built as an empty list.
        /// </summary>
        private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Combined property list handed to every instance. It is built once under the type lock
        /// and then returned as the same list object on every call.
        /// </summary>
        private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Exposes the text resource ids that the inherited GetTextResourcesIds returns, unchanged,
        /// through the plug-in interface.
        /// </summary>
        IEnumerable<string> BridaNia.Model.UI.Mobile.IPreviousScreen.TextResourcesIds {
            get {
                return GetTextResourcesIds();
            }
        }

        /// <summary>
        /// Each read of the wrapper's source lambda fetches the current Metadata property, so a
        /// wrapper created while the field held the placeholder still sees the real sequence after
        /// it is replaced. The second lambda passes each element through as it is.
        /// </summary>
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.Mobile.IPreviousScreen.Metadata {
            get {
                return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
            }
        }

        /// <summary>
        /// Both the TextResources object and its Resources list may be null; in either case the
        /// null-conditional chain yields null.
        /// </summary>
        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.Mobile.IPreviousScreen.TextResources {
            get {
                IEnumerable<BridaNia.Model.ITextResource> resources = this.TextResources?.Resources;
                // Callers always get an enumerable, never null; a missing resource list becomes an
                // empty sequence.
                return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            }
        }

        /// <summary>
        /// Delegates to ModelFactory.Create with this object as the owner, null as the second
        /// argument, and managedBy wrapped as the only element of the extra-argument array.
        /// </summary>
        T BridaNia.Model.UI.Mobile.IPreviousScreen.CreateMetadata<T>(string name, string managedBy) {
            return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
        }

        /// <summary>
        /// Converts the plug-in culture enumeration to a CultureInfo with
        /// CultureExtensions.ToCultureInfo before calling the inherited translation method.
        /// </summary>
        void BridaNia.Model.UI.Mobile.IPreviousScreen.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
            CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
        }

        /// <summary>
        /// Plug-in entry point that forwards the id and behavior unchanged to the inherited
        /// CreateOrUpdateTranslationBehavior.
        /// </summary>
        void BridaNia.Model.UI.Mobile.IPreviousScreen.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        /// <summary>
        /// Usages reported by the base come first; this override can only add to them. For example,
        /// an empty Metadata sequence makes Any false, so nothing extra is added, while a single
        /// child whose kind has no feature adds ElementsMetadata with a null property descriptor.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages (Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> addUsage) {
            base.InnerAddModelFeaturesUsages(addUsage);
            // The elements-metadata feature is reported when any metadata child belongs to a kind
            // outside that feature or has no feature.
            if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }
    

        /// <summary>
        /// Describes the PreviousScreen object kind: its tag and display names, its icon, which
        /// parents it may have, its child collections and how loader and merge create instances.
        /// The shared instance is reached through
        /// AbstractObjectKind&lt;PreviousScreen.Kind&gt;.Instance.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<PreviousScreen.Kind> {
            public override string TagName {
                get {
                    return "PreviousScreen";
                }
            }
            public override string DisplayName {
                get {
                    return "(Previous Screen)";
                }
            }
            /// <summary>
            /// Returns the icon that is loaded once into the static field below, rather than
            /// loading it again on each read.
            /// </summary>
            public override Icon Icon {
                get {
                    return _icon;
                }
            }
            /// <summary>
            /// Static icon used for non-reactive eSpaces, both by the Icon property and by
            /// GetIconForObject.
            /// </summary>
            private static readonly Icon _icon = "ServiceStudio.Framework/Images/Screen_Mobile.ico".ToIcon();
            /// <summary>
            /// Objects of this kind are left out of generated documentation.
            /// </summary>
            public override bool ExcludeFromAutoDoc {
                get {
                    return true;
                }
            }

            /// <summary>
            /// The loader path goes through the private key constructor, so an object created
            /// during load starts with both placeholder collections until
            /// InitializeCollectionDuringLoad fills them.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader (BridaNia.ObjectKeys.ObjectKey key) {
                return new PreviousScreen(key);
            }

            /// <summary>
            /// Merge builds its instance the same way as the loader, from the key alone, with empty
            /// placeholder collections.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge (BridaNia.ObjectKeys.ObjectKey key) {
                return new PreviousScreen(key);
            }
            /// <summary>
            /// Every object of this kind belongs to the Interface tab.
            /// </summary>
            public override string ESpaceTreeTab {
                get {
                    return "Interface";
                }
            }
            /// <summary>
            /// The tab does not depend on the object, so this returns the fixed kind-level tab.
            /// </summary>
            public override string GetESpaceTreeTabForObject(AbstractObject obj) {
                return ESpaceTreeTab;
            }
            /// <summary>
            /// Both conditions must hold: the base rules must allow the parent, and the parent kind
            /// must be exactly the eSpace kind.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                // This object may only sit directly under an eSpace.
                return BaseIsAllowedInKind (parentKind) && parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
            }

            /// <summary>
            /// The object is not listed in the eSpace tree, even though it has a tab assigned
            /// above.
            /// </summary>
            public override bool IsShownInESpaceTree {
                get {
                    return false;
                }
            }
            public override string DocName {
                get {
                    return "PreviousScreen";
                }
            }

            /// <summary>
            /// Maps this kind to the PreviousScreen software unit class.
            /// </summary>
            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                get {
                    return BridaNia.Model.Implementation.SoftwareUnitClass.PreviousScreen;
                }
            }
            

            /// <summary>
            /// The kind declares no property descriptors with metadata of its own; its children are
            /// exposed through the collections listed in Children.
            /// </summary>
            public  override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    return Enumerable.Empty<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>>();
                }
            }


            /// <summary>
            /// No runtime properties are declared for this kind.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                get {
                    return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                }

            }

            /// <summary>
            /// Yields input parameters first and metadata second. Unlike the instance-level
            /// ChildCollections, it does not include the text resources collection.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return PreviousScreen.InputParametersCollectionMetadata;
                    yield return PreviousScreen.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// sourceObject.OwnerESpace is dereferenced with no null check, so the object must
            /// already belong to an eSpace when its icon is asked for.
            /// </summary>
            public override Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false) {
                // Non-reactive eSpaces use the mobile screen icon; reactive ones use the web
                // screen icon.
                if(!sourceObject.OwnerESpace.IsReactiveEspace) {
                    return this.Icon;
                }
                
                // The reactive icon is converted from its path on each call, whereas the mobile
                // icon comes from the cached static field.
                return "ServiceStudio.Framework/Images/WebScreen.ico".ToIcon();
            }
        }

        /// <summary>
        /// Every instance reports the one shared Kind instance; this override is sealed so the kind
        /// cannot be changed further down.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind
		{
            get {
                return AbstractObjectKind<PreviousScreen.Kind>.Instance;
            }
        }

        /// <summary>
        /// This object cannot be deleted by the user.
        /// </summary>
        public override bool CanBeUserDeleted
        {
            get {
                return false;
            }
        }

        /// <summary>
        /// Objects of this type do not take part in find.
        /// </summary>
        public override bool SupportsFind
        {
            get {
                return false;
            }
        }

                
        


#region Complex Properties

        /// <summary>
        /// Casts the generic parent to ESpace. A null parent gives null, and the kind's
        /// IsAllowedInKind only admits eSpace parents, which keeps the cast valid for objects
        /// placed through it.
        /// </summary>
        public ESpace Parent
        {
            get {
                return (ESpace)GetParent();
            }
        }

#endregion


        /// <summary>
        /// Hands the action the parent eSpace and this object, typed as PreviousScreen, so the
        /// action works on both.
        /// </summary>
        public sealed override void Execute (ParentDependentAction action) {
            action.Execute<PreviousScreen> (Parent, this);
        }

        /// <summary>
        /// Double dispatch: calling Visit with this picks the visitor overload for PreviousScreen.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept (Visitor visitor) {
            visitor.Visit (this);
        }

        /// <summary>
        /// Gives the recursive visitor's entry hook the concrete type. The returned VisitorResult
        /// is passed back to the base traversal, which decides from it how to go on.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected override sealed VisitorResult CallOnEnterOfVisitor (RecursiveVisitor visitor) {
            return visitor.OnEnter (this);
        }

        /// <summary>
        /// Exit hook for the recursive visitor, matching the OnEnter call above.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected override sealed void CallOnExitOfVisitor (RecursiveVisitor visitor) {
            visitor.OnExit (this);
        }

    	/// <summary>
    	/// The public getter may return the empty placeholder. Mutation goes through AddChild and
    	/// RemoveChild, and the setter is private.
    	/// </summary>
    	public ISSCollection<ServiceStudio.Model.Variables.GenericInputParameter> InputParameters
    	{
    		get {
    			return _inputParameters;
    		}
			private set {
    			// Only a different instance is recorded for undo, so assigning the same collection
    			// adds no undo step.
    			if (!object.ReferenceEquals(_inputParameters, value)) {
                    // The undo record is made while the field still holds the old value, and it is
                    // given the static getter and setter so that undo can read and restore the
                    // field.
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
    				_inputParameters = value;
    			}
    		}
    	}
    	/// <summary>
    	/// Ordered metadata children. As with InputParameters, the getter can return the empty
    	/// placeholder, and only this class can replace the instance.
    	/// </summary>
    	public ISSSequence<ServiceStudio.Model.AbstractMetadata> Metadata
    	{
    		get {
    			return _metadata;
    		}
			private set {
    			// Same as the input parameters: an undo record is made only when the instance
    			// changes.
    			if (!object.ReferenceEquals(_metadata, value)) {
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
    				_metadata = value;
    			}
    		}
    	}
		
        /// <summary>
        /// Lists which child collections may hold objects of the given type at any depth; only
        /// IIntermediateObject reaches both collections.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public override sealed IEnumerable <CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            // Matches use exact type equality, so each branch yields and stops. For example,
            // asking for AbstractVariable yields only the input parameters collection, while
            // asking for GenericInputParameter itself matches no branch and yields nothing.
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            // This is the only type that reaches the metadata collection here, and metadata is
            // yielded before input parameters.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                yield return ServiceStudio.Model.PreviousScreen.MetadataCollectionMetadata;
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            // Types not listed fall through to the check against the element-selector types, and
            // no collection is returned.
            ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Same as the method above but only for direct children, so IIntermediateObject maps to
        /// the metadata collection alone.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public override sealed IEnumerable <CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            // Same exact-type matching as the method above, and each branch ends the sequence
            // after its yield.
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            // For direct children only the metadata collection is yielded for this type; the
            // transitive version also yields input parameters.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                yield return ServiceStudio.Model.PreviousScreen.MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter)) {
                yield return ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata;
                yield break;
            }
            // Unmatched types are passed to the selector check, and the sequence then ends with
            // nothing yielded.
            ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// The base merge of sequence order runs first, then this object's own metadata sequence is
        /// merged.
        /// </summary>
        internal override void MergeSequencesOrder () {
            base.MergeSequencesOrder ();
            // The match's foreign object is cast to PreviousScreen; the cast assumes the match
            // pairs two objects of this type.
            var foreignObject = (PreviousScreen) Match.ForeignObject;
            // Order is merged only for the metadata sequence; input parameters are a collection
            // with no order to merge. A change in order is reported as a move so listeners
            // refresh.
            if (!Match.SkipProperty (BridaNia.Model.Implementation.CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith (foreignObject.Metadata)) {
                // Runs only when the property is not skipped, Metadata is not null and
                // MergeOrderWith reports a change. Because of the short-circuit, a skipped
                // property never calls MergeOrderWith.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }


        /// <summary>
        /// Yields the inherited text resources collection first, then input parameters, then
        /// metadata. This differs from Kind.Children, which lists only the last two.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections 
        {
            get {
                yield return AbstractObject.TextResourcesCollectionMetadata;
				yield return InputParametersCollectionMetadata;
				yield return MetadataCollectionMetadata;
            }
        }

        
        /// <summary>
        /// Indexes other than the two handled here fall through to the base check.
        /// </summary>
        public  override bool AcceptsKindInCollection (BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            switch (collectionIndex) {
                case BridaNia.Model.Implementation.CollectionIndex.InputParameters:
                    // Only generic input parameters go in this collection, and the kind must also
                    // accept this object as parent.
                    return childKind == ServiceStudio.Model.Variables.GenericInputParameter.Kind.Instance && childKind.IsAllowedIn (this);
					
                // Any kind that derives from AbstractMetadataKind is accepted, as long as that
                // kind also allows this object as its parent.
                case BridaNia.Model.Implementation.CollectionIndex.Metadata:
                    return childKind is ServiceStudio.Model.AbstractMetadataKind && childKind.IsAllowedIn (this);
					
            }
            return base.AcceptsKindInCollection (collectionIndex, childKind);
        }

        /// <summary>
        /// Returns the raw fields, which may still be the empty placeholders. skipUnloadedObjects
        /// only matters for indexes handled by the base.
        /// </summary>
        protected override ISSCollection TryGetChildCollection (BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            switch (collectionIndex) {
                case BridaNia.Model.Implementation.CollectionIndex.InputParameters:
                    return this._inputParameters;
					
                case BridaNia.Model.Implementation.CollectionIndex.Metadata:
                    return this._metadata;
					
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        /// <summary>
        /// Called with the number of children the loader is about to add to the given collection.
        /// MustBeTrue asserts the collection's state before it is rebuilt.
        /// </summary>
        internal override void InitializeCollectionDuringLoad (BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity) {
            switch (collectionIndex) {
                case BridaNia.Model.Implementation.CollectionIndex.InputParameters:
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        // Load expects the collection to be read-only before filling it; with the
                        // feature flag on, a writable collection is also accepted when this index
                        // may contain system objects.
                        _inputParameters.IsReadOnly.MustBeTrue ();
                    }else {
                        (_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    // On first load the collection is still the shared empty placeholder, so a
                    // real one is created with the loader's capacity; otherwise it may already
                    // hold system-structure children, which are carried over into a new collection
                    // sized for both.
                    if (Collections.IsEmpty(_inputParameters)) {
                        _inputParameters = Collections.CreateSSCollection<ServiceStudio.Model.Variables.GenericInputParameter>(this, PreviousScreen.InputParametersCollectionMetadata, capacity);
                    } else {
                        (_inputParameters.All(x => x.FromSystemStructure)).MustBeTrue ();
                        var oldChildCollection = _inputParameters;
                        // Capacity adds the existing count so the carried-over system children and
                        // the loaded ones fit without growing, e.g. 3 loaded plus 2 existing gives
                        // 5.
                        _inputParameters = Collections.CreateSSCollection<ServiceStudio.Model.Variables.GenericInputParameter>(this, PreviousScreen.InputParametersCollectionMetadata, capacity + oldChildCollection.Count);
                        ((_inputParameters)).AddAll(oldChildCollection);
                    }
                    // The input parameters field now holds an owned collection sized for the load.
                    break;
						
                case BridaNia.Model.Implementation.CollectionIndex.Metadata:
                    // Same read-only check as for the input parameters, gated by the same feature
                    // flag.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        _metadata.IsReadOnly.MustBeTrue ();
                    }else {
                        (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    // Same rule as the input parameters: replace the empty placeholder, or rebuild
                    // keeping system-structure children ahead of the loaded ones.
                    if (Collections.IsEmpty(_metadata)) {
                        _metadata = Collections.CreateSSSequence<ServiceStudio.Model.AbstractMetadata>(this, PreviousScreen.MetadataCollectionMetadata, capacity);
                    } else {
                        (_metadata.All(x => x.FromSystemStructure)).MustBeTrue ();
                        var oldChildCollection = _metadata;
                        // Sized for loaded plus existing, e.g. capacity 4 with 1 existing gives 5.
                        _metadata = Collections.CreateSSSequence<ServiceStudio.Model.AbstractMetadata>(this, PreviousScreen.MetadataCollectionMetadata, capacity + oldChildCollection.Count);
                        ((_metadata)).AddAll(oldChildCollection);
                    }
                    // The metadata field now holds an owned sequence, with any system-structure
                    // children already in it.
                    break;
						
                // Any other index, such as text resources, is set up by the base implementation.
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        /// <summary>
        /// Collections.IsEmpty is used, so the placeholder and an owned but empty collection both
        /// count as empty.
        /// </summary>
        public override bool ChildCollectionIsEmpty (BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
            switch (collectionIndex) {
                case BridaNia.Model.Implementation.CollectionIndex.InputParameters:
                    return Collections.IsEmpty(InputParameters);
					
                case BridaNia.Model.Implementation.CollectionIndex.Metadata:
                    return Collections.IsEmpty(this.Metadata);
					
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        void Interfaces.IParent<ServiceStudio.Model.Variables.GenericInputParameter>.AddChild (ServiceStudio.Model.Variables.GenericInputParameter child, bool isLazyLoading) {
            // The change runs inside the scope-cache guard so cached name lookups see the new
            // child.
            OwnerESpace.DoModelChangeAffectingScopeCaches (isLazyLoading, delegate {
                // The collection may still be the shared empty placeholder, so it is replaced with
                // a real one before adding; the setter records this for undo.
                InputParameters = Collections.Initialize(InputParameters, this, ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata);
                // The result of Add goes through AndCheckResult rather than being ignored.
                InputParameters.Add (child).AndCheckResult ();
            });
            // Both notifications run after the scope-cache guard has finished. Here the
            // after-added hook fires before the collection update, which is the reverse of the
            // order used on removal.
            OnAfterChildAdded (child);
            OnCollectionUpdate (ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// The child must be present in InputParameters, since the result of Remove goes through
        /// AndCheckResult.
        /// </summary>
        void Interfaces.IParent<ServiceStudio.Model.Variables.GenericInputParameter>.RemoveChild (ServiceStudio.Model.Variables.GenericInputParameter child) {
            // The input parameter collection has no index, so -1 is passed on to the removal
            // handlers.
            var indexInParent = -1;
            // Removal always passes false for lazy loading, unlike AddChild, which forwards its
            // caller's flag.
            OwnerESpace.DoModelChangeAffectingScopeCaches (false, delegate {
                (InputParameters).Remove(child).AndCheckResult ();
            });
            // The collection update is raised before OnAfterChildRemoved, the reverse of the order
            // used when adding.
            OnCollectionUpdate (ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved (child, indexInParent);
        }

        /// <summary>
        /// Forwards the original change metadata, its owner and the change-tracking flag to the
        /// collection update, then raises the per-child update hook.
        /// </summary>
        void Interfaces.IParent<ServiceStudio.Model.Variables.GenericInputParameter>.OnChildUpdate (ServiceStudio.Model.Variables.GenericInputParameter child, ServiceStudio.Model.Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(ServiceStudio.Model.PreviousScreen.InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every generic input parameter lives in the same collection, so the child argument does
        /// not affect the result.
        /// </summary>
        CollectionMetadata Interfaces.IParent<ServiceStudio.Model.Variables.GenericInputParameter>.GetChildCollectionMetadata (ServiceStudio.Model.Variables.GenericInputParameter child) {
            return InputParametersCollectionMetadata;
        }

        /// <summary>
        /// Returns the current InputParameters instance, which may still be the placeholder if no
        /// child has been added or loaded.
        /// </summary>
        ISSCollection<ServiceStudio.Model.Variables.GenericInputParameter> Interfaces.IParent<ServiceStudio.Model.Variables.GenericInputParameter>.GetChildCollection (ServiceStudio.Model.Variables.GenericInputParameter child) {
            return InputParameters;
        }
        /// <summary>
        /// Mirrors the input-parameter AddChild. The sequence is initialized and added to inside
        /// the scope-cache guard, and the notifications run after it.
        /// </summary>
        void Interfaces.IParent<ServiceStudio.Model.AbstractMetadata>.AddChild (ServiceStudio.Model.AbstractMetadata child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches (isLazyLoading, delegate {
                // Replaces the empty placeholder with a real sequence before the first add,
                // recording the change for undo.
                Metadata = Collections.Initialize(Metadata, this, ServiceStudio.Model.PreviousScreen.MetadataCollectionMetadata);
                Metadata.Add (child).AndCheckResult ();
            });
            OnAfterChildAdded (child);
            OnCollectionUpdate (ServiceStudio.Model.PreviousScreen.MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Removal works by position in the sequence rather than by value, and that position is
        /// also reported to OnAfterChildRemoved.
        /// </summary>
        void Interfaces.IParent<ServiceStudio.Model.AbstractMetadata>.RemoveChild (ServiceStudio.Model.AbstractMetadata child) {
            // The index is taken before removal because it is passed to the removal handlers
            // afterwards; the check fails if the child is not in the sequence.
            var indexInParent = Metadata.IndexOf(child).AndCheckResult ();
            OwnerESpace.DoModelChangeAffectingScopeCaches (false, delegate {
                // Removes by the index captured above, so the child must not move between the
                // lookup and this call.
                Metadata.RemoveAt(indexInParent);
            });
            OnCollectionUpdate (ServiceStudio.Model.PreviousScreen.MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved (child, indexInParent);
        }

        /// <summary>
        /// Same forwarding as the input-parameter OnChildUpdate, but raised against the metadata
        /// collection.
        /// </summary>
        void Interfaces.IParent<ServiceStudio.Model.AbstractMetadata>.OnChildUpdate (ServiceStudio.Model.AbstractMetadata child, ServiceStudio.Model.Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(ServiceStudio.Model.PreviousScreen.MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every metadata child maps to the single metadata collection.
        /// </summary>
        CollectionMetadata Interfaces.IParent<ServiceStudio.Model.AbstractMetadata>.GetChildCollectionMetadata (ServiceStudio.Model.AbstractMetadata child) {
            return MetadataCollectionMetadata;
        }

        /// <summary>
        /// Returns the live Metadata sequence, which may still be the placeholder.
        /// </summary>
        ISSCollection<ServiceStudio.Model.AbstractMetadata> Interfaces.IParent<ServiceStudio.Model.AbstractMetadata>.GetChildCollection (ServiceStudio.Model.AbstractMetadata child) {
            return Metadata;
        }

        /// <summary>
        /// Maps a child kind to the collection it belongs to, so generic input parameters and any
        /// metadata kind each have one home.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            if (kind == Variables.GenericInputParameter.Kind.Instance)
                return InputParametersCollectionMetadata;
            // This is a type test, so it matches any subclass of AbstractMetadataKind, unlike the
            // exact equality used for the input parameter kind above.
            if (kind is AbstractMetadataKind)
                return MetadataCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }



		
        /// <summary>
        /// Static delegates shared by all instances and handed to the undo system. They read the
        /// backing field directly, bypassing the property.
        /// </summary>
        private static readonly Func<PreviousScreen, ISSCollection<ServiceStudio.Model.Variables.GenericInputParameter>> _inputParametersGetter = (obj) => obj._inputParameters;
    	/// <summary>
    	/// Writes the field directly rather than through the private setter, so restoring a value
    	/// on undo does not record another change.
    	/// </summary>
    	private static readonly Action<PreviousScreen, ISSCollection<ServiceStudio.Model.Variables.GenericInputParameter>> _inputParametersSetter = (obj, val) => obj._inputParameters = val;
		
        /// <summary>
        /// Metadata counterpart of the input-parameter getter, also used only for undo records.
        /// </summary>
        private static readonly Func<PreviousScreen, ISSSequence<ServiceStudio.Model.AbstractMetadata>> _metadataGetter = (obj) => obj._metadata;
    	/// <summary>
    	/// Restores the metadata field directly, again without going through the undo-recording
    	/// setter.
    	/// </summary>
    	private static readonly Action<PreviousScreen, ISSSequence<ServiceStudio.Model.AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
		
		
#region Collection Metadata
    	/// <summary>
        /// Metadata about the Variables::GenericInputParameter collection.
		/// 
    	/// </summary>
        public static readonly CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.InputParameters, nameof(ServiceStudio.Model.PreviousScreen.InputParameters), false, false, false, false, true, true, false, null, "All", false, typeof(ServiceStudio.Model.Variables.GenericInputParameter.Kind), false, false, false, false, false, true, false, false, false, false);
		
    	/// <summary>
        /// Metadata about the Metadata collection.
		/// 
    	/// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(ServiceStudio.Model.AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
		
#endregion Collection Metadata
		
    	/// <summary>
    	/// Passes the parent's AsAbstractObject to the base and starts both collections as
    	/// placeholders.
    	/// </summary>
    	public PreviousScreen (ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.PreviousScreen> parent)
        : base(parent.AsAbstractObject) {
            _inputParameters = Collections.EmptyCollection<ServiceStudio.Model.Variables.GenericInputParameter>();
            _metadata = Collections.EmptySequence<ServiceStudio.Model.AbstractMetadata>();
    	}
        /// <summary>
        /// Routes an eSpace parent through the IParent constructor by casting it to
        /// IParent&lt;PreviousScreen&gt;.
        /// </summary>
        public PreviousScreen (ESpace parent)
        : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.PreviousScreen>)parent) {
        }
        /// <summary>
        /// Used only by Kind for loading and merging. It takes the key alone and starts with
        /// placeholder collections.
        /// </summary>
        private PreviousScreen (ObjectKey key)
        : base(key){
            _inputParameters = Collections.EmptyCollection<ServiceStudio.Model.Variables.GenericInputParameter>();
            _metadata = Collections.EmptySequence<ServiceStudio.Model.AbstractMetadata>();
        }

        /// <summary>
        /// Each collection starts as an empty placeholder and is reset to one if the reader yields
        /// null, so the getters never return null.
        /// </summary>
        public PreviousScreen(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
            // Placeholders are set first, so the fields already have a value before the reader
            // assigns them.
            _inputParameters = Collections.EmptyCollection<ServiceStudio.Model.Variables.GenericInputParameter>();
            _metadata = Collections.EmptySequence<ServiceStudio.Model.AbstractMetadata>();
			// The base state is read by base(reader) before this body runs. Input parameters are
			// read here before metadata, and that order must match the write order in Serialize.
			reader.Read(out _inputParameters);
			if (_inputParameters == null) {
				_inputParameters = Collections.EmptyCollection<ServiceStudio.Model.Variables.GenericInputParameter>();
			}
			reader.Read(out _metadata);
			if (_metadata == null) {
				_metadata = Collections.EmptySequence<ServiceStudio.Model.AbstractMetadata>();
			}
        }
        /// <summary>
        /// Base state is written first so that it comes before this object's collections in the
        /// stream.
        /// </summary>
        public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
            base.Serialize(writer);
			// Each collection is written only when the serializer asks for it, and must be read
			// back in this same order.
			if (writer.ShouldSerialize(PreviousScreen.InputParametersCollectionMetadata))
			    writer.Write(InputParameters);
			if (writer.ShouldSerialize(PreviousScreen.MetadataCollectionMetadata))
			    writer.Write(Metadata);
        }
        /// <summary>
        /// Base children load first. Each collection is then loaded only when the loader asks for
        /// it, input parameters before metadata.
        /// </summary>
        protected override void InnerLoadChildren (ServiceStudio.Serialization.IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
			if (loader.ShouldLoad(PreviousScreen.InputParametersCollectionMetadata))
			    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.InputParameters);
			if (loader.ShouldLoad(PreviousScreen.MetadataCollectionMetadata))
			    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Metadata);
        }
        /// <summary>
        /// Input parameters are saved sorted by Key, so the output order does not depend on the
        /// collection's internal order. Metadata is saved in its own sequence order, which is
        /// meaningful.
        /// </summary>
        public override void SaveChildren (ServiceStudio.Serialization.IXmlSerializer saver) {
            base.SaveChildren(saver);
			if (saver.ShouldSave(this, PreviousScreen.InputParametersCollectionMetadata))
    			saver.SaveChildren(this, PreviousScreen.InputParametersCollectionMetadata, InputParameters.OrderBy(o => o.Key), InputParameters.Count);
			if (saver.ShouldSave(this, PreviousScreen.MetadataCollectionMetadata))
    			saver.SaveChildren(this, PreviousScreen.MetadataCollectionMetadata, Metadata, Metadata.Count);
        }

        /// <summary>
        /// InputParameters is read when this property is read, so the returned sequence enumerates
        /// the collection instance held at that moment, casting each element lazily.
        /// </summary>
        IEnumerable<Interfaces.IInputParameter> Interfaces.IArgumentParametersProvider<Interfaces.IInputParameter>.Parameters {
            get {
                return InputParameters.Cast<Interfaces.IInputParameter> ();
            }
        }
        
        bool Interfaces.IInputOrReferenceParametersProvider<Interfaces.IInputParameter>.MayAddNewParameter {
            get {
                
                // New parameters are allowed only when the object is writable and its kind permits
                // importing a generic input parameter.
                return !IsReadOnly && AbstractObjectKind.AllowImportOf(this, Variables.GenericInputParameter.Kind.Instance, tagName => null);
            }
        }
    
        /// <summary>
        /// New parameters created through this provider are always of the generic input parameter
        /// kind.
        /// </summary>
        AbstractObjectKind Interfaces.IInputOrReferenceParametersProvider<Interfaces.IInputParameter>.ParametersKind {
            get {
                return Variables.GenericInputParameter.Kind.Instance;
            }
        }
        
        Interfaces.IInputParameter Interfaces.IInputOrReferenceParametersProvider<Interfaces.IInputParameter>.AddNewParameter (string name, AbstractType type) {
            // Fails with InvalidOperationException when adding is not allowed, rather than
            // creating a parameter that could not be kept.
            if (!(this as Interfaces.IInputOrReferenceParametersProvider<Interfaces.IInputParameter>).MayAddNewParameter)
                throw new InvalidOperationException("Cannot add parameters because the object is readonly");
            // The constructor receives this object and the name, and the Type is then assigned
            // through the object initializer.
            return new Variables.GenericInputParameter (this, name) { Type = type };
        }

        /// <summary>
        /// The base handling runs first for every update; only a move within the input parameters
        /// triggers the extra rebind.
        /// </summary>
        protected override void InnerOnAfterCollectionUpdate (CollectionMetadata collection, UpdateReason reason) {
            base.InnerOnAfterCollectionUpdate (collection, reason);
            // Moving an input parameter changes positions that parsed expressions bound to, so
            // every expression referring to this object is rebound.
            if (reason == UpdateReason.ChildMoved && collection == PreviousScreen.InputParametersCollectionMetadata) {
                ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind());
            }
        }

        /// <summary>
        /// Builds a new scope entry on every call, linked to the given parent entry and context.
        /// </summary>
        public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
            return new PreviousScreenScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Top-level scope entries are cached through the nested cache class below.
        /// </summary>
        protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
            return new PreviousScreenScopeCache(this);
        }

        /// <summary>
        /// Fills the name-lookup scope of this object from its input parameters.
        /// </summary>
        private class PreviousScreenScopeCache : ServiceStudio.Scope.AbstractObjectScopeCache {
            /// <summary>
            /// The base stores the owner untyped, and this property casts it back to
            /// PreviousScreen.
            /// </summary>
            PreviousScreen Owner { get { return (PreviousScreen)this.owner; } }

            public PreviousScreenScopeCache(PreviousScreen owner) : base(owner) { }

            /// <summary>
            /// Entries from the base go in first, then each input parameter is added.
            /// </summary>
            protected override void AddEntries() {
                base.AddEntries ();
                // Input parameters are added to name lookup in scope unless this collection is
                // excluded from the entries.
                if (!AvoidEntry(PreviousScreen.InputParametersCollectionMetadata)) {
                    Owner.InputParameters.Apply(obj => {
                        Add(obj);
                    });
                }
            }
        }
        
        /// <summary>
        /// Scope entry for this object. Beyond the base behavior, it only adds a typed accessor for
        /// its owner.
        /// </summary>
        private class PreviousScreenScopeEntry : ServiceStudio.Scope.AbstractObjectScopeEntry {
            PreviousScreen Owner { get { return (PreviousScreen)this.OwnerObject; } }
            public PreviousScreenScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, PreviousScreen owner)
            : base(parent, context, owner) { }
        }
        
        
        
        /// <summary>
        /// This getter takes no lock of its own; when it is reached through PropertyCollection it
        /// runs inside that lock.
        /// </summary>
        protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
            get {
                // The list is built lazily once and reused.
                if (specificProperties == null) {
                    specificProperties = new List<PropertyDescriptors.IPropertyDescriptor> {
						new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.InputParameters, "InputParameters"),
						new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata"), 
                    };
                } 
                return specificProperties;
            }
        }
        
        protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
            get { 
                // Locking on the type guards the lazy build of the shared lists when several
                // threads ask at once.
                lock (typeof(PreviousScreen)) {
                    // The inherited part is built as an empty list, so the combined list holds
                    // only the two specific descriptors, in whatever order
                    // CustomizePropertiesOrder leaves them.
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor> {
                        };
                    }
                    // Built on the first request only. Every later request returns this same list,
                    // including any reordering that CustomizePropertiesOrder applied in place.
                    if (propertyCollection == null) {
                        propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>{ };
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection); 
                        // Inherited properties come first, then specific ones, and the combined
                        // order is then adjusted.
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        
        
        
        /// <summary>
        /// The base invalidation runs first, then only handlers whose Handler is this object are
        /// touched.
        /// </summary>
        protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated () {
            base.InvalidateDependentsOnCompilationInterfaceHashInvalidated ();
            // Custom event handlers that point at this object must re-verify when its compilation
            // interface changes.
            ReferersOfType<CustomEventHandler> ().Where (e => e.Handler == this).Apply (o => o.InvalidateSelfVerifyCache ());
        }

        /// <summary>
        /// Reads come from the object's Name.
        /// </summary>
        string PluginAPI.Model.IModelObjectWithName.Name {
			get { return Name; }
			// Setting the name through the plug-in interface is ignored.
			set { }
		}

        /// <summary>
        /// Always reported as a frequent destination.
        /// </summary>
        public bool IsFrequentDestination { get { return true; } }

        /// <summary>
        /// The icon is chosen per object by the kind, so a screen in a reactive eSpace shows the
        /// web screen icon and others show the mobile one.
        /// </summary>
        public override Icon Icon {
            get {
                return this.AbstractObjectKind.GetIconForObject(this, false);
            }
        }
    }

}
