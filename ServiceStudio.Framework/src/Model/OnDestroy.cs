/*
 * Gives the destroy event of a screen or block its API surface. The explicit interface members
 * forward arguments, metadata, text resources and translations to the model, while Execute and the
 * visitor hooks dispatch on the concrete type. Its parent is read as an
 * AbstractWebInteractiveContentNode. The child-collection methods map a requested child type to
 * the Arguments and Metadata collection metadata and yield nothing for unlisted types.
 */
using System.Linq;
using BridaNia.Model.Enumerations;

namespace ServiceStudio.Model {
    public static partial class NREvents {
        public sealed partial class OnDestroy {
            #region Kind

            #endregion

            #region IUILifeCycleEvent

            /// <summary>
            /// Exposes only children that implement IArgument; other entries are filtered out.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.IArgument> BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.Arguments => this.Arguments.OfType<BridaNia.Model.IArgument>();

            /// <summary>
            /// Creates a new sequence object on each read, from a getter for Metadata and an
            /// identity item mapping.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.Metadata => new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);

            /// <summary>
            /// Falls back to an empty sequence when there is no text resources container.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.TextResources => TextResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();

            /// <summary>
            /// Delegates creation to ModelFactory with this event as the owner.
            /// </summary>
            T BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.CreateMetadata<T>(string name, string managedBy) => ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);

            /// <summary>
            /// Converts the culture value to a CultureInfo before delegating.
            /// </summary>
            void BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

            /// <summary>
            /// Stores the translation behaviour for the given text id.
            /// </summary>
            void BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => this.CreateOrUpdateTranslationBehavior(id, behavior);

            #endregion

            #region Kind

            /// <summary>
            /// Returns the singleton kind shared by all OnDestroy instances. Unlike OnAfterFetch,
            /// this class overrides the lifecycle-event kind.
            /// </summary>
            public sealed override AbstractLifecycleEventKind AbstractLifecycleEventKind => AbstractLifecycleEventKind<Kind>.Instance;

            #endregion

            /// <summary>Parent of this element</summary>
            public new NRNodes.AbstractWebInteractiveContentNode Parent => (NRNodes.AbstractWebInteractiveContentNode)this.GetParent();

            #region Execute

            /// <summary>
            /// The Parent property casts explicitly, so a parent of any other type throws an
            /// InvalidCastException before the action runs.
            /// </summary>
            public override sealed void Execute(ParentDependentAction action) => action.Execute(this.Parent, this);

            #endregion

            #region Visitor Methods

            /// <summary>
            /// Accept from <see cref="OnDestroy"/> with <see cref="Visitor"/>
            /// </summary>
            /// <param name="visitor">The visitor</param>
            [System.Diagnostics.DebuggerNonUserCode]
            public override sealed void Accept(Visitor visitor) => visitor.Visit(this);

            /// <summary>
            /// Calls OnEnter from <see cref="OnDestroy"/> with <see cref="RecursiveVisitor"/>
            /// </summary>
            /// <param name="visitor">The visitor</param>
            [System.Diagnostics.DebuggerNonUserCode]
            protected override sealed ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);

            /// <summary>
            /// Calls OnExit from <see cref="OnDestroy"/> with <see cref="RecursiveVisitor"/>
            /// </summary>
            /// <param name="visitor">The visitor</param>
            [System.Diagnostics.DebuggerNonUserCode]
            protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);

            #endregion

            #region Child Collections Metadata

            /// <summary>
            /// Argument and four interfaces map to Arguments, and IIntermediateObject maps to
            /// Arguments and Metadata. The checks use exact type equality, so derived types do not
            /// match.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Method Style"
              , "CS8272"
              , Justification = "Action: The method's generic parameter should only be supplied or constrained by a delegate type or function pointer)"
              , Scope = "member"
              , Target = "ServiceStudio.Model.NREvents.OnDestroy.GetCollectionsThatMayHaveChildrenOfType<Type>()"
            )]
            public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                if (typeof(Type) == typeof(Argument)) {
                    yield return AbstractLifecycleEvent.ArgumentsCollectionMetadata;
                    yield break;
                }

                // This is the only request answered with two collections; Arguments comes before
                // Metadata.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return AbstractLifecycleEvent.ArgumentsCollectionMetadata;
                    yield return AbstractLifecycleEvent.MetadataCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return AbstractLifecycleEvent.ArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return AbstractLifecycleEvent.ArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                    yield return AbstractLifecycleEvent.ArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return AbstractLifecycleEvent.ArgumentsCollectionMetadata;
                    yield break;
                }

                // Unlisted types get no collection from this method.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Mirrors the method above case for case. Keep the two in step when a child type is
            /// added.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Method Style"
               , "CS8272"
               , Justification = "Action: The method's generic parameter should only be supplied or constrained by a delegate type or function pointer)"
               , Scope = "member"
               , Target = "ServiceStudio.Model.NREvents.OnDestroy.GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()"
            )]
            public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if (typeof(Type) == typeof(Argument)) {
                    yield return AbstractLifecycleEvent.ArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return AbstractLifecycleEvent.ArgumentsCollectionMetadata;
                    yield return AbstractLifecycleEvent.MetadataCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return AbstractLifecycleEvent.ArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return AbstractLifecycleEvent.ArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                    yield return AbstractLifecycleEvent.ArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return AbstractLifecycleEvent.ArgumentsCollectionMetadata;
                    yield break;
                }

                // Same fall-through as the indirect lookup: nothing is yielded.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            #endregion  //Child Collections Metadata
        }
    }
}
