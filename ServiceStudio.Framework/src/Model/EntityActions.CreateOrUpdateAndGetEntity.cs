/*
 * Defines three entity actions: two create-or-update variants and a get, each describing its
 * parameter signature and its place in the model tree. Each concrete class builds its parameters
 * in CreateSignatureElements and later re-resolves their types in FixSignatureElementTypes, using
 * the same local key for both. The shared static helpers at the bottom map a requested element
 * type to the signature collections (input, output, metadata) that may hold children of that type.
 * Visitor hooks, scope entries and scope caches let other parts of the model traverse and resolve
 * names against these actions.
 */
using System;
using System.Collections.Generic;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class EntityActions
    {
        public abstract partial class AbstractCreateEntity : AbstractEntityAction
        {
            /// <summary>
            /// Each concrete create action supplies its own kind here, and the sealed
            /// AbstractEntityActionKind below simply returns it.
            /// </summary>
            public abstract AbstractCreateEntityKind AbstractCreateEntityKind { get; }

            public sealed override AbstractEntityActionKind AbstractEntityActionKind
            {
                get
                {
                    return AbstractCreateEntityKind;
                }
            }

            static AbstractCreateEntity()
            {
            }

            protected AbstractCreateEntity(AbstractEntity parent)
                :this((IParent<AbstractEntityAction>)parent)
            {
            }

            protected AbstractCreateEntity(IParent<AbstractEntityAction> parent) : 
                    base(parent)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            protected AbstractCreateEntity(ObjectKey key) : 
                    base(key)
            {
            }

            protected internal AbstractCreateEntity(IParent<AbstractEntityAction> parent, ObjectKey key) : 
                    base(parent, key)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            protected AbstractCreateEntity(IUndoDeserializer reader) : 
                    base(reader)
            {
            }
        }

        public sealed partial class CreateOrUpdateEntity : AbstractCreateEntity, IEntityActionUpdate
        {
            public sealed override AbstractCreateEntityKind AbstractCreateEntityKind
            {
                get
                {
                    // Returns a shared instance of the kind for this class, so every
                    // CreateOrUpdateEntity reports the same kind object.
                    return AbstractCreateEntityKind<CreateOrUpdateEntity.Kind>.Instance;
                }
            }

            /// <summary>
            /// With a parent named "Customer" and no extended name, this gives
            /// "CreateOrUpdateCustomer"; a parent whose adjusted name is empty falls back to
            /// base.Name, and a missing parent gives "Unknown".
            /// </summary>
            public sealed override string Name
            {
                get
                {
                    if (GetParent() != null)
                    {
                        // The same name expression is computed twice, here for the emptiness test
                        // and again for the result, so both must stay in step if changed.
                        if (!StringUtils.IsEmpty((this.GetParent().AbstractObjectKind.HasExtendedName ? StringUtils.FixName(this.GetParent().Name, false) : this.GetParent().Name)))
                        {
                            return string.Concat("CreateOrUpdate", (this.GetParent().AbstractObjectKind.HasExtendedName ? StringUtils.FixName(this.GetParent().Name, false) : this.GetParent().Name));
                        }

                        return base.Name;
                    }

                    return "Unknown";
                }
            }

            /// <summary>
            /// Double dispatch: passing this selects the visitor overload for the concrete
            /// CreateOrUpdateEntity type.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
        }

        public sealed partial class CreateOrUpdateAllEntity : AbstractCreateEntity, IEntityActionUpdate
        {
            public sealed override AbstractCreateEntityKind AbstractCreateEntityKind
            {
                get
                {
                    return AbstractCreateEntityKind<CreateOrUpdateAllEntity.Kind>.Instance;
                }
            }

            /// <summary>
            /// Like CreateOrUpdateEntity.Name but pluralised, with a different prefix; if ToPlural
            /// returns "Customers", the result is "CreateOrUpdateSomeCustomers".
            /// </summary>
            public sealed override string Name
            {
                get
                {
                    if (GetParent() != null)
                    {
                        // Pluralisation is applied before FixName, so the emptiness check and the
                        // result both see the pluralised, adjusted name.
                        if (!StringUtils.IsEmpty((this.GetParent().AbstractObjectKind.HasExtendedName ? StringUtils.FixName(Model.Pluralizer.ToPlural(this.GetParent().Name), false) : Model.Pluralizer.ToPlural(this.GetParent().Name))))
                        {
                            return string.Concat("CreateOrUpdateSome", (this.GetParent().AbstractObjectKind.HasExtendedName ? StringUtils.FixName(Model.Pluralizer.ToPlural(this.GetParent().Name), false) : Model.Pluralizer.ToPlural(this.GetParent().Name)));
                        }

                        return base.Name;
                    }

                    return "Unknown";
                }
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// This iterator runs lazily, so nothing happens, including the final type check, until
            /// the caller enumerates it. It differs from GetSignatureCollectionsDirectly only for
            /// IIntermediateObject, where it also yields the input and output parameter
            /// collections, because intermediate objects may sit below parameters, not only
            /// directly in metadata.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                var requested = typeof(Type);
                if (requested == typeof(IIntermediateObject))
                {
                    yield return AbstractElementActionSignature.MetadataCollectionMetadata;
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                // Checks go from most specific to most general, and each branch stops the
                // iteration, so a type matches at most one branch.
                if (IsInputOnlyParameterType(requested))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield break;
                }
                if (requested == typeof(Variables.AbstractOutputParameter))
                {
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (IsInputOrOutputParameterType(requested))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                // No collection matched; this call is reached with nothing yielded, so the
                // sequence is empty unless the check throws.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(requested);
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Delegates to the shared helper, so GetEntity and this class answer direct-child
                // queries the same way.
                return GetSignatureCollectionsDirectly(typeof(Type));
            }

            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    return SignatureChildCollections();
                }
            }

            static CreateOrUpdateAllEntity()
            {
            }

            /// <summary>
            /// Casts the entity to its parent interface and forwards, so both overloads share one
            /// initialisation path.
            /// </summary>
            public CreateOrUpdateAllEntity(AbstractEntity parent) : 
                    this((IParent<AbstractEntityAction>)parent)
            {
            }

            /// <summary>
            /// The write lock is held while OnAfterInit runs, and releasing it in finally keeps the
            /// lock from staying held if initialisation throws. The key and deserializer
            /// constructors do not call OnAfterInit.
            /// </summary>
            [ModelAPIConstructor()]
            public CreateOrUpdateAllEntity(IParent<AbstractEntityAction> parent) : 
                    base(parent)
            {
                EnterWriteLock();
                try
                {
                    this.OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            private CreateOrUpdateAllEntity(ObjectKey key) : 
                    base(key)
            {
            }

            public CreateOrUpdateAllEntity(IUndoDeserializer reader) : 
                    base(reader)
            {
            }

            /// <summary>
            /// Never excluded from scope, whatever the context or the property being edited.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return false;
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // Each call returns a new entry tied to the given parent, context and this action.
                return new CreateOrUpdateAllEntityScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new CreateOrUpdateAllEntityScopeCache(this);
            }

            /// <summary>
            /// Declares the single mandatory input, typed as a record list. Its local key must
            /// match the key that FixSignatureElementTypes searches for, or the type fix-up will
            /// not find the parameter.
            /// </summary>
            protected override void CreateSignatureElements()
            {
                var SourceList = new global::ServiceStudio.Model.Variables.GenericInputParameter(this, BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey((LocalKeyValue)315), "SourceList")
                {
                    IsMandatory = true,
                    Type = global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.RecordList, ParameterTypeResolver)
                };
            }

            /// <summary>
            /// Re-resolves the input's type through ParameterTypeResolver. When the lookup returns
            /// null, nothing is changed.
            /// </summary>
            protected override void FixSignatureElementTypes()
            {
                // The match compares keys while ignoring the parent, so a child with this local
                // key is found under this action.
                var param = (global::ServiceStudio.Model.Variables.GenericInputParameter)DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey((LocalKeyValue)315)));
                if (param != null)
                param.Type = global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.RecordList, ParameterTypeResolver);
            }
        }

        public sealed partial class GetEntity : AbstractEntityAction, IExecuteScriptActionTarget
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                return GetSignatureCollectionsDirectly(typeof(Type));
            }

            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    return SignatureChildCollections();
                }
            }

            static GetEntity()
            {
            }

            public GetEntity(AbstractEntity parent) : 
                    this((IParent<AbstractEntityAction>)parent)
            {
            }

            [ModelAPIConstructor()]
            public GetEntity(IParent<AbstractEntityAction> parent) : 
                    base(parent)
            {
                EnterWriteLock();
                try
                {
                    this.OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            private GetEntity(ObjectKey key) : 
                    base(key)
            {
            }

            /// <summary>
            /// The deserializer path goes straight to the base class and does not run OnAfterInit
            /// or take the write lock.
            /// </summary>
            public GetEntity(IUndoDeserializer reader) : 
                    base(reader)
            {
            }

            /// <summary>
            /// Like CreateOrUpdateAllEntity, this action is never excluded from scope.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return false;
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new GetEntityScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new GetEntityScopeCache(this);
            }

            /// <summary>
            /// Declares a mandatory text input and a structure output. Their two local keys must
            /// match the ones in FixSignatureElementTypes.
            /// </summary>
            protected override void CreateSignatureElements()
            {
                var Id = new global::ServiceStudio.Model.Variables.GenericInputParameter(this, BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey((LocalKeyValue)319), "Id")
                {
                    IsMandatory = true,
                    Type = global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver)
                };
                var Record = new global::ServiceStudio.Model.Variables.GenericOutputParameter(this, BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey((LocalKeyValue)320), "Record")
                {
                    Type = global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Structure, ParameterTypeResolver)
                };
            }

            /// <summary>
            /// Each inner block re-types one parameter, and the braces let both blocks reuse the
            /// name param. A parameter that is not found keeps its current type.
            /// </summary>
            protected override void FixSignatureElementTypes()
            {
                {
                    var param = (global::ServiceStudio.Model.Variables.GenericInputParameter)DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey((LocalKeyValue)319)));
                    if (param != null)
                    param.Type = global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
                }
                {
                    // The cast assumes that the child with this key is an output parameter; the
                    // input key above is cast to the input type.
                    var param = (global::ServiceStudio.Model.Variables.GenericOutputParameter)DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey((LocalKeyValue)320)));
                    if (param != null)
                    param.Type = global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Structure, ParameterTypeResolver);
                }
            }
        }

        /// <summary>
        /// Fixed order: inputs, outputs, then metadata. Callers that enumerate ChildCollections see
        /// the children in this order.
        /// </summary>
        private static IEnumerable<CollectionMetadata> SignatureChildCollections()
        {
            yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
            yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
            yield return AbstractElementActionSignature.MetadataCollectionMetadata;
        }

        /// <summary>
        /// Answers which collections may directly hold an element of the requested type.
        /// Intermediate objects map to metadata only, and parameter-related types map to the input
        /// collection, the output collection or both.
        /// </summary>
        private static IEnumerable<CollectionMetadata> GetSignatureCollectionsDirectly(System.Type requested)
        {
            if (requested == typeof(IIntermediateObject))
            {
                yield return AbstractElementActionSignature.MetadataCollectionMetadata;
                yield break;
            }
            // Input-only types are tested before the broader shared types, so an input parameter
            // type never also yields the output collection.
            if (IsInputOnlyParameterType(requested))
            {
                yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                yield break;
            }
            if (requested == typeof(Variables.AbstractOutputParameter))
            {
                yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                yield break;
            }
            if (IsInputOrOutputParameterType(requested))
            {
                yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                yield break;
            }
            // Reached only when no branch matched. The result is then empty, and whether this call
            // throws or merely validates is decided outside this class.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(requested);
        }

        /// <summary>
        /// Uses exact type equality, not assignability: a subclass of AbstractInputParameter does
        /// not match and falls through to the later checks.
        /// </summary>
        private static bool IsInputOnlyParameterType(System.Type requested)
        {
            return requested == typeof(IInputParameter)
                || requested == typeof(Variables.AbstractInputParameter);
        }

        /// <summary>
        /// Lists the types that input and output parameters have in common; any of these may be
        /// found in either collection, so the caller yields both. Matching is again by exact type,
        /// so a type missing from this list yields no collection.
        /// </summary>
        private static bool IsInputOrOutputParameterType(System.Type requested)
        {
            return requested == typeof(AbstractVariable)
                || requested == typeof(IInputOrOutputParameter)
                || requested == typeof(IObjectWithChangeTracking)
                || requested == typeof(IObjectWithDefaultValue)
                || requested == typeof(IObjectWithMetadata)
                || requested == typeof(IObjectWithPropertiesReferedByName)
                || requested == typeof(IObjectWithTypeProperty)
                || requested == typeof(IObjectWithWritableName)
                || requested == typeof(IParameter)
                || requested == typeof(IReferedByName)
                || requested == typeof(IReferenceableElement)
                || requested == typeof(ITreeElementWithTypeHierarchyRoot)
                || requested == typeof(IWatchable);
        }
    }
}
