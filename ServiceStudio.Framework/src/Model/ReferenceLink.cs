/*
 * Models a reference link widget that renders as an HTML "a" element and owns an ordered
 * collection of top-level reference widgets as its children. Every constructor first sets the
 * child collection to an empty sequence, and the parent-linked constructors then run OnAfterInit
 * under the object's write lock. Adding or removing a child changes the collection inside the
 * owning eSpace's scope-cache change block, then raises the after-child hook and a collection
 * update notification. Binary, XML and undo serialization read or write the same child collection,
 * gated by its shared metadata. Visitors see the widget as an ILink, and its property descriptor
 * list is built once and shared by all instances.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using C5;
    using BridaNia.ObjectKeys;
    using BridaNia.Internal.Db;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Web.Widgets;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Model.Interfaces;
    using BridaNia.RuntimeCommon;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Serialization;
    using BridaNia.Model.Implementation;

    public static partial class WebWidgets
    {
        public sealed partial class ReferenceLink : AbstractReferenceSubmitWidget, ILink, ILinkWidgetSignature, ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>
        {
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            public static readonly CollectionMetadata ChildWidgetsCollectionMetadata;
            static ReferenceLink()
            {
                // Built once for the type in the static constructor, this metadata identifies the
                // child collection by CollectionIndex.ChildWidgets under the name "Widgets" and
                // passes AbstractReferenceTopLevelWidgetKind as its element kind; later code
                // compares against this exact instance.
                ChildWidgetsCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ChildWidgets, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(WebWidgets.AbstractReferenceTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);
            }

            void ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>.AddChild(WebWidgets.AbstractReferenceTopLevelWidget child, bool isLazyLoading)
            {
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    // Constructors leave ChildWidgets as an empty sequence, so the collection goes
                    // through Collections.Initialize before each add, inside the block that tells
                    // the eSpace its scope caches are affected.
                    this.ChildWidgets = Collections.Initialize(this.ChildWidgets, this, ChildWidgetsCollectionMetadata);
                    // AndCheckResult checks the boolean result of Add instead of silently
                    // discarding it.
                    this.ChildWidgets.Add(child).AndCheckResult();
                });
                // The hook and the notification run only after the scope-cache change block has
                // returned. Here the child hook fires before the collection notification, which is
                // the reverse of RemoveChild.
                this.OnAfterChildAdded(child);
                this.OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
            }

            void ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>.RemoveChild(WebWidgets.AbstractReferenceTopLevelWidget child)
            {
                // The index is captured before removal, so OnAfterChildRemoved receives the
                // child's former position. For example, removing the third child passes 2.
                // AndCheckResult checks the IndexOf result first.
                var indexInParent = this.ChildWidgets.IndexOf(child).AndCheckResult();
                // Removal always passes false for the lazy-loading flag, unlike AddChild, which
                // forwards its caller's value.
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    this.ChildWidgets.RemoveAt(indexInParent);
                });
                this.OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
                this.OnAfterChildRemoved(child, indexInParent);
            }

            void ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>.OnChildUpdate(WebWidgets.AbstractReferenceTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // The original change metadata and its owner are forwarded, so the collection
                // notification carries which nested property changed, along with the
                // change-tracking flag.
                this.OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }

            /// <summary>
            /// The child argument is not used, because every child of this widget lives in the
            /// single ChildWidgets collection.
            /// </summary>
            ServiceStudio.Model.CollectionMetadata ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>.GetChildCollectionMetadata(WebWidgets.AbstractReferenceTopLevelWidget child)
            {
                return ChildWidgetsCollectionMetadata;
            }

            ISSCollection<WebWidgets.AbstractReferenceTopLevelWidget> ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>.GetChildCollection(WebWidgets.AbstractReferenceTopLevelWidget child)
            {
                // Returns the live collection, not a copy.
                return ChildWidgets;
            }

            public override global::ServiceStudio.Model.CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Any kind deriving from AbstractReferenceTopLevelWidgetKind maps to the child
                // widget collection. Other kinds are resolved by the base class.
                if (kind is AbstractReferenceTopLevelWidgetKind)
                {
                    return ChildWidgetsCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }



            #region Constructors

            /// <summary>
            /// Each typed parent constructor casts its argument to the generic IParent interface
            /// and delegates to the constructor that runs OnAfterInit.
            /// </summary>
            public ReferenceLink(ReferenceWebBlock parent)
                : this((IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceLink(WebWidgets.ReferenceCustomPlaceholderWidget parent)
                : this((IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceLink(WebWidgets.AbstractReferenceCell parent)
                : this((IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceLink(WebWidgets.AbstractReferenceContainer parent)
                : this((IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceLink(WebWidgets.ReferenceIfBranch parent)
                : this((IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceLink(WebWidgets.ReferenceListRecords parent)
                : this((IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceLink(WebWidgets.ReferenceLink parent)
                : this((IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceLink(WebWidgets.ReferenceEmailLink parent)
                : this((IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceLink(WebWidgets.ReferencePlaceholder parent)
                : this((IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceLink(WebWidgets.ReferencePlaceholderArgument parent)
                : this((IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceLink(IParent<WebWidgets.AbstractReferenceTopLevelWidget> parent)
                :
                    base(parent)
            {
                // The collection is made non-null before OnAfterInit runs, so initialization code
                // can read ChildWidgets.
                _childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();

                // The write lock is held for the whole of OnAfterInit and is released in finally,
                // even if initialization throws.
                this.EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// This key-only constructor sets up the empty collection but skips OnAfterInit and the
            /// write lock.
            /// </summary>
            private ReferenceLink(ObjectKey key)
                :
                    base(key)
            {
                _childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();
            }

            [ModelAPIConstructor]
            internal ReferenceLink(IParent<WebWidgets.AbstractReferenceTopLevelWidget> parent, ObjectKey key)
                :
                    base(parent, key)
            {
                // Same sequence as the parent-only constructor, with the object key passed through
                // to the base.
                _childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();

                this.EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            // Constructor for Undo support
            public ReferenceLink(IUndoDeserializer reader)
                :
                    base(reader)
            {
                _childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();

                // The children are read after base(reader) has consumed its part, matching the
                // order in which Serialize writes base data before the child collection.
                reader.Read<ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget>>(out _childWidgets);
                // A null read result is replaced with an empty sequence, so later code never sees
                // a null collection.
                if (_childWidgets == null)
                {
                    _childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();
                }
            }


            #endregion

            #region Serialization

            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                // The children are written only when the writer accepts this collection's
                // metadata.
                if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata))
                {
                    writer.Write((ISSCollection<WebWidgets.AbstractReferenceTopLevelWidget>)(this.ChildWidgets));
                }
            }

            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ChildWidgetsCollectionMetadata))
                {
                    // Children are loaded by the collection's index, not by its name.
                    loader.LoadChildren(this, ChildWidgetsCollectionMetadata.Index);
                }
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata))
                {
                    // The current count is passed with the collection.
                    saver.SaveChildren(this, ChildWidgetsCollectionMetadata, this.ChildWidgets, this.ChildWidgets.Count);
                }
            }

            #endregion

            #region Visitor

            [DebuggerNonUserCode()]
            public override sealed void Accept(WidgetVisitor visitor)
            {
                // The cast to ILink selects the visitor overload for links rather than a more
                // general widget overload.
                visitor.Visit((ILink)this);
            }

            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                // The enter and exit callbacks of recursive visitors also use the ILink overloads,
                // so both ends of a traversal treat this widget as a link.
                return visitor.OnEnter((ILink)this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit((ILink)this);
            }



            #endregion



            [DebuggerNonUserCode()]
            public override string HtmlTag
            {
                [DebuggerNonUserCode()]
                get { return "a"; }
            }


            protected override void InnerOnAfterCollectionUpdate(global::ServiceStudio.Model.CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                // The metadata is matched by instance. Only changes to the child widget collection
                // trigger OnWidgetCollectionUpdated, after the base handling has run.
                if (collection == ChildWidgetsCollectionMetadata)
                {
                    this.OnWidgetCollectionUpdated(reason);
                }
            }

            public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // Each call creates a new scope entry that wraps this widget under the given
                // parent entry and context.
                return new ReferenceLinkScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // Supplies a link-specific cache for the top-level scope entries.
                return new ReferenceLinkScopeCache(this);
            }

            #region Properties

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // The list is created on first read and then shared by all ReferenceLink
                    // instances through the static field. It holds one descriptor, for the
                    // ChildWidgets collection.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>{
                            new ChildrenWrapperPropertyDescriptor(ChildWidgetsCollectionMetadata.Index, "ChildWidgets"),
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object makes the first build of the shared lists happen
                    // once, even when several threads read this property at the same time.
                    lock (typeof(ReferenceLink))
                    {
                        if (inheritedProperties == null)
                        {
                            // inheritedProperties is created empty here. Inherited descriptors
                            // therefore add nothing, and the combined list starts with just the
                            // ChildWidgets descriptor.
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // CustomizePropertiesOrder reorders the combined list once. Every
                            // later call returns that cached, already ordered list.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            public override PropertyDescriptor GetStyleProperty()
            {
                // The style descriptor is shared with
                // AbstractReferenceTopLevelWidgetWithParentEditRecord, so this widget's style
                // property uses the same descriptor instance.
                return WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor;
            }


            #endregion
        }
    }
}
