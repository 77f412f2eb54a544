namespace ServiceStudio.Model {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.Model.Interfaces;
    using System.Diagnostics.CodeAnalysis;
    using ServiceStudio.Common;
    using ServiceStudio.Properties;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Scope;
    using ServiceStudio.Import;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Commands;
    using C5;
    using ServiceStudio.WeakReferences;
    
    
    public static partial class WebWidgets {
        
        public sealed partial class ReferenceIf : AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IIfWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IIf {
            
            /// <summary>
            /// Maps a requested element type to the child collections of this If that can hold
            /// elements of that type. Every matched type yields only the Branches collection, since
            /// branches are the only children an If exposes.
            /// </summary>
            private System.Collections.Generic.IEnumerable<CollectionMetadata> ContainerChildren_GetEnumerator<Type>() {
                if (typeof(Type) == typeof(AbstractWidget)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ReferenceImage)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                // No type matched, so nothing is yielded; the call is kept for its check on the
                // requested type against the element selector types.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }
            
            /// <summary>
            /// Narrower counterpart of the container lookup: only these four reference-related
            /// types reach the Branches collection, and any other type yields nothing after the
            /// same selector check.
            /// </summary>
            private System.Collections.Generic.IEnumerable<CollectionMetadata> ReferenceChildren_GetEnumerator<Type>() {
                if (typeof(Type) == typeof(AbstractWidget)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    yield break;
                }
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }
            
            /// <summary>
            /// Text resources are searched in the object's own text resources first and then in its
            /// branches, so the branches' text is found through the If.
            /// </summary>
            private System.Collections.Generic.IEnumerable<CollectionMetadata> TextResources_GetEnumerator() {
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                yield break;
            }
        }
        
        public sealed partial class ReferenceIfBranch : AbstractReferenceServerWebWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IIfBranchWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IIfBranch {

            /// <summary>
            /// Metadata for the branch kind, shared as one instance per kind, that drives loading,
            /// merging, placement checks, help and documentation.
            /// </summary>
            public sealed partial class Kind : AbstractReferenceServerWebWidgetKind<WebWidgets.ReferenceIfBranch.Kind> {
                private static readonly Icon _icon;

                public override string TagName {
                    get {
                        return "WebWidgets.ReferenceIfBranch";
                    }
                }

                public override string DisplayName {
                    get {
                        return "IfBranch";
                    }
                }

                public override Icon Icon {
                    get {
                        return _icon;
                    }
                }

                public override bool ExcludeFromAutoDoc {
                    get {
                        return true;
                    }
                }
                
                /// <summary>
                /// Loading and merging both build a bare branch from its key alone; the properties
                /// and children are filled in afterwards by the caller.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    return new WebWidgets.ReferenceIfBranch(key);
                }
                
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    return new WebWidgets.ReferenceIfBranch(key);
                }
                
                /// <summary>
                /// A branch may sit only directly under a ReferenceIf. The check compares against
                /// the single shared kind instance, so a kind derived from ReferenceIf's kind would
                /// be rejected too.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind) && object.ReferenceEquals(parentKind, WebWidgets.AbstractReferenceTopLevelWidgetKind<WebWidgets.ReferenceIf.Kind>.Instance);
                }

                /// <summary>
                /// A branch cannot be imported on its own as the root of an If; it only comes in as
                /// part of its parent.
                /// </summary>
                protected override bool DisallowImportFromIfRoot {
                    get {
                        return true;
                    }
                }

                public override int PropertyHelpId {
                    get {
                        return 4029;
                    }
                }

                public override int HelpId {
                    get {
                        return 17088;
                    }
                }

                /// <summary>
                /// Copying an If always copies its branches as well, so a pasted If never loses
                /// them.
                /// </summary>
                public override bool MustBeIncludedWhenCopyingParent {
                    get {
                        return true;
                    }
                }

                public override string DocName {
                    get {
                        return "IfBranch";
                    }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.If;
                    }
                }

                /// <summary>
                /// CustomStyle is the only editable property a branch exposes. It must stay in step
                /// with the static Properties list further down.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor,PropertyMetadata>> Properties {
                    get {
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor,PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }

                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string,bool,string>> RuntimeProperties {
                    get {
                        return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string,bool,string>>();
                    }
                }

                /// <summary>
                /// ChildWidgets is the only child collection this kind declares.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return WebWidgets.ReferenceIfBranch.ChildWidgetsCollectionMetadata;
                    }
                }

                public Kind() {
                }

                /// <summary>
                /// The icon is loaded once, when the kind type is first used, and all branches
                /// share it.
                /// </summary>
                static Kind() {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/If.ico");
                }
            }

            // CollectionMetadata holders for the children collections of this entity
            public static readonly CollectionMetadata ChildWidgetsCollectionMetadata = CollectionMetadata.NewReflectedChildCollection(new BridaNia.Serialization.StaticString("ChildWidgets"), ServiceStudio.Reflection.Misc.GetType<WebWidgets.AbstractReferenceTopLevelWidget>(), ((Func<WebWidgets.ReferenceIfBranch,ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget>>)((obj) => { return obj._childWidgets; })), ((Action<WebWidgets.ReferenceIfBranch,ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget>>)((obj, val) => { obj._childWidgets = val; })), ((x) => { return x.FromSystemStructure; }));

            /// <summary>
            /// Scope cache for a branch: to the entries of the base widget it adds the branch's
            /// child widgets, so names declared inside the branch can be resolved.
            /// </summary>
            private class ReferenceIfBranchScopeCache : AbstractReferenceServerWebWidget.AbstractReferenceServerWebWidgetScopeCache {
                
                private WebWidgets.ReferenceIfBranch Owner {
                    get {
                        return ((WebWidgets.ReferenceIfBranch)(this.owner));
                    }
                }
                
                public ReferenceIfBranchScopeCache(WebWidgets.ReferenceIfBranch owner) : 
                        base(owner) {
                }
                
                protected override void AddEntries() {
                    // The base entries are added first so that the child widgets come after them.
                    base.AddEntries();
                    AddChild(this.Owner.ChildWidgets);
                }
            }

            /// <summary>
            /// Scope entry for a branch. It adds no entries of its own and exists so that
            /// CreateScope can return a type specific to branches.
            /// </summary>
            private class ReferenceIfBranchScopeEntry : AbstractReferenceServerWebWidget.AbstractReferenceServerWebWidgetScopeEntry {
                
                private WebWidgets.ReferenceIfBranch Owner {
                    get {
                        return ((WebWidgets.ReferenceIfBranch)(this.OwnerObject));
                    }
                }
                
                public ReferenceIfBranchScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, WebWidgets.ReferenceIfBranch owner) : 
                        base(parent, context, owner) {
                }
            }
            
            // PropertyMetadata holders for the properties of this entity
            public static new class __PROPERTY {
                /// <summary>
                /// CustomStyle uses the metadata of AbstractWidget itself, so a branch and other
                /// widgets share the same serialized name.
                /// </summary>
                public static readonly PropertyMetadata CustomStyle = AbstractWidget.__PROPERTY.CustomStyle;

                /// <summary>
                /// The names written for every branch: CustomStyle and Description.
                /// </summary>
                public static readonly BridaNia.Serialization.StaticString[] CommonSerializedPropertyNames = new BridaNia.Serialization.StaticString[] {
                        CustomStyle.SerializedName,
                        global::ServiceStudio.Model.AbstractObject.__PROPERTY.Description.SerializedName};
            }
            
            // Override CreateKindInstance
            public override AbstractObjectKind CreateKindInstance() {
                return new WebWidgets.ReferenceIfBranch.Kind();
            }
            
            // Override CollectionsMetadata
            new public static System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor,PropertyMetadata>> Properties {
                get {
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor,PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                }
            }

            new public static System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string,bool,string>> RuntimeProperties {
                get {
                    return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string,bool,string>>();
                }
            }

            new public static System.Collections.Generic.IEnumerable<CollectionMetadata> Children_StaticallyKnown {
                get {
                    yield return WebWidgets.ReferenceIfBranch.ChildWidgetsCollectionMetadata;
                }
            }

            /// <summary>
            /// Text resources are listed ahead of ChildWidgets; this matches the order used in
            /// TextResources_GetEnumerator of the If.
            /// </summary>
            new public static System.Collections.Generic.IEnumerable<CollectionMetadata> CollectionsMetadata {
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return WebWidgets.ReferenceIfBranch.ChildWidgetsCollectionMetadata;
                }
            }
            
            // Override LinkLambdaChecks
            internal new static void LinkLambdaChecks() {
                // Check nothing if no generics are involved
            }
            
            // Override SerializedType
            protected override string SerializedType {
                get {
                    return "WebWidgets.ReferenceIfBranch";
                }
            }
            
            // Override CreateScope
            internal override ScopeEntry CreateScope(ScopeEntry parent, AbstractObject context) {
                return new ReferenceIfBranchScopeEntry(parent, context, this);
            }
            
            // Override GetHelpId
            protected override int GetHelpId(ObjectReferenceBase obj) {
                // Every branch reports the same help id taken from its kind (17088), whatever
                // object is asked about.
                return WebWidgets.ReferenceIfBranch.Kind.Instance.HelpId;
            }
        }
    }
}
