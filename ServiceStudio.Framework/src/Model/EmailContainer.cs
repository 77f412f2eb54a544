/*
 * Describes a container widget: which child collections it holds, how it is built under its
 * parents, how visitors dispatch on it and how it takes part in scope lookup.
 * GetCollectionsThatMayHaveChildrenOfTypeDirectly maps a requested child type to the collections
 * that can hold that type directly, and ChildCollections lists every collection the container
 * owns. The typed constructors all lead into one constructor that runs OnAfterInit under the write
 * lock. Visitor hooks dispatch through IEmailContainer. The scope members hide unnamed containers
 * and supply the container's own scope entry and scope cache.
 */
#pragma warning disable 1591

namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Undo;
    using ServiceStudio.Model.API;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Scope;
    
    public static partial class WebWidgets
    {
        public sealed partial class EmailContainer : AbstractContainer,
            BridaNia.Model.UI.IWidget,
            BridaNia.Model.IObject,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.UI.IWidgetSignature,
            BridaNia.Model.UI.Web.Widgets.IWebWidget,
            BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEmailContainer,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractContainer,
            ServiceStudio.Model.Interfaces.IHtmlElementWidget,
            ServiceStudio.Model.Interfaces.IWidget,
            ServiceStudio.Model.Interfaces.IContentObject,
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
            ServiceStudio.Model.HtmlModel.IHtmlElement,
            ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting,
            ServiceStudio.Model.Interfaces.IWidgetWithVisibility,
            ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
            ServiceStudio.Model.Interfaces.IContainerWidget,
            ServiceStudio.Model.Interfaces.IGridChildWidgetWithHeight,
            ServiceStudio.Model.Interfaces.IGridChildWidget,
            ServiceStudio.Model.Interfaces.IObjectWithSizeProperties,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget,
            ServiceStudio.Model.Interfaces.IAbstractServerWebWidget,
            ServiceStudio.Model.Interfaces.IServerWidget,
            ServiceStudio.Model.Interfaces.IAbstractWebWidget
        {
            // Tells callers which of this container's collections can hold an object of the
            // requested type as a direct child. The check is exact type identity, not
            // assignability: a type that derives from a listed one but is not listed itself
            // matches no branch. The method is an iterator, so none of its body runs until the
            // result is enumerated.
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Each branch yields its collections and then stops with yield break, so at most
                // one branch ever produces results and the fallback check at the end is not
                // reached. Most widget types and widget interfaces map only to
                // ChildWidgetsCollectionMetadata.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.AbstractWidget))
                {
                    // Widgets placed inside the container live in the child widgets collection.
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.ExtendedProperty))
                {
                    // Extended properties are kept apart from child widgets, so this request
                    // yields only the extended properties collection.
                    yield return AbstractContainer.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // This is the only branch that yields MetadataCollectionMetadata, from
                // AbstractNonReferenceWidget. It yields that collection first and then extended
                // properties, and the child widgets collection is not included. A caller asking
                // for IIntermediateObject therefore gets two collections and never searches child
                // widgets.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractContainer.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                // Objects that may contain JavaScript can be found in child widgets and in
                // extended properties, so this branch yields both, in that order.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield return AbstractContainer.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Objects with metadata are looked up both among child widgets and among extended
                // properties. Unlike the IIntermediateObject branch, this branch does not include
                // the metadata collection.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield return AbstractContainer.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferableWidget))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Referenceable elements may be child widgets or extended properties, so this
                // branch yields both collections.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield return AbstractContainer.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceParametersConsumer))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IValidationWidget))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidgetWithVariables))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Concrete web widget classes are matched by their exact class. A subclass of one
                // of these classes that is not listed falls through to the final check.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.AbstractSingleRecordTable))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.AbstractSubmitWidget))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.AbstractWebBlockInstance))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Button))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.ComboBox))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Container))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.CustomWidget))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.EditRecord))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Image))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.InlineExpression))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Input))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.InputFilename))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Link))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.ListBox))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.ListRecords))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Placeholder))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.ShowRecord))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.TableRecords))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.WebBlockInstance))
                {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched, after the enumeration has produced nothing.
                // The shown code passes the requested type to
                // CheckIfTypeIsInTypesForESpaceElementSelector and yields no collections.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            
            // Lists all five collections the container owns, always in the same order: text
            // resources, child widgets, extended properties, metadata, display.
            // TextResourcesCollectionMetadata and DisplayCollectionMetadata are never returned by
            // GetCollectionsThatMayHaveChildrenOfTypeDirectly, so they show up only in this full
            // listing.
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield return AbstractContainer.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractContainer.DisplayCollectionMetadata;
                }
            }
            
            // Each typed constructor fixes at compile time a kind of parent the container can be
            // created under, then casts it to IParent<AbstractTopLevelWidget> and passes it to the
            // shared constructor. The explicit cast is checked at run time, so a parent object
            // that does not implement that interface throws InvalidCastException before any base
            // initialisation runs.
            public EmailContainer(Nodes.AbstractWebContentNode parent, string name)
                : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
            {
            }
            
            public EmailContainer(CustomPlaceholderWidget parent, string name)
                : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
            {
            }
            
            public EmailContainer(AbstractCell parent, string name)
                : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
            {
            }
            
            public EmailContainer(AbstractContainer parent, string name)
                : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
            {
            }
            
            public EmailContainer(IfBranch parent, string name)
                : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
            {
            }
            
            // A list-of-records widget is an accepted parent, so the container can be created
            // inside it.
            public EmailContainer(ListRecords parent, string name)
                : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
            {
            }
            
            public EmailContainer(Link parent, string name)
                : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
            {
            }
            
            // An EmailLink parent goes through the same path as the other typed parents.
            public EmailContainer(EmailLink parent, string name)
                : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
            {
            }
            
            public EmailContainer(Placeholder parent, string name)
                : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
            {
            }
            
            public EmailContainer(PlaceholderArgument parent, string name)
                : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
            {
            }
            
            // The shared constructor for new containers: base(parent, name) attaches the object,
            // then OnAfterInit runs while the write lock is held.
            public EmailContainer(global::ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget> parent, string name)
                : base(parent, name)
            {
                EnterWriteLock();
                try
                {
                    // OnAfterInit must run after the base constructor has set parent and name, and
                    // inside the lock so that no reader sees a half-built object.
                    OnAfterInit();
                }
                finally
                {
                    // Runs in finally, so the lock is released even if OnAfterInit throws.
                    // Otherwise the lock would stay held by a constructor that never finished.
                    ExitWriteLock();
                }
            }
            
            // Builds the object from only an object key. Unlike the public constructors, it takes
            // no lock and does not call OnAfterInit.
            private EmailContainer(BridaNia.ObjectKeys.ObjectKey key) : base(key) { }
            
            // Used by the model API to create a container with a key chosen by the caller. Like
            // the public constructor, it runs OnAfterInit under the write lock.
            [ModelAPIConstructor]
            internal EmailContainer(ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key, string name)
                : base(parent, key, name)
            {
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            
            // Rebuilds the object from an undo deserializer. The shown body takes no lock and does
            // not call OnAfterInit; all the work is left to the base constructor.
            public EmailContainer(ServiceStudio.Undo.IUndoDeserializer reader)
                : base(reader)
            {
            }
            
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                // The cast to IEmailContainer makes the compiler pick the visitor overload for
                // that interface instead of one for a base type.
                visitor.Visit((IEmailContainer)this);
            }
            
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                // Returns the visitor's own VisitorResult for entering this container. This is the
                // IEmailContainer overload, chosen by the cast.
                return visitor.OnEnter((IEmailContainer)this);
            }
            
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                // Matches CallOnEnterOfVisitor, so enter and exit calls reach the same interface
                // overload.
                visitor.OnExit((IEmailContainer)this);
            }
            
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                // A container whose Name.IsEmpty() reports empty is left out of scope. Neither
                // context nor the property being edited affects the outcome.
                return Name.IsEmpty();
            }
            
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // Each call builds a new EmailContainerScopeEntry that holds the given parent
                // entry, the context and this container.
                return new EmailContainerScopeEntry(parent, context, this);
            }
            
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // The cache is tied to this container instance and is created here when the base
                // class asks for one.
                return new EmailContainerScopeCache(this);
            }
            
            // Style queries on this widget are answered by StylePropertyDescriptor.
            public override PropertyDescriptor GetStyleProperty()
            {
                return StylePropertyDescriptor;
            }
        }
    }
}
