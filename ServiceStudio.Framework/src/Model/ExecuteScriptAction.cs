/*
 * Implements the child-container side of ExecuteScriptAction: parent callbacks for the single
 * Callback child and for the Metadata collection, plus the mapping from a child kind to its
 * collection metadata. Add and remove run the collection change inside
 * DoModelChangeAffectingScopeCaches, then raise the collection-update and child hooks. Both use
 * the same CallbackCollectionMetadata and MetadataCollectionMetadata objects as the serializers in
 * the other part of the class.
 */
namespace ServiceStudio.Model
{
    public static partial class ScriptNodes
    {
        /// <summary>
        /// ExecuteScriptAction model class.
        /// </summary>
        public sealed partial class ExecuteScriptAction : AbstractNode, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithCalculatedName, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IExecuteScriptActionConsumerBehavior, ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>, ServiceStudio.Model.Interfaces.IParent<Argument>, ServiceStudio.Model.Interfaces.IParent<ScriptActionCallback>
        {
            #region Param0 CollectionMetadata interface
            #endregion
            #region Param1 CollectionMetadata interface
            /// <inheritdoc cref="ServiceStudio.Model.Interfaces.IParent{ScriptActionCallback}.OnChildUpdate"/>
            void ServiceStudio.Model.Interfaces.IParent<ScriptActionCallback>.OnChildUpdate(ScriptActionCallback child,
                                                                                               ServiceStudio.Model.Metadata originalChangeMetadata,
                                                                                               AbstractObject originalChangeMetadataOwner,
                                                                                               bool ignoreChangeTracking)
            {
                // An update to the callback child is raised as a ChildUpdated collection update on
                // CallbackCollectionMetadata, passing along the original change details, before
                // OnAfterChildUpdated runs.
                OnCollectionUpdate(CallbackCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <inheritdoc cref="ServiceStudio.Model.Interfaces.IParent{ScriptActionCallback}.GetChildCollectionMetadata"/>
            ServiceStudio.Model.CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ScriptActionCallback>.GetChildCollectionMetadata(ScriptActionCallback child)
            {
                return CallbackCollectionMetadata;
            }

            /// <inheritdoc cref="ServiceStudio.Model.Interfaces.IParent{ScriptActionCallback}.GetChildCollection"/>
            ISSCollection<ScriptActionCallback> ServiceStudio.Model.Interfaces.IParent<ScriptActionCallback>.GetChildCollection(ScriptActionCallback child)
            {
                // The single Callback child is wrapped in a sequence, because callers of this
                // method expect a collection.
                return Collections.ToSSSequence<ScriptActionCallback>(Callback);
            }
            #endregion
            #region Param2 CollectionMetadata interface
            /// <inheritdoc cref="ServiceStudio.Model.Interfaces.IParent{AbstractMetadata}.AddChild"/>
            void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                // The Metadata collection is set up through Collections.Initialize with this node
                // and its metadata before the Add, and the Add result is checked. Both run inside
                // DoModelChangeAffectingScopeCaches. OnAfterChildAdded runs next, then the
                // ChildCreated collection update.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    this.Metadata = Collections.Initialize<AbstractMetadata>(Metadata, this, MetadataCollectionMetadata);
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(Metadata.Add(child));
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <inheritdoc cref="ServiceStudio.Model.Interfaces.IParent{AbstractMetadata}.RemoveChild"/>
            void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // The child's index is looked up and checked before removal, because it is needed
                // after the child is gone. Unlike AddChild, the collection update (ChildDeleted)
                // is raised before the child hook, which receives that index.
                int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(Metadata.IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    Metadata.RemoveAt(indexInParent);
                });
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <inheritdoc cref="ServiceStudio.Model.Interfaces.IParent{AbstractMetadata}.OnChildUpdate"/>
            void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child,
                                                                                               ServiceStudio.Model.Metadata originalChangeMetadata,
                                                                                               AbstractObject originalChangeMetadataOwner,
                                                                                               bool ignoreChangeTracking)
            {
                // Same update forwarding as for the callback, but against
                // MetadataCollectionMetadata.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <inheritdoc cref="ServiceStudio.Model.Interfaces.IParent{AbstractMetadata}.GetChildCollectionMetadata"/>
            ServiceStudio.Model.CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                return MetadataCollectionMetadata;
            }

            /// <inheritdoc cref="ServiceStudio.Model.Interfaces.IParent{AbstractMetadata}.GetChildCollection"/>
            ISSCollection<AbstractMetadata> ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                // Returns the live Metadata collection itself, unlike the callback case, which
                // builds a new sequence.
                return Metadata;
            }
            #endregion
            #region GetChildCollectionMetadataForKind
            /// <summary>
            /// Gets the collection metadata for the received kind.
            /// </summary>
            public override global::ServiceStudio.Model.CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Argument and ScriptActionCallback are matched by identity against their
                // singleton kind instances. Metadata is matched by type test, so any
                // AbstractMetadataKind subtype maps to MetadataCollectionMetadata. Any other kind
                // falls through to the base class.
                if (kind == Argument.Kind.Instance)
                {
                    return ArgumentsCollectionMetadata;
                }
                else if (kind == ScriptActionCallback.Kind.Instance)
                {
                    return CallbackCollectionMetadata;
                }
                else if (kind is AbstractMetadataKind)
                {
                    return MetadataCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }
            #endregion
        }
    }
}
