/*
 * Defines the event raised after a data action flow or screen data set fetches. It exposes
 * arguments, metadata, text resources and translations through the lifecycle-event API interface.
 * It also declares which child collections may hold which requested types. Constructors that take
 * a parent run OnAfterInit inside the object's write lock; the key-only and undo constructors skip
 * it. Verification adds a message when the destination flow refreshes the very data source that
 * owns this event. RefreshState drops the cached self-verify result whenever Destination was set,
 * so that check is redone against the new flow.
 */
using System.Linq;
using BridaNia.Model.Enumerations;

namespace ServiceStudio.Model {
    public static partial class NREvents {
        public sealed partial class OnAfterFetch {

            #region IUILifeCycleEvent

            /// <summary>
            /// The explicit interface members expose the model to the BridaNia API; Arguments is
            /// filtered with OfType so any child that is not an IArgument is silently dropped
            /// rather than failing a cast.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.IArgument> BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.Arguments => this.Arguments.OfType<BridaNia.Model.IArgument>();

            /// <summary>
            /// Builds a new sequence object on each read. It is given a getter for Metadata rather
            /// than the current collection, plus an identity mapping for items.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.Metadata => new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);

            /// <summary>
            /// Yields an empty sequence instead of null when the event has no text resources
            /// container.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.TextResources => TextResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();

            /// <summary>
            /// Delegates creation to ModelFactory with this event as the owner.
            /// </summary>
            T BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.CreateMetadata<T>(string name, string managedBy) => ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);

            /// <summary>
            /// Converts the API culture value to a CultureInfo before storing the translation.
            /// </summary>
            void BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

            /// <summary>
            /// Records the translation behaviour for the given text id on this event.
            /// </summary>
            void BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => this.CreateOrUpdateTranslationBehavior(id, behavior);

            #endregion

            #region Kind

            /// <summary>
            /// Returns the singleton kind shared by all instances of this event type.
            /// </summary>
            public sealed override AbstractClientSideEventKind AbstractClientSideEventKind => AbstractClientSideEventKind<Kind>.Instance;

            #endregion

            /// <summary>Parent of this element</summary>
            public new ServiceStudio.Model.Interfaces.IParent<OnAfterFetch> Parent => (ServiceStudio.Model.Interfaces.IParent<OnAfterFetch>)this.GetParent();

            #region Execute

            /// <summary>
            /// Hands the action both the typed parent and this event, so it can act on the owner as
            /// well.
            /// </summary>
            public override sealed void Execute(ParentDependentAction action) => action.Execute(this.Parent, this);

            #endregion

            #region Visitor Methods

            /// <summary>
            /// Accept from <see cref="OnAfterFetch"/> with <see cref="Visitor"/>
            /// </summary>
            /// <param name="visitor">The visitor</param>
            [System.Diagnostics.DebuggerNonUserCode]
            public override sealed void Accept(Visitor visitor) => visitor.Visit(this);

            /// <summary>
            /// Calls OnEnter from <see cref="OnAfterFetch"/> with <see cref="RecursiveVisitor"/>
            /// </summary>
            /// <param name="visitor">The visitor</param>
            [System.Diagnostics.DebuggerNonUserCode]
            protected override sealed ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);

            /// <summary>
            /// Calls OnExit from <see cref="OnAfterFetch"/> with <see cref="RecursiveVisitor"/>
            /// </summary>
            /// <param name="visitor">The visitor</param>
            [System.Diagnostics.DebuggerNonUserCode]
            protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);

            #endregion

            #region Child Collections Metadata

            /// <summary>
            /// Maps a requested child type to the collections that can hold it. Argument and the
            /// listed interfaces resolve to Arguments, and IIntermediateObject adds Metadata as
            /// well. Any other type yields nothing.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Method Style"
              , "CS8272"
              , Justification = "Action: The method's generic parameter should only be supplied or constrained by a delegate type or function pointer)"
              , Scope = "member"
              , Target = "ServiceStudio.Model.NREvents.OnAfterFetch.GetCollectionsThatMayHaveChildrenOfType<Type>()"
            )]
            public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                // The comparison is exact type equality, so a subclass of Argument does not match
                // here.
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

                // Reached only for unlisted types. Nothing has been yielded, so the caller sees an
                // empty sequence.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Returns the same mapping as GetCollectionsThatMayHaveChildrenOfType, case for case.
            /// Keep the two in step when a child type is added.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Method Style"
               , "CS8272"
               , Justification = "Action: The method's generic parameter should only be supplied or constrained by a delegate type or function pointer)"
               , Scope = "member"
               , Target = "ServiceStudio.Model.NREvents.OnAfterFetch.GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()"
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

                // Unlisted types fall through here with no collection yielded.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Collections that my contain children
            /// </summary>
            public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections {
                // Yields text resources, then Arguments, then Metadata, afresh on each
                // enumeration.
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AbstractLifecycleEvent.ArgumentsCollectionMetadata;
                    yield return AbstractLifecycleEvent.MetadataCollectionMetadata;
                }
            }
            #endregion  //Child Collections Metadata

            #region Constructors

            /// <summary>
            /// Regular constructor
            /// </summary>
            public OnAfterFetch(NRFlows.DataScreenActionFlow parent) : this((ServiceStudio.Model.Interfaces.IParent<OnAfterFetch>)parent) { }
            /// <summary>
            /// Regular constructor
            /// </summary>
            public OnAfterFetch(NRNodes.WebScreenDataSet parent) : this((ServiceStudio.Model.Interfaces.IParent<OnAfterFetch>)parent) { }

            /// <summary>
            /// Regular constructor
            /// </summary>
            public OnAfterFetch(ServiceStudio.Model.Interfaces.IParent<OnAfterFetch> parent) : base(((ServiceStudio.Model.Interfaces.IObject)parent).AsAbstractObject) { this.EnterWriteLock(); try { this.OnAfterInit(); } finally { this.ExitWriteLock(); } }
            /// <summary>
            /// Read only constructor
            /// </summary>
            private OnAfterFetch(BridaNia.ObjectKeys.ObjectKey key) : base(key) { }
            /// <summary>
            /// Constructor to use when you know the object key when you are creating<br/>
            /// WARN: To be used by ModelFactory
            /// </summary>
            [ModelAPIConstructor]
            internal OnAfterFetch(ServiceStudio.Model.Interfaces.IParent<OnAfterFetch> parent, BridaNia.ObjectKeys.ObjectKey key) : base(((ServiceStudio.Model.Interfaces.IObject)parent).AsAbstractObject, key) { this.EnterWriteLock(); try { this.OnAfterInit(); } finally { this.ExitWriteLock(); } }
            /// <summary>
            /// Undo constructor
            /// </summary>
            public OnAfterFetch(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) { }

            #endregion
            #region ScopeEntry

            /// <summary>
            /// Wraps this event in a scope entry with the given parent entry and context.
            /// </summary>
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) => new OnAfterFetchScopeEntry(parent, context, this);

            /// <summary>
            /// Supplies the cache of top-level scope entries specific to this event type.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() => new OnAfterFetchScopeCache(this);

            #endregion
            #region API Method Implementation

            /// <summary>
            /// A destination must be a ClientScreenActionFlow owned by this event's nearest
            /// AbstractWebInteractiveContentNode. Null or other types fail before the base checks
            /// run.
            /// </summary>
            public override bool IsValidDestination(ServiceStudio.Model.Interfaces.IDestination destination) {
                NRFlows.ClientScreenActionFlow actionFlow = destination as NRFlows.ClientScreenActionFlow;

                // can't be to a flow from another screen!
                if (actionFlow == null || actionFlow.Parent != this.FindParent<NRNodes.AbstractWebInteractiveContentNode>()) {
                    return false;
                }

                return base.IsValidDestination(destination);
            }
            #endregion

            #region Internal
            #region RefreshState

            /// <summary>
            /// After the base refresh, a Destination that was set invalidates the cached
            /// self-verify result, so InnerVerify's self-refresh check sees the new flow.
            /// </summary>
            internal override void RefreshState(ServiceStudio.Model.RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                if (wasSet(NREvents.AbstractClientSideEvent.DestinationPropertyMetadata)) {
                    this.InvalidateSelfVerifyCache();
                }
            }
            #endregion

            #region MessagesManager
            #region InnerVerify

            internal override void InnerVerify(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage) {
                base.InnerVerify(addMessage);

                // Flags a destination that contains, at any depth, a RefreshQuery targeting this
                // event's own parent. For example, an OnAfterFetch on data set A whose flow
                // refreshes A.
                if (this.Destination != null && this.Destination.AsAbstractObject.GetAllChildrenOfType<Nodes.RefreshQuery>().Any(node => node.Target == this.Parent)) {
                    // The message names this event by its safe display name and the parent by its
                    // name with its kind.
                    addMessage(new ServiceStudio.Verify.VerifyMessage(this, this.DestinationProperty.AsPropertyDescriptor, ServiceStudio.Verify.VerifyMessageId.SelfRefreshingAggregate, this.SafeDisplayName(), this.Parent.DisplayNameWithKind()));
                }
            }
            #endregion
            #endregion
            #endregion
        }
    }
}
