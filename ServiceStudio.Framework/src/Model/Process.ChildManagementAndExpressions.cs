/*
 * Connects a process's five child collections (input parameters, output parameters, callbacks,
 * actions and synthetic entities) to the model's generic parent/child machinery through explicit
 * IParent<T> implementations, and exposes the single inbox-detail expression. Each AddChild runs
 * inside OwnerESpace.DoModelChangeAffectingScopeCaches: it reassigns the collection from
 * Initialize(this, metadata) and adds the child. It then raises the after-added hook and a
 * ChildCreated collection update. RemoveChild raises the same two notifications in reverse order.
 * The remaining overrides map a collection index, an object kind or an expression property
 * descriptor to the matching collection or metadata, and defer to the base class for anything not
 * owned here.
 */
#region

using System;
using System.Collections.Generic;
using C5;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Processes;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

#endregion

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class Process : Flows.AbstractFlowWithScope,
            ServiceStudio.Model.API.V1.ITriggerOwner,
            BridaNia.Model.IFlow,
            BridaNia.Model.IFlowSignature,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.IObject,
            BridaNia.Model.Processes.IProcess,
            BridaNia.Model.Processes.IProcessSignature,
            BridaNia.Model.IShareable<BridaNia.Model.Processes.IProcess, BridaNia.Model.Processes.IProcessSignature>,
            BridaNia.Model.IShareable,
            ServiceStudio.Model.Interfaces.IInputParametersProvider,
            ServiceStudio.Model.Interfaces.IReferedByName,
            ServiceStudio.Model.Interfaces.IObject,
            ServiceStudio.Undo.ITrackableObject,
            ServiceStudio.Serialization.ISSSerializable,
            ServiceStudio.WeakReferences.IObjectWithIdentifier,
            ServiceStudio.Serialization.IXmlSerializable,
            ServiceStudio.Commands.ICommandTarget,
            ServiceStudio.Import.IImportTarget,
            ServiceStudio.CopyPaste.IPasteTarget,
            ServiceStudio.DragDrop.IDropTarget,
            ServiceStudio.DragDrop.IDraggableObject,
            ServiceStudio.PluginAPI.DragDrop.IDraggableType,
            ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
            ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement,
            ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement,
            ServiceStudio.Model.Interfaces.IReferenceableElement,
            ServiceStudio.Model.Interfaces.IObjectWithWritableName,
            ServiceStudio.Model.Interfaces.IObjectWithDescription,
            ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget,
            ServiceStudio.Model.Interfaces.IObjectWithChangeTracking,
            ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent,
            ServiceStudio.Model.Interfaces.IProcess,
            ServiceStudio.Model.Interfaces.IReferedInScope,
            ServiceStudio.Model.Interfaces.IEventConsumer,
            ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
            ServiceStudio.Model.Interfaces.IObjectWithExtendedActions,
            ServiceStudio.Model.Interfaces.IObjectWithEntities,
            ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName,
            ServiceStudio.Model.Interfaces.IReferer,
            ServiceStudio.Model.Interfaces.IObjectWithModelFolder, IParent<AbstractProcessAction>, IParent<AbstractProcessCallback>, IParent<SyntheticEntity>, IParent<Variables.ProcessInput>, IParent<Variables.ProcessOutput>
        {
            // Answers per collection index without touching the base class for the five child
            // collections. Vars maps to InputParameters and LocalVariables to OutputParameters, so
            // callers using those indexes get the parameter collections.
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Vars:
                        return InputParameters.IsEmpty();

                    case CollectionIndex.LocalVariables:
                        return OutputParameters.IsEmpty();

                    case CollectionIndex.ProcessCallbacks:
                        return ProcessCallbacks.IsEmpty();

                    case CollectionIndex.Actions:
                        return ProcessActions.IsEmpty();

                    case CollectionIndex.Entities:
                        return ProcessEntities.IsEmpty();

                    default:
                        // The inbox-detail index comes from a property descriptor rather than an
                        // enum member, so it is compared here in the default branch instead of as
                        // a case label. It holds at most one expression, so it counts as empty
                        // only when InboxDetail is null. Indexes matching nothing here fall
                        // through to the base implementation.
                        if (collectionIndex == InboxDetailPropertyDescriptor.CollectionIndex)
                        {
                            return InboxDetail == null;
                        }
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            #region Child management

            #region IParent<ProcessInput> Members

            // Explicit implementation, so it runs only when callers go through
            // IParent<ProcessInput>. The isLazyLoading flag is handed straight to the scope-cache
            // wrapper. AndCheckResult asserts the Add succeeded. The after-added hook fires before
            // the ChildCreated collection update, so listeners of the collection update see a
            // child that has already had its own added hook run.
            void IParent<Variables.ProcessInput>.AddChild(Variables.ProcessInput child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    InputParameters = InputParameters.Initialize(this, InputParametersCollectionMetadata);
                    InputParameters.Add(child).AndCheckResult();
                });

                OnAfterChildAdded(child);
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<Variables.ProcessInput>.RemoveChild(Variables.ProcessInput child)
            {
                // The index must be read while the child is still in the list; after RemoveAt,
                // IndexOf could no longer find it. OnAfterChildRemoved receives this former
                // position. Example: removing the second of three inputs passes 1. The removal
                // itself always passes false as the lazy-loading flag.
                int indexInParent = InputParameters.IndexOf(child).AndCheckResult();

                // Remove child after getting the index.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => InputParameters.RemoveAt(indexInParent));

                // Removal notifies in the reverse order of AddChild: collection update first, then
                // the per-child removed hook.
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            // Forwards the metadata and owner of the original change, and the change-tracking
            // flag, so the collection-level update describes what actually changed inside the
            // child. Only then does the per-child updated hook run.
            void IParent<Variables.ProcessInput>.OnChildUpdate(Variables.ProcessInput child, Metadata originalChangeMetadata,
                AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated,
                    originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            // The child argument is ignored: every input parameter belongs to the same collection,
            // so the metadata is constant.
            CollectionMetadata IParent<Variables.ProcessInput>.GetChildCollectionMetadata(Variables.ProcessInput child)
            {
                return InputParametersCollectionMetadata;
            }

            // Returns the live collection, not a copy; the child argument plays no part.
            ISSCollection<Variables.ProcessInput> IParent<Variables.ProcessInput>.GetChildCollection(Variables.ProcessInput child)
            {
                return InputParameters;
            }

            #endregion

            #region IParent<ProcessOutput> Members

            // Same sequence as the input-parameter AddChild, applied to OutputParameters and its
            // metadata: initialize-and-add inside the scope-cache wrapper, then the added hook,
            // then the ChildCreated update.
            void IParent<Variables.ProcessOutput>.AddChild(Variables.ProcessOutput child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    OutputParameters = OutputParameters.Initialize(this, OutputParametersCollectionMetadata);
                    OutputParameters.Add(child).AndCheckResult();
                });

                OnAfterChildAdded(child);
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<Variables.ProcessOutput>.RemoveChild(Variables.ProcessOutput child)
            {
                // As with inputs, the position is captured before RemoveAt so it can be reported
                // to OnAfterChildRemoved afterwards.
                int indexInParent = OutputParameters.IndexOf(child).AndCheckResult();

                // Remove child after getting the index.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => OutputParameters.RemoveAt(indexInParent));

                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            // Propagates a child's change as a ChildUpdated update on the output-parameter
            // collection, carrying the original change details through.
            void IParent<Variables.ProcessOutput>.OnChildUpdate(Variables.ProcessOutput child, Metadata originalChangeMetadata,
                AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildUpdated,
                    originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            // Constant answer; the specific output parameter does not matter.
            CollectionMetadata IParent<Variables.ProcessOutput>.GetChildCollectionMetadata(Variables.ProcessOutput child)
            {
                return OutputParametersCollectionMetadata;
            }

            ISSCollection<Variables.ProcessOutput> IParent<Variables.ProcessOutput>.GetChildCollection(Variables.ProcessOutput child)
            {
                return OutputParameters;
            }

            #endregion

            #region IParent<ProcessCallback> Members

            // Callbacks follow the same add sequence as parameters. The collection property is
            // reassigned from Initialize before every Add.
            void IParent<AbstractProcessCallback>.AddChild(AbstractProcessCallback child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    ProcessCallbacks = ProcessCallbacks.Initialize(this, ProcessCallbacksCollectionMetadata);
                    ProcessCallbacks.Add(child).AndCheckResult();
                });

                OnAfterChildAdded(child);
                OnCollectionUpdate(ProcessCallbacksCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<AbstractProcessCallback>.RemoveChild(AbstractProcessCallback child)
            {
                // No position is computed for callbacks: the child is removed by value, and -1 is
                // what OnAfterChildRemoved receives, unlike the parameter collections which report
                // the real index.
                const int indexInParent = -1;

                // Children are not kept in a sorted order.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => ProcessCallbacks.Remove(child).AndCheckResult());

                // Same notification order as the other removals: collection update before the
                // per-child removed hook.
                OnCollectionUpdate(ProcessCallbacksCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            // Wraps a callback's own change into a ChildUpdated notification on the callbacks
            // collection.
            void IParent<AbstractProcessCallback>.OnChildUpdate(AbstractProcessCallback child,
                Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ProcessCallbacksCollectionMetadata, UpdateReason.ChildUpdated,
                    originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            // Every callback kind shares one collection, so the metadata does not depend on the
            // child.
            CollectionMetadata IParent<AbstractProcessCallback>.GetChildCollectionMetadata(
                AbstractProcessCallback child)
            {
                return ProcessCallbacksCollectionMetadata;
            }

            ISSCollection<AbstractProcessCallback> IParent<AbstractProcessCallback>.GetChildCollection(
                AbstractProcessCallback child)
            {
                return ProcessCallbacks;
            }

            #endregion

            #region ProcessAction

            // Actions use the same add sequence; AndCheckResult on Add asserts the child was
            // accepted.
            void IParent<AbstractProcessAction>.AddChild(AbstractProcessAction child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    ProcessActions = ProcessActions.Initialize(this, ProcessActionsCollectionMetadata);
                    ProcessActions.Add(child).AndCheckResult();
                });

                OnAfterChildAdded(child);
                OnCollectionUpdate(ProcessActionsCollectionMetadata, UpdateReason.ChildCreated);
            }

            // Removal is by value through Remove, checked with AndCheckResult. The reported index
            // is the constant -1 because no position is looked up.
            void IParent<AbstractProcessAction>.RemoveChild(AbstractProcessAction child)
            {
                const int indexInParent = -1;

                // Children are not kept in a sorted order
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => ProcessActions.Remove(child).AndCheckResult());

                OnCollectionUpdate(ProcessActionsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            // Relays an action's change to the actions collection with the original change
            // metadata intact.
            void IParent<AbstractProcessAction>.OnChildUpdate(AbstractProcessAction child,
                Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ProcessActionsCollectionMetadata, UpdateReason.ChildUpdated,
                    originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            // One metadata instance covers all action kinds.
            CollectionMetadata IParent<AbstractProcessAction>.GetChildCollectionMetadata(AbstractProcessAction child)
            {
                return ProcessActionsCollectionMetadata;
            }

            ISSCollection<AbstractProcessAction> IParent<AbstractProcessAction>.GetChildCollection(
                AbstractProcessAction child)
            {
                return ProcessActions;
            }

            #endregion

            #region ProcessEntity

            // Synthetic entities are added like the other children. The isLazyLoading flag reaches
            // only the scope-cache wrapper, not the notifications that follow.
            void IParent<SyntheticEntity>.AddChild(SyntheticEntity child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    ProcessEntities = ProcessEntities.Initialize(this, ProcessEntitiesCollectionMetadata);
                    ProcessEntities.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ProcessEntitiesCollectionMetadata, UpdateReason.ChildCreated);
            }

            // Entities are removed by value; the removed hook receives -1 rather than a looked-up
            // position.
            void IParent<SyntheticEntity>.RemoveChild(SyntheticEntity child)
            {
                const int indexInParent = -1;

                // Children are not kept in a sorted order
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => ProcessEntities.Remove(child).AndCheckResult());

                OnCollectionUpdate(ProcessEntitiesCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            // Relays an entity's change as a ChildUpdated update on the entity collection.
            void IParent<SyntheticEntity>.OnChildUpdate(SyntheticEntity child,
                Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ProcessEntitiesCollectionMetadata, UpdateReason.ChildUpdated,
                    originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            // Constant metadata for every synthetic entity.
            CollectionMetadata IParent<SyntheticEntity>.GetChildCollectionMetadata(SyntheticEntity child)
            {
                return ProcessEntitiesCollectionMetadata;
            }

            ISSCollection<SyntheticEntity> IParent<SyntheticEntity>.GetChildCollection(
                SyntheticEntity child)
            {
                return ProcessEntities;
            }

            #endregion ProcessEntity

            // Input, output and entity kinds are matched by identity against their singleton Kind
            // instances. Callback and action kinds are matched by type test, so any kind deriving
            // from AbstractProcessCallbackKind or AbstractProcessActionKind maps to the shared
            // collection. Example: a concrete action kind fails the three identity checks before
            // it but passes the AbstractProcessActionKind test and gets
            // ProcessActionsCollectionMetadata. Unmatched kinds go to the base class.
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == Variables.ProcessInput.Kind.Instance)
                {
                    return InputParametersCollectionMetadata;
                }
                if (kind == Variables.ProcessOutput.Kind.Instance)
                {
                    return OutputParametersCollectionMetadata;
                }
                if (kind is AbstractProcessCallbackKind)
                {
                    return ProcessCallbacksCollectionMetadata;
                }
                if (kind is AbstractProcessActionKind)
                {
                    return ProcessActionsCollectionMetadata;
                }
                if (kind == SyntheticEntity.Kind.Instance)
                {
                    return ProcessEntitiesCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }

            #endregion Child management

            #region Expressions

            /// <summary>
            /// See <see cref="IProcess.InboxDetail"/> for more information.
            /// </summary>
            public AbstractExpression InboxDetail
            {
                // Read-only view of the backing field; changes go through SetInboxDetail or the
                // expression add/remove overrides below.
                get { return _inboxDetail; }
            }

            /// <summary>
            /// See <see cref="IProcess.InboxDetail"/> for more information.
            /// </summary>
            public void SetInboxDetail(string value)
            {
                // Accepts the expression as text and lets AbstractExpression.SetExpression create
                // or update the expression for the inbox-detail descriptor. The two-argument
                // SetInboxDetail(expression, reason) used in AddExpression and RemoveExpression is
                // a different overload.
                AbstractExpression.SetExpression(this, InboxDetailPropertyDescriptor, value);
            }

            /// <summary>
            /// See <see cref="AbstractObject.Expressions"/> for more information.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> Expressions
            {
                // This override yields only the inbox-detail metadata and never calls base, so a
                // process reports exactly one expression slot.
                get
                {
                    yield return InboxDetailCollectionMetadata;
                }
            }

            /// <summary>
            /// See <see cref="AbstractObject.GetExpression"/> for more information.
            /// </summary>
            public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                // Only the inbox-detail index is answered here; any other index is delegated to
                // the base class.
                if (expressionIndex == InboxDetailPropertyDescriptor.CollectionIndex)
                {
                    return InboxDetail;
                }
                return base.GetExpression(expressionIndex);
            }

            /// <summary>
            /// See <see cref="AbstractObject.AddExpression"/> for more information.
            /// </summary>
            protected sealed override void AddExpression(AbstractExpression child)
            {
                // Matching is by the property descriptor the expression is bound to. MustNotBeSet
                // is a precondition that no inbox detail exists yet; adding a second one trips it.
                // The field is set with reason PropertyChanged and then the after-added hook runs.
                if (child.AssociatedProperty.AsPropertyDescriptor == InboxDetailPropertyDescriptor)
                {
                    InboxDetail.MustNotBeSet();
                    SetInboxDetail(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                base.AddExpression(child);
            }

            /// <summary>
            /// See <see cref="AbstractObject.RemoveExpression"/> for more information.
            /// </summary>
            protected sealed override void RemoveExpression(AbstractExpression child)
            {
                // The inverse of AddExpression: MustBeSet requires an existing inbox detail, and
                // it is cleared by setting null with reason PropertyChanged. Expressions for other
                // properties go to the base class.
                if (child.AssociatedProperty.AsPropertyDescriptor == InboxDetailPropertyDescriptor)
                {
                    InboxDetail.MustBeSet();
                    SetInboxDetail(null, SetReason.PropertyChanged);
                    return;
                }
                base.RemoveExpression(child);
            }

            /// <summary>
            /// See <see cref="AbstractObject.GetExpressionCollectionId"/> for more information.
            /// </summary>
            protected sealed override CollectionMetadata
                GetExpressionCollectionId(AbstractExpression child)
            {
                // Maps an inbox-detail expression back to its collection metadata, the same
                // metadata returned by Expressions.
                if (child.AssociatedProperty.AsPropertyDescriptor == InboxDetailPropertyDescriptor)
                {
                    return InboxDetailCollectionMetadata;
                }
                return base.GetExpressionCollectionId(child);
            }

            /// <summary>
            /// See <see cref="IExpressionOwner.GetRequiredExpressionTypes"/> for more information.
            /// </summary>
            public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                // The inbox detail must evaluate to text, resolved against the owning eSpace;
                // other expression properties take their required types from the base class.
                if (exprProperty.AsPropertyDescriptor == InboxDetailPropertyDescriptor)
                    return new RequiredTypes(OwnerESpace, TypeKind.Text);

                return base.GetRequiredExpressionTypes(exprProperty);
            }


            #endregion

            #region IProcess members

            /// <summary>
            /// See <see cref="IProcess.EventTriggerDefaultValue"/> for more information.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.Trigger EventTriggerDefaultValue
            {
                // Fixed value: events raised for a process default to the Async trigger.
                get { return global::BridaNia.Model.Implementation.Enumerations.Trigger.Async; }
            }

            /// <summary>
            /// See <see cref="IProcess.ExposeEntityDefaultValue"/> for more information.
            /// </summary>
            public bool ExposeEntityDefaultValue
            {
                // Fixed value: entities are not exposed unless set otherwise.
                get { return false; }
            }

            #endregion
        }
    }
}
