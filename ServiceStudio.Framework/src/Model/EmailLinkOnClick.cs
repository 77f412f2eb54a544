/*
 * Defines the click event model object attached to an EmailLink widget, built on the submit-widget
 * click event base. Its IBuiltinEvent members adapt inherited arguments, metadata, text resources
 * and translation calls to the BridaNia interfaces, while visitors, parent-dependent actions and
 * scope lookups receive EmailLink-specific types. The request method is fixed: GetMethod always
 * answers POST, and asking for the method's property descriptor throws, so no editable method
 * property exists here.
 */
using System.Linq;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI.Web.Events;

using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;

namespace ServiceStudio.Model
{
    public static partial class WebWidgetEvents
    {
        public sealed partial class EmailLinkOnClick : AbstractSubmitWidgetOnClickEvent, IBuiltinEvent
        {
            /// <summary>
            /// OfType keeps only items that implement IArgument and casts them to it.
            /// </summary>
            IEnumerable<BridaNia.Model.IArgument> IBuiltinEvent.Arguments => Arguments.OfType<BridaNia.Model.IArgument>();

            /// <summary>
            /// A new SequenceOfModelObjects is created on every call; the identity lambda c =&gt; c
            /// suffices because each AbstractMetadata item converts directly to IMetadata.
            /// </summary>
            global::BridaNia.Model.ISequence<global::BridaNia.Model.IMetadata> IBuiltinEvent.Metadata => new API.SequenceOfModelObjects<global::BridaNia.Model.IMetadata, AbstractMetadata>(
                                                             () => this.Metadata,
                                                             c => c
                                                             );

            /// <summary>
            /// The null-conditional and null-coalescing pair turn a missing TextResources object
            /// into an empty sequence.
            /// </summary>
            IEnumerable<global::BridaNia.Model.ITextResource> IBuiltinEvent.TextResources => TextResources?.Resources ?? global::System.Linq.Enumerable.Empty<global::BridaNia.Model.ITextResource>();

            T IBuiltinEvent.CreateMetadata<T>(string name, string managedBy)
            {
                // Creates metadata of type T through the model factory, passing this event first
                // and null as the second argument.
                return API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void IBuiltinEvent.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                // Only the culture is converted, via ToCultureInfo; id and value pass through
                // unchanged.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void IBuiltinEvent.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary>
            /// Kind is reported through the submit-widget event kind hierarchy, using the Instance
            /// of the generic kind closed over this class's Kind type.
            /// </summary>
            public sealed override AbstractSubmitWidgetOnClickEventKind AbstractSubmitWidgetOnClickEventKind => AbstractSubmitWidgetOnClickEventKind<Kind>.Instance;

            /// <summary>
            /// Parent is expected to be an EmailLink; other parent types fail with
            /// InvalidCastException when this property is read.
            /// </summary>
            public WebWidgets.EmailLink Parent => (WebWidgets.EmailLink)GetParent();

            public sealed override void Execute(ParentDependentAction action)
            {
                // The action receives the EmailLink parent and this event together.
                action.Execute(Parent, this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

            /// <summary>
            /// The generic parameter named Type shadows System.Type within this method. Arguments
            /// are reported from the submit-widget base class's collection metadata;
            /// IIntermediateObject additionally reports the metadata collection ahead of it. Being
            /// an iterator, the method defers all checks until enumeration.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.Argument))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                }
                else
                {
                    // Unlisted types yield an empty result after
                    // CheckIfTypeIsInTypesForESpaceElementSelector has been called on them.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            /// <summary>
            /// Mirrors GetCollectionsThatMayHaveChildrenOfType branch for branch, so both answer
            /// identically for this event.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.Argument))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                }
                else
                {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Order is text resources, arguments, metadata; arguments come from the
                    // submit-widget base metadata.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                    yield return AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
                }
            }

            static EmailLinkOnClick()
            {
            }

            /// <summary>
            /// Overload that casts the EmailLink to IParent of EmailLinkOnClick and reuses the
            /// constructor below.
            /// </summary>
            public EmailLinkOnClick(WebWidgets.EmailLink parent)
                : this((IParent<WebWidgetEvents.EmailLinkOnClick>)parent)
            {
            }

            /// <summary>
            /// Creation from a parent: the base receives AsAbstractObject, and OnAfterInit is
            /// called between EnterWriteLock and ExitWriteLock.
            /// </summary>
            [ModelAPIConstructorAttribute]
            public EmailLinkOnClick(IParent<WebWidgetEvents.EmailLinkOnClick> parent)
                : base(parent.AsAbstractObject)
            {
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    // The finally block ensures the lock is exited even if initialization throws.
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Private key-based constructor that skips initialization and locking entirely.
            /// </summary>
            private EmailLinkOnClick(ObjectKey key)
                : base(key)
            {
            }

            /// <summary>
            /// Undo restoration path; no OnAfterInit call is made after the base reader
            /// constructor.
            /// </summary>
            public EmailLinkOnClick(IUndoDeserializer reader) : base(reader)
            {
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // Each call returns a new EmailLinkOnClickScopeEntry bound to the supplied parent
                // and context.
                return new EmailLinkOnClickScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // Supplies an EmailLink-specific scope cache built around this event.
                return new EmailLinkOnClickScopeCache(this);
            }

            public override BridaNia.Model.Implementation.Enumerations.Method GetMethod()
            {
                // The method is fixed to POST regardless of any other property of this event.
                return BridaNia.Model.Implementation.Enumerations.Method.POST;
            }

            public override PropertyDescriptors.PropertyDescriptor GetMethodPropertyDescriptor()
            {
                // This event has no method property descriptor, so any call throws
                // InvalidOperationException; GetMethod alone reports the method.
                throw new InvalidOperationException();
            }
        }
    }
}
