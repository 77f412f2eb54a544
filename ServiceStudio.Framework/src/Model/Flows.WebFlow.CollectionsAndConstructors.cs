/*
 * Defines the exception-handler child slot, property metadata, property descriptors and
 * constructors of the web flow model node. The static constructor builds everything shared:
 * delegates that read and write backing fields directly, delegates that go through the public
 * properties, metadata objects, and descriptors that combine the two. The exception-handler
 * collection is a single slot identified by FlowExceptionHandlerCollectionIndex. The collection
 * overrides and the IParent members handle that index here and pass every other index or kind to
 * the base class. Instance constructors hold the write lock while they set defaults and run
 * OnAfterInit; the deserializing constructor instead reads the stored fields in a fixed order.
 */
#pragma warning disable 1591
namespace ServiceStudio.Model {
    using System;
    using System.Collections.Generic;
    using BridaNia.ObjectKeys;
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Enumerations;
    using BridaNia.Model.Implementation.Keys;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using System.Diagnostics.CodeAnalysis;
    using ServiceStudio.Commands;
    using BridaNia.RuntimeCommon;
    using static ServiceStudio.Model.Nodes;

    public static partial class Flows {

        public sealed partial class WebFlow : AbstractServerScreenFlow, BridaNia.Model.UI.Web.IWebFlow, IParent<ServerFlowExceptionHandlingFlow> {
            /// <summary>
            /// Describes the Theme property. The static constructor builds it from both the Theme
            /// and PreviousThemeValue accessors, and PreviousThemeValuePropertyDescriptor receives
            /// it, so it has to exist before that descriptor is created.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.ThemePropertyDescriptor<Flows.WebFlow> ThemePropertyDescriptor;
            /// <summary>
            /// Backing field for the single exception handler child; a null value is what
            /// ChildCollectionIsEmpty reports as an empty collection.
            /// </summary>
            private ServerFlowExceptionHandlingFlow _flowExceptionHandler;
            /// <summary>
            /// Field-level getters: they read the backing fields straight, skipping property logic;
            /// the FlowExceptionHandler setter hands the exception-handler pair to the undo layer.
            /// </summary>
            private static readonly Func<WebFlow, AbstractTheme> _themeGetter;
            private static readonly Func<WebFlow, PreviousValue> _previousThemeValueGetter;
            private static readonly Func<WebFlow, HTTPSecurityWithCertificates> _httpSecurityGetter;
            private static readonly Func<WebFlow, bool> _integratedAuthenticationGetter;
            private static readonly Func<WebFlow, bool> _internalAccessGetter;
            private static readonly Func<WebFlow, ServerFlowExceptionHandlingFlow> _flowExceptionHandlerGetter;
            /// <summary>
            /// Field-level setters matching the getters above; they assign the fields without going
            /// through property setters or raising any model notification.
            /// </summary>
            private static readonly Action<WebFlow, AbstractTheme> _themeSetter;
            private static readonly Action<WebFlow, PreviousValue> _previousThemeValueSetter;
            private static readonly Action<WebFlow, HTTPSecurityWithCertificates> _httpSecuritySetter;
            private static readonly Action<WebFlow, bool> _integratedAuthenticationSetter;
            private static readonly Action<WebFlow, bool> _internalAccessSetter;
            private static readonly Action<WebFlow, ServerFlowExceptionHandlingFlow> _flowExceptionHandlerSetter;
            /// <summary>
            /// Per-property metadata created in the static constructor; each descriptor reaches its
            /// entry through a lambda rather than holding it as a field.
            /// </summary>
            public static readonly PropertyMetadata ThemePropertyMetadata;
            public static readonly PropertyMetadata PreviousThemeValuePropertyMetadata;
            public static readonly PropertyMetadata HTTPSecurityPropertyMetadata;
            public static readonly PropertyMetadata IntegratedAuthenticationPropertyMetadata;
            public static readonly PropertyMetadata InternalAccessPropertyMetadata;
            /// <summary>
            /// Descriptors combine the PropertyDescriptorInfo, the metadata lambda and the
            /// property-level getter and setter built in the static constructor.
            /// </summary>
            public static readonly PreviousValuePropertyDescriptor<WebFlow> PreviousThemeValuePropertyDescriptor;
            public static readonly EnumPropertyDescriptor<WebFlow, HTTPSecurityWithCertificates> HTTPSecurityPropertyDescriptor;
            public static readonly BooleanPropertyDescriptor<WebFlow> IntegratedAuthenticationPropertyDescriptor;
            public static readonly BooleanPropertyDescriptor<WebFlow> InternalAccessPropertyDescriptor;
            /// <summary>
            /// Identifies the exception-handler collection when cast to CollectionIndex; the
            /// overrides below compare against it and FlowExceptionHandlerCollectionMetadata is
            /// built with the same value, so the two must stay equal.
            /// </summary>
            private const int FlowExceptionHandlerCollectionIndex = 378;
            public static readonly CollectionMetadata FlowExceptionHandlerCollectionMetadata;

            /// <summary>
            /// Lists which child collections can hold an object of the requested type directly.
            /// Each branch tests exact type equality, so only the listed types match. For example,
            /// Type = IReferenceableElement yields the shown-nodes collection and then the
            /// exception-handler collection.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode][System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "RECS0142:Implicitly allowed call to method.", Justification="This method is allowed with this object kind")]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                // Plain nodes can sit in either node collection, so both are yielded.
                if (typeof(Type) == typeof(AbstractNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Flows.ServerFlowExceptionHandlingFlow)) {
                    // The handler type goes only to its own single slot.
                    yield return FlowExceptionHandlerCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
                    yield return FlowExceptionHandlerCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExceptionHandler)) {
                    yield return FlowExceptionHandlerCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    // IIntermediateObject is the only branch that yields the metadata collection.
                    yield return MetadataCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithPermissions)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    // Change-tracked objects may appear in the two node collections or the handler
                    // slot, so all three are yielded in that order.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlock)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IValidationWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlock)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestination)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestinationWithUrl)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebScreen)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Comment)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.EmailScreen)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.WebBlock)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.WebEntry)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.WebExternalSite)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.WebScreen)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else {
                    // An unmatched type is passed to the element-selector type check and nothing
                    // is yielded, so callers get an empty sequence.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Current exception handler, or null when none is attached. The setter is private, so
            /// within this file only AddChild and RemoveChild change it.
            /// </summary>
            public Flows.ServerFlowExceptionHandlingFlow FlowExceptionHandler {
                get { return _flowExceptionHandler; }
                private set {
                    // Assigning the same instance again records no undo step.
                    if (!ReferenceEquals(_flowExceptionHandler, value)) {
                        // Called before the field changes, while the field getter still returns
                        // the old handler.
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _flowExceptionHandlerGetter, _flowExceptionHandlerSetter);
                        _flowExceptionHandler = value;
                    }
                }
            }
            /// <summary>
            /// Yields the collections in a fixed order: text resources, exception handler, shown
            /// nodes, hidden nodes, metadata.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return TextResourcesCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }
            /// <summary>
            /// For the handler slot, a kind is accepted only if it is the very
            /// ServerFlowExceptionHandlingFlow kind singleton (reference comparison) and that kind
            /// reports it is allowed in this flow. Every other index is decided by the base class.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                if (collectionIndex == (CollectionIndex)FlowExceptionHandlerCollectionIndex) {
                    return ReferenceEquals(childKind, AbstractServerExceptionHandlingFlowKind<ServerFlowExceptionHandlingFlow.Kind>.Instance) && childKind.IsAllowedIn(this);
                }
                else {
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }
            /// <summary>
            /// The handler slot is presented as a sequence built from the field;
            /// skipUnloadedObjects plays no part for this slot.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                if (collectionIndex == (CollectionIndex)FlowExceptionHandlerCollectionIndex) {
                    return Collections.ToSSSequence(_flowExceptionHandler);
                }
                else {
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }
            /// <summary>
            /// The handler slot counts as empty exactly when FlowExceptionHandler is null; other
            /// indexes defer to the base class.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "RECS0142:Implicitly allowed call to method.", Justification="This method is allowed with this object kind")]
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
                if (collectionIndex == (CollectionIndex)FlowExceptionHandlerCollectionIndex) {
                    return FlowExceptionHandler == null;
                }
                else {
                    return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }
            /// <summary>
            /// Attaches the handler inside DoModelChangeAffectingScopeCaches, passing isLazyLoading
            /// through. MustNotBeSet runs before the assignment, so adding a second handler hits
            /// that check instead of silently replacing the first. The child-added hook and the
            /// ChildCreated collection update run only after the change block has finished.
            /// </summary>
            void IParent<ServerFlowExceptionHandlingFlow>.AddChild(ServerFlowExceptionHandlingFlow child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
                    ((object)FlowExceptionHandler).MustNotBeSet();
                    FlowExceptionHandler = child;
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(Flows.WebFlow.FlowExceptionHandlerCollectionMetadata, UpdateReason.ChildCreated);
            }
            /// <summary>
            /// oldIndex stays -1 because a single slot has no position to report. The slot is
            /// checked to be set, cleared to null, and then the ChildDeleted update is raised
            /// before OnAfterChildRemoved. This is the reverse of the order AddChild uses.
            /// </summary>
            void IParent<ServerFlowExceptionHandlingFlow>.RemoveChild(ServerFlowExceptionHandlingFlow child) {
                int oldIndex = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
                    ((object)FlowExceptionHandler).MustBeSet();
                    FlowExceptionHandler = null;
                });
                OnCollectionUpdate(Flows.WebFlow.FlowExceptionHandlerCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, oldIndex);
            }
            /// <summary>
            /// Forwards a change inside the handler as a ChildUpdated update on the handler
            /// collection, passing the original change metadata and owner through. The
            /// child-updated hook runs afterwards.
            /// </summary>
            void IParent<ServerFlowExceptionHandlingFlow>.OnChildUpdate(ServerFlowExceptionHandlingFlow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(Flows.WebFlow.FlowExceptionHandlerCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            /// <summary>
            /// Any handler child maps to the one handler collection, whatever instance is passed.
            /// </summary>
            CollectionMetadata IParent<ServerFlowExceptionHandlingFlow>.GetChildCollectionMetadata(ServerFlowExceptionHandlingFlow child) {
                return Flows.WebFlow.FlowExceptionHandlerCollectionMetadata;
            }
            /// <summary>
            /// Returns a sequence built from the current handler; the child argument does not
            /// select anything.
            /// </summary>
            ISSCollection<ServerFlowExceptionHandlingFlow> IParent<ServerFlowExceptionHandlingFlow>.GetChildCollection(ServerFlowExceptionHandlingFlow child) {
                return Collections.ToSSSequence(FlowExceptionHandler);
            }
            /// <summary>
            /// Only the exact handler kind singleton maps to the handler collection; other kinds
            /// are resolved by the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                if (ReferenceEquals(kind, AbstractServerExceptionHandlingFlowKind<ServerFlowExceptionHandlingFlow.Kind>.Instance)) {
                    return Flows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                }
                else {
                    return base.GetChildCollectionMetadataForKind(kind);
                }
            }
            /// <summary>
            /// The default for HTTPSecurity is the enum's default value; the HTTPSecurity
            /// descriptor's default-value lambda reads it.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificates HTTPSecurityDefaultValue {
                get { return default(BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificates); }
            }
            /// <summary>
            /// Draggable kinds in a fixed sequence: web screen, web block, email screen, external
            /// site, web entry, go-to web destination, comment.
            /// </summary>
            private static IDraggableKind[] ToolsOrder;
            /// <summary>
            /// The steps run in order: field delegates, property metadata, the handler collection
            /// metadata, property-level delegates, and then the descriptors. The descriptors
            /// capture the metadata and delegates created earlier, and the previous-theme
            /// descriptor needs ThemePropertyDescriptor to exist already.
            /// </summary>
            static WebFlow() {
                ToolsOrder = new IDraggableKind[] {AbstractWebInteractiveContentNodeKind<Nodes.WebScreen.Kind>.Instance, AbstractWebInteractiveContentNodeKind<Nodes.WebBlock.Kind>.Instance, AbstractWebContentNodeKind<Nodes.EmailScreen.Kind>.Instance, AbstractNodeKind<Nodes.WebExternalSite.Kind>.Instance, AbstractNodeKind<Nodes.WebEntry.Kind>.Instance, AbstractGoToDestinationNodeKind<Nodes.GoToWebDestination.Kind>.Instance, AbstractNodeKind<Nodes.Comment.Kind>.Instance};
                // Field-level accessors for theme, previous theme, HTTP security and the two
                // booleans.
                _themeGetter = delegate (WebFlow obj) { return obj._theme; };
                _themeSetter = delegate (WebFlow obj, AbstractTheme val) { obj._theme = val; };
                _previousThemeValueGetter = delegate (WebFlow obj) { return obj._previousThemeValue; };
                _previousThemeValueSetter = delegate (WebFlow obj, PreviousValue val) { obj._previousThemeValue = val; };
                _httpSecurityGetter = delegate (WebFlow obj) { return obj._httpSecurity; };
                _httpSecuritySetter = delegate (WebFlow obj, HTTPSecurityWithCertificates val) { obj._httpSecurity = val; };
                _integratedAuthenticationGetter = delegate (WebFlow obj) { return obj._integratedAuthentication; };
                _integratedAuthenticationSetter = delegate (WebFlow obj, bool val) { obj._integratedAuthentication = val; };
                _internalAccessGetter = delegate (WebFlow obj) { return obj._internalAccess; };
                _internalAccessSetter = delegate (WebFlow obj, bool val) { obj._internalAccess = val; };
                // Each metadata takes the property name, a second name (empty for
                // PreviousThemeValue, "InternalAccessOnly" for InternalAccess) and positional
                // flags that are passed as they stand.
                ThemePropertyMetadata = new PropertyMetadata(@"Theme", @"Theme", true, @"", true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
                PreviousThemeValuePropertyMetadata = new PropertyMetadata(@"PreviousThemeValue", @"", false, @"", true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
                HTTPSecurityPropertyMetadata = new PropertyMetadata(@"HTTPSecurity", @"HTTPSecurity", true, @"", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                IntegratedAuthenticationPropertyMetadata = new PropertyMetadata(@"IntegratedAuthentication", @"IntegratedAuthentication", true, @"", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                InternalAccessPropertyMetadata = new PropertyMetadata(@"InternalAccess", @"InternalAccessOnly", true, @"", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                // Field-level handler accessors; the FlowExceptionHandler setter passes these to
                // the undo layer.
                _flowExceptionHandlerGetter = delegate (WebFlow obj) { return obj._flowExceptionHandler; };
                _flowExceptionHandlerSetter = delegate (WebFlow obj, ServerFlowExceptionHandlingFlow val) { obj._flowExceptionHandler = val; };
                // Builds the handler collection from the same index constant, with the name
                // "ExceptionHandler" and the ServerFlowExceptionHandlingFlow kind type as its
                // child kind.
                FlowExceptionHandlerCollectionMetadata = new CollectionMetadata((BridaNia.Model.Implementation.CollectionIndex)FlowExceptionHandlerCollectionIndex, "ExceptionHandler", true, false, true, true, true, true, false, null, @"All", false, typeof(Flows.ServerFlowExceptionHandlingFlow
                .Kind), false, false, false, true, false, false, false, false, false, false);
                // Property-level accessors go through the public properties, unlike the field
                // delegates above; only the descriptors receive them.
                Func<WebFlow, AbstractTheme> getter_Theme = delegate (WebFlow obj) { return obj.Theme; };
                Action<WebFlow, AbstractTheme> setter_Theme = delegate (WebFlow obj, AbstractTheme val) { obj.Theme = val; };
                Func<WebFlow, PreviousValue> getter_PreviousThemeValue = delegate (WebFlow obj) { return obj.PreviousThemeValue; };
                Action<WebFlow, PreviousValue> setter_PreviousThemeValue = delegate (WebFlow obj, PreviousValue val) { obj.PreviousThemeValue = val; };
                Func<WebFlow, HTTPSecurityWithCertificates> getter_HTTPSecurity = delegate (WebFlow obj) { return obj.HTTPSecurity; };
                Action<WebFlow, HTTPSecurityWithCertificates> setter_HTTPSecurity = delegate (WebFlow obj, HTTPSecurityWithCertificates val) { obj.HTTPSecurity = val; };
                Func<WebFlow, bool> getter_IntegratedAuthentication = delegate (WebFlow obj) { return obj.IntegratedAuthentication; };
                Action<WebFlow, bool> setter_IntegratedAuthentication = delegate (WebFlow obj, bool val) { obj.IntegratedAuthentication = val; };
                Func<WebFlow, bool> getter_InternalAccess = delegate (WebFlow obj) { return obj.InternalAccess; };
                Action<WebFlow, bool> setter_InternalAccess = delegate (WebFlow obj, bool val) { obj.InternalAccess = val; };
                // The Theme descriptor gets both the Theme and the PreviousThemeValue accessor
                // pairs, and its default-value lambda returns null.
                ThemePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ThemePropertyDescriptor<Flows.WebFlow>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Theme, @"Theme", @"Theme", null, null, false, false, false, true, true, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), (Flows.WebFlow o) => ThemePropertyMetadata, getter_Theme, setter_Theme, getter_PreviousThemeValue, setter_PreviousThemeValue);
                // The previous-value descriptor gets only a getter plus the Theme descriptor it
                // belongs to.
                PreviousThemeValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<Flows.WebFlow>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, @"PreviousThemeValue", @"PreviousThemeValue", null, null, true, false, false, false, false, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), (Flows.WebFlow o) => PreviousThemeValuePropertyMetadata, getter_PreviousThemeValue, ThemePropertyDescriptor);
                // Shown as "HTTP Security" in the "Advanced" group. The default-value lambda casts
                // the object to WebFlow and reads HTTPSecurityDefaultValue, so passing any other
                // object type would fail the cast.
                HTTPSecurityPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<Flows.WebFlow, BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificates>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enum, @"HTTPSecurity", @"HTTP Security", null, @"Advanced", false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => ((Flows.WebFlow)obj).HTTPSecurityDefaultValue, null), (Flows.WebFlow o) => HTTPSecurityPropertyMetadata, getter_HTTPSecurity, setter_HTTPSecurity);
                // The boolean descriptors differ only in name, display text and accessors; both
                // report false as their default.
                IntegratedAuthenticationPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<Flows.WebFlow>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, @"IntegratedAuthentication", @"Integrated Authentication", null, @"Advanced", false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => false, null), (Flows.WebFlow o) => IntegratedAuthenticationPropertyMetadata, getter_IntegratedAuthentication, setter_IntegratedAuthentication);
                InternalAccessPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<Flows.WebFlow>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, @"InternalAccess", @"Internal Access Only", null, @"Advanced", false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => false, null), (Flows.WebFlow o) => InternalAccessPropertyMetadata, getter_InternalAccess, setter_InternalAccess);
            }
            /// <summary>
            /// Replaces the enum's default HTTPSecurity with HTTPSecurityDefaultValue through the
            /// property, so a value that has already been set is left alone. Only the parent-taking
            /// constructors call it, and they do so under the write lock.
            /// </summary>
            private void InitializeDefaultValues() {
                if (HTTPSecurity == default(BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificates)) {
                    HTTPSecurity = HTTPSecurityDefaultValue;
                }
            }
            /// <summary>
            /// Forwards to the IParent constructor after casting the ESpace to
            /// IParent&lt;WebFlow&gt;.
            /// </summary>
            public WebFlow(ESpace parent, string name) : this((IParent<WebFlow>)parent, name) {
            }
            /// <summary>
            /// The parent is turned into its AbstractObject for the base class. The write lock
            /// covers default initialisation and OnAfterInit, and the finally block releases it
            /// even if either of them throws.
            /// </summary>
            public WebFlow(IParent<WebFlow> parent, string name) : base(((ServiceStudio.Model.Interfaces.IObject)parent).AsAbstractObject, name) {
                EnterWriteLock();
                try {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Builds the flow from a key alone; it sets no defaults, runs no OnAfterInit and takes
            /// no lock.
            /// </summary>
            private WebFlow(ObjectKey key) : base(key) {
            }
            /// <summary>
            /// Same sequence as the public parent constructor, but it passes an explicit key to the
            /// base class.
            /// </summary>
            [ModelAPIConstructor]
            internal WebFlow(IParent<WebFlow> parent, ObjectKey key, string name) : base(((ServiceStudio.Model.Interfaces.IObject)parent).AsAbstractObject, key, name) {
                EnterWriteLock();
                try {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Restores the fields straight from the reader in a fixed order: theme, previous
            /// theme, HTTP security, integrated authentication, internal access, handler. The order
            /// must match the order in which they were written, or values land in the wrong fields.
            /// Property setters, undo recording and InitializeDefaultValues are all bypassed.
            /// </summary>
            public WebFlow (ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
                reader.Read(out _theme);
                reader.Read(out _previousThemeValue);
                reader.Read(out _httpSecurity);
                reader.Read(out _integratedAuthentication);
                reader.Read(out _internalAccess);
                reader.Read(out _flowExceptionHandler);
            }
        }
    }
}
#pragma warning restore 1591
