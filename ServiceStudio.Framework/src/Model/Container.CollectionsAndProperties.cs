/*
 * Defines how a container widget holds its single OnClick event child next to the child widgets,
 * extended properties and other collections it inherits. Collection queries, kind checks and the
 * IParent add, remove and update hooks all route the OnClick slot through
 * OnClickCollectionMetadata and pass every other collection to the base class. The slot lives in
 * one field: the property setter records an undo change, while deserialization and the undo
 * delegates write the field directly. Constructors that build a new container run OnAfterInit
 * under the write lock, which creates the OnClick child. The key-only and deserializing
 * constructors skip this, and an import or merge refresh recreates a missing child. Binary and XML
 * persistence write base state first and then OnClick, and the property-descriptor lists are built
 * once per type and then cached in static fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ObjectKey = BridaNia.ObjectKeys.ObjectKey;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System.Runtime.CompilerServices;
using ServiceStudio.Model.HtmlModel;
using System.ComponentModel;
using ServiceStudio.Model;
using System.Drawing;
using ServiceStudio.PluginAPI;
using System.Collections;
using C5;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;


namespace ServiceStudio.Model
{
    using System.Diagnostics.CodeAnalysis;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Undo;


    public static partial class WebWidgets
    {
        public sealed partial class Container : global::ServiceStudio.Model.WebWidgets.AbstractContainer, global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgetEvents.ContainerOnClick>
        {
            /// <summary>
            /// Static cache holding the one OnClick descriptor, built on first access of
            /// SpecificPropertyCollection and then shared by every Container instance.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Static cache of the nine descriptors listed in PropertyCollection, built once under
            /// the type lock and reused by every instance.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Static cache of the final merged and reordered descriptor list; once it is non-null,
            /// PropertyCollection returns it unchanged for every instance.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Backing field for the single OnClick child; null means the OnClick collection is
            /// empty. The deserializing constructor and the static setter delegate write it
            /// directly, bypassing the property's undo recording.
            /// </summary>
            private WebWidgetEvents.ContainerOnClick _onClick;
            /// <summary>
            /// Lazy iterator: nothing runs until enumeration starts. Each branch tests exact type
            /// equality, not assignability, so a type that only derives from a listed type matches
            /// no branch. The first match yields its fixed metadata and stops. For example, Type =
            /// IInputParametersConsumer yields ChildWidgets and then OnClick, and Type =
            /// IIntermediateObject yields Metadata, ExtendedProperties and OnClick. Only when no
            /// branch matches does enumeration reach the final call, which receives the unmatched
            /// type and yields nothing further itself.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // AbstractWidget children can only sit directly in the child widgets collection,
                // not in the OnClick slot.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.AbstractWidget))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.ExtendedProperty))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    // This is one of the few branches that also names OnClick, because the OnClick
                    // event child counts as an input-parameters consumer placed directly in that
                    // slot.
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield return global::ServiceStudio.Model.WebWidgets.Container.OnClickCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // Unlike most branches, this one leaves out ChildWidgets and instead names
                    // Metadata, ExtendedProperties and OnClick.
                    yield return global::ServiceStudio.Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ExtendedPropertiesCollectionMetadata;
                    yield return global::ServiceStudio.Model.WebWidgets.Container.OnClickCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
                {
                    // Only the OnClick slot is reported here; child widgets are not listed for
                    // this interface.
                    yield return global::ServiceStudio.Model.WebWidgets.Container.OnClickCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    // Only OnClick is reported for objects with a destination property, which ties
                    // in with CanSubmit further down reading OnClick.Destination.
                    yield return global::ServiceStudio.Model.WebWidgets.Container.OnClickCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // Three collections are returned here, so a caller searching for this
                    // interface visits child widgets, extended properties and the OnClick slot, in
                    // that order.
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ExtendedPropertiesCollectionMetadata;
                    yield return global::ServiceStudio.Model.WebWidgets.Container.OnClickCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield return global::ServiceStudio.Model.WebWidgets.Container.OnClickCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferableWidget))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    // Two collections are yielded here: child widgets and then extended
                    // properties.
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceParametersConsumer))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IValidationWidget))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidgetWithVariables))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.AbstractSingleRecordTable))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.AbstractSubmitWidget))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.AbstractWebBlockInstance))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Button))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.ComboBox))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // A Container can be nested directly only in the child widgets collection, not in
                // any other collection of a Container.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Container))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.CustomWidget))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.EditRecord))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Image))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.InlineExpression))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Input))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.InputFilename))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Link))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.ListBox))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.ListRecords))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Placeholder))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.ShowRecord))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.TableRecords))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.WebBlockInstance))
                {
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Reached only when none of the exact-type branches above matched; the iterator
                // then ends with no items of its own.
                global::ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// Property to access and manage the child object 'OnClick' declared in the parent 'Container'.
            /// </summary>
            public global::ServiceStudio.Model.WebWidgetEvents.ContainerOnClick OnClick
            {
                get
                {
                    return _onClick;
                }
                // Private, so the slot changes only through the IParent AddChild and RemoveChild
                // paths in this class.
                private set
                {
                    // Assigning the same reference again is a no-op and records no undo change.
                    if (object.ReferenceEquals(_onClick, value) == false)
                    {
                        // The undo change is created before the field is overwritten, so it is
                        // built while the field still holds the previous child. It gets the static
                        // getter and setter delegates, so that undoing writes the field directly
                        // rather than through this recording setter.
                        global::ServiceStudio.Undo.Operations.CreateChangeField<global::ServiceStudio.Model.WebWidgets.Container, global::ServiceStudio.Model.WebWidgetEvents.ContainerOnClick>(this, _onClickGetter, _onClickSetter);
                        _onClick = value;
                    }
                }
            }
            //
            // Summary:
            //     All immediate collections under 'Container'
            public sealed override System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.CollectionMetadata> ChildCollections
            {
                // Yields the six immediate collections in a fixed order: text resources, OnClick,
                // child widgets, extended properties, metadata, and display.
                get
                {
                    yield return global::ServiceStudio.Model.AbstractObject.TextResourcesCollectionMetadata;
                    yield return global::ServiceStudio.Model.WebWidgets.Container.OnClickCollectionMetadata;
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.ExtendedPropertiesCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return global::ServiceStudio.Model.WebWidgets.AbstractContainer.DisplayCollectionMetadata;
                }
            }
            
            /// <summary>
            /// For the OnClick index, a kind is accepted only if it is the exact singleton kind
            /// instance for ContainerOnClick, compared by reference, and that kind also allows this
            /// container as a parent. Because of short-circuiting, IsAllowedIn is not called for
            /// any other kind. Every other index is handled by the base class.
            /// </summary>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == CollectionIndex.OnClick)
                    return ReferenceEquals(childKind, WebWidgetEvents.AbstractBuiltinAjaxEventKind<WebWidgetEvents.ContainerOnClick.Kind>.Instance) && childKind.IsAllowedIn(this);
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// The OnClick slot is exposed by wrapping the current field value as a sequence.
            /// skipUnloadedObjects has no effect for this index and is only forwarded for other
            /// indices.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == CollectionIndex.OnClick)
                {
                    return _onClick.ToSSSequence();
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// The OnClick collection counts as empty exactly when no child is attached, since the
            /// slot holds at most one object.
            /// </summary>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.OnClick)
                {
                    return OnClick == null;
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
            
            /// <summary>
            /// The assignment runs inside the scope-cache model change and passes isLazyLoading
            /// through. It first checks that the slot is still empty, so a container never holds
            /// two OnClick children. The post-add hook then runs, followed by a ChildCreated
            /// collection update with no change metadata.
            /// </summary>
            void global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgetEvents.ContainerOnClick>.AddChild(global::ServiceStudio.Model.WebWidgetEvents.ContainerOnClick child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    OnClick.MustNotBeSet();
                    OnClick = child;
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(global::ServiceStudio.Model.WebWidgets.Container.OnClickCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }
            /// <summary>
            /// originalIndex stays -1 because a single-value slot has no position to report. The
            /// removal runs as a non-lazy model change after checking that the slot is filled.
            /// Unlike AddChild, the ChildDeleted collection update fires before the post-remove
            /// hook.
            /// </summary>
            void global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgetEvents.ContainerOnClick>.RemoveChild(global::ServiceStudio.Model.WebWidgetEvents.ContainerOnClick child)
            {
                int originalIndex = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
                {
                    OnClick.MustBeSet();
                    OnClick = null;
                });
                OnCollectionUpdate(global::ServiceStudio.Model.WebWidgets.Container.OnClickCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, originalIndex);
            }
            /// <summary>
            /// Forwards the child's change metadata, owner and change-tracking flag unchanged as a
            /// ChildUpdated update on the OnClick collection, then runs the post-update hook.
            /// </summary>
            void global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgetEvents.ContainerOnClick>.OnChildUpdate(global::ServiceStudio.Model.WebWidgetEvents.ContainerOnClick child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(global::ServiceStudio.Model.WebWidgets.Container.OnClickCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            /// <summary>
            /// The child argument is not inspected: any ContainerOnClick child maps to the OnClick
            /// collection.
            /// </summary>
            ServiceStudio.Model.CollectionMetadata global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgetEvents.ContainerOnClick>.GetChildCollectionMetadata(global::ServiceStudio.Model.WebWidgetEvents.ContainerOnClick child)
            {
                return global::ServiceStudio.Model.WebWidgets.Container.OnClickCollectionMetadata;
            }
            /// <summary>
            /// Returns the current contents of the slot, not a sequence built from the child
            /// argument, so after a removal the sequence is empty.
            /// </summary>
            ServiceStudio.Model.ISSCollection<global::ServiceStudio.Model.WebWidgetEvents.ContainerOnClick> global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgetEvents.ContainerOnClick>.GetChildCollection(global::ServiceStudio.Model.WebWidgetEvents.ContainerOnClick child)
            {
                return _onClick.ToSSSequence();
            }

            /// <summary>
            /// The kind is matched by reference to the ContainerOnClick singleton kind, the same
            /// test used in AcceptsKindInCollection. Any other kind is resolved by the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (ReferenceEquals(kind, ServiceStudio.Model.WebWidgetEvents.AbstractBuiltinAjaxEventKind<WebWidgetEvents.ContainerOnClick.Kind>.Instance))
                {
                    return global::ServiceStudio.Model.WebWidgets.Container.OnClickCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }

            /// <summary>
            /// Direct field accessors handed to the undo system in the OnClick setter. Restoring
            /// through _onClickSetter bypasses the property, so applying an undo does not record
            /// another change.
            /// </summary>
            private static readonly global::System.Func<global::ServiceStudio.Model.WebWidgets.Container, global::ServiceStudio.Model.WebWidgetEvents.ContainerOnClick> _onClickGetter = (global::ServiceStudio.Model.WebWidgets.Container obj) => obj._onClick;
            private static readonly global::System.Action<global::ServiceStudio.Model.WebWidgets.Container, global::ServiceStudio.Model.WebWidgetEvents.ContainerOnClick> _onClickSetter = (global::ServiceStudio.Model.WebWidgets.Container obj, global::ServiceStudio.Model.WebWidgetEvents.ContainerOnClick val) => obj._onClick = val;
            /// <summary>
            /// Describes the single-child OnClick collection and ties it to CollectionIndex.OnClick
            /// and the ContainerOnClick kind type. This same static instance is returned by
            /// collection enumeration, kind lookup and the IParent hooks, and is passed to the
            /// persistence checks.
            /// </summary>
            public static readonly global::ServiceStudio.Model.CollectionMetadata OnClickCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.OnClick, "OnClick", false, false, true, true, false, false, false, null, "All", false, typeof(ServiceStudio.Model.WebWidgetEvents.ContainerOnClick.Kind), false, false, false, false, true, false, false, false, false, false);

            /// <summary>
            /// Each typed overload casts its parent to the shared IParent interface and chains to
            /// the constructor that runs OnAfterInit, so all of them end up with an OnClick child.
            /// </summary>
            public Container(ServiceStudio.Model.Nodes.AbstractWebContentNode parent, string name) : this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)parent, name) { }
            public Container(global::ServiceStudio.Model.WebWidgets.CustomPlaceholderWidget parent, string name) : this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)parent, name) { }
            public Container(global::ServiceStudio.Model.WebWidgets.AbstractCell parent, string name) : this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)parent, name) { }
            public Container(global::ServiceStudio.Model.WebWidgets.AbstractContainer parent, string name) : this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)parent, name) { }
            public Container(global::ServiceStudio.Model.WebWidgets.IfBranch parent, string name) : this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)parent, name) { }
            public Container(global::ServiceStudio.Model.WebWidgets.ListRecords parent, string name) : this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)parent, name) { }
            public Container(global::ServiceStudio.Model.WebWidgets.Link parent, string name) : this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)parent, name) { }
            public Container(global::ServiceStudio.Model.WebWidgets.EmailLink parent, string name) : this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)parent, name) { }
            public Container(global::ServiceStudio.Model.WebWidgets.Placeholder parent, string name) : this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)parent, name) { }
            public Container(global::ServiceStudio.Model.WebWidgets.PlaceholderArgument parent, string name) : this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)parent, name) { }

            /// <summary>
            /// After base construction, OnAfterInit runs while the write lock is held. The finally
            /// block releases the lock even if initialization throws.
            /// </summary>
            public Container(global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget> parent, string name) : base(parent, name)
            {
                EnterWriteLock();
                try { OnAfterInit(); }
                finally { ExitWriteLock(); }
            }

            /// <summary>
            /// Base initialization runs first, then an OnClick event object is created with this
            /// container as its parent. The created object is not assigned here.
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();
                new global::ServiceStudio.Model.WebWidgetEvents.ContainerOnClick(this);
            }

            /// <summary>
            /// Builds only the keyed base object and does not run OnAfterInit, so no OnClick child
            /// is created on this path.
            /// </summary>
            private Container(ObjectKey key) : base(key)
            { }
            
            /// <summary>
            /// Same as the public parent-and-name constructor but with a caller-supplied key;
            /// OnAfterInit still runs under the write lock, so an OnClick child is created.
            /// </summary>
            [global::ServiceStudio.Model.ModelAPIConstructor]
            internal Container(global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget> parent, ObjectKey key, string name) : base(parent, key, name)
            {
                EnterWriteLock();
                try { OnAfterInit(); }
                finally { ExitWriteLock(); }
            }

            /// <summary>
            /// The base reads its state first, then the OnClick child is read straight into the
            /// field. This mirrors the order in Serialize and skips the undo-recording setter.
            /// </summary>
            public Container(global::ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
                reader.Read<global::ServiceStudio.Model.WebWidgetEvents.ContainerOnClick>(out _onClick);
            }
            
            /// <summary>
            /// Base state is written before OnClick, the order the deserializing constructor reads
            /// back. The child is written only when the writer accepts the OnClick collection.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(global::ServiceStudio.Model.WebWidgets.Container.OnClickCollectionMetadata)) writer.Write(OnClick);
            }
            
            /// <summary>
            /// Base children load first; this container's extra collection is loaded only when the
            /// loader accepts the OnClick metadata.
            /// </summary>
            protected override void InnerLoadChildren(global::ServiceStudio.Serialization.IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(global::ServiceStudio.Model.WebWidgets.Container.OnClickCollectionMetadata)) loader.LoadChildren(this, (BridaNia.Model.Implementation.CollectionIndex)113U);
            }
            /// <summary>
            /// Saves base children first, then the OnClick child when the saver accepts that
            /// collection for this container.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, global::ServiceStudio.Model.WebWidgets.Container.OnClickCollectionMetadata)) saver.SaveChild(this, global::ServiceStudio.Model.WebWidgets.Container.OnClickCollectionMetadata, OnClick);
            }

            /// <summary>
            /// The cast to IContainer makes the compiler pick the visitor's IContainer overload,
            /// not a more general one.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit((global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IContainer)this);
            }

            /// <summary>
            /// The IContainer cast selects the container-specific OnEnter overload, and its result
            /// decides how the recursive visit proceeds.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter((global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IContainer)this);
            }

            /// <summary>
            /// Uses the same IContainer cast as OnEnter, so enter and exit calls pair up on the
            /// same overload.
            /// </summary>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit((global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IContainer)this);
            }

            /// <summary>
            /// A container with an empty name is left out of scope, whatever the context or the
            /// property being edited.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition)
            {
                return StringUtils.IsEmpty(Name);
            }

            /// <summary>
            /// Wraps this container in its own scope entry type under the given parent entry and
            /// context.
            /// </summary>
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                return new global::ServiceStudio.Model.WebWidgets.Container.ContainerScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Top-level scope entries are cached in a container-specific cache bound to this
            /// instance.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new global::ServiceStudio.Model.WebWidgets.Container.ContainerScopeCache(this);
            }

            /// <summary>
            /// On import or merge only, a missing OnClick child is recreated before the base
            /// refresh, so the base runs with the slot filled. Any other refresh reason leaves the
            /// slot as it is.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<global::ServiceStudio.Model.PropertyMetadata, bool> wasSet, System.Func<string, IImportAdditionalData> additionalDataGetter)
            {
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    if (OnClick == null)
                    {
                        new global::ServiceStudio.Model.WebWidgetEvents.ContainerOnClick(this);
                    }
                }
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }

            /// <summary>
            /// Built once on first access and shared by all instances. It is read inside
            /// PropertyCollection while the type lock is held.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    specificProperties = specificProperties ?? new List<IPropertyDescriptor>
                    {
                        new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.OnClick, "OnClick")
                    };

                    return specificProperties;
                }
            }

            /// <summary>
            /// Locks on the Container type so the static lists are built once. The result is nine
            /// inherited descriptors plus the one OnClick descriptor, ten entries in total, which
            /// CustomizePropertiesOrder may then reorder in place. Later calls return the cached
            /// list without rebuilding it.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock(typeof(Container))
                    {
                        inheritedProperties = inheritedProperties ?? new List<IPropertyDescriptor>
                        {
                            NamePropertyDescriptor,
                            WidthPropertyDescriptor,
                            HeightPropertyDescriptor,
                            MarginLeftPropertyDescriptor,
                            MarginTopPropertyDescriptor,
                            AlignPropertyDescriptor,
                            StylePropertyDescriptor,
                            DisplayPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties")
                        };

                        if (propertyCollection == null)
                        {
                            // A new list is copied from inheritedProperties so the reordering
                            // below does not change the cached inherited list.
                            propertyCollection = new List<IPropertyDescriptor>(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Always returns the inherited Style descriptor.
            /// </summary>
            public override PropertyDescriptor GetStyleProperty()
            {
                return StylePropertyDescriptor;
            }

            /// <summary>
            /// True only when an OnClick child exists and it has a destination set. For example, an
            /// OnClick with a null Destination gives false, and so does an empty slot.
            /// </summary>
            bool global::ServiceStudio.Model.Interfaces.IWidgetThatCanSubmit.CanSubmit
            {
                get
                {
                    return OnClick != null && OnClick.Destination != null;
                }
            }

            /// <summary>
            /// Creates a custom widget in this container from the descriptor, passing null as the
            /// third argument.
            /// </summary>
            ServiceStudio.PluginAPI.Model.UI.ICustomWidget ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget(ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
            {
                return PluginExtensions.CreateWidget(this, customObjectDescriptor, null);
            }

            /// <summary>
            /// Creates the requested widget type under this container through the legacy factory.
            /// </summary>
            WidgetType ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget<WidgetType>()
            {
                return LegacyWidgetFactory.CreateWidget<WidgetType>(this);
            }

            /// <summary>
            /// Indexes the child widgets directly, so an out-of-range index behaves as the
            /// ChildWidgets indexer does.
            /// </summary>
            global::ServiceStudio.PluginAPI.Model.UI.IWidget ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.GetChildAtIndex(int index)
            {
                return ChildWidgets[index];
            }

            /// <summary>
            /// Exposes the child widgets collection itself, typed as plugin widgets.
            /// </summary>
            System.Collections.Generic.IEnumerable<global::ServiceStudio.PluginAPI.Model.UI.IWidget> ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.Widgets => ChildWidgets;

            /// <summary>
            /// Straight pass-through to the model's Style property in both directions.
            /// </summary>
            string PluginAPI.Model.UI.Legacy.IContainer.Style
            {
                get
                {
                    return Style;
                }
                set
                {
                    Style = value;
                }
            }

            string PluginAPI.Model.UI.Legacy.IContainer.MarginTop
            {
                get
                {
                    return MarginTop;
                }
                // The setter does not assign MarginTop; it appends a declaration to CustomStyle.
                // For example, the value "10px" adds the HTML name of CssProperty.MarginTop
                // followed by ": 10px;". Each set appends again, so two sets leave two
                // declarations. The getter above reads MarginTop, which this setter leaves
                // unchanged.
                set
                {
                    CustomStyle += CssProperty.MarginTop.ToHtml() + ": " + value + ";";
                }
            }
        }
    }
}
