/*
 * Describes three entity actions as model objects: which child collections may hold objects of a
 * requested type, how each action builds and later repairs its default parameter signature, and
 * how it joins scopes and visitors. The generic collection lookups compare the requested type, by
 * exact equality, against a fixed list and yield the input-parameter, output-parameter or metadata
 * collection metadata shared through AbstractElementActionSignature, falling through to a base
 * check for any other type. CreateSignatureElements adds parameters keyed by fixed local key
 * values, and FixSignatureElementTypes later finds children by those same keys, ignoring the
 * parent part, to reset their types, so the two methods must keep using matching keys and types.
 * The public constructors that take a parent run OnAfterInit while holding the object's write
 * lock, whereas the key and deserializer constructors skip that step. UpdateEntity only reports
 * its action kind.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Model.Signatures;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;

namespace ServiceStudio.Model
{
    public static partial class EntityActions
    {
        #region DeleteEntity
        public sealed partial class DeleteEntity : AbstractEntityAction
        {
            #region Generated code: do not modify between '//<CodeGeneratorSection' and '//>CodeGeneratorSection'

            #region Model I/O access
            #endregion

            #endregion

            #region Child collections specifc methods

            #region GetCollectionsThatMayHaveChildrenOfType

            /// <summary>
            /// DebuggerNonUserCode makes the debugger treat this method as non-user code, so
            /// stepping passes over it when only user code is debugged. The method is an iterator:
            /// none of its checks run until the caller starts enumerating, and a caller that never
            /// enumerates the result never reaches the fallback check at the end.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                #region Switchs by interface

                // Each test compares the type argument for exact equality, so a subclass, or an
                // interface that extends one of the listed types, matches no branch and falls
                // through to the fallback at the end. Every branch ends with yield break, so at
                // most one branch contributes results and branch order only matters for
                // readability.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    // Both parameter collections are yielded, always input first, so a caller that
                    // stops at the first result only ever sees the input collection for this type.
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                // Asking for the combined input-or-output parameter interface gives the same two
                // collections, in the same input-then-output order.
                if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                // Input-parameter requests are narrowed to the input collection alone, so this
                // type yields exactly one item and the output collection is never offered for it.
                if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;

                    yield break;
                }

                // Here the metadata collection is yielded first, followed by the two parameter
                // collections, giving three items. The direct variant below returns only the
                // metadata collection for this same type, so the parameter collections count here
                // but not as direct holders.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractElementActionSignature.MetadataCollectionMetadata;
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                // From IObjectWithChangeTracking through IWatchable every interface branch
                // produces the same pair of parameter collections in input-then-output order; none
                // of them includes the metadata collection.
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                // Metadata-carrying objects are looked for in the parameter collections only; the
                // metadata collection itself is not yielded for this interface.
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                // Name-referenced and referenceable elements map to the same two parameter
                // collections, so renaming or reference lookups only search parameters of this
                // action.
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                #endregion

                #region Switchs by concrete type

                // The concrete input-parameter base maps to the input collection only, and the
                // output base just below maps to the output collection only. A type deriving from
                // either base does not match, because the comparison is exact rather than an
                // assignability check.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractInputParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;

                    yield break;
                }

                // Output-parameter base requests give exactly one item, the output collection,
                // mirroring the input case above.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractOutputParameter))
                {
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                #endregion

                // Reached only when no branch matched; it receives the runtime Type object of the
                // type argument. Nothing is yielded after it, so an unmatched type produces an
                // empty sequence unless this call throws.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            #endregion

            /// <summary>
            /// Direct variant of the lookup above, with the same branches in the same order except
            /// for IIntermediateObject. It is likewise a lazy iterator, uses exact type equality
            /// and ends with the same fallback call.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                #region Switch by interface

                // Variables are offered in both parameter collections, input first, as in the
                // non-direct lookup.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;

                    yield break;
                }

                // This is the one branch that differs from the non-direct lookup: only the
                // metadata collection is yielded here, not the parameter collections.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractElementActionSignature.MetadataCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                #endregion

                #region Switch by concrete type
                // Same single-collection mapping as the non-direct lookup for the two concrete
                // parameter bases: input base to the input collection, output base to the output
                // collection.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractInputParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractOutputParameter))
                {
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                #endregion

                // Fallback for unmatched types, as in the non-direct lookup; the sequence ends
                // after it with no items.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Lists every child collection of the action in a fixed order: input parameters,
            /// output parameters, then metadata. The type lookups above draw only from these three,
            /// so a collection added here is not found by type unless matching branches are added
            /// there as well.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    {
                        // The inner braces only scope each block; they declare no locals and do
                        // not change the three yielded items or their order.
                        yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    }

                    {
                        yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    }

                    {
                        // Metadata comes last here, unlike the IIntermediateObject branches of the
                        // type lookups, where it comes first.
                        yield return AbstractElementActionSignature.MetadataCollectionMetadata;
                    }

                }
            }
            #endregion

            #region Inner classes
            #endregion

            #region Constructors
            /// <summary>
            /// Static constructor whose event section is empty; it runs once for the type before
            /// its first use and does nothing.
            /// </summary>
            static DeleteEntity()
            {
                //<Events:Object_Static_Constructor>
                //>Events:Object_Static_Constructor

            }

            /// <summary>
            /// Convenience constructor for an entity parent: it casts the entity to
            /// IParent&lt;AbstractEntityAction&gt; and delegates, so the locking and OnAfterInit of
            /// the next constructor also apply to it.
            /// </summary>
            public DeleteEntity(AbstractEntity parent)
                : this((IParent<AbstractEntityAction>)parent)
            {
            }

            /// <summary>
            /// Takes the write lock before OnAfterInit so initialization happens while the lock is
            /// held; the matching release sits in the finally block.
            /// </summary>
            [ModelAPIConstructor()]
            public DeleteEntity(IParent<AbstractEntityAction> parent)
                : base(parent)
            {
                //<Events:Object_Constructor>
                EnterWriteLock();
                try
                {
                    // Initialization hook run after the base constructor has attached the parent;
                    // it executes inside the write lock taken just above.
                    OnAfterInit();
                }
                finally
                {
                    // Runs even if OnAfterInit throws, so a failed initialization does not leave
                    // the write lock held on the new object.
                    this.ExitWriteLock();
                }
                //>Events:Object_Constructor
            }

            /// <summary>
            /// Private constructor that builds the action from an existing object key; unlike the
            /// parent constructors it neither takes the write lock nor calls OnAfterInit.
            /// </summary>
            DeleteEntity(BridaNia.ObjectKeys.ObjectKey key)
                : base(key)
            {
            }
            /// <summary>
            /// Used when reading the object back through the undo deserializer; it passes the
            /// reader to the base and, like the key constructor, calls no OnAfterInit.
            /// </summary>
            public DeleteEntity(IUndoDeserializer reader)
                : base(reader)
            {
                //<Events:SerializableObject_Constructor>
                //>Events:SerializableObject_Constructor
            }
            #endregion

            #region Methods

            //<Events:Object_Methods>
            //>Events:Object_Methods

            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                // Returns false for every context and property in edition, so this override never
                // excludes the action from scope.
                return false;
            }

            /// <summary>
            /// Each call creates a new DeleteEntityScopeEntry wrapping this action with the given
            /// parent entry and context; no entry is reused between calls.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new DeleteEntityScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // Supplies the cache for this action's top-level scope entries; each call builds a
                // fresh cache bound to this instance.
                return new DeleteEntityScopeCache(this);
            }
            #endregion

            /// <summary>
            /// Builds the default signature: one input parameter whose key comes from local key
            /// value 319. FixSignatureElementTypes finds it again by that same key, so changing the
            /// number here requires the same change there.
            /// </summary>
            protected override void CreateSignatureElements()
            {
                {
                    //<Events:Action_AddInputParameterDefault>
                    global::ServiceStudio.Model.Variables.GenericInputParameter parameter = new global::ServiceStudio.Model.Variables.GenericInputParameter(this, BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey((LocalKeyValue)319), "Id");
                    // The parameter created just above has this action as its parent and the name
                    // Id; it is marked mandatory.
                    parameter.IsMandatory = true;
                    // The type is resolved from the Text type kind through ParameterTypeResolver,
                    // and FixSignatureElementTypes repeats exactly this resolution, so both places
                    // must name the same kind.
                    parameter.Type = ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
                    //>Events:Action_AddInputParameterDefault
                }
            }

            /// <summary>
            /// Restores the expected type of the default parameter on an existing action. It
            /// searches direct children for one whose key equals the key built from 319 while
            /// ignoring the parent part of the key, then casts the result to GenericInputParameter,
            /// so a non-null match of another class would make the cast throw.
            /// </summary>
            protected override void FixSignatureElementTypes()
            {
                {
                    //<Events:Action_FixInputParameterDefault>
                    global::ServiceStudio.Model.Variables.GenericInputParameter parameter = (global::ServiceStudio.Model.Variables.GenericInputParameter)DirectChildren.FirstIfSingleOrDefault((AbstractObject c) => c.Key.EqualsIgnoringParent(BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey((LocalKeyValue)319)));
                    // When the lookup returns null nothing is changed; the parameter is not
                    // created again here.
                    if (parameter != null)
                    {
                        // Resets the type to the same Text-based signature that
                        // CreateSignatureElements assigns, overwriting whatever type the parameter
                        // held before.
                        parameter.Type = ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
                    }
                    //>Events:Action_FixInputParameterDefault
                }
            }
        }
        #endregion DeleteEntity

        #region GetEntityForUpdate
        public sealed partial class GetEntityForUpdate : AbstractEntityAction
        {
            #region Generated code: do not modify between '//<CodeGeneratorSection' and '//>CodeGeneratorSection'

            #region Model I/O access
            #endregion

            #endregion

            #region Methods
            /// <summary>
            /// Reports the action kind through the static Instance member of
            /// AbstractEntityActionKind&lt;Kind&gt;; nothing stored on this object is read.
            /// </summary>
            public sealed override AbstractEntityActionKind AbstractEntityActionKind
            {
                get
                {
                    return AbstractEntityActionKind<Kind>.Instance;
                }
            }

            /// <summary>
            /// Derives the display name from the parent entity. Example: a parent named Customer
            /// whose kind has no extended name gives recordName Customer and the result
            /// GetCustomerForUpdate; with no parent the result is Unknown; with an empty record
            /// name the base name is returned.
            /// </summary>
            public sealed override string Name
            {
                get
                {
                    // Checked first because every later step reads the parent's kind and name,
                    // which needs a parent.
                    if (GetParent() == null)
                    {
                        return "Unknown";
                    }

                    // When the parent's kind has an extended name, its name is first passed
                    // through StringUtils.FixName with false; otherwise the raw name is used.
                    // GetParent is called again for each read instead of being kept in a local.
                    string recordName = GetParent().AbstractObjectKind.HasExtendedName ? StringUtils.FixName(GetParent().Name, false) : GetParent().Name;
                    // An empty record name falls back to base.Name, so a nameless parent never
                    // yields the bare string GetForUpdate.
                    return StringUtils.IsEmpty(recordName) ? base.Name : string.Format("Get{0}ForUpdate", recordName);
                }
            }

            /// <summary>
            /// Double dispatch: the visitor overload taking GetEntityForUpdate is picked at compile
            /// time from the static type of this.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                //<GeneratedCode:Action_AcceptBody>
                visitor.Visit(this);
                //>GeneratedCode:Action_AcceptBody
            }

            /// <summary>
            /// Lets a recursive visitor run its enter hook for this exact type; the visitor's
            /// result is passed back to the caller unchanged.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                //<GeneratedCode:Action_CallOnEnterOfVisitorBody>
                return visitor.OnEnter(this);
                //>GeneratedCode:Action_CallOnEnterOfVisitorBody>
            }

            /// <summary>
            /// Exit counterpart of the enter hook above, called with the same object and returning
            /// nothing.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                //<GeneratedCode:Action_CallOnExitOfVisitorBody>
                visitor.OnExit(this);
                //>GeneratedCode:Action_CallOnExitOfVisitorBody>
            }


            #endregion

            #region Child collections specifc methods

            #region GetCollectionsThatMayHaveChildrenOfType

            /// <summary>
            /// Same type-to-collection mapping as the DeleteEntity lookup: a lazy iterator with
            /// exact type tests, one branch at most, and the same fallback call for unmatched
            /// types.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                #region Switchs by interface

                // Variables map to both parameter collections, input first.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;

                    yield break;
                }

                // As in DeleteEntity, this is the only type for which the metadata collection is
                // yielded, and here it precedes the two parameter collections, giving three items.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractElementActionSignature.MetadataCollectionMetadata;
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                #endregion

                #region Switchs by concrete type

                // The concrete parameter bases each map to their single matching collection;
                // derived types fall through because the test is exact.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractInputParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractOutputParameter))
                {
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                #endregion

                // Fallback for unmatched types; nothing is yielded after it, so such a type gets
                // an empty sequence unless the call throws.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            #endregion

            /// <summary>
            /// Direct variant with branches identical to those of DeleteEntity; it runs lazily,
            /// only when enumerated.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                #region Switch by interface

                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;

                    yield break;
                }

                // Only the metadata collection is yielded here, unlike the non-direct lookup,
                // which also yields the two parameter collections for this type.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractElementActionSignature.MetadataCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                #endregion

                #region Switch by concrete type
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractInputParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractOutputParameter))
                {
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;

                    yield break;
                }

                #endregion

                // Fallback for unmatched types, ending the sequence with no items.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Same three collections in the same order as DeleteEntity: input parameters, output
            /// parameters, metadata.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    {
                        yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    }

                    {
                        yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    }

                    {
                        yield return AbstractElementActionSignature.MetadataCollectionMetadata;
                    }

                }
            }
            #endregion

            #region Constructors
            /// <summary>
            /// Empty static constructor, as in DeleteEntity.
            /// </summary>
            static GetEntityForUpdate()
            {
                //<Events:Object_Static_Constructor>
                //>Events:Object_Static_Constructor

            }

            /// <summary>
            /// Casts the entity parent and delegates to the locking constructor below, so
            /// OnAfterInit runs for it too.
            /// </summary>
            public GetEntityForUpdate(AbstractEntity parent)
                : this((IParent<AbstractEntityAction>)parent)
            {
            }

            /// <summary>
            /// Same locking pattern as DeleteEntity: OnAfterInit runs between EnterWriteLock and
            /// the release in finally.
            /// </summary>
            [ModelAPIConstructor()]
            public GetEntityForUpdate(IParent<AbstractEntityAction> parent)
                : base(parent)
            {
                //<Events:Object_Constructor>
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    // Reached after the try block whether OnAfterInit returns or throws, so the
                    // lock is always released.
                    this.ExitWriteLock();
                }
                //>Events:Object_Constructor
            }

            /// <summary>
            /// Private key-based constructor; it takes no lock and does not call OnAfterInit.
            /// </summary>
            GetEntityForUpdate(BridaNia.ObjectKeys.ObjectKey key)
                : base(key)
            {
            }
            /// <summary>
            /// Undo deserialization constructor; all state comes from the reader through the base
            /// class and no initialization hook runs.
            /// </summary>
            public GetEntityForUpdate(IUndoDeserializer reader)
                : base(reader)
            {
                //<Events:SerializableObject_Constructor>
                //>Events:SerializableObject_Constructor
            }
            #endregion

            #region Methods

            //<Events:Object_Methods>
            //>Events:Object_Methods

            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                // Never excludes this action from scope, whatever the context or property.
                return false;
            }

            /// <summary>
            /// Wraps this action in a new GetEntityForUpdateScopeEntry on each call.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new GetEntityForUpdateScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // Fresh cache per call, tied to this instance.
                return new GetEntityForUpdateScopeCache(this);
            }
            #endregion

            /// <summary>
            /// Builds two default parameters: an input keyed by 319 and an output keyed by 320,
            /// which FixSignatureElementTypes later looks up by the same keys. The keys differ, so
            /// the two lookups there never select the same child.
            /// </summary>
            protected override void CreateSignatureElements()
            {
                {
                    //<Events:Action_AddInputParameterDefault>
                    global::ServiceStudio.Model.Variables.GenericInputParameter parameter = new global::ServiceStudio.Model.Variables.GenericInputParameter(this, BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey((LocalKeyValue)319), "Id");
                    // Mandatory Id input with a Text type, matching the single parameter of
                    // DeleteEntity.
                    parameter.IsMandatory = true;
                    parameter.Type = ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
                    //>Events:Action_AddInputParameterDefault
                }
                {
                    //<Events:Action_AddOutputParameterDefault>
                    global::ServiceStudio.Model.Variables.GenericOutputParameter parameter = new global::ServiceStudio.Model.Variables.GenericOutputParameter(this, BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey((LocalKeyValue)320), "Record");
                    // The Record output gets no IsMandatory assignment; its type is resolved from
                    // the Entity type kind through ParameterTypeResolver.
                    parameter.Type = ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Entity, ParameterTypeResolver);
                    //>Events:Action_AddOutputParameterDefault
                }
            }

            /// <summary>
            /// Repeats the type assignments of CreateSignatureElements for each parameter still
            /// found by key. The two blocks are independent, so a missing input does not stop the
            /// output from being fixed.
            /// </summary>
            protected override void FixSignatureElementTypes()
            {
                {
                    //<Events:Action_FixInputParameterDefault>
                    global::ServiceStudio.Model.Variables.GenericInputParameter parameter = (global::ServiceStudio.Model.Variables.GenericInputParameter)DirectChildren.FirstIfSingleOrDefault((AbstractObject c) => c.Key.EqualsIgnoringParent(BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey((LocalKeyValue)319)));
                    // A null result skips only this block; the output block below still runs.
                    if (parameter != null)
                    {
                        parameter.Type = ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
                    }
                    //>Events:Action_FixInputParameterDefault
                }
                {
                    //<Events:Action_FixOutputParameterDefault>
                    global::ServiceStudio.Model.Variables.GenericOutputParameter parameter = (global::ServiceStudio.Model.Variables.GenericOutputParameter)DirectChildren.FirstIfSingleOrDefault((AbstractObject c) => c.Key.EqualsIgnoringParent(BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey((LocalKeyValue)320)));
                    // Output lookup by the 320 key, ignoring the parent part of the key, with the
                    // result cast to GenericOutputParameter.
                    if (parameter != null)
                    {
                        // Restores the Entity-based type on the Record output, the same resolution
                        // used when it was created.
                        parameter.Type = ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Entity, ParameterTypeResolver);
                    }
                    //>Events:Action_FixOutputParameterDefault
                }
            }
        }
        #endregion GetEntityForUpdate

        #region UpdateEntity
        public sealed partial class UpdateEntity : AbstractEntityAction, IEntityActionUpdate
        {
            #region Generated code: do not modify between '//<CodeGeneratorSection' and '//>CodeGeneratorSection'

            #region Model I/O access
            #endregion

            #endregion

            #region Methods
            /// <summary>
            /// UpdateEntity also implements IEntityActionUpdate and reports its action kind the
            /// same way as GetEntityForUpdate, from the static Instance member of
            /// AbstractEntityActionKind&lt;Kind&gt;.
            /// </summary>
            public sealed override AbstractEntityActionKind AbstractEntityActionKind
            {
                get
                {
                    return AbstractEntityActionKind<Kind>.Instance;
                }
            }
            #endregion
        }
        #endregion UpdateEntity
    }
}
