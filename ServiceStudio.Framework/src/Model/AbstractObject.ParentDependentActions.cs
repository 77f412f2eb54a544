/*
 * Extends the model base class with checks that the referer graph agrees in both directions,
 * compound-key lookups relative to this object, and small helpers for the recorder, telemetry,
 * expressions and user state. Work that needs the object's parent is packaged as
 * ParentDependentAction objects and handed to Execute, which runs them against the parent typed
 * for this child. Actions without state are shared singletons, while actions that carry arguments
 * or return a result are built for each use. Stamping the last command that modified an object
 * goes through an undo operation, so undo and redo restore the previous command id.
 */
namespace ServiceStudio.Model {
    using System;
    using System.Linq;
    using ServiceStudio;
    using ServiceStudio.Import;
    using ServiceStudio.Properties;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Presenter;
    using ServiceStudio.Merge;
    using ServiceStudio.Common.Observability;
    using ServiceStudio.Undo;


    /// <summary>
    /// 
    ///         Base class for all model elements
    ///         
    /// </summary>
    public abstract partial class AbstractObject : BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, System.IComparable, ServiceStudio.Framework.Recorder.IRecordable, ServiceStudio.Common.Observability.ILoggable, IObjectWithProxyForTelemetry, ServiceStudio.Framework.Commands.IObjectCommandTarget {
        
        #region Global Reference Verification
        
        /// <summary>
        /// Walks both directions of the referer graph and throws InvalidRefererException, tagged
        /// with the owning eSpace key, on the first mismatch. The second loop casts every referred
        /// object to AbstractObject, so a referer's ReferedObjects must hold only such objects.
        /// </summary>
        private void CheckReferersConsistency() {
            // Check that every object referring to this one lists it in its ReferedObjects.
            foreach (ServiceStudio.Model.Interfaces.IReferer referer in this.Referers) {
                if (!referer.ReferedObjects.Contains(this)) {
                    throw new BridaNia.Model.Implementation.Oml.Referers.InvalidRefererException(("Referer object " + (((ServiceStudio.WeakReferences.IObjectWithIdentifier)(referer)).Id + (" doesn\'t have object " + (this.Id + " registered in ReferedObjects.")))), this.OwnerESpace.Key);
                }
            }
            // If this object is a referer, check that every object it refers to lists it among its Referers
            // (omit system objects because they cannot register anything).
            ServiceStudio.Model.Interfaces.IReferer r = (this as ServiceStudio.Model.Interfaces.IReferer);
            if ((r != null)) {
                foreach (AbstractObject refered in r.ReferedObjects) {
                    if (!refered.AbstractObjectKind.IsSystemObject && !refered.FromSystemStructure && !refered.Referers.Contains(this)) {
                        throw new BridaNia.Model.Implementation.Oml.Referers.InvalidRefererException(("Refered object " + (refered.Id + (" doesn\'t have object " + (this.Id + " registered in Referers.")))), this.OwnerESpace.Key);
                    }
                }
            }
        }
        
        /// <summary>
        /// Any change in the referers collection rebuilds the referers of the whole owning eSpace;
        /// the exception argument is not consulted.
        /// </summary>
        private void Referers_ItemChanged(System.Exception e) {
            this.OwnerESpace.RebuildReferers();
        }
        #endregion
        
        #region Compound Key
        /// <summary>
        /// Resolves the key through CompoundKeyResolver with this object as the starting point. The
        /// double cast through object lets the generic conversion compile, and a result of another
        /// type throws InvalidCastException.
        /// </summary>
        private ObjectType Referer_GetCompoundKeyObject<ObjectType>(BridaNia.MetaModel.CompoundKeys.CompoundKey refererCompoundKey) where ObjectType : ServiceStudio.Model.Interfaces.IObject {
            return ((ObjectType)((object)(ServiceStudio.WeakReferences.CompoundKeyResolver.GetObject(refererCompoundKey, this))));
        }

        /// <summary>
        /// Uses TryGetObjectIfLoaded instead of GetObject, and the result is returned without a
        /// cast.
        /// </summary>
        private AbstractObject Referer_TryGetCompoundKeyObject(BridaNia.MetaModel.CompoundKeys.CompoundKey refererCompoundKey) {
            return ServiceStudio.WeakReferences.CompoundKeyResolver.TryGetObjectIfLoaded(refererCompoundKey, this);
        }

        /// <summary>
        /// Generic form of the lookup above; it follows the same casting rule as the GetObject
        /// variant.
        /// </summary>
        private ObjectType Referer_TryGetCompoundKeyObject<ObjectType>(BridaNia.MetaModel.CompoundKeys.CompoundKey refererCompoundKey) where ObjectType : ServiceStudio.Model.Interfaces.IObject {
            return ((ObjectType)((object)(ServiceStudio.WeakReferences.CompoundKeyResolver.TryGetObjectIfLoaded(refererCompoundKey, this))));
        }
        #endregion
        #region IRecordable implementation
        
        /// <summary>
        /// Deleting through the recorder is expressed as removing this object from its parent with
        /// the shared RemoveFromParentAction.
        /// </summary>
        void ServiceStudio.Framework.Recorder.IRecordable.Delete() {
            this.Execute(RemoveFromParentAction.Instance);
        }
        #endregion
        #region IObject helper properties


        /// <summary>
        /// Adapts the interface's locale argument by converting its culture to a CultureInfo and
        /// forwarding to the CultureInfo overload.
        /// </summary>
        void BridaNia.Model.IObject.DeleteTranslations(BridaNia.Model.Data.ILocale locale) {
            this.DeleteTranslations(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(locale.Culture));
        }
        #endregion
        #region Custom Synchronizations

        private void InternalHandleRebindCustomSynchronizationsAfterNameChangeAndDelete() {
            this.HandleRebindCustomSynchronizationsAfterNameChangeAndDelete();
        }
        #endregion
        #region Modules Support

        /// <summary>
        /// Negates ModelExtensions.ShouldBeDisregarded, using the aggregator that the runtime keeps
        /// for this object's eSpace.
        /// </summary>
        private bool ShouldNotBeDisregarded(ServiceStudio.Verify.VerifyMessage msg) {
            return !ModelExtensions.ShouldBeDisregarded(msg, Runtime.Instance.GetAggregator(this.OwnerESpace));
        }
        #endregion
        #region User State

        private void InternalInitializeUserState() {
            this.InitializeUserState();
        }
        #endregion
        #region Telemetry
        /// <summary>
        /// Each call builds a new parameter set with one entry, "object", mapped to this object
        /// itself.
        /// </summary>
        ServiceStudio.Telemetry.Data.TelemetryParameters ServiceStudio.Commands.ICommandTarget.GetTelemetryParameters() {
            ServiceStudio.Telemetry.Data.TelemetryParameters telemetryParameters = new ServiceStudio.Telemetry.Data.TelemetryParameters();
            telemetryParameters.Add("object", this);
            return telemetryParameters;
        }
        #endregion
        #region Expressions

        /// <summary>
        /// The expression is found by the index stored in the collection metadata, so the metadata
        /// must describe a collection of this object.
        /// </summary>
        private ServiceStudio.Expressions.AbstractExpression GetExpressionByMetadata(CollectionMetadata expMetadata) {
            return this.GetExpression(expMetadata.Index);
        }
        #endregion
        #region Parent Dependent Actions

        private sealed partial class AddToParentAction : ParentDependentAction {
            /// <summary>
            /// Passed to the parent's AddChild. It is set only by the private constructor, so the
            /// two cached instances never change.
            /// </summary>
            internal bool isLazyLoading;
            private static readonly AddToParentAction Instance;
            private static readonly AddToParentAction InstanceForLazyLoading;
            
            /// <summary>
            /// One instance exists for each flag value, and GetInstance picks between them instead
            /// of allocating on every add.
            /// </summary>
            static AddToParentAction() {
                Instance = new AddToParentAction(false);
                InstanceForLazyLoading = new AddToParentAction(true);
            }
            
            private AddToParentAction(bool isLazyLoading) {
                this.isLazyLoading = isLazyLoading;
            }
            
            public static AddToParentAction GetInstance(bool isLazyLoading) {
                return (isLazyLoading ? InstanceForLazyLoading : Instance);
            }
            
            public override void Execute<Type>(ServiceStudio.Model.Interfaces.IParent<Type> parent, Type child) {
                parent.AddChild(child, this.isLazyLoading);
            }
        }

        private partial class RemoveFromParentAction : ParentDependentAction {
            /// <summary>
            /// The action carries no state, so this one instance serves every removal, including
            /// recorder deletes.
            /// </summary>
            internal static readonly RemoveFromParentAction Instance;
            
            static RemoveFromParentAction() {
                Instance = new RemoveFromParentAction();
            }
            
            private RemoveFromParentAction() {
            }
            
            public override void Execute<Type>(ServiceStudio.Model.Interfaces.IParent<Type> parent, Type child) {
                parent.RemoveChild(child);
            }
        }

        private partial class NotifyParentOfUpdateAction : ParentDependentAction {
            /// <summary>
            /// The owner and metadata of the original change may differ from the child passed to
            /// Execute, so this action is created for each update and carries them along with the
            /// change-tracking flag to OnChildUpdate.
            /// </summary>
            internal AbstractObject originalChangeMetadataOwner;
            internal Metadata originalChangeMetadata;
            internal bool ignoreChangeTracking;
            
            public NotifyParentOfUpdateAction(Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                this.originalChangeMetadata = originalChangeMetadata;
                this.originalChangeMetadataOwner = originalChangeMetadataOwner;
                this.ignoreChangeTracking = ignoreChangeTracking;
            }
            
            public override void Execute<Type>(ServiceStudio.Model.Interfaces.IParent<Type> parent, Type child) {
                parent.OnChildUpdate(child, this.originalChangeMetadata, this.originalChangeMetadataOwner, this.ignoreChangeTracking);
            }
        }

        private sealed partial class GetChildCollectionMetadataAction : ParentDependentAction {
            /// <summary>
            /// Stays null until Execute has run. Because the result is stored on the instance, each
            /// query needs a new action, and Result is read after the object has executed it.
            /// </summary>
            private CollectionMetadata result;
            
            public GetChildCollectionMetadataAction() {
            }
            
            public CollectionMetadata Result {
                get {
                    return this.result;
                }
            }
            
            public override void Execute<Type>(ServiceStudio.Model.Interfaces.IParent<Type> parent, Type child) {
                this.result = parent.GetChildCollectionMetadata(child);
            }
        }
        #endregion
        #region Last Modified Tracking

        private partial class TouchLastModifiedOperation : ServiceStudio.Undo.Operation {
            /// <summary>
            /// Holds the identifier instead of the object. Undo and Redo resolve it through
            /// GetAbstractObject each time they run.
            /// </summary>
            private ServiceStudio.WeakReferences.AbstractObjectIdentifier objId;
            internal System.Guid newCommandId;
            private System.Guid oldCommandId;
            
            private TouchLastModifiedOperation(AbstractObject obj, System.Guid newCommandId) {
                this.objId = obj.Id;
                this.newCommandId = newCommandId;
                // Captured before Touch assigns the new id, which is why Touch builds the
                // operation before it sets the field.
                this.oldCommandId = obj.lastModifiedByCommand;
            }
            
            /// <summary>
            /// Does nothing for an empty command id or for the id already stored. Repeated touches
            /// by one command therefore add a single undo operation. Example: stored id A, Touch
            /// with B records old A and new B and stores B; a second Touch with B returns early;
            /// Undo restores A.
            /// </summary>
            public static void Touch(AbstractObject obj, System.Guid commandId) {
                if ((commandId == System.Guid.Empty) || (obj.lastModifiedByCommand == commandId)) {
                    return;
                }
                // The operation is added under the owning eSpace's instance id, so it joins that
                // eSpace's undo history.
                ServiceStudio.Undo.Operation.CreateAndAdd(obj.OwnerESpace.InstanceId, () => new TouchLastModifiedOperation(obj, commandId));
                obj.lastModifiedByCommand = commandId;
            }
            
            public override void Undo() {
                // Restores the command id that was stored before the touch.
                this.objId.GetAbstractObject().lastModifiedByCommand = this.oldCommandId;
            }
            
            public override void Redo() {
                this.objId.GetAbstractObject().lastModifiedByCommand = this.newCommandId;
            }
            
            /// <summary>
            /// Releases the identifier held by the operation.
            /// </summary>
            public override void Dispose() {
                this.objId = null;
            }
        }
        #endregion
        #region Recorder Serialization

        [BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
        internal class RecordableSerializer : ServiceStudio.Framework.Recorder.AutoRegistryRecordableSerializer<RecordableSerializer, AbstractObject> {
            
            public RecordableSerializer() {
            }
            
            /// <summary>
            /// The recorded text is the object's path including its parent, built by the registry
            /// serializer.
            /// </summary>
            protected override string Encode(AbstractObject recordable) {
                return ServiceStudio.Framework.Recorder.AutoRegistryRecordableSerializer.GetPathWithParent(recordable);
            }
            
            /// <summary>
            /// Rebuilds the object by resolving the recorded path against the owner through the
            /// registry serializer.
            /// </summary>
            protected override AbstractObject Decode(AbstractObject owner, ServiceStudio.Presenter.IPresenter forPresenter, string recorded) {
                return ServiceStudio.Framework.Recorder.AutoRegistryRecordableSerializer.GetObject(owner, recorded);
            }
        }
        #endregion
    }
}
