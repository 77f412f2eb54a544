/*
 * Models four client-side lifecycle events, OnDestroy, OnInitialize, OnParametersChanged and
 * OnReady, as nested sealed subclasses of AbstractLifecycleEvent, each built under a parent node.
 * Each one declares its text-resource, argument and metadata child collections in a fixed order.
 * Each also builds itself under its parent while holding the write lock around OnAfterInit, hands
 * out its own scope entry and scope cache, and formats the help text for its client action. The
 * last three also adapt their collections to the IUILifeCycleEvent interface, route visitors and
 * parent-dependent actions to their concrete type, and map a requested child type to the
 * collections that may hold it.
 */
namespace ServiceStudio.Model {
    public static partial class NREvents {
        public sealed partial class OnDestroy : NREvents.AbstractLifecycleEvent, BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature {
            /// <summary>
            /// Lists the child collections in a fixed order: text resources, then arguments, then
            /// metadata. The getter is an iterator, so every enumeration starts over and nothing is
            /// cached between calls.
            /// </summary>
            public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                    yield return NREvents.AbstractClientSideEvent.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// An explicit static constructor, even an empty one, keeps the type from being marked
            /// beforefieldinit, so static initialization runs exactly at first use of the type.
            /// </summary>
            static OnDestroy() {
            }

            /// <summary>
            /// Casts the node to IParent&lt;OnDestroy&gt; and chains to the constructor below; the
            /// explicit cast throws InvalidCastException if the node does not implement that
            /// interface, before any base construction happens.
            /// </summary>
            public OnDestroy(NRNodes.AbstractWebInteractiveContentNode parent) : this (((ServiceStudio.Model.Interfaces.IParent<NREvents.OnDestroy>)(parent))) {
            }

            /// <summary>
            /// Passes the parent's AbstractObject view to the base constructor, then runs
            /// OnAfterInit while holding this object's write lock.
            /// </summary>
            public OnDestroy(ServiceStudio.Model.Interfaces.IParent<NREvents.OnDestroy> parent) : base (((ServiceStudio.Model.Interfaces.IObject)(parent)).AsAbstractObject) {
                // The lock is taken before the try, so the finally block only releases a lock that
                // was actually acquired.
                EnterWriteLock();
                try {
                    OnAfterInit();
                }
                finally {
                    // Runs even when OnAfterInit throws, so a failing initialization does not
                    // leave the write lock held.
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Builds the object from a key alone, with no parent argument; unlike the parent
            /// constructors it takes no lock and does not call OnAfterInit.
            /// </summary>
            private OnDestroy(BridaNia.ObjectKeys.ObjectKey key) : base (key) {
            }

            /// <summary>
            /// Same as the parent constructor, but also hands an existing ObjectKey to the base so
            /// the object is created with that key; OnAfterInit still runs under the write lock.
            /// </summary>
            [ModelAPIConstructor()]
            internal OnDestroy(ServiceStudio.Model.Interfaces.IParent<NREvents.OnDestroy> parent, BridaNia.ObjectKeys.ObjectKey key) : base (((ServiceStudio.Model.Interfaces.IObject)(parent)).AsAbstractObject, key) {
                // Locking mirrors the public constructor, so both parent-based construction paths
                // initialize under the same guard.
                EnterWriteLock();
                try {
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Undo path: only forwards the reader to the base constructor, without taking the lock
            /// or calling OnAfterInit.
            /// </summary>
            public OnDestroy(ServiceStudio.Undo.IUndoDeserializer reader) : base (reader) {
            }

            /// <summary>
            /// Creates a fresh OnDestroyScopeEntry on every call, linking it to the given parent
            /// entry and context; entries are not reused between calls.
            /// </summary>
            public override sealed ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
                return new ServiceStudio.Model.NREvents.OnDestroy.OnDestroyScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Returns a new OnDestroyScopeCache bound to this event; each call builds a separate
            /// cache.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
                return new ServiceStudio.Model.NREvents.OnDestroy.OnDestroyScopeCache(this);
            }

            /// <summary>
            /// Formats the help text with the display name of the parent's object kind in place of
            /// {0}: for a kind displaying as Screen, the first sentence reads "This action will run
            /// when this Screen is being destroyed". GetParent() must not return null here, or the
            /// member access throws NullReferenceException. Paragraphs are separated by CRLF pairs
            /// and the text ends with a link element.
            /// </summary>
            public override string GetEventCommentForClientAction() {
                return BridaNia.RuntimeCommon.StringUtils.F("This action will run when this {0} is being destroyed, i.e., before leaving the screen.\r\n" +
                        "\r\n" +
                        "You can use it to avoid leaving any footprint in the application (e.g. remove event listeners).\r\n" +
                        "\r\n" +
                        "<a href=\"30095\">Check the online help for examples and more information.</a>", GetParent().AbstractObjectKind.DisplayName);
            }
        }

        public sealed partial class OnInitialize : NREvents.AbstractLifecycleEvent, BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature {
            /// <summary>
            /// Exposes Arguments through the interface by filtering with OfType, so an element that
            /// is not an IArgument is skipped instead of causing a cast error; the filter is lazy
            /// and runs again on each enumeration.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.IArgument> BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.Arguments {
                get {
                    return System.Linq.Enumerable.OfType<BridaNia.Model.IArgument>(this.Arguments);
                }
            }

            /// <summary>
            /// Wraps the metadata collection in a SequenceOfModelObjects. It receives a delegate
            /// that reads this.Metadata rather than the collection object itself, together with a
            /// converter that casts each AbstractMetadata to IMetadata.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.Metadata {
                get {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(delegate() {
                        return this.Metadata;
                    }, ((AbstractMetadata c) => ((BridaNia.Model.IMetadata)(c))));
                }
            }

            /// <summary>
            /// Never returns null: if TextResources is null, or its Resources is null, the
            /// null-conditional and ?? operators yield an empty sequence instead.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.TextResources {
                get {
                    System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> value = this.TextResources?.Resources;
                    return (value ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>());
                }
            }

            /// <summary>
            /// Delegates creation to ModelFactory.Create&lt;T&gt;, with this event as the first
            /// argument, null as the second, the name as the third, and managedBy wrapped as the
            /// only element of an object array.
            /// </summary>
            T BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.CreateMetadata<T>(string name, string managedBy) {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, new object[] {
                        managedBy});
            }

            /// <summary>
            /// Converts the interface's Culture enumeration value to a CultureInfo before calling
            /// the class's own CreateOrUpdateTranslation, which takes that type; id and value pass
            /// through unchanged.
            /// </summary>
            void BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
                this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            /// <summary>
            /// Forwards to CreateOrUpdateTranslationBehavior; the interface and class method names
            /// differ but id and behavior pass through unchanged.
            /// </summary>
            void BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary>
            /// Returns the Instance read through AbstractLifecycleEventKind closed over
            /// OnInitialize.Kind, so the kind is chosen by the nested Kind type argument rather
            /// than by any instance state.
            /// </summary>
            public override sealed NREvents.AbstractLifecycleEventKind AbstractLifecycleEventKind {
                get {
                    return NREvents.AbstractLifecycleEventKind<NREvents.OnInitialize.Kind>.Instance;
                }
            }

            /// <summary>
            /// Casts the result of GetParent() to AbstractWebInteractiveContentNode; a parent of
            /// any other type throws InvalidCastException on access, while a null parent comes back
            /// as null.
            /// </summary>
            public NRNodes.AbstractWebInteractiveContentNode Parent {
                get {
                    return ((NRNodes.AbstractWebInteractiveContentNode)(this.GetParent()));
                }
            }

            /// <summary>
            /// Passes the typed parent and this event to the action with OnInitialize as the type
            /// argument, so the action sees both the concrete event type and its parent.
            /// </summary>
            public override sealed void Execute(ParentDependentAction action) {
                action.Execute<ServiceStudio.Model.NREvents.OnInitialize>(this.Parent, this);
            }

            /// <summary>
            /// Double dispatch: here this has static type OnInitialize, so overload resolution
            /// binds the visitor's Visit overload for that type. DebuggerNonUserCode makes the
            /// debugger step over these dispatch members.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public override sealed void Accept(Visitor visitor) {
                visitor.Visit(this);
            }

            /// <summary>
            /// Same dispatch for a recursive visitor's entry step; the VisitorResult from OnEnter
            /// is returned to the caller unchanged.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Exit-step counterpart of the method above; OnExit returns nothing, so it is called
            /// only for its effects.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Maps a requested child type to the collections that may contain it, by exact Type
            /// equality rather than assignability: a subclass of Argument matches none of the
            /// branches. Argument, IObjectWithMetadata, IObjectWithPropertiesReferedByName,
            /// IObjectWithTypeConversions and IReferenceableElement yield only the arguments
            /// collection; IIntermediateObject yields arguments then metadata. The text-resources
            /// collection is returned for none of these types.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                // Because the method is an iterator, none of these tests run until the caller
                // starts enumerating the result.
                if ((typeof(Type) == typeof(Argument))) {
                    yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                    yield break;
                }
                else {
                    // The only branch that yields two collections, in the order arguments then
                    // metadata.
                    if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))) {
                        yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                        yield return NREvents.AbstractClientSideEvent.MetadataCollectionMetadata;
                        yield break;
                    }
                    else {
                        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))) {
                            yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                            yield break;
                        }
                        else {
                            if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))) {
                                yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                yield break;
                            }
                            else {
                                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))) {
                                    yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                    yield break;
                                }
                                else {
                                    if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))) {
                                        yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                        yield break;
                                    }
                                    else {
                                        // Any other type reaches this check; if it returns
                                        // normally, the sequence ends having yielded nothing, so
                                        // the caller gets an empty result rather than null.
                                        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Has the same branches and results as GetCollectionsThatMayHaveChildrenOfType: asking
            /// for IIntermediateObject yields arguments then metadata from both, and asking for
            /// Argument yields only arguments from both.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if ((typeof(Type) == typeof(Argument))) {
                    yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                    yield break;
                }
                else {
                    if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))) {
                        yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                        yield return NREvents.AbstractClientSideEvent.MetadataCollectionMetadata;
                        yield break;
                    }
                    else {
                        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))) {
                            yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                            yield break;
                        }
                        else {
                            if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))) {
                                yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                yield break;
                            }
                            else {
                                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))) {
                                    yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                    yield break;
                                }
                                else {
                                    if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))) {
                                        yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                        yield break;
                                    }
                                    else {
                                        // Unmatched types go through the same check as in the
                                        // general method and then get an empty sequence.
                                        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Same three child collections and order as OnDestroy: text resources, arguments,
            /// metadata.
            /// </summary>
            public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                    yield return NREvents.AbstractClientSideEvent.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Empty static constructor; as with OnDestroy, it only fixes static initialization to
            /// first use of the type.
            /// </summary>
            static OnInitialize() {
            }

            /// <summary>
            /// The node is cast to IParent&lt;OnInitialize&gt;; a node that does not implement it
            /// throws InvalidCastException before the chained constructor runs.
            /// </summary>
            public OnInitialize(NRNodes.AbstractWebInteractiveContentNode parent) : this (((ServiceStudio.Model.Interfaces.IParent<NREvents.OnInitialize>)(parent))) {
            }

            /// <summary>
            /// Builds on the parent's AbstractObject view, then runs OnAfterInit inside the write
            /// lock, releasing it in finally even when initialization throws.
            /// </summary>
            public OnInitialize(ServiceStudio.Model.Interfaces.IParent<NREvents.OnInitialize> parent) : base (((ServiceStudio.Model.Interfaces.IObject)(parent)).AsAbstractObject) {
                EnterWriteLock();
                try {
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Keyed variant of the constructor above, creating the object with an existing
            /// ObjectKey; initialization and locking are identical.
            /// </summary>
            [ModelAPIConstructor()]
            internal OnInitialize(ServiceStudio.Model.Interfaces.IParent<NREvents.OnInitialize> parent, BridaNia.ObjectKeys.ObjectKey key) : base (((ServiceStudio.Model.Interfaces.IObject)(parent)).AsAbstractObject, key) {
                EnterWriteLock();
                try {
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Undo path: only forwards the reader to the base, with no OnAfterInit call and no
            /// lock.
            /// </summary>
            public OnInitialize(ServiceStudio.Undo.IUndoDeserializer reader) : base (reader) {
            }

            /// <summary>
            /// Returns a new OnInitializeScopeEntry per call, tied to the given parent entry and
            /// context.
            /// </summary>
            public override sealed ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
                return new ServiceStudio.Model.NREvents.OnInitialize.OnInitializeScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Each call constructs a new OnInitializeScopeCache over this event.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
                return new ServiceStudio.Model.NREvents.OnInitialize.OnInitializeScopeCache(this);
            }

            /// <summary>
            /// Builds the help text from two values. {0} is one of two fixed sentences chosen by
            /// whether Parent is a WebBlock; the is test is false for null, so only a WebBlock
            /// parent gets the Block wording. {1} is the parent kind's display name, so a kind
            /// displaying as Screen gives "any changes that do not involve the Screen’s DOM".
            /// </summary>
            public override string GetEventCommentForClientAction() {
                string blockMessage = ((this.Parent is NRNodes.WebBlock) ? "This action will run after navigating to the Screen where the Block is and before rendering the Block." : "This action will run before navigating to this Screen and rendering it.");
                return BridaNia.RuntimeCommon.StringUtils.F("{0}\r\n" +
                        "\r\n" +
                        "Do:\r\n" +
                        "– initialize local variables;\r\n" +
                        "– any changes that do not involve the {1}’s DOM.\r\n" +
                        "\r\n" +
                        "Don’t:\r\n" +
                        "– use server calls;\r\n" +
                        "– perform local storage operations.\r\n" +
                        "\r\n" +
                        "<a href=\"30092\">Check the documentation for examples and more information.</a>", blockMessage, GetParent().AbstractObjectKind.DisplayName);
            }

            /// <summary>
            /// Fixed to true for OnInitialize; OnReady returns false for the same flag.
            /// </summary>
            protected override bool ShouldAvoidSlowActionCalls {
                get {
                    return true;
                }
            }

            /// <summary>
            /// Fixed to true, the same value OnReady returns.
            /// </summary>
            protected override bool ShouldShowWarningsWhenAccessingScreenData {
                get {
                    return true;
                }
            }
        }

        public sealed partial class OnParametersChanged : NREvents.AbstractLifecycleEvent, BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature {
            /// <summary>
            /// Same OfType adapter as in OnInitialize: non-IArgument elements are dropped and the
            /// filter runs lazily on each enumeration.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.IArgument> BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.Arguments {
                get {
                    return System.Linq.Enumerable.OfType<BridaNia.Model.IArgument>(this.Arguments);
                }
            }

            /// <summary>
            /// The wrapper gets a delegate reading this.Metadata and a per-item cast from
            /// AbstractMetadata to IMetadata.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.Metadata {
                get {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(delegate() {
                        return this.Metadata;
                    }, ((AbstractMetadata c) => ((BridaNia.Model.IMetadata)(c))));
                }
            }

            /// <summary>
            /// Falls back to an empty sequence when either TextResources or its Resources is null,
            /// so interface callers never receive null.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.TextResources {
                get {
                    System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> value = this.TextResources?.Resources;
                    return (value ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>());
                }
            }

            /// <summary>
            /// Creates metadata through ModelFactory.Create&lt;T&gt; with this event first, null
            /// second, then the name and a one-element array holding managedBy.
            /// </summary>
            T BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.CreateMetadata<T>(string name, string managedBy) {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, new object[] {
                        managedBy});
            }

            /// <summary>
            /// Converts the Culture value to a CultureInfo before delegating to the class's own
            /// translation method.
            /// </summary>
            void BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
                this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            /// <summary>
            /// Passes id and behavior straight to CreateOrUpdateTranslationBehavior.
            /// </summary>
            void BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary>
            /// Kind read from AbstractLifecycleEventKind closed over OnParametersChanged.Kind.
            /// </summary>
            public override sealed NREvents.AbstractLifecycleEventKind AbstractLifecycleEventKind {
                get {
                    return NREvents.AbstractLifecycleEventKind<NREvents.OnParametersChanged.Kind>.Instance;
                }
            }

            /// <summary>
            /// Unlike the other events, the parent is cast to WebBlock, matching the WebBlock-typed
            /// constructor; a parent of another type throws InvalidCastException on access.
            /// </summary>
            public NRNodes.WebBlock Parent {
                get {
                    return ((NRNodes.WebBlock)(this.GetParent()));
                }
            }

            /// <summary>
            /// Hands the action the WebBlock parent and this event with OnParametersChanged as the
            /// type argument; the cast in Parent runs first, so a wrong parent type fails before
            /// the action is called.
            /// </summary>
            public override sealed void Execute(ParentDependentAction action) {
                action.Execute<ServiceStudio.Model.NREvents.OnParametersChanged>(this.Parent, this);
            }

            /// <summary>
            /// Overload resolution on the static type of this selects the visitor's
            /// OnParametersChanged overload.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public override sealed void Accept(Visitor visitor) {
                visitor.Visit(this);
            }

            /// <summary>
            /// Entry-step dispatch to the recursive visitor; OnEnter's result is returned as is.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Exit-step dispatch to the recursive visitor's OnExit overload for this type.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Same exact-type mapping as OnInitialize; for example, asking for
            /// IObjectWithTypeConversions yields only the arguments collection, and asking for a
            /// subclass of Argument yields nothing.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                if ((typeof(Type) == typeof(Argument))) {
                    yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                    yield break;
                }
                else {
                    if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))) {
                        yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                        yield return NREvents.AbstractClientSideEvent.MetadataCollectionMetadata;
                        yield break;
                    }
                    else {
                        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))) {
                            yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                            yield break;
                        }
                        else {
                            if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))) {
                                yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                yield break;
                            }
                            else {
                                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))) {
                                    yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                    yield break;
                                }
                                else {
                                    if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))) {
                                        yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                        yield break;
                                    }
                                    else {
                                        // Unmatched types go through the check and, if it returns,
                                        // produce an empty sequence.
                                        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Identical mapping to the general variant above; both must list the same collections
            /// for each type to stay consistent.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if ((typeof(Type) == typeof(Argument))) {
                    yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                    yield break;
                }
                else {
                    if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))) {
                        yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                        yield return NREvents.AbstractClientSideEvent.MetadataCollectionMetadata;
                        yield break;
                    }
                    else {
                        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))) {
                            yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                            yield break;
                        }
                        else {
                            if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))) {
                                yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                yield break;
                            }
                            else {
                                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))) {
                                    yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                    yield break;
                                }
                                else {
                                    if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))) {
                                        yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                        yield break;
                                    }
                                    else {
                                        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Text resources, arguments and metadata, in the same order as the other events.
            /// </summary>
            public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                    yield return NREvents.AbstractClientSideEvent.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Empty static constructor, present only to fix static initialization to first use.
            /// </summary>
            static OnParametersChanged() {
            }

            /// <summary>
            /// Accepts only a WebBlock and casts it to IParent&lt;OnParametersChanged&gt;; this
            /// overload therefore only builds the event under a block node.
            /// </summary>
            public OnParametersChanged(NRNodes.WebBlock parent) : this (((ServiceStudio.Model.Interfaces.IParent<NREvents.OnParametersChanged>)(parent))) {
            }

            /// <summary>
            /// Passes the parent's AbstractObject view to the base, then runs OnAfterInit under the
            /// write lock with release in finally.
            /// </summary>
            public OnParametersChanged(ServiceStudio.Model.Interfaces.IParent<NREvents.OnParametersChanged> parent) : base (((ServiceStudio.Model.Interfaces.IObject)(parent)).AsAbstractObject) {
                EnterWriteLock();
                try {
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Keyed variant that creates the object with the given ObjectKey, with the same lock
            /// and OnAfterInit step.
            /// </summary>
            [ModelAPIConstructor()]
            internal OnParametersChanged(ServiceStudio.Model.Interfaces.IParent<NREvents.OnParametersChanged> parent, BridaNia.ObjectKeys.ObjectKey key) : base (((ServiceStudio.Model.Interfaces.IObject)(parent)).AsAbstractObject, key) {
                EnterWriteLock();
                try {
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Undo path that only forwards the reader to the base constructor.
            /// </summary>
            public OnParametersChanged(ServiceStudio.Undo.IUndoDeserializer reader) : base (reader) {
            }

            /// <summary>
            /// New OnParametersChangedScopeEntry per call, linked to the given parent entry and
            /// context.
            /// </summary>
            public override sealed ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
                return new ServiceStudio.Model.NREvents.OnParametersChanged.OnParametersChangedScopeEntry(parent, context, this);
            }

            /// <summary>
            /// New OnParametersChangedScopeCache per call, bound to this event.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
                return new ServiceStudio.Model.NREvents.OnParametersChanged.OnParametersChangedScopeCache(this);
            }

            /// <summary>
            /// Returns constant text with no placeholders and no formatting call, so it never reads
            /// the parent and is the same for every instance. Line breaks are LF only, unlike the
            /// CRLF pairs used by OnDestroy and OnInitialize.
            /// </summary>
            public override string GetEventCommentForClientAction() {
                return "This action runs every time an input parameter of the Block changes." + "\n" +
                    "\n" +
                    "Do:" + "\n" +
                    "- React to changes in an input parameter of the Block (e.g. update an aggregate or data action that depends on it)." + "\n" +
                    "\n" +
                    "Don\'t:" + "\n" +
                    "- Call slow actions (e.g. server calls)." + "\n" +
                    "\n" +
                    "<a href=\"30094\">Check the documentation for examples and more information.</a>.";
            }
        }

        public sealed partial class OnReady : NREvents.AbstractLifecycleEvent, BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature {
            /// <summary>
            /// Interface view of Arguments, filtered lazily with OfType so non-IArgument elements
            /// are skipped.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.IArgument> BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.Arguments {
                get {
                    return System.Linq.Enumerable.OfType<BridaNia.Model.IArgument>(this.Arguments);
                }
            }

            /// <summary>
            /// Wraps the metadata through a delegate reading this.Metadata plus a cast of each
            /// AbstractMetadata to IMetadata.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.Metadata {
                get {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(delegate() {
                        return this.Metadata;
                    }, ((AbstractMetadata c) => ((BridaNia.Model.IMetadata)(c))));
                }
            }

            /// <summary>
            /// Returns an empty sequence when TextResources or its Resources is null, so the result
            /// is never null.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.TextResources {
                get {
                    System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> value = this.TextResources?.Resources;
                    return (value ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>());
                }
            }

            /// <summary>
            /// Same ModelFactory.Create&lt;T&gt; call as the other events: this event, null, the
            /// name, then managedBy in a one-element array.
            /// </summary>
            T BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.CreateMetadata<T>(string name, string managedBy) {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, new object[] {
                        managedBy});
            }

            /// <summary>
            /// Converts Culture to CultureInfo before calling the class's own
            /// CreateOrUpdateTranslation.
            /// </summary>
            void BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
                this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            /// <summary>
            /// Forwards id and behavior to CreateOrUpdateTranslationBehavior unchanged.
            /// </summary>
            void BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary>
            /// Kind read from AbstractLifecycleEventKind closed over OnReady.Kind.
            /// </summary>
            public override sealed NREvents.AbstractLifecycleEventKind AbstractLifecycleEventKind {
                get {
                    return NREvents.AbstractLifecycleEventKind<NREvents.OnReady.Kind>.Instance;
                }
            }

            /// <summary>
            /// Casts GetParent() to AbstractWebInteractiveContentNode, as OnInitialize does; null
            /// passes through and other types throw InvalidCastException.
            /// </summary>
            public NRNodes.AbstractWebInteractiveContentNode Parent {
                get {
                    return ((NRNodes.AbstractWebInteractiveContentNode)(this.GetParent()));
                }
            }

            /// <summary>
            /// Gives the action the typed parent and this event with OnReady as the type argument.
            /// </summary>
            public override sealed void Execute(ParentDependentAction action) {
                action.Execute<ServiceStudio.Model.NREvents.OnReady>(this.Parent, this);
            }

            /// <summary>
            /// Overload resolution on the static type of this selects the visitor's OnReady
            /// overload.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public override sealed void Accept(Visitor visitor) {
                visitor.Visit(this);
            }

            /// <summary>
            /// Entry-step dispatch; the VisitorResult from OnEnter is returned unchanged.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Exit-step dispatch to OnExit for OnReady.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Same exact-type mapping as the other events: IIntermediateObject yields arguments
            /// then metadata, the other listed types yield arguments only, and evaluation waits
            /// until enumeration.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                if ((typeof(Type) == typeof(Argument))) {
                    yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                    yield break;
                }
                else {
                    if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))) {
                        yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                        yield return NREvents.AbstractClientSideEvent.MetadataCollectionMetadata;
                        yield break;
                    }
                    else {
                        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))) {
                            yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                            yield break;
                        }
                        else {
                            if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))) {
                                yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                yield break;
                            }
                            else {
                                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))) {
                                    yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                    yield break;
                                }
                                else {
                                    if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))) {
                                        yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                        yield break;
                                    }
                                    else {
                                        // An unmatched type goes through the check and, if it
                                        // returns, the sequence ends empty.
                                        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Same branches and results as the general variant above.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if ((typeof(Type) == typeof(Argument))) {
                    yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                    yield break;
                }
                else {
                    if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))) {
                        yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                        yield return NREvents.AbstractClientSideEvent.MetadataCollectionMetadata;
                        yield break;
                    }
                    else {
                        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))) {
                            yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                            yield break;
                        }
                        else {
                            if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))) {
                                yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                yield break;
                            }
                            else {
                                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))) {
                                    yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                    yield break;
                                }
                                else {
                                    if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))) {
                                        yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                        yield break;
                                    }
                                    else {
                                        // Same fallback as the general variant: the check runs,
                                        // then nothing is yielded.
                                        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Text resources, arguments and metadata, in that fixed order.
            /// </summary>
            public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                    yield return NREvents.AbstractClientSideEvent.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Empty static constructor that fixes static initialization to first use of the type.
            /// </summary>
            static OnReady() {
            }

            /// <summary>
            /// Casts the node to IParent&lt;OnReady&gt; before chaining; a node without that
            /// interface throws InvalidCastException.
            /// </summary>
            public OnReady(NRNodes.AbstractWebInteractiveContentNode parent) : this (((ServiceStudio.Model.Interfaces.IParent<NREvents.OnReady>)(parent))) {
            }

            /// <summary>
            /// Passes the parent's AbstractObject view to the base, then runs OnAfterInit under the
            /// write lock with release in finally.
            /// </summary>
            public OnReady(ServiceStudio.Model.Interfaces.IParent<NREvents.OnReady> parent) : base (((ServiceStudio.Model.Interfaces.IObject)(parent)).AsAbstractObject) {
                EnterWriteLock();
                try {
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Keyed variant that creates the object with the given ObjectKey, with the same lock
            /// and OnAfterInit step.
            /// </summary>
            [ModelAPIConstructor()]
            internal OnReady(ServiceStudio.Model.Interfaces.IParent<NREvents.OnReady> parent, BridaNia.ObjectKeys.ObjectKey key) : base (((ServiceStudio.Model.Interfaces.IObject)(parent)).AsAbstractObject, key) {
                EnterWriteLock();
                try {
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Undo path that only forwards the reader to the base constructor, without the lock or
            /// OnAfterInit.
            /// </summary>
            public OnReady(ServiceStudio.Undo.IUndoDeserializer reader) : base (reader) {
            }

            /// <summary>
            /// New OnReadyScopeEntry per call, linked to the given parent entry and context.
            /// </summary>
            public override sealed ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
                return new ServiceStudio.Model.NREvents.OnReady.OnReadyScopeEntry(parent, context, this);
            }

            /// <summary>
            /// New OnReadyScopeCache per call, bound to this event.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
                return new ServiceStudio.Model.NREvents.OnReady.OnReadyScopeCache(this);
            }

            /// <summary>
            /// {0} appears twice and both occurrences take the same argument, the display name of
            /// the parent's object kind; for a kind displaying as Block the text reads "when the
            /// Block is ready" and "the Block's DOM". GetParent() must not be null, or the member
            /// access throws NullReferenceException.
            /// </summary>
            public override string GetEventCommentForClientAction() {
                return BridaNia.RuntimeCommon.StringUtils.F("This action runs when the {0} is ready, i.e. after its first render." + "\n" +
                "\r\n" +
                "Do:" + "\n" +
                "- Initialize external components;" + "\r\n" +
                "- Access and manipulate the {0}\'s DOM (e.g. define handlers for JavaScript events)." + "\n" +
                "\r\n" +
                "Don\'t:" + "\r\n" +
                "- Use Screen Aggregates or Data Actions, which run in parallel, to manipulate data that may not be available." + "\r\n" +
                "\n" +
                "<a href=\"30093\">Check the documentation for examples and more information.</a>", GetParent().AbstractObjectKind.DisplayName);
            }

            /// <summary>
            /// Fixed to false, the opposite of OnInitialize's value for this flag.
            /// </summary>
            protected override bool ShouldAvoidSlowActionCalls {
                get {
                    return false;
                }
            }

            /// <summary>
            /// Fixed to true, matching OnInitialize.
            /// </summary>
            protected override bool ShouldShowWarningsWhenAccessingScreenData {
                get {
                    return true;
                }
            }

            /// <summary>
            /// Fixed to true, alongside the screen-data access flag above.
            /// </summary>
            protected override bool ShouldShowWarningsWhenSettingVariablesUsedInScreenData {
                get {
                    return true;
                }
            }
        }
    }
}
