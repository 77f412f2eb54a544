/*
 * Lets a web block reference act as the model parent of three child kinds: a single-valued
 * JavaScript slot, a single-valued OnRenderJavascript slot holding a RichJavaScript, and a
 * CustomEvents collection of ReferenceWebBlockCustomEvent. Each add or remove changes the field
 * inside OwnerESpace.DoModelChangeAffectingScopeCaches, then raises the after-child hook and
 * OnCollectionUpdate with the metadata that matches the slot. Adds fire OnAfterChildAdded before
 * OnCollectionUpdate, while removes fire OnCollectionUpdate before OnAfterChildRemoved.
 * GetChildCollectionMetadataForKind maps a child's kind to the same metadata objects these
 * handlers use.
 */
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.NewRuntime
{
    /// <summary>Represents a reference to a web block.</summary>
    public sealed partial class ReferenceWebBlock : AbstractReferenceWebBlock,
        BridaNia.Model.IFlowNodeSignature,
        BridaNia.Model.IObjectSignature,
        BridaNia.Model.UI.IBlockSignature,
        BridaNia.Model.UI.IUIFlowNodeSignature,
        BridaNia.Model.UI.Mobile.IMobileBlockSignature,
        BridaNia.Model.UI.Mobile.IMobileFlowNodeSignature,
        ServiceStudio.Model.Interfaces.ITopLevelReferenceElement,
        ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement,
        ServiceStudio.Model.Interfaces.IReferenceElement,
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
        ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement,
        ServiceStudio.Model.Interfaces.IObjectWithWritableOriginalName,
        ServiceStudio.Model.Interfaces.IObjectWithOriginalName,
        ServiceStudio.Model.Interfaces.IReadOnlyObjectWithMutableName,
        ServiceStudio.Model.Interfaces.IObjectWithWritableName,
        ServiceStudio.Model.Interfaces.IObjectWithDescription,
        ServiceStudio.Model.Interfaces.IObjectWithChangeTracking,
        ServiceStudio.Model.Interfaces.IClientWebBlock,
        ServiceStudio.Model.Interfaces.IWebBlock,
        ServiceStudio.Model.Interfaces.IInputParametersProvider,
        ServiceStudio.Model.Interfaces.IReferedByName,
        ServiceStudio.Model.Interfaces.IPlaceholdersProvider,
        ServiceStudio.Model.Interfaces.IWebWidgetOwner,
        ServiceStudio.Model.Interfaces.IWidgetOwner,
        ServiceStudio.Model.Interfaces.ITopLevelWidgetParent,
        ServiceStudio.Model.Interfaces.IContentObject,
        ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet,
        ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent,
        ServiceStudio.Model.Interfaces.IScreenFlowNode,
        ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference,
        ServiceStudio.Model.Interfaces.IClientPlaceholdersProvider,
        ServiceStudio.Model.Interfaces.ICustomEventsProvider,
        ServiceStudio.Model.Interfaces.IObjectWithJsController,
        ServiceStudio.Model.Interfaces.IObjectWithJsModule,
        ServiceStudio.Model.Interfaces.IObjectWithJsModel,
        ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
        ServiceStudio.Model.Interfaces.IObjectWithServerSideController,
        ServiceStudio.Model.Interfaces.IReferenceWebBlock,
        ServiceStudio.Model.Interfaces.IObjectWithJsMvc, IParent<JavaScript>, IParent<ReferenceWebBlockCustomEvent>, IParent<RichJavaScript>
    {
#region IParent<JavaScript> implementation
        // Treats JavaScript as a slot that holds at most one child: the MustNotBeSet check runs
        // before the assignment, so a second add is not meant to silently replace the first.
        void IParent<JavaScript>.AddChild(JavaScript child, bool isLazyLoading)
        {
            // The field change runs inside this wrapper so that the scope caches are handled
            // around it; isLazyLoading is passed through unchanged from the caller.
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                this.JavaScript.MustNotBeSet();
                this.JavaScript = child;
            });

            // Notifications go out only after the wrapped assignment, so listeners already see the
            // new JavaScript in place.
            OnAfterChildAdded(child);
            OnCollectionUpdate(JavaScriptCollectionMetadata, UpdateReason.ChildCreated);
        }
        // ----------------------------------------------------------------------
        void IParent<JavaScript>.RemoveChild(JavaScript child)
        {
            // Nothing in the lambda changes this value, so OnAfterChildRemoved always receives -1
            // here.
            int lastIndex = -1;
            // Removal always passes isLazyLoading as false, unlike AddChild, which forwards the
            // caller's flag.
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
            {
                // Mirrors the add check: the slot is expected to hold a child before it is cleared
                // to null.
                this.JavaScript.MustBeSet();
                this.JavaScript = null;
            });

            // The collection update is reported first and the after-removal hook second, the
            // reverse of the order used by AddChild.
            OnCollectionUpdate(JavaScriptCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, lastIndex);
        }
        // ----------------------------------------------------------------------
        void IParent<JavaScript>.OnChildUpdate(JavaScript child,
            Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Forwards the original change metadata and its owner, so the change inside the child
            // is reported as an update of this JavaScript slot.
            OnCollectionUpdate(JavaScriptCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        // ----------------------------------------------------------------------
        CollectionMetadata IParent<JavaScript>.GetChildCollectionMetadata(JavaScript child)
        {
            return JavaScriptCollectionMetadata;
        }
        // ----------------------------------------------------------------------
        ISSCollection<JavaScript> IParent<JavaScript>.GetChildCollection(JavaScript child)
        {
            // Wraps the single field in a sequence so callers can treat the slot like any other
            // child collection; the child argument is not used.
            return this.JavaScript.ToSSSequence();
        }
#endregion

#region IParent<RichJavaScript> implementation
        // Same single-slot pattern as JavaScript, but the RichJavaScript child is stored in
        // OnRenderJavascript and reported through OnRenderJavascriptCollectionMetadata.
        void IParent<RichJavaScript>.AddChild(RichJavaScript child, bool isLazyLoading)
        {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                this.OnRenderJavascript.MustNotBeSet();
                this.OnRenderJavascript = child;
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(OnRenderJavascriptCollectionMetadata, UpdateReason.ChildCreated);
        }
        // ----------------------------------------------------------------------
        void IParent<RichJavaScript>.RemoveChild(RichJavaScript child)
        {
            int lastIndex = -1;
            // As with JavaScript, removal passes isLazyLoading as false and lastIndex stays -1.
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
            {
                this.OnRenderJavascript.MustBeSet();
                this.OnRenderJavascript = null;
            });

            OnCollectionUpdate(OnRenderJavascriptCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, lastIndex);
        }
        // ----------------------------------------------------------------------
        void IParent<RichJavaScript>.OnChildUpdate(RichJavaScript child,
            Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Child updates are reported against OnRenderJavascriptCollectionMetadata, the value
            // that GetChildCollectionMetadata returns below.
            OnCollectionUpdate(OnRenderJavascriptCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        // ----------------------------------------------------------------------
        CollectionMetadata IParent<RichJavaScript>.GetChildCollectionMetadata(RichJavaScript child)
        {
            return OnRenderJavascriptCollectionMetadata;
        }
        // ----------------------------------------------------------------------
        ISSCollection<RichJavaScript> IParent<RichJavaScript>.GetChildCollection(RichJavaScript child)
        {
            // Like the JavaScript slot, returns a sequence built from the single
            // OnRenderJavascript value and ignores the child argument.
            return this.OnRenderJavascript.ToSSSequence();
        }
#endregion

#region IParent<ReferenceWebBlockCustomEvent> implementation
        // Custom events form a real collection, so several children can be added; there is no
        // must-not-be-set check as with the two script slots.
        void IParent<ReferenceWebBlockCustomEvent>.AddChild(ReferenceWebBlockCustomEvent child, bool isLazyLoading)
        {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // The result of Initialize is assigned back to CustomEvents before Add, so Add
                // runs on whatever collection Initialize returns for the current field value,
                // owner and metadata.
                this.CustomEvents = Collections.Initialize(this.CustomEvents, this, CustomEventsCollectionMetadata);
                // The boolean result of Add is passed to AndCheckResult rather than discarded.
                this.CustomEvents.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(CustomEventsCollectionMetadata, UpdateReason.ChildCreated);
        }
        // ----------------------------------------------------------------------
        void IParent<ReferenceWebBlockCustomEvent>.RemoveChild(ReferenceWebBlockCustomEvent child)
        {
            int lastIndex = -1;
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
            {
                // No Initialize call here, so removal relies on the CustomEvents collection set up
                // by an earlier AddChild; the result of Remove is checked the same way as Add's.
                this.CustomEvents.Remove(child).AndCheckResult();
            });

            OnCollectionUpdate(CustomEventsCollectionMetadata, UpdateReason.ChildDeleted);
            // lastIndex is still -1 at this point, even though CustomEvents is a collection,
            // because nothing in the lambda sets it.
            OnAfterChildRemoved(child, lastIndex);
        }
        // ----------------------------------------------------------------------
        void IParent<ReferenceWebBlockCustomEvent>.OnChildUpdate(ReferenceWebBlockCustomEvent child,
            Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(CustomEventsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        // ----------------------------------------------------------------------
        CollectionMetadata IParent<ReferenceWebBlockCustomEvent>.GetChildCollectionMetadata(ReferenceWebBlockCustomEvent child)
        {
            return CustomEventsCollectionMetadata;
        }
        // ----------------------------------------------------------------------
        ISSCollection<ReferenceWebBlockCustomEvent> IParent<ReferenceWebBlockCustomEvent>.GetChildCollection(ReferenceWebBlockCustomEvent child)
        {
            // Returns the live CustomEvents collection itself, unlike the script slots, which
            // return a sequence built from one value.
            return this.CustomEvents;
        }
#endregion

        /********************************************************************************/
        /* GetChildCollectionMetadata                                                   */
        /* Metadata for the collection given its kind                                   */
        /********************************************************************************/
        /// <inherit/>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Every branch except the widget one compares the kind by equality with a single
            // Kind.Instance object, so only that exact instance matches.
            if (kind == Variables.ReferenceSerializableInputParameter.Kind.Instance)
            {
                return InputParametersCollectionMetadata;
            }
            if (kind == ReferenceWebStyleSheet.Kind.Instance)
            {
                return StyleSheetCollectionMetadata;
            }
            // A type test rather than an equality check: any kind object deriving from
            // AbstractReferenceTopLevelWidgetKind maps to ReferenceWidgetsCollectionMetadata.
            if (kind is NRWebWidgets.AbstractReferenceTopLevelWidgetKind)
            {
                return ReferenceWidgetsCollectionMetadata;
            }
            // The last three branches return the same metadata objects that the IParent
            // implementations above use, so lookups by kind and by child agree.
            if (kind == JavaScript.Kind.Instance)
            {
                return JavaScriptCollectionMetadata;
            }
            if (kind == RichJavaScript.Kind.Instance)
            {
                return OnRenderJavascriptCollectionMetadata;
            }
            if (kind == ReferenceWebBlockCustomEvent.Kind.Instance)
            {
                return CustomEventsCollectionMetadata;
            }
            // Kinds not matched above fall through to the base class mapping.
            return base.GetChildCollectionMetadataForKind(kind);
        }
    }
}
