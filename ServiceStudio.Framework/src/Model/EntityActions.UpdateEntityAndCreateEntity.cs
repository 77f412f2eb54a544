/*
 * Defines the generated model classes for two entity actions: the update action (its name, visitor
 * hooks, child collections, scope and signature) and the create action (its kind metadata and
 * scope helpers). For the update action, visitors dispatch through Accept and the OnEnter/OnExit
 * hooks. The two generic lookups map an element type to the collections that can hold it, and the
 * scope methods produce the cache and entries used for name resolution. Its single input parameter
 * is created by CreateSignatureElements and later found again by FixSignatureElementTypes through
 * the same local key value. The create action's Kind supplies fixed metadata and rebuilds
 * instances from object keys.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Model.Signatures;
using BridaNia.MetaModel;

namespace ServiceStudio.Model
{
    public static partial class EntityActions
    {
        public sealed partial class UpdateEntity : AbstractEntityAction, IEntityActionUpdate
        {
            /// <summary>
            /// Builds the display name from the owning entity: "Unknown" when there is no parent,
            /// otherwise "Update" followed by the parent's name, or the base name when that name is
            /// empty. For kinds with an extended name, the name is first passed through
            /// StringUtils.FixName. For example, a parent named "Customer" whose kind has no
            /// extended name gives "UpdateCustomer". The parent name expression is evaluated twice,
            /// once for the emptiness test and once for the result.
            /// </summary>
            public sealed override string Name
            {
                get 
                {
                    if (GetParent() != null)
                    {
                        if (!StringUtils.IsEmpty(GetParent().AbstractObjectKind.HasExtendedName ? StringUtils.FixName(GetParent().Name, false) : GetParent().Name))
                        {
                            return "Update" + (GetParent().AbstractObjectKind.HasExtendedName ? StringUtils.FixName(GetParent().Name, false) : GetParent().Name);
                        }
                        return base.Name;
                    }
                    return "Unknown";
                }
            }

            /// <summary>
            /// Double dispatch: the call resolves to the visitor's overload for UpdateEntity, so
            /// visitors can treat this action specifically.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Lets a recursive visitor run its UpdateEntity-specific entry hook; the returned
            /// VisitorResult is passed back to the traversal that called this.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Counterpart of CallOnEnterOfVisitor, invoked when the recursive traversal leaves
            /// this node.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Lists every collection whose subtree may contain an element of the requested type,
            /// directly or nested. Matching uses exact type equality, not assignability, so a type
            /// not named in a branch falls through to the final check even if it derives from a
            /// listed type. Because this is an iterator, no branch runs until the result is
            /// enumerated.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractElementActionSignature.MetadataCollectionMetadata;
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else
                {
                    // Unlisted types yield nothing; the check runs only when the sequence is
                    // enumerated, not when the method is called.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Same mapping as the transitive lookup, but limited to collections that hold the type
            /// as an immediate child. The only difference is IIntermediateObject, which maps to the
            /// metadata collection alone here.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractElementActionSignature.MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// The full set of child collections, in a fixed order: input parameters, output
            /// parameters, then metadata. The create action's Kind.Children lists the same three in
            /// the same order.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get 
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Convenience overload that casts the entity to its parent interface and delegates, so
            /// both construction paths share the locked initialisation below.
            /// </summary>
            public UpdateEntity(AbstractEntity parent) : this((IParent<AbstractEntityAction>)parent)
            {
            }

            /// <summary>
            /// Public construction path. OnAfterInit runs under the object's write lock, and the
            /// finally block releases the lock even if initialisation throws.
            /// </summary>
            [ModelAPIConstructor]
            public UpdateEntity(IParent<AbstractEntityAction> parent) : base(parent)
            {
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Rebuilds an instance from an existing key; unlike the parent constructor it neither
            /// takes the write lock nor calls OnAfterInit.
            /// </summary>
            UpdateEntity(ObjectKey key) : base(key)
            {
            }

            /// <summary>
            /// Restores an instance from undo data without running OnAfterInit.
            /// </summary>
            public UpdateEntity(IUndoDeserializer reader) : base(reader)
            {
            }

            /// <summary>
            /// Always returns false, so this action is never excluded from scope, whatever the
            /// context or the property being edited.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return false;
            }

            /// <summary>
            /// Each call creates a new entry tied to the given parent entry and context; no entry
            /// is cached here.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new UpdateEntityScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Supplies the cache used for this action's top-level scope entries.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new UpdateEntityScopeCache(this);
            }

            /// <summary>
            /// Declares the action's one signature element: a mandatory Text input named "Source",
            /// created with this action as its parent and with local key 314.
            /// FixSignatureElementTypes finds the parameter by that same key, so the two values
            /// must stay equal.
            /// </summary>
            protected override void CreateSignatureElements()
            {
                Variables.GenericInputParameter parameter1 = new Variables.GenericInputParameter(this, ((LocalKeyValue)314).ToObjectKey(), "Source");
                parameter1.IsMandatory = true;
                parameter1.Type = ConstantTypeSignature.Resolve(TypeKind.Text, ParameterTypeResolver);
            }

            /// <summary>
            /// Re-resolves the type of the "Source" parameter. It looks among the direct children
            /// for the one whose key matches 314, ignoring the parent part of the key.
            /// </summary>
            protected override void FixSignatureElementTypes()
            {
                // The direct cast throws if the child found with that key is not a
                // GenericInputParameter.
                Variables.GenericInputParameter parameter1 = (Variables.GenericInputParameter)DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((LocalKeyValue)314).ToObjectKey()));
                // When no child is returned, for instance because the parameter is absent, the
                // method changes nothing.
                if (parameter1 != null)
                {
                    parameter1.Type = ConstantTypeSignature.Resolve(TypeKind.Text, ParameterTypeResolver);
                }
            }
        }

        public sealed partial class CreateEntity : AbstractCreateEntity, IEntityAction
        {
            public new sealed partial class Kind : AbstractCreateEntityKind<CreateEntity.Kind>
            {
                /// <summary>
                /// Tag name under which this kind is identified.
                /// </summary>
                public override string TagName
                {
                    get { return "EntityActions.CreateEntity"; }
                }
                /// <summary>
                /// Human-readable name of the kind.
                /// </summary>
                public override string DisplayName
                {
                    get { return "Create Entity"; }
                }
                /// <summary>
                /// Always true, so this kind is left out of automatically generated documentation.
                /// </summary>
                public override bool ExcludeFromAutoDoc
                {
                    get { return true; }
                }

                /// <summary>
                /// The loader and the merge path both build the instance through the key
                /// constructor, so neither path runs the initialisation used for newly created
                /// actions.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new CreateEntity(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new CreateEntity(key);
                }

                /// <summary>
                /// Fixed signature element index for this kind; the value is returned as is.
                /// </summary>
                public override LocalKeyValue SignatureElementIndex
                {
                    get { return (LocalKeyValue)282; }
                }

                /// <summary>
                /// Name used for this kind in documentation.
                /// </summary>
                public override string DocName
                {
                    get { return "CreateEntity"; }
                }

                /// <summary>
                /// Groups this kind under the create-or-update-all entity actions software unit
                /// class.
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get { return SoftwareUnitClass.EntityActions_CreateOrUpdateAllEntity; }
                }

                /// <summary>
                /// The kind declares no editable properties, so an empty sequence is returned
                /// rather than null.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        return Enumerable.Empty<Pair<PropertyDescriptor, PropertyMetadata>>();
                    }
                }

                /// <summary>
                /// Likewise no runtime properties; callers get an empty sequence.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Same three collections, in the same order, as the update action's
                /// ChildCollections.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                        yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                        yield return AbstractElementActionSignature.MetadataCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// Scope cache for the create action. It adds no entries of its own, and everything
            /// comes from the abstract create-entity cache.
            /// </summary>
            protected class CreateEntityScopeCache : AbstractCreateEntity.AbstractCreateEntityScopeCache
            {
                /// <summary>
                /// Hides the base Owner with a typed view; the cast assumes the cache was built for
                /// a CreateEntity, which the constructor's parameter type guarantees.
                /// </summary>
                new CreateEntity Owner
                {
                    get { return (CreateEntity)owner; }
                }

                public CreateEntityScopeCache(CreateEntity owner) : base(owner)
                {
                }

                /// <summary>
                /// Only defers to the base implementation.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry for the create action; all behaviour comes from the abstract
            /// create-entity entry.
            /// </summary>
            protected class CreateEntityScopeEntry : AbstractCreateEntity.AbstractCreateEntityScopeEntry
            {
                /// <summary>
                /// Typed view of OwnerObject, valid because the constructor only accepts a
                /// CreateEntity owner.
                /// </summary>
                new CreateEntity Owner
                {
                    get { return (CreateEntity)OwnerObject; }
                }

                public CreateEntityScopeEntry(ScopeEntry parent, AbstractObject context, CreateEntity owner) : base(parent, context, owner)
                {
                }
            }
        }
    }
}
