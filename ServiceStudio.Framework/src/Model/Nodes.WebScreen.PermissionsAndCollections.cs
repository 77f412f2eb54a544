/*
 * Describes, for a web screen node, which child collections exist and which kinds of children each
 * may hold. It also connects two screen-specific collections, permissions and extended screen
 * properties, to the node model's generic collection machinery. A generic type lookup maps a
 * requested child type to the collections that can hold it directly. The per-index overrides for
 * acceptance, retrieval, emptiness and load-time initialisation handle the permissions,
 * extended-properties and title indexes themselves and pass every other index to the base class.
 * Extended properties are loaded lazily through a cacheable-collection helper, and the property
 * getter and the collection lookup share one loaded flag; permissions are read straight from their
 * field. Both property setters register an undo operation before replacing the field, and merging
 * reconciles only the order of the extended-properties sequence, after the base merge has run.
 */
using System.Linq;
using ServiceStudio.Merge;

namespace ServiceStudio.Model {

    public static partial class Nodes {
        public sealed partial class WebScreen : AbstractWebInteractiveContentNode, BridaNia.Model.UI.Web.IWebScreen, ServiceStudio.Model.Interfaces.IWebScreen, ServiceStudio.PluginAPI.Model.UI.IWebScreen, Interfaces.INodeWithPermissions {
            public static readonly PropertyMetadata PermissionsPropertyMetadata; // assigned nowhere in the first commit
            public static readonly PropertyMetadata ScreenExtendedPropertiesPropertyMetadata; // assigned nowhere in the first commit
            /// <summary>
            /// Passed by reference to EnsureCacheableCollectionIsLoaded from both the
            /// ScreenExtendedProperties getter and TryGetChildCollection, so both paths share one
            /// record of whether the lazy load has happened.
            /// </summary>
            private bool _screenExtendedPropertiesIsLoaded;
            /// <summary>
            /// Returns the collection descriptors of this screen that can hold a child of the
            /// requested type directly. Each branch tests typeof(Type) for exact equality, so a
            /// type matches only when it is named here; a subclass or interface that is not listed
            /// falls past every branch. The first matching branch yields its descriptors in the
            /// order written and then stops with yield break. Because this is an iterator, none of
            /// these checks run until the result is enumerated.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                // Style sheets in general map only to the style sheet collection; the concrete
                // WebStyleSheet type gets its own branch further down because equality never
                // treats one type as another.
                if (typeof(Type) == typeof(AbstractStyleSheet))
                {
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield break;
                }
                // Variables can sit in two places, so a request for AbstractVariable yields the
                // local variables collection first and then the input parameters.
                if (typeof(Type) == typeof(AbstractVariable)) {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ExtendedProperty)) {
                    yield return WebScreen.ScreenExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                // Preparation flows and screen action flows map to separate collections;
                // WebScreenAction is listed on its own because the equality test would not match
                // it through either flow branch.
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow)) {
                    yield return Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow)) {
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Flows.WebScreenAction)) {
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IAction spans both action collections, so a search for actions on this screen
                // enumerates preparation first and then screen actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
                    yield return Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecutableWebDestination)) {
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecutableWebDestinationWithNoOutputs)) {
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Intermediate objects are looked up in metadata, style sheets, JavaScript,
                // permissions and extended properties. The permissions collection is yielded only
                // here and in the IObjectWithMetadata branch.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.JavaScriptCollectionMetadata;
                    yield return WebScreen.PermissionsCollectionMetadata;
                    yield return WebScreen.ScreenExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.JavaScriptCollectionMetadata;
                    yield return WebScreen.ScreenExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // Change tracking covers seven collections: local variables, style sheets,
                // widgets, input parameters, JavaScript, preparation and screen actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.JavaScriptCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                // The widest branch, yielding ten descriptors, starting with the links collection
                // declared on AbstractNode and ending with permissions and extended properties.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return ServiceStudio.Model.AbstractNode.LinksCollectionMetadata;
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.JavaScriptCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return WebScreen.PermissionsCollectionMetadata;
                    yield return WebScreen.ScreenExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Referenceable elements may be found among style sheets, widgets, input
                // parameters or the extended properties.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return WebScreen.ScreenExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IValidationWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestination)) {
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // Navigation links are held only in the links collection that AbstractNode
                // declares.
                if (typeof(Type) == typeof(Links.Navigation)) {
                    yield return ServiceStudio.Model.AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebStyleSheet)) {
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield break;
                }
                // From here on, table and widget types are each named explicitly and all map to
                // the widgets collection, again because only exact type matches are recognised.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Button)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ComboBox)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Container)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.CustomWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.EditRecord)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Image)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.InlineExpression)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Input)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.InputFilename)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Link)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ListBox)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ListRecords)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Placeholder)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ShowRecord)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.TableRecords)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.WebBlockInstance)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched; after this check the iterator ends without
                // yielding, so the caller receives an empty sequence.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Extended screen properties, kept as an ordered sequence that is loaded on first
            /// access.
            /// </summary>
            public ISSSequence<ExtendedProperty> ScreenExtendedProperties {
                get {
                    // The helper is given the field accessor, the collection index and the loaded
                    // flag by reference, so the load runs before the field is returned and later
                    // reads can rely on the flag.
                    this.EnsureCacheableCollectionIsLoaded(() => this._screenExtendedProperties, global::BridaNia.Model.Implementation.CollectionIndex.ScreenExtendedProperties, ref this._screenExtendedPropertiesIsLoaded);
                    return this._screenExtendedProperties;
                }
                private set {
                    // Assigning the reference already held does nothing and records no undo step.
                    if (!object.ReferenceEquals(this._screenExtendedProperties, value)) {
                        // The undo operation is created while the field still holds the old
                        // reference, and it receives getter and setter delegates plus the
                        // collection index so the undo machinery can read and restore the field.
                        global::ServiceStudio.Undo.Operations.CreateChangeCacheableCollectionField<Nodes.WebScreen, ISSSequence<ExtendedProperty>>(this, _screenExtendedPropertiesGetter, _screenExtendedPropertiesSetter, global::BridaNia.Model.Implementation.CollectionIndex.ScreenExtendedProperties);
                        this._screenExtendedProperties = value;
                    }
                }
            }

            /// <summary>
            /// Permissions are a plain ISSCollection rather than a sequence, and they are held
            /// directly in a field with no lazy load step.
            /// </summary>
            public ISSCollection<Permission> Permissions {
                get {
                    return this._permissions;
                }
                private set {
                    if (!object.ReferenceEquals(this._permissions, value)) {
                        // Same pattern as the extended-properties setter, but through
                        // CreateChangeField, since this field is not handled as a cacheable
                        // collection.
                        global::ServiceStudio.Undo.Operations.CreateChangeField<Nodes.WebScreen, ISSCollection<Permission>>(this, _permissionsGetter, _permissionsSetter);
                        this._permissions = value;
                    }
                }
            }

            /// <summary>
            /// Reconciles the order of this screen's extended properties with the matched foreign
            /// screen, after the base class has merged its own sequences.
            /// </summary>
            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();

                // The match's foreign object is cast directly to WebScreen; a foreign object of
                // any other type would throw InvalidCastException here.
                Nodes.WebScreen foreign = (Nodes.WebScreen)Match.ForeignObject;
                // Skipped entirely when the match marks the extended-properties index as a
                // property to leave alone.
                if (!Match.SkipProperty(global::BridaNia.Model.Implementation.CollectionIndex.ScreenExtendedProperties)) {
                    // Reading the property runs the lazy load, so the comparison sees loaded
                    // items, and a null sequence skips the merge. A ChildMoved update is raised
                    // only when MergeOrderWith reports a change, so an unchanged order produces no
                    // notification. Permissions are not reordered here because they are not a
                    // sequence.
                    if (ScreenExtendedProperties != null && ScreenExtendedProperties.MergeOrderWith(foreign.ScreenExtendedProperties)) {
                        OnCollectionUpdate(ScreenExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
                    }
                }
            }

            /// <summary>
            /// Lists all thirteen child collections of a web screen in a fixed order: text
            /// resources first, then permissions and extended properties, then the content
            /// collections, links, and the title last. Most descriptors are reached through the
            /// WebScreen name although they are declared on base classes.
            /// </summary>
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return Nodes.WebScreen.PermissionsCollectionMetadata;
                    yield return Nodes.WebScreen.ScreenExtendedPropertiesCollectionMetadata;
                    yield return Nodes.WebScreen.InputParametersCollectionMetadata;
                    yield return Nodes.WebScreen.JavaScriptCollectionMetadata;
                    yield return Nodes.WebScreen.PreparationCollectionMetadata;
                    yield return Nodes.WebScreen.ScreenActionsCollectionMetadata;
                    yield return Nodes.WebScreen.StyleSheetCollectionMetadata;
                    yield return Nodes.WebScreen.WidgetsCollectionMetadata;
                    yield return Nodes.WebScreen.LocalVariablesCollectionMetadata;
                    yield return Nodes.WebScreen.MetadataCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.LinksCollectionMetadata;
                    yield return Nodes.WebScreen.TitleCollectionMetadata;
                }
            }

            /// <summary>
            /// Decides whether a child of the given kind may be placed in one of this screen's
            /// collections, checking both the exact kind and whether that kind allows itself in
            /// this screen.
            /// </summary>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                switch (collectionIndex) {
                    case BridaNia.Model.Implementation.CollectionIndex.Permissions:
                        // The kind must be the single Permission kind instance and IsAllowedIn
                        // must agree. A false answer here is final, because this case returns
                        // without consulting the base class.
                        return childKind == Permission.Kind.Instance && childKind.IsAllowedIn(this);
                    case BridaNia.Model.Implementation.CollectionIndex.ScreenExtendedProperties:
                        return childKind == ExtendedProperty.Kind.Instance && childKind.IsAllowedIn(this);
                    default:
                        // The title's collection index comes from a property descriptor rather
                        // than a constant, so it cannot be a case label and is tested in the
                        // default branch instead. Any kind that is an AbstractExpressionKind,
                        // subclasses included, is accepted if IsAllowedIn agrees.
                        if (collectionIndex == WebScreen.TitlePropertyDescriptor.CollectionIndex) {
                            return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                        }
                        break;
                }
                // Only indexes other than permissions, extended properties and title reach this
                // line.
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Returns the live collection object behind an index, handling the three
            /// screen-specific indexes and deferring every other index to the base class.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                switch (collectionIndex) {
                    case BridaNia.Model.Implementation.CollectionIndex.Permissions:
                        // Permissions have no load step, so the field is returned as is regardless
                        // of skipUnloadedObjects.
                        return this._permissions;
                    case BridaNia.Model.Implementation.CollectionIndex.ScreenExtendedProperties:
                        // When skipUnloadedObjects is true the lazy load is not triggered and the
                        // field is returned in whatever state it is in; otherwise it is loaded
                        // first, exactly as in the property getter.
                        if (!skipUnloadedObjects) this.EnsureCacheableCollectionIsLoaded(() => this._screenExtendedProperties, global::BridaNia.Model.Implementation.CollectionIndex.ScreenExtendedProperties, ref this._screenExtendedPropertiesIsLoaded);
                        return this._screenExtendedProperties;
                    default:
                        if (collectionIndex == WebScreen.TitlePropertyDescriptor.CollectionIndex) {
                            // The title is a single expression, wrapped with ToSSSequence so
                            // callers can treat it like any other child collection.
                            return this.Title.ToSSSequence();
                        }
                        break;
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Prepares a collection field to receive loaded children, sizing the new collection
            /// from the capacity the loader supplies plus any system entries already present.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity){
                switch (collectionIndex) {
                case BridaNia.Model.Implementation.CollectionIndex.Permissions:
                    // Before loading, the existing permissions collection is expected to be
                    // read-only. When the feature allowing collections that contain system objects
                    // to be writable is on, a writable collection is also accepted if the index
                    // may contain system objects.
                    if (!global::ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._permissions.IsReadOnly);
                    } else {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._permissions.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }
                    // An empty existing collection is simply replaced with a fresh one of exactly
                    // the requested capacity.
                    if (this._permissions.IsEmpty()) {
                        this._permissions = this.CreateSSCollection<Permission>(PermissionsCollectionMetadata, capacity);
                    } else {
                        // Otherwise every existing entry must come from the system structure.
                        // Those entries are kept in a new collection sized for both; for example,
                        // a capacity of 5 with 2 system permissions gives room for 7, already
                        // holding those 2.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._permissions.All(x => x.FromSystemStructure));
                        // Keeps the old collection so its items can be copied across after the
                        // field has been replaced.
                        var tmp = this._permissions;
                        this._permissions = this.CreateSSCollection<Permission>(PermissionsCollectionMetadata, capacity + tmp.Count);
                        this._permissions.AddAll(tmp);
                    }
                    break;
                case BridaNia.Model.Implementation.CollectionIndex.ScreenExtendedProperties:
                    // Extended properties follow the same read-only rules as permissions, checked
                    // on the field directly so no lazy load is triggered.
                    if (!global::ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._screenExtendedProperties.IsReadOnly);
                    } else {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._screenExtendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }
                    if (this._screenExtendedProperties.IsEmpty()) {
                        // The replacement is created with CreateSSSequence rather than
                        // CreateSSCollection, so the field stays an ordered sequence.
                        this._screenExtendedProperties = this.CreateSSSequence<ExtendedProperty>(ScreenExtendedPropertiesCollectionMetadata, capacity);
                    } else {
                        // Existing system entries are asserted and then copied into the larger
                        // sequence in their existing order before any further item can be added.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._screenExtendedProperties.All(x => x.FromSystemStructure));
                        var tmpExtendedProperties = this._screenExtendedProperties;
                        this._screenExtendedProperties = this.CreateSSSequence<ExtendedProperty>(ScreenExtendedPropertiesCollectionMetadata, capacity + tmpExtendedProperties.Count);
                        this._screenExtendedProperties.AddAll(tmpExtendedProperties);
                    }
                    break;
                default:
                    // All other indexes are initialised by the base class.
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
                }
            }

            /// <summary>
            /// Reports whether a child collection has no items, choosing per index how emptiness is
            /// determined and deferring unknown indexes to the base class.
            /// </summary>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
                switch (collectionIndex) {
                    case BridaNia.Model.Implementation.CollectionIndex.Permissions:
                        // Goes through the Permissions property, which has no load step, so this
                        // reads the field's current content.
                        return this.Permissions.IsEmpty();
                    case BridaNia.Model.Implementation.CollectionIndex.ScreenExtendedProperties:
                        // Asks CacheableCollectionHasChildren and negates the answer; this path
                        // never calls EnsureCacheableCollectionIsLoaded and does not touch the
                        // loaded flag.
                        return !this.CacheableCollectionHasChildren(() => this._screenExtendedProperties, global::BridaNia.Model.Implementation.CollectionIndex.ScreenExtendedProperties);
                    default:
                        if (collectionIndex == WebScreen.TitlePropertyDescriptor.CollectionIndex) {
                            // The title counts as empty only when no expression is set.
                            return this.Title == null;
                        }
                        break;
                }
                // Indexes other than the three handled above fall through to the base class.
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }
    }

}
