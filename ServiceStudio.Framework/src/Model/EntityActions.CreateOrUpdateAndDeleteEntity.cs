/*
 * Defines three entity actions nested in EntityActions: a create-or-update action with a fixed
 * signature (one mandatory entity-typed "Source" input and an integer "Id" output), a delete-all
 * action and a delete action whose names are built from their parent's name. The create-or-update
 * and delete-all actions map an element type to the child collections (input parameters, output
 * parameters, metadata) that may hold elements of that type, at any depth or only as immediate
 * children. The parent-based constructors run OnAfterInit inside the object's write lock, while
 * the key-based and undo-reader constructors skip that step. Each action supplies its own nested
 * scope-entry and scope-cache types, and the delete actions route visitors to type-specific
 * overloads.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Signatures;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class EntityActions
    {
        public sealed partial class CreateOrUpdateEntity : EntityActions.AbstractCreateEntity, IEntityActionUpdate, IAction, IEntityAction, ICallable, IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, global::BridaNia.Model.IObjectSignature
        {
            /// <summary>
            /// Empty static constructor. In C#, declaring one explicitly stops the type from being
            /// marked beforefieldinit, so any static initializers run exactly when the type is
            /// first used.
            /// </summary>
            static CreateOrUpdateEntity()
            {
            }

            /// <summary>
            /// Passes an entity parent to the general constructor through an explicit cast, so both
            /// entry points share the same locked initialization.
            /// </summary>
            public CreateOrUpdateEntity(AbstractEntity parent)
                : this((IParent<AbstractEntityAction>)parent)
            {
            }

            /// <summary>
            /// Constructor for building a new action under a parent; the base constructor runs
            /// first, and only then is the post-init hook run.
            /// </summary>
            [ModelAPIConstructor]
            public CreateOrUpdateEntity(IParent<AbstractEntityAction> parent)
                : base(parent)
            {
                // OnAfterInit runs while the write lock is held, so other lock users never see the
                // object half-initialized.
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    // Released in finally so an exception from OnAfterInit cannot leave the write
                    // lock held.
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Builds the object around an existing key and does not call OnAfterInit, unlike the
            /// parent-based constructor.
            /// </summary>
            private CreateOrUpdateEntity(ObjectKey key)
                : base(key)
            {
            }

            /// <summary>
            /// Restores the object from an undo reader; state comes from the reader, so OnAfterInit
            /// is not run here.
            /// </summary>
            public CreateOrUpdateEntity(IUndoDeserializer reader)
                : base(reader)
            {
            }

            /// <summary>
            /// Tells tree searches which child collections may contain elements of the requested
            /// type anywhere beneath them. Because this is an iterator, none of the body runs until
            /// the result is enumerated. For example, Type = IInputParameter yields only the
            /// input-parameter collection, while Type = AbstractVariable yields input and output
            /// parameters.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // The generic parameter is named Type, which hides System.Type, hence the global::
                // prefix. Each branch tests exact type equality, not assignability, so a type not
                // listed here falls to the final branch even if it derives from a listed one.
                global::System.Type thisElementType = typeof(Type);
                if (thisElementType == typeof(global::ServiceStudio.Model.AbstractVariable))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // Metadata is listed along with both parameter collections. The Direct variant
                    // lists only metadata for this type, so the parameter collections appear here
                    // only because matching elements may lie below the parameters.
                    yield return MetadataCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Variables.AbstractInputParameter))
                {
                    // Concrete input-parameter classes can only live in the input collection, so
                    // the output and metadata collections are not offered for this type.
                    yield return InputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Variables.AbstractOutputParameter))
                {
                    yield return OutputParametersCollectionMetadata;
                }
                else
                {
                    // Nothing is yielded on this path, so the sequence ends empty after this call.
                    // How a type outside the list is handled is decided inside the called method.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            /// <summary>
            /// Same mapping as the method above, but restricted to collections whose immediate
            /// elements may be of the requested type. It must stay consistent with the indirect
            /// version, which may only list the same collections or more.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                global::System.Type thisElementType = typeof(Type);
                if (thisElementType == typeof(global::ServiceStudio.Model.AbstractVariable))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // Only metadata holds intermediate objects directly. Compare the indirect
                    // version, which also lists both parameter collections for this type.
                    yield return MetadataCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Variables.AbstractInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Variables.AbstractOutputParameter))
                {
                    yield return OutputParametersCollectionMetadata;
                }
                else
                {
                    // As in the indirect version, unmatched types yield nothing after this check.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            /// <summary>
            /// Declares this action's child collections in a fixed order: input parameters, then
            /// output parameters, then metadata. Anything that walks children through this property
            /// sees them in that order.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// This action is never excluded from scope, whatever the context or the property being
            /// edited.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return false;
            }

            /// <summary>
            /// Wraps this action in its own nested scope-entry type under the given parent entry,
            /// keeping the context that scope was requested for.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new EntityActions.CreateOrUpdateEntity.CreateOrUpdateEntityScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // Each instance gets its own cache object bound to it, so cached top-level scope
                // entries are per action, not shared.
                return new EntityActions.CreateOrUpdateEntity.CreateOrUpdateEntityScopeCache(this);
            }

            /// <summary>
            /// Builds the fixed signature. Each parameter is created with this action as parent and
            /// with a key made from a local key value; FixSignatureElementTypes later finds the
            /// parameters among DirectChildren by those same two values. If a value is changed in
            /// only one of the two methods, the type fix-up silently stops finding that parameter.
            /// </summary>
            protected override void CreateSignatureElements()
            {
                GenericInputParameter input = new GenericInputParameter(this, ((LocalKeyValue)314).ToObjectKey(), "Source");
                // The Source input is marked mandatory, so calls must supply it.
                input.IsMandatory = true;
                // The input's type is a constant Entity-kind signature resolved through
                // ParameterTypeResolver, rather than a type the user picks.
                input.Type = ConstantTypeSignature.Resolve(global::BridaNia.RuntimeCommon.TypeKind.Entity, ParameterTypeResolver);

                // The Id output has an Integer-kind type and, unlike Source, is not marked
                // mandatory.
                GenericOutputParameter output = new GenericOutputParameter(this, ((LocalKeyValue)319).ToObjectKey(), "Id");
                output.Type = ConstantTypeSignature.Resolve(global::BridaNia.RuntimeCommon.TypeKind.Integer, ParameterTypeResolver);
            }

            /// <summary>
            /// Re-resolves the types of the two signature parameters that already exist among the
            /// direct children, without creating them. Keys are compared with EqualsIgnoringParent,
            /// so only the local part of each key has to match. When no match comes back, that
            /// parameter is left as it is and no error is raised.
            /// </summary>
            protected override void FixSignatureElementTypes()
            {
                // A direct cast, so a matching child of a different class would throw
                // InvalidCastException instead of being skipped.
                GenericInputParameter input = (GenericInputParameter)DirectChildren.FirstIfSingleOrDefault((AbstractObject c) => c.Key.EqualsIgnoringParent(((LocalKeyValue)314).ToObjectKey()));
                if (input != null)
                {
                    // Uses the same Entity-kind resolution as CreateSignatureElements, so a
                    // created parameter and a fixed-up parameter end with the same type.
                    input.Type = ConstantTypeSignature.Resolve(global::BridaNia.RuntimeCommon.TypeKind.Entity, ParameterTypeResolver);
                }

                GenericOutputParameter output = (GenericOutputParameter)DirectChildren.FirstIfSingleOrDefault((AbstractObject c) => c.Key.EqualsIgnoringParent(((LocalKeyValue)319).ToObjectKey()));
                if (output != null)
                {
                    // Mirrors the output setup in CreateSignatureElements: an Integer-kind type
                    // resolved through the same resolver.
                    output.Type = ConstantTypeSignature.Resolve(global::BridaNia.RuntimeCommon.TypeKind.Integer, ParameterTypeResolver);
                }
            }
        }

        public sealed partial class DeleteAllEntity : AbstractEntityAction, IEntityAction, IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, global::BridaNia.Model.IObjectSignature
        {
            /// <summary>
            /// Returns the Instance exposed by the generic kind class closed over
            /// DeleteAllEntity.Kind, so every delete-all action reports the kind through that one
            /// static member.
            /// </summary>
            public sealed override AbstractEntityActionKind AbstractEntityActionKind
            {
                get
                {
                    return AbstractEntityActionKind<EntityActions.DeleteAllEntity.Kind>.Instance;
                }
            }

            /// <summary>
            /// Derived from the parent, not stored. The parent's name is pluralized, and when the
            /// parent's kind has an extended name the plural also goes through StringUtils.FixName.
            /// For example, a parent named "Customer" that pluralizes to "Customers" gives
            /// "DeleteAllCustomers".
            /// </summary>
            public sealed override string Name
            {
                get
                {
                    if (GetParent() != null)
                    {
                        // The plural is computed once here to test for emptiness and again to
                        // build the result. An empty result falls back to base.Name instead of
                        // returning a bare "DeleteAll".
                        if (!StringUtils.IsEmpty((!GetParent().AbstractObjectKind.HasExtendedName) ? Pluralizer.ToPlural(GetParent().Name) : StringUtils.FixName(Pluralizer.ToPlural(GetParent().Name))))
                        {
                            return "DeleteAll" + ((!GetParent().AbstractObjectKind.HasExtendedName) ? Pluralizer.ToPlural(GetParent().Name) : StringUtils.FixName(Pluralizer.ToPlural(GetParent().Name)));
                        }
                        return base.Name;
                    }
                    // With no parent there is nothing to derive a name from, so the fixed text
                    // "Unknown" is returned.
                    return "Unknown";
                }
            }

            /// <summary>
            /// Empty static constructor, as on CreateOrUpdateEntity; it has the same effect on when
            /// static initializers run.
            /// </summary>
            static DeleteAllEntity()
            {
            }

            /// <summary>
            /// Forwards an entity parent to the general constructor through an explicit cast.
            /// </summary>
            public DeleteAllEntity(AbstractEntity parent)
                : this((IParent<AbstractEntityAction>)parent)
            {
            }

            /// <summary>
            /// Parent-based constructor; after the base constructor runs, OnAfterInit runs under
            /// the write lock.
            /// </summary>
            [ModelAPIConstructor]
            public DeleteAllEntity(IParent<AbstractEntityAction> parent)
                : base(parent)
            {
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    // Released in finally, so a failing OnAfterInit cannot leave the write lock
                    // held.
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Key-based constructor; it does not run OnAfterInit.
            /// </summary>
            private DeleteAllEntity(ObjectKey key)
                : base(key)
            {
            }

            /// <summary>
            /// Restores state from an undo reader without running OnAfterInit.
            /// </summary>
            public DeleteAllEntity(IUndoDeserializer reader)
                : base(reader)
            {
            }

            /// <summary>
            /// Same type-to-collection table as CreateOrUpdateEntity, since both actions have the
            /// same three child collections. A change to one table usually needs the same change in
            /// the other.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                global::System.Type thisElementType = typeof(Type);
                if (thisElementType == typeof(global::ServiceStudio.Model.AbstractVariable))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // Metadata plus both parameter collections; the Direct variant below lists
                    // only metadata for this type.
                    yield return MetadataCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Variables.AbstractInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Variables.AbstractOutputParameter))
                {
                    yield return OutputParametersCollectionMetadata;
                }
                else
                {
                    // Unlisted types yield an empty sequence after this check, which only runs
                    // once enumeration starts.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            /// <summary>
            /// Immediate-children version of the table above; its entries must stay a subset of the
            /// indirect version's entries for each type.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                global::System.Type thisElementType = typeof(Type);
                if (thisElementType == typeof(global::ServiceStudio.Model.AbstractVariable))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // Only metadata holds intermediate objects directly.
                    yield return MetadataCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Variables.AbstractInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                }
                else if (thisElementType == typeof(global::ServiceStudio.Model.Variables.AbstractOutputParameter))
                {
                    yield return OutputParametersCollectionMetadata;
                }
                else
                {
                    // As in the indirect version, unmatched types yield nothing after this check.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            /// <summary>
            /// Double dispatch: calling Visit with the static type DeleteAllEntity selects the
            /// visitor overload for this action.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }
            /// <summary>
            /// Selects the visitor's OnEnter overload for this type and returns its result to the
            /// base traversal.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            /// <summary>
            /// Selects the OnExit overload for this type once traversal of this node finishes.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            /// <summary>
            /// Same three collections in the same order as CreateOrUpdateEntity: inputs, outputs,
            /// then metadata.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }

            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                // Never excluded from scope, regardless of context or the property being edited.
                return false;
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // Wraps this action in its own nested scope-entry type under the given parent
                // entry.
                return new EntityActions.DeleteAllEntity.DeleteAllEntityScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // Per-instance cache for this action's top-level scope entries.
                return new EntityActions.DeleteAllEntity.DeleteAllEntityScopeCache(this);
            }
        }

        public sealed partial class DeleteEntity : AbstractEntityAction, IEntityAction, IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, global::BridaNia.Model.IObjectSignature
        {
            /// <summary>
            /// Shared kind instance from the generic kind class closed over DeleteEntity.Kind.
            /// </summary>
            public sealed override AbstractEntityActionKind AbstractEntityActionKind
            {
                get
                {
                    return AbstractEntityActionKind<EntityActions.DeleteEntity.Kind>.Instance;
                }
            }

            /// <summary>
            /// Like DeleteAllEntity.Name but without pluralizing. A parent named "Customer" gives
            /// "DeleteCustomer", with FixName applied when the parent's kind has an extended name.
            /// </summary>
            public sealed override string Name
            {
                get
                {
                    if (GetParent() != null)
                    {
                        // An empty parent name falls back to base.Name, so the result is never
                        // just "Delete".
                        if (!StringUtils.IsEmpty((!GetParent().AbstractObjectKind.HasExtendedName) ? GetParent().Name : StringUtils.FixName(GetParent().Name)))
                        {
                            return "Delete" + ((!GetParent().AbstractObjectKind.HasExtendedName) ? GetParent().Name : StringUtils.FixName(GetParent().Name));
                        }
                        return base.Name;
                    }
                    // "Unknown" is returned whenever there is no parent.
                    return "Unknown";
                }
            }

            /// <summary>
            /// Double dispatch to the visitor overload for DeleteEntity.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }
            /// <summary>
            /// Returns the result of the visitor's OnEnter overload for this type to the recursive
            /// traversal.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            /// <summary>
            /// Calls the visitor's OnExit overload for this type when traversal leaves this node.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
        }
    }
}
