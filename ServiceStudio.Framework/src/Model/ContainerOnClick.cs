/*
 * Defines the click event model object attached to a Container widget. Its IBuiltinEvent members
 * adapt inherited arguments, metadata, text resources and translation calls to the BridaNia
 * interfaces, and the IOnClick destination maps onto the typed Destination property. Visitors,
 * parent-dependent actions and scope requests receive container-specific overloads and scope
 * types, and the public constructor runs OnAfterInit under the write lock.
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

namespace ServiceStudio.Model
{
    public static partial class WebWidgetEvents
    {
        public sealed partial class ContainerOnClick : AbstractBuiltinAjaxEvent, IBuiltinEvent, IOnClick
        {
            /// <summary>
            /// Filters the inherited Arguments to items implementing the BridaNia IArgument
            /// interface; items of other types are dropped rather than causing an exception.
            /// </summary>
            IEnumerable<BridaNia.Model.IArgument> IBuiltinEvent.Arguments => Arguments.OfType<BridaNia.Model.IArgument>();

            /// <summary>
            /// Builds a new wrapper on every access, handing it a function that reads this.Metadata
            /// and an identity conversion from AbstractMetadata to IMetadata.
            /// </summary>
            global::BridaNia.Model.ISequence<global::BridaNia.Model.IMetadata> IBuiltinEvent.Metadata => new API.SequenceOfModelObjects<global::BridaNia.Model.IMetadata, AbstractMetadata>(
                                                             () => this.Metadata,
                                                             c => c
                                                             );

            /// <summary>
            /// When TextResources is null, an empty sequence is returned so callers never need a
            /// null check.
            /// </summary>
            IEnumerable<global::BridaNia.Model.ITextResource> IBuiltinEvent.TextResources => TextResources?.Resources ?? global::System.Linq.Enumerable.Empty<global::BridaNia.Model.ITextResource>();

            T IBuiltinEvent.CreateMetadata<T>(string name, string managedBy)
            {
                // The factory receives this event, a null second argument and the given name and
                // managedBy values.
                return API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void IBuiltinEvent.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                // Converts the platform Culture to a CultureInfo before delegating to the
                // inherited translation method.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void IBuiltinEvent.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            BridaNia.Model.IObject IOnClick.Destination
            {
                get { return (BridaNia.Model.IObject)Destination; }
                // Values from the IOnClick interface go through TryCast to
                // IExecutableWebDestination, with Destination passed along as the property name.
                set { Destination = this.TryCast<IExecutableWebDestination>(value, "Destination"); }
            }

            public sealed override AbstractBuiltinAjaxEventKind AbstractBuiltinAjaxEventKind => AbstractBuiltinAjaxEventKind<Kind>.Instance;

            /// <summary>
            /// Casts the generic parent to Container; a parent of any other type raises
            /// InvalidCastException when this is read.
            /// </summary>
            public WebWidgets.Container Parent => (WebWidgets.Container)GetParent();

            public sealed override void Execute(ParentDependentAction action)
            {
                // Hands the action both the typed Container parent and this event.
                action.Execute(Parent, this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

            /// <summary>
            /// Type here is the generic type parameter, not System.Type. As an iterator, nothing
            /// runs until the result is enumerated. Only IIntermediateObject yields two
            /// collections, metadata then arguments; the other listed types yield the arguments
            /// collection alone, and the text-resources collection is never returned here.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.Argument))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else
                {
                    // For any unlisted type no collection is yielded and the type is handed to
                    // CheckIfTypeIsInTypesForESpaceElementSelector instead.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            /// <summary>
            /// Gives, for each type tested, exactly the same collections in the same order as
            /// GetCollectionsThatMayHaveChildrenOfType.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.Argument))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else
                {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Lists the three child collections in a fixed order: text resources, arguments, then
            /// metadata.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                    yield return AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
                }
            }

            static ContainerOnClick()
            {
            }

            public ContainerOnClick(WebWidgets.Container parent)
                : this((IParent<WebWidgetEvents.ContainerOnClick>)parent)
            {
            }

            /// <summary>
            /// The base constructor receives the parent's AsAbstractObject view; OnAfterInit then
            /// runs while the write lock is held.
            /// </summary>
            [ModelAPIConstructorAttribute]
            public ContainerOnClick(IParent<WebWidgetEvents.ContainerOnClick> parent)
                : base(parent.AsAbstractObject)
            {
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    // Runs in finally so the lock is released even when OnAfterInit throws.
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Builds the object from an existing ObjectKey only, without running OnAfterInit or
            /// taking the write lock.
            /// </summary>
            private ContainerOnClick(ObjectKey key)
                : base(key)
            {
            }

            /// <summary>
            /// Restores the object from an undo reader; unlike the parent constructor it does not
            /// call OnAfterInit.
            /// </summary>
            public ContainerOnClick(IUndoDeserializer reader) : base(reader)
            {
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // Creates a fresh scope entry on each call, tied to the given parent entry and
                // context.
                return new ContainerOnClickScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // Creates a new cache object on each call, choosing the container-specific cache
                // type.
                return new ContainerOnClickScopeCache(this);
            }
        }
    }
}
