/*
 * Keeps a referenced web block's child collections in step with its owning eSpace for four child
 * types: style sheets, top-level reference widgets, custom events and a single on-render
 * RichJavaScript. Each add or remove changes the backing member inside
 * DoModelChangeAffectingScopeCaches and then raises two notifications. Adds call OnAfterChildAdded
 * before OnCollectionUpdate, while removes call OnCollectionUpdate before OnAfterChildRemoved. A
 * child update is forwarded as a ChildUpdated collection update. GetChildCollectionMetadataForKind
 * maps an object kind to the metadata of the collection that holds it and falls back to the base
 * class for other kinds.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DiffMatchPatch;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Common;
using ServiceStudio.DragDrop;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using C5;
using static ServiceStudio.Model.Variables;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using ServiceStudio.Framework;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Dependency in the Referenced ESpace that defines the type of element.
    /// For example where it defines that it is a Screen.
    /// </summary>
    public sealed partial class ReferenceWebBlock : IParent<ReferenceWebBlockCustomEvent>, IParent<ReferenceWebStyleSheet>, IParent<RichJavaScript>, IParent<WebWidgets.AbstractReferenceTopLevelWidget>
    {
        // This is the only way I found to just define the members of an interface explicitely, so that intellisense doesn't mix
        // them with members that were in the interface before it was converted to interface + abstract class
        #region IParentExplicitInterfaceImplementations
        CollectionMetadata IParent<ReferenceWebStyleSheet>.GetChildCollectionMetadata(ReferenceWebStyleSheet child)
        {
            return StyleSheetCollectionMetadata;
        }

        ISSCollection<ReferenceWebStyleSheet> IParent<ReferenceWebStyleSheet>.GetChildCollection(ReferenceWebStyleSheet child)
        {
            // The StyleSheet member is passed through ToSSSequence so it can be returned as an
            // ISSCollection.
            return StyleSheet.ToSSSequence();
        }

        void IParent<WebWidgets.AbstractReferenceTopLevelWidget>.AddChild(WebWidgets.AbstractReferenceTopLevelWidget child, bool isLazyLoading)
        {
            // The mutation runs in the child's OwnerESpace and passes on isLazyLoading, so the
            // eSpace can tell a lazy load from an ordinary edit when it handles its scope caches.
            child.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Initialize returns the collection for this owner and metadata, and that result
                // is stored back before Add runs on it.
                ReferenceWidgets = ReferenceWidgets.Initialize(this, ReferenceWidgetsCollectionMetadata);
                // AndCheckResult is applied to the result of Add rather than ignoring it.
                ReferenceWidgets.Add(child).AndCheckResult();
            });

            // The added-child hook runs first, and the collection notification follows once the
            // child is in place.
            OnAfterChildAdded(child);

            OnCollectionUpdate(ReferenceWidgetsCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<WebWidgets.AbstractReferenceTopLevelWidget>.RemoveChild(WebWidgets.AbstractReferenceTopLevelWidget child)
        {
            // The position must be read before RemoveAt, because afterwards the child can no
            // longer be found; it is then passed to OnAfterChildRemoved.
            int indexInParent = this.ReferenceWidgets.IndexOf(child).AndCheckResult();

            // Removal always passes false, because removing a child is never treated as lazy
            // loading.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                ReferenceWidgets.RemoveAt(indexInParent);
            });

            // The collection notification runs before the removed-child hook, which is the reverse
            // of the order used for adds.
            OnCollectionUpdate(ReferenceWidgetsCollectionMetadata, UpdateReason.ChildDeleted);

            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<WebWidgets.AbstractReferenceTopLevelWidget>.OnChildUpdate(WebWidgets.AbstractReferenceTopLevelWidget child, Metadata? originalChangeMetadata, AbstractObject? originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // The child's change is reported as an update of the whole widgets collection. The
            // original change metadata, its owner and the tracking flag are passed through
            // unchanged.
            OnCollectionUpdate(ReferenceWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<WebWidgets.AbstractReferenceTopLevelWidget>.GetChildCollectionMetadata(WebWidgets.AbstractReferenceTopLevelWidget child)
        {
            return ReferenceWidgetsCollectionMetadata;
        }

        ISSCollection<WebWidgets.AbstractReferenceTopLevelWidget> IParent<WebWidgets.AbstractReferenceTopLevelWidget>.GetChildCollection(WebWidgets.AbstractReferenceTopLevelWidget child)
        {
            return ReferenceWidgets;
        }
        #endregion

        // This is the only way I found to just define the members of an interface explicitely, so that intellisense doesn't mix
        // them with members that were in the interface before it was converted to interface + abstract class
        #region IParentExplicitInterfaceImplementations
        void IParent<ReferenceWebBlockCustomEvent>.AddChild(ReferenceWebBlockCustomEvent child, bool isLazyLoading)
        {
            // This follows the same steps as the widget add, but targets CustomEvents and its
            // metadata.
            child.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                CustomEvents = CustomEvents.Initialize(this, CustomEventsCollectionMetadata);
                CustomEvents.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);

            OnCollectionUpdate(CustomEventsCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<ReferenceWebBlockCustomEvent>.RemoveChild(ReferenceWebBlockCustomEvent child)
        {
            // Removal here is by value, so no position is found, and OnAfterChildRemoved receives
            // -1.
            int indexInParent = -1;
            
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                // AndCheckResult is applied to the result of removing the child by value.
                CustomEvents.Remove(child).AndCheckResult();
            });

            OnCollectionUpdate(CustomEventsCollectionMetadata, UpdateReason.ChildDeleted);

            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<ReferenceWebBlockCustomEvent>.OnChildUpdate(ReferenceWebBlockCustomEvent child, Metadata? originalChangeMetadata, AbstractObject? originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(CustomEventsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceWebBlockCustomEvent>.GetChildCollectionMetadata(ReferenceWebBlockCustomEvent child)
        {
            return CustomEventsCollectionMetadata;
        }

        ISSCollection<ReferenceWebBlockCustomEvent> IParent<ReferenceWebBlockCustomEvent>.GetChildCollection(ReferenceWebBlockCustomEvent child)
        {
            return CustomEvents;
        }
        #endregion

        // This is the only way I found to just define the members of an interface explicitely, so that intellisense doesn't mix
        // them with members that were in the interface before it was converted to interface + abstract class
        #region IParentExplicitInterfaceImplementations
        void IParent<RichJavaScript>.AddChild(RichJavaScript child, bool isLazyLoading)
        {
            // OnRenderJavascript is a single slot rather than a list, so adding means setting it.
            child.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
             {
                // A slot that is already filled is not overwritten, because MustNotBeSet is
                // checked before the assignment.
                OnRenderJavascript.MustNotBeSet();
                OnRenderJavascript = child;
             });

            OnAfterChildAdded(child);

            OnCollectionUpdate(OnRenderJavascriptCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<RichJavaScript>.RemoveChild(RichJavaScript child)
        {
            // There is no list position for a single slot, so -1 is passed to OnAfterChildRemoved.
            int indexInParent = -1;
            
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                // The slot is checked with MustBeSet before it is cleared to null.
                OnRenderJavascript.MustBeSet();
                OnRenderJavascript = null;
            });

            OnCollectionUpdate(OnRenderJavascriptCollectionMetadata, UpdateReason.ChildDeleted);

            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<RichJavaScript>.OnChildUpdate(RichJavaScript child, Metadata? originalChangeMetadata, AbstractObject? originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Updates to the on-render script are reported against its own metadata, with the same
            // pass-through arguments as the other child types.
            OnCollectionUpdate(OnRenderJavascriptCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<RichJavaScript>.GetChildCollectionMetadata(RichJavaScript child)
        {
            return OnRenderJavascriptCollectionMetadata;
        }

        ISSCollection<RichJavaScript> IParent<RichJavaScript>.GetChildCollection(RichJavaScript child)
        {
            // The single-valued slot is exposed through ToSSSequence so callers can treat it like
            // the other child collections.
            return OnRenderJavascript.ToSSSequence();
        }
        #endregion

        #region IParent interface

        /// <summary>
        /// Each branch compares the kind with a singleton Kind.Instance, except the widget branch,
        /// which uses a type test. JavaScript.Kind.Instance gives JavaScriptCollectionMetadata,
        /// while RichJavaScript.Kind.Instance gives OnRenderJavascriptCollectionMetadata, so the
        /// two script kinds end up in different collections.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind == ReferenceSerializableInputParameter.Kind.Instance)
            {
                return InputParametersCollectionMetadata;
            }
            else if (kind == ReferenceReferenceParameter.Kind.Instance)
            {
                return ReferenceParametersCollectionMetadata;
            }
            else if (kind == ReferenceCustomRuntimeProperty.Kind.Instance)
            {
                return CustomRuntimePropertiesCollectionMetadata;
            }
            else if (kind == ReferenceValidRuntimeProperty.Kind.Instance)
            {
                return ValidRuntimePropertyCollectionMetadata;
            }
            else if (kind == JavaScript.Kind.Instance)
            {
                return JavaScriptCollectionMetadata;
            }
            else if (kind == ReferenceWebStyleSheet.Kind.Instance)
            {
                return StyleSheetCollectionMetadata;
            }
            else if (kind is WebWidgets.AbstractReferenceTopLevelWidgetKind)
            {
                return ReferenceWidgetsCollectionMetadata;
            }
            else if (kind == ReferenceWebBlockCustomEvent.Kind.Instance)
            {
                return CustomEventsCollectionMetadata;
            }
            else if (kind == RichJavaScript.Kind.Instance)
            {
                return OnRenderJavascriptCollectionMetadata;
            }
            
            // A kind that matches no branch here is handed to the base class.
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion

    }
}
