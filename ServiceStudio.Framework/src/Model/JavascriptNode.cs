/*
 * Defines the collection side of a JavaScript node in the model tree. It owns four child
 * collections: JS input parameters, JS output parameters, arguments and metadata. It also owns two
 * expression slots, JavascriptSource and JsSource. Generic queries keyed by CollectionIndex, kind
 * or type are mapped onto those members. Every add or remove runs inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and is followed by the OnAfter* hooks and a
 * collection-update notification. Property setters record a change field before swapping the
 * backing reference. During load, each collection is rebuilt at the requested capacity while
 * keeping any system-structure items already present. During merge, ordered sequences are
 * reordered to match the foreign node.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using C5;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Common;
using ServiceStudio.JavascriptExpressions;
using ServiceStudio.LightweightExpressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        public sealed partial class JavascriptNode : AbstractNode, IActionNode, IJavaScriptNode, IParent<AbstractMetadata>, IParent<Argument>, IParent<Variables.JSInputParameter>, IParent<Variables.JSOutputParameter>, IObjectWithLightweightExpressions
        {
            /// <summary>
            /// Maps a requested type to the child collections that may hold instances of it
            /// directly. Each branch tests exact type equality, not assignability, and ends with
            /// yield break, so the first match decides the whole result. For example, Type =
            /// IInputParameter yields only JSInputParametersCollectionMetadata, while Type =
            /// AbstractVariable yields both parameter collections. Because this is an iterator,
            /// none of these checks run until the caller starts enumerating.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractVariable)) {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                    yield break;
                }
                // Only Arguments is listed for Argument; the parameter and metadata collections
                // are not offered for it.
                if (typeof(Type) == typeof(Model.Argument)) {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputOrOutputParameter)) {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParameter)) {
                    yield return JSInputParametersCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject pairs Arguments with Metadata, the only branch that returns
                // the metadata collection.
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return ArgumentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                    yield break;
                }
                // IObjectWithMetadata is the only branch that includes the Links collection, which
                // it yields first, ahead of the parameter and argument collections.
                if (typeof(Type) == typeof(IObjectWithMetadata)) {
                    yield return LinksCollectionMetadata;
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeConversions)) {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName)) {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IParameter)) {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName)) {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceableElement)) {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable)) {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                    yield break;
                }
                // The abstract input and output parameter types each map to a single collection,
                // matching the JS-specific types handled just below.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                    yield return JSInputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
                    yield return JSOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.JSInputParameter)) {
                    yield return JSInputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.JSOutputParameter)) {
                    yield return JSOutputParametersCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched, so the enumeration yields nothing. This
                // type check runs lazily, at the point the caller first iterates, not when the
                // method is called.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Ordered sequence of JS input parameters. The private setter compares references, so
            /// assigning the same instance records no change field. That happens in AddChild when
            /// Initialize hands back the existing sequence. CreateChangeField receives the getter
            /// and setter while the old reference is still stored, and only then is the field
            /// overwritten.
            /// </summary>
            public ISSSequence<Variables.JSInputParameter> JSInputParameters
            {
            get
            {
            return _jsInputParameters;
            }
            private set
            {
            if (!ReferenceEquals(_jsInputParameters, value))
            {
            Operations.CreateChangeField(this, _jsInputParametersGetter, _jsInputParametersSetter);
            _jsInputParameters = value;
            }
            }
            }

            /// <summary>
            /// Same pattern as JSInputParameters. A change field is recorded only when a different
            /// sequence instance is assigned.
            /// </summary>
            public ISSSequence<Variables.JSOutputParameter> JSOutputParameters
            {
            get
            {
            return _jsOutputParameters;
            }
            private set
            {
            if (!ReferenceEquals(_jsOutputParameters, value))
            {
            Operations.CreateChangeField(this, _jsOutputParametersGetter, _jsOutputParametersSetter);
            _jsOutputParameters = value;
            }
            }
            }

            /// <summary>
            /// Unlike the other three members, Arguments is an unordered ISSCollection, not a
            /// sequence. This is why it has no positional removal and takes no part in order
            /// merging.
            /// </summary>
            public ISSCollection<Argument> Arguments
            {
            get
            {
            return _arguments;
            }
            private set
            {
            if (!ReferenceEquals(_arguments, value))
            {
            Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter);
            _arguments = value;
            }
            }
            }

            /// <summary>
            /// Ordered metadata children, with the same reference-guarded change-field setter as
            /// the parameter sequences.
            /// </summary>
            public ISSSequence<AbstractMetadata> Metadata
            {
            get
            {
            return _metadata;
            }
            private set
            {
            if (!ReferenceEquals(_metadata, value))
            {
            Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
            _metadata = value;
            }
            }
            }

            /// <summary>
            /// Runs after the base merge. It reorders each ordered sequence to match the node in
            /// Match.ForeignObject, and the cast assumes the foreign object is also a
            /// JavascriptNode. Arguments is skipped because it has no order. A ChildMoved
            /// notification is raised only when MergeOrderWith reports that it actually changed the
            /// order.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                JavascriptNode otherAction = (JavascriptNode)Match.ForeignObject;

                // The order of the && checks matters. A skipped property is never touched, and the
                // null check on this side stops MergeOrderWith from being called on a missing
                // sequence. The foreign sequence is passed as-is.
                if (!Match.SkipProperty(CollectionIndex.JSInputParameters) &&
                JSInputParameters != null &&
                this.JSInputParameters.MergeOrderWith(otherAction.JSInputParameters))
                {
                OnCollectionUpdate(JSInputParametersCollectionMetadata, UpdateReason.ChildMoved);
                }

                if (!Match.SkipProperty(CollectionIndex.JSOutputParameters) &&
                JSOutputParameters != null &&
                this.JSOutputParameters.MergeOrderWith(otherAction.JSOutputParameters))
                {
                OnCollectionUpdate(JSOutputParametersCollectionMetadata, UpdateReason.ChildMoved);
                }

                if (!Match.SkipProperty(CollectionIndex.Metadata) &&
                Metadata != null &&
                this.Metadata.MergeOrderWith(otherAction.Metadata))
                {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }

            /// <summary>
            /// Lists all eight child collections in a fixed order: text resources, inputs, outputs,
            /// arguments, metadata, links, then the two expression slots. Any code that walks
            /// children in this order will see them in this sequence.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
            get
            {
            yield return TextResourcesCollectionMetadata;
            yield return JSInputParametersCollectionMetadata;
            yield return JSOutputParametersCollectionMetadata;
            yield return ArgumentsCollectionMetadata;
            yield return MetadataCollectionMetadata;
            yield return LinksCollectionMetadata;
            yield return JavascriptSourceCollectionMetadata;
            yield return JsSourceCollectionMetadata;
            }
            }

            /// <summary>
            /// Decides whether a child kind may be placed in a collection. Both parameter
            /// collections and Arguments require the exact singleton kind instance. Metadata
            /// accepts any AbstractMetadataKind. Every case also requires
            /// childKind.IsAllowedIn(this), so a matching kind can still be refused by that check.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
            switch (collectionIndex)
            {
            case CollectionIndex.JSInputParameters:
            return childKind == Variables.AbstractInputParameterKind<Variables.JSInputParameter.Kind>.Instance &&
            childKind.IsAllowedIn(this);
            case CollectionIndex.JSOutputParameters:
            return childKind == Variables.AbstractOutputParameterKind<Variables.JSOutputParameter.Kind>.Instance &&
            childKind.IsAllowedIn(this);
            case CollectionIndex.Arguments:
            return childKind == Argument.Kind.Instance &&
            childKind.IsAllowedIn(this);
            case CollectionIndex.Metadata:
            return childKind is AbstractMetadataKind &&
            childKind.IsAllowedIn(this);
            default:
            // The two expression slots take their CollectionIndex from descriptor objects rather
            // than enum members. They are matched with when-guards instead of case labels, and any
            // other index is deferred to the base class.
            return collectionIndex switch {
            var x when x == JavascriptSourcePropertyDescriptor.CollectionIndex => childKind is JavascriptExpression.Kind &&
            childKind.IsAllowedIn(this),
            var x when x == JsSourcePropertyDescriptor.CollectionIndex => childKind is LightweightExpression.Kind &&
            childKind.IsAllowedIn(this),
            _ => base.AcceptsKindInCollection(collectionIndex, childKind),
            };
            }
            }

            /// <summary>
            /// Returns the live backing fields for the four owned collections, not copies. The
            /// expression slots are wrapped into sequences with ToSSSequence. skipUnloadedObjects
            /// only matters for indexes handled by the base class.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
            switch (collectionIndex)
            {
            case CollectionIndex.JSInputParameters:
            return _jsInputParameters;
            case CollectionIndex.JSOutputParameters:
            return _jsOutputParameters;
            case CollectionIndex.Arguments:
            return _arguments;
            case CollectionIndex.Metadata:
            return _metadata;
            default:
            return collectionIndex switch {
            var x when x == JavascriptSourcePropertyDescriptor.CollectionIndex => JavascriptSource.ToSSSequence<JavascriptExpression>(),
            var x when x == JsSourcePropertyDescriptor.CollectionIndex => JsSource.ToSSSequence<AbstractLightweightExpression>(),
            _ => base.TryGetChildCollection(collectionIndex, skipUnloadedObjects),
            };
            }
            }

            /// <summary>
            /// Prepares a collection before loaded children are added to it. Each of the four cases
            /// follows the same steps. First it asserts the collection is still in its initial
            /// state. Then it either creates a fresh collection with the given capacity, or creates
            /// one large enough for the incoming children plus the items already present, and
            /// copies those items in first.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
            switch (collectionIndex) {
            case CollectionIndex.JSInputParameters:
            // Make sure that this collection is in its ORIGINAL state: From the System Structure or empty.
            // If this invariant doesn't hold then the child item updates, such as AddChild(), will probably not work as expected.

            if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
            {
            // With the feature flag off, the collection must be read-only. With it on, a writable
            // collection is also tolerated when the index may contain system objects.
            _jsInputParameters.IsReadOnly.MustBeTrue();
            }
            else
            {
            (_jsInputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
            }

            // Empty case: the placeholder is simply replaced by a new sequence of the requested
            // capacity.
            if (_jsInputParameters.IsEmpty())
            {
            _jsInputParameters = this.CreateSSSequence<Variables.JSInputParameter>(JSInputParametersCollectionMetadata, capacity);
            }
            else
            {
            // If there are items in the collections, they must be System Structure Elements that were created when the NRT was loaded.
            _jsInputParameters.All(x => x.FromSystemStructure).MustBeTrue();

            // since this is lazy loaded; we must keep the old items and add them to the new collection.
            ISSSequence<Variables.JSInputParameter> jSInputParametersBeforeLazyLoading = _jsInputParameters;
            // Capacity is the incoming count plus the existing items. For example, capacity 5 with
            // 2 system-structure parameters already present gives a sequence of capacity 7,
            // starting with those 2.
            _jsInputParameters = this.CreateSSSequence<Variables.JSInputParameter>(JSInputParametersCollectionMetadata, capacity + jSInputParametersBeforeLazyLoading.Count);

            // The earlier system-structure items are copied in before any loaded child arrives, so
            // they keep their leading positions.
            _jsInputParameters.AddAll(jSInputParametersBeforeLazyLoading);
            }
            break;
            case CollectionIndex.JSOutputParameters:
            // Make sure that this collection is in its ORIGINAL state: From the System Structure or empty.
            // If this invariant doesn't hold then the child item updates, such as AddChild(), will probably not work as expected.

            if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
            {
            // Same invariant check as for input parameters, applied to the output parameter
            // sequence.
            _jsOutputParameters.IsReadOnly.MustBeTrue();
            }
            else
            {
            (_jsOutputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
            }

            if (_jsOutputParameters.IsEmpty())
            {
            _jsOutputParameters = this.CreateSSSequence<Variables.JSOutputParameter>(JSOutputParametersCollectionMetadata, capacity);
            }
            else
            {
            // If there are items in the collections, they must be System Structure Elements that were created when the NRT was loaded.
            _jsOutputParameters.All(x => x.FromSystemStructure).MustBeTrue();

            // since this is lazy loaded; we must keep the old items and add them to the new collection.
            ISSSequence<Variables.JSOutputParameter> jSOutputParametersBeforeLazyLoading = _jsOutputParameters;
            // Same sizing rule as for inputs: the requested capacity plus the output parameters
            // already present.
            _jsOutputParameters = this.CreateSSSequence<Variables.JSOutputParameter>(JSOutputParametersCollectionMetadata, capacity + jSOutputParametersBeforeLazyLoading.Count);

            _jsOutputParameters.AddAll(jSOutputParametersBeforeLazyLoading);
            }
            break;
            case CollectionIndex.Arguments:
            // Make sure that this collection is in its ORIGINAL state: From the System Structure or empty.
            // If this invariant doesn't hold then the child item updates, such as AddChild(), will probably not work as expected.

            if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
            {
            // Same invariant check, applied to the arguments collection.
            _arguments.IsReadOnly.MustBeTrue();
            }
            else
            {
            (_arguments.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
            }

            if (_arguments.IsEmpty())
            {
            // Arguments is rebuilt with CreateSSCollection rather than CreateSSSequence, keeping
            // it unordered.
            _arguments = this.CreateSSCollection<Argument>(ArgumentsCollectionMetadata, capacity);
            }
            else
            {
            // If there are items in the collections, they must be System Structure Elements that were created when the NRT was loaded.
            _arguments.All(x => x.FromSystemStructure).MustBeTrue();

            // since this is lazy loaded; we must keep the old items and add them to the new collection.
            ISSCollection<Argument> argumentsBeforeLazyLoading = _arguments;
            // Arguments are resized and copied the same way as the parameter sequences.
            _arguments = this.CreateSSCollection<Argument>(ArgumentsCollectionMetadata, capacity + argumentsBeforeLazyLoading.Count);

            _arguments.AddAll(argumentsBeforeLazyLoading);
            }
            break;
            case CollectionIndex.Metadata:
            // Make sure that this collection is in its ORIGINAL state: From the System Structure or empty.
            // If this invariant doesn't hold then the child item updates, such as AddChild(), will probably not work as expected.

            if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
            {
            // Same invariant check, applied to the metadata sequence.
            _metadata.IsReadOnly.MustBeTrue();
            }
            else
            {
            (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
            }

            if (_metadata.IsEmpty())
            {
            _metadata = this.CreateSSSequence<AbstractMetadata>(MetadataCollectionMetadata, capacity);
            }
            else
            {
            // If there are items in the collections, they must be System Structure Elements that were created when the NRT was loaded.
            _metadata.All(x => x.FromSystemStructure).MustBeTrue();

            // since this is lazy loaded; we must keep the old items and add them to the new collection.
            ISSSequence<AbstractMetadata> metadataBeforeLazyLoading = _metadata;
            // Metadata follows the same rule: the new sequence holds the old system-structure
            // items plus room for the requested capacity.
            _metadata = this.CreateSSSequence<AbstractMetadata>(MetadataCollectionMetadata, capacity + metadataBeforeLazyLoading.Count);

            _metadata.AddAll(metadataBeforeLazyLoading);
            }
            break;
            default:
            // Any other index, including the expression slots, is prepared by the base class.
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            break;
            }
            }

            /// <summary>
            /// Reads through the public properties for the four owned collections. The expression
            /// slots count as empty exactly when their expression is null, because each holds at
            /// most one object.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
            switch (collectionIndex)
            {
            case CollectionIndex.JSInputParameters:
            return JSInputParameters.IsEmpty();
            case CollectionIndex.JSOutputParameters:
            return JSOutputParameters.IsEmpty();
            case CollectionIndex.Arguments:
            return Arguments.IsEmpty();
            case CollectionIndex.Metadata:
            return Metadata.IsEmpty();
            default:
            return collectionIndex switch {
            var x when x == JavascriptSourcePropertyDescriptor.CollectionIndex => JavascriptSource == null,
            var x when x == JsSourcePropertyDescriptor.CollectionIndex => JsSource == null,
            _ => base.ChildCollectionIsEmpty(collectionIndex),
            };
            }
            }

            #region IParent<Variables.JSInputParameter> Members
            /// <summary>
            /// Adds a loaded or newly created input parameter. The isLazyLoading flag is passed to
            /// DoModelChangeAffectingScopeCaches so that a load is treated as loading rather than
            /// as a change field. Initialize runs before Add so the sequence is usable, and it is
            /// reassigned through the setter. OnAfterChildAdded runs before the ChildCreated
            /// notification.
            /// </summary>
            void IParent<Variables.JSInputParameter>.AddChild(Variables.JSInputParameter child, bool isLazyLoading)
            {
            // Add this feature here, since we really want to create a change-field in this property.
            OwnerESpace.DoModelChangeAffectingScopeCaches(
            isLazyLoading, // When lazy loading take this as a loading process and not as a change-field.
            action: () => {
            JSInputParameters = JSInputParameters.Initialize(this, JSInputParametersCollectionMetadata);
            // The result of Add is passed to AndCheckResult rather than being discarded.
            JSInputParameters.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(JSInputParametersCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// Removes an input parameter by position. The index is captured before removal so that
            /// OnAfterChildRemoved still receives the child's former position afterwards. Removal
            /// is always recorded as a change, never as loading. Note the order is the reverse of
            /// AddChild: the ChildDeleted notification fires before the OnAfter hook.
            /// </summary>
            void IParent<Variables.JSInputParameter>.RemoveChild(Variables.JSInputParameter child)
            {
            // The index is looked up outside the change action and checked, so RemoveAt inside the
            // action uses a value already validated.
            int indexInParent = JSInputParameters.IndexOf(child).AndCheckResult();
            // Add this feature here, since we really want to create a change-field in this property.
            OwnerESpace.DoModelChangeAffectingScopeCaches(
            false, // Always taken as a change-field since modifications here can never be part of the loading process.
            action: () => {
            JSInputParameters.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(JSInputParametersCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards the child's change metadata, its owner and the ignoreChangeTracking flag
            /// unchanged to the collection-level notification, then runs the per-child hook.
            /// </summary>
            void IParent<Variables.JSInputParameter>.OnChildUpdate(Variables.JSInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
            OnCollectionUpdate(JSInputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<Variables.JSInputParameter>.GetChildCollectionMetadata(Variables.JSInputParameter child)
            {
            return JSInputParametersCollectionMetadata;
            }

            /// <summary>
            /// Returns the sequence through the property, so it reflects whatever instance the
            /// setter last stored.
            /// </summary>
            ISSCollection<Variables.JSInputParameter> IParent<Variables.JSInputParameter>.GetChildCollection(Variables.JSInputParameter child)
            {
            return JSInputParameters;
            }

            #endregion


            #region IParent<Variables.JSOutputParameter> Members
            /// <summary>
            /// Mirrors the input-parameter AddChild for output parameters, with the same
            /// lazy-loading flag handling and the same order of hook and notification.
            /// </summary>
            void IParent<Variables.JSOutputParameter>.AddChild(Variables.JSOutputParameter child, bool isLazyLoading)
            {
            // Add this feature here, since we really want to create a change-field in this property.
            OwnerESpace.DoModelChangeAffectingScopeCaches(
            isLazyLoading, // When lazy loading take this as a loading process and not as a change-field.
            action: () => {
            JSOutputParameters = JSOutputParameters.Initialize(this, JSOutputParametersCollectionMetadata);
            JSOutputParameters.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(JSOutputParametersCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// Position-based removal for output parameters. The index is captured first and passed
            /// to OnAfterChildRemoved after the ChildDeleted notification.
            /// </summary>
            void IParent<Variables.JSOutputParameter>.RemoveChild(Variables.JSOutputParameter child)
            {
            int indexInParent = JSOutputParameters.IndexOf(child).AndCheckResult();
            // Add this feature here, since we really want to create a change-field in this property.
            OwnerESpace.DoModelChangeAffectingScopeCaches(
            false, // Always taken as a change-field since modifications here can never be part of the loading process.
            action: () => {
            JSOutputParameters.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(JSOutputParametersCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Relays a child update as a ChildUpdated notification on the output parameter
            /// collection, carrying the original change metadata along.
            /// </summary>
            void IParent<Variables.JSOutputParameter>.OnChildUpdate(Variables.JSOutputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
            OnCollectionUpdate(JSOutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<Variables.JSOutputParameter>.GetChildCollectionMetadata(Variables.JSOutputParameter child)
            {
            return JSOutputParametersCollectionMetadata;
            }

            ISSCollection<Variables.JSOutputParameter> IParent<Variables.JSOutputParameter>.GetChildCollection(Variables.JSOutputParameter child)
            {
            return JSOutputParameters;
            }

            #endregion


            #region IParent<Argument> Members
            /// <summary>
            /// Adds an argument with the same Initialize-then-Add steps used for the ordered
            /// collections.
            /// </summary>
            void IParent<Argument>.AddChild(Argument child, bool isLazyLoading)
            {
            // Add this feature here, since we really want to create a change-field in this property.
            OwnerESpace.DoModelChangeAffectingScopeCaches(
            isLazyLoading, // When lazy loading take this as a loading process and not as a change-field.
            action: () => {
            Arguments = Arguments.Initialize(this, ArgumentsCollectionMetadata);
            Arguments.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// Arguments is unordered, so the child is removed by value. indexInParent stays -1,
            /// and OnAfterChildRemoved receives -1 instead of a position.
            /// </summary>
            void IParent<Argument>.RemoveChild(Argument child)
            {
            int indexInParent = -1;
            // Add this feature here, since we really want to create a change-field in this property.
            OwnerESpace.DoModelChangeAffectingScopeCaches(
            false, // Always taken as a change-field since modifications here can never be part of the loading process.
            action: () => {
            Arguments.Remove(child).AndCheckResult();
            });
            OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Relays argument updates as ChildUpdated on the arguments collection.
            /// </summary>
            void IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
            OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child)
            {
            return ArgumentsCollectionMetadata;
            }

            ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child)
            {
            return Arguments;
            }

            #endregion


            #region IParent<AbstractMetadata> Members
            /// <summary>
            /// Adds a metadata child. Any metadata subtype goes into this single sequence.
            /// </summary>
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
            // Add this feature here, since we really want to create a change-field in this property.
            OwnerESpace.DoModelChangeAffectingScopeCaches(
            isLazyLoading, // When lazy loading take this as a loading process and not as a change-field.
            action: () => {
            Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
            Metadata.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// Metadata removal is positional, like the parameter sequences. The index is found and
            /// checked first, then the item is removed inside the change action.
            /// </summary>
            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();
            // Add this feature here, since we really want to create a change-field in this property.
            OwnerESpace.DoModelChangeAffectingScopeCaches(
            false, // Always taken as a change-field since modifications here can never be part of the loading process.
            action: () => {
            Metadata.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Relays metadata child updates as ChildUpdated on the metadata collection.
            /// </summary>
            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
            return MetadataCollectionMetadata;
            }

            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
            return Metadata;
            }

            #endregion

            /// <summary>
            /// Uses the same kind-to-collection mapping as AcceptsKindInCollection, but skips the
            /// IsAllowedIn check. Expression kinds are not handled here, so they fall through to
            /// the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
            if (kind == Variables.AbstractInputParameterKind<Variables.JSInputParameter.Kind>.Instance)
            return JSInputParametersCollectionMetadata;
            if (kind == Variables.AbstractOutputParameterKind<Variables.JSOutputParameter.Kind>.Instance)
            return JSOutputParametersCollectionMetadata;
            if (kind == Argument.Kind.Instance)
            return ArgumentsCollectionMetadata;
            if (kind is AbstractMetadataKind)
            return MetadataCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
            }


            /// <summary>
            /// Javascript source
            /// </summary>
            public JavascriptExpression JavascriptSource
            {
            // Read-only from outside; no setter for this slot appears here.
            get { return _javascriptSource; }
            }

            /// <summary>
            /// The string is passed to AbstractLightweightExpression.SetLightweightExpression
            /// together with JsSourcePropertyDescriptor. That call, not this method, builds and
            /// stores the expression.
            /// </summary>
            public void SetJsSource(string value)
            {
            AbstractLightweightExpression.SetLightweightExpression(this, JsSourcePropertyDescriptor, value);
            }

            /// <summary>
            /// Javascript source
            /// </summary>
            public AbstractLightweightExpression JsSource
            {
            // Returns the lightweight expression behind JsSource, which may be null.
            // ChildCollectionIsEmpty treats a null here as an empty slot.
            get { return _jsSource; }
            }

            /// <summary>
            /// Only JsSourcePropertyDescriptor is supported here; the value is passed on to
            /// GetMatchesInJsSourceLightweightExpression. Any other descriptor, including the one
            /// for JavascriptSource, throws InvalidOperationException.
            /// </summary>
            IEnumerable<IExpressionMatch> IObjectWithLightweightExpressions.GetMatches(PropertyDescriptor associatedProperty, string value)
            {
            if (associatedProperty == JsSourcePropertyDescriptor)
            {
            return GetMatchesInJsSourceLightweightExpression(value);
            }

            throw new InvalidOperationException("Don't know what to do with this expression");
            }
        }
    }
}
