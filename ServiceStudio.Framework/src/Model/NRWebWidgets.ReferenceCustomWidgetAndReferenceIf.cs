/*
 * Describes two widget types that reference top-level web widgets. ReferenceCustomWidget answers
 * typed requests for its child collections: GetCollections picks, by the requested element type,
 * which collection metadata to yield and in what order. ReferenceIf pairs the element with a
 * nested Kind class that supplies its tag name, display name, icon, help identifiers, factory
 * methods, a single style property and a single branches child collection. Its private scope cache
 * and scope entry classes only forward to the base scope types. A trailing interface declaration
 * joins two existing widget interfaces into ICustomWidget.
 */
#pragma warning disable CS0067
#pragma warning disable CS0618
namespace ServiceStudio.Model {
    using System;
    using System.Collections.Generic;
    using ServiceStudio.Import;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.CopyPaste;


    /// <summary>
    /// The main NamespaceReference Widgets class.<br/>
    /// Contains all top level NamespaceReference widgets.
    /// </summary>
    public static partial class NRWebWidgets {
        
        [StableNativeExport]
        [ModelGroup("ServiceStudio.Model.NRWebWidgets.Widgets")]
        [Icon("ServiceStudio.Framework/Images/CustomWidget.ico")]
        public partial class ReferenceCustomWidget : AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomWidget {
            /// <summary>
            /// Variation of <see cref="global::ServiceStudio.Model.Interfaces.IWatchable.GetCollections"/>, in order to return the collections in a way more direct/optimized
            /// </summary>
            /// <typeparamref name="Type">The kind of elements to be returned</typeparamref>
            /// <returns></returns>
            new protected IEnumerable<CollectionMetadata> GetCollections<Type>() where Type : class {
                // Matches the requested type exactly with typeof equality, so a type that only
                // derives from or implements one of these listed types does not match and falls
                // through to the final branch. Because this is an iterator, none of these checks
                // runs until the caller starts enumerating the result.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget)  ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientPlaceholderWidget)  ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject)  ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)  ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)  ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)  ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget)  ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    // Each type in this first group sees only the child placeholders, so
                    // GetCollections<IIfWidget>() enumerates exactly one item.
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    // For IIntermediateObject, the yield order is custom properties, extended
                    // properties, then child placeholders; callers that rely on position receive
                    // them in that order.
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    // For IObjectWithPropertiesReferedByName, extended properties are left out,
                    // and custom properties come before the placeholders.
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
                    // For IReferenceElement, the same three collections as the IIntermediateObject
                    // branch are yielded, but extended properties come last rather than second.
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)  ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement)  ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement)  ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)  ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)  ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)  ||
                    typeof(Type) == typeof(NRWebWidgets.ReferenceCustomWidget)) {
                    // This second group, which includes ReferenceCustomWidget itself, yields only
                    // the placeholders, like the first group; the two groups are kept apart only
                    // in how the conditions are written.
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else {
                    // Any unmatched type is passed to
                    // CheckIfTypeIsInTypesForESpaceElementSelector, and the sequence then ends
                    // with no items. That call runs only when the caller enumerates the result,
                    // not when GetCollections is called.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                    yield break;
                }
            }
        }

        // Sealed class partial declaration: NRWebWidgets.ReferenceIf
        [System.Serializable]
        [StableNativeExport]
        [ModelGroup("ServiceStudio.Model.NRWebWidgets.Widgets")]
        [Icon("ServiceStudio.Framework/Images/If.ico")]
        [SmartCast]
        public sealed partial class ReferenceIf : AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Mobile.Widgets.IIfWidgetSignature, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IIf {
            #region Nested Kind class
            // Sealed kind class partial declaration: NRWebWidgets.ReferenceIf.Kind
            public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind> {
                /// <summary>
                /// Shared by every use of Kind; the static constructor fills it once, before first
                /// access, so the Icon getter does not reload the image.
                /// </summary>
                private static readonly Icon _icon;
                static Kind() {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/If.ico");
                }

                #region Properties
                public override string TagName {
                    get {
                        // This string identifies the element kind and is distinct from the shorter
                        // user-facing DisplayName below.
                        return "NRWebWidgets.ReferenceIf";
                    }
                }

                public override string DisplayName {
                    get { return "If"; }
                }

                public override Icon Icon {
                    get { return _icon; }
                }

                
                /// <summary>
                /// Loader-based and merge-based creation both build the widget from an existing
                /// object key through the same key constructor, so the two paths produce objects
                /// that differ only by key.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) { return new NRWebWidgets.ReferenceIf(key); }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) { return new NRWebWidgets.ReferenceIf(key); }
                
                
                /// <summary>
                /// Unlike the key-based factories, this one passes the parent to the parent-taking
                /// constructor, so the new widget is created inside that parent.
                /// </summary>
                public override AbstractReferenceTopLevelWidget CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget> parent) {
                    return new ReferenceIf(parent);
                }

                /// <summary>
                /// Overrides the base answer so that this kind may appear in reactive emails.
                /// </summary>
                public override bool AllowedInReactiveEmails => true;

                
                /// <summary>
                /// The property-panel help, the general help and the documentation name are all
                /// fixed constants per kind; changing them changes which help topic opens.
                /// </summary>
                public override int PropertyHelpId => 4029;
                
                public override int HelpId => 17088;

                public override string DocName => "IfWidget";

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass =>
                    BridaNia.Model.Implementation.SoftwareUnitClass.eWebCommonWidgetsIf;

                
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>> Properties {
                    get {
                        // Only the custom style property is exposed, and its descriptor and
                        // metadata are borrowed from AbstractWidget rather than defined on this
                        // kind.
                        yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.AbstractWidget.CustomStylePropertyDescriptor, ServiceStudio.Model.AbstractWidget.CustomStylePropertyMetadata);
                    }
                }

                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        // Declares no runtime properties; callers receive an empty sequence rather
                        // than null.
                        return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }

                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        // The branches collection is the only child collection this kind declares.
                        yield return NRWebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    }
                }
                #endregion
            }
            #endregion
            
            /// <summary>
            /// A cache for items in ReferenceIf's scope<br/>
            /// This class works closely with the <see cref="ReferenceIfScopeEntry"/>, acquiring and invalidating entries in case the Owner changes.
            /// </summary>
            private class ReferenceIfScopeCache : AbstractReferenceTopLevelWidget.AbstractReferenceTopLevelWidgetScopeCache {
                /// <summary>
                /// Casts the base owner back to ReferenceIf. This succeeds because the constructor
                /// accepts only a ReferenceIf.
                /// </summary>
                private ReferenceIf Owner => (ReferenceIf) this.owner;
                
                public ReferenceIfScopeCache(ReferenceIf owner) : base(owner) {}

                /// <summary>
                /// Adds nothing of its own, so the scope offered by a ReferenceIf is exactly what
                /// the base top-level-widget cache provides.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }
            
            /// <summary>
            /// A partial scope for ReferenceIf's scope.<br/>
            /// It is expected to create entries for this class inside of the <see cref="ReferenceIfScopeCache"/>.<br/>
            /// This class works closely with the <see cref="ReferenceIfScopeCache"/> in order to manage the state of the obtainable items.<br/>
            /// In particular, when <see cref="Owner"/> changes, calling <see cref="InitializeScope"/> will automatically update the cache.<br/>
            /// <b>Note:</b> When extending this class, do not forget to invoke <see cref="InitializeScope"/> from the constructor and <see cref="TeardownScope"/> when those items become unreachable.
            /// </summary>
            private class ReferenceIfScopeEntry : AbstractReferenceTopLevelWidget.AbstractReferenceTopLevelWidgetScopeEntry {
                /// <summary>
                /// Uses OwnerObject from the base entry rather than a stored field, so it reflects
                /// whatever owner the base currently holds.
                /// </summary>
                private ReferenceIf Owner => (ReferenceIf) this.OwnerObject;
                
                /// <summary>
                /// Passes the parent entry, the context object and the owner straight to the base
                /// entry without adding any state.
                /// </summary>
                public ReferenceIfScopeEntry( ServiceStudio.Scope.ScopeEntry parent,  AbstractObject context, ReferenceIf owner) : base(parent, context, owner) { }
            }


        }
    }
}

namespace ServiceStudio.Model.Interfaces {
    using C5;

    /// <summary>
    /// Defines the methods that ReferenceCustomWidget must implement.
    /// </summary>
public static partial class NRWebWidgetInterfaces
{
    public partial interface ICustomWidget : ServiceStudio.Model.Interfaces.IWebCustomWidget, NRWebWidgetInterfaces.IAbstractTopLevelWidget {
    }

}
}
