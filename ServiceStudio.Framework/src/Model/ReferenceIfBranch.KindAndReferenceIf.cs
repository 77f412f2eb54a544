/*
 * Describes the If-branch reference widget and its parent If widget to the model, and tells the
 * element selector which child collection to search for a requested element type. The selector
 * iterators compare the type argument against a fixed list by exact type identity. A match yields
 * one collection's metadata. Any other type goes to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing. The branch Kind
 * names the tag, icon and creation paths, and it limits placement so that branches sit only under
 * an If. The static Properties, Children_StaticallyKnown and CollectionsMetadata lists repeat what
 * the Kind reports, so callers can get the same metadata without a Kind instance.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

using JetBrains.Annotations;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;

using BridaNia.Model.UI.Web.Widgets;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceIfBranch
        {
        /// <summary>
        /// Being an iterator, nothing here runs until the caller enumerates the result, so the type
        /// check in the final else also happens at enumeration time, not at the call. For example,
        /// GetChildWidgetsForESpaceElementSelector&lt;IWidget&gt;() yields
        /// ChildWidgetsCollectionMetadata once, while &lt;string&gt;() runs the check and yields an
        /// empty sequence.
        /// </summary>
        internal static IEnumerable<CollectionMetadata> GetChildWidgetsForESpaceElementSelector<Type>()
        {
            // The test is exact Type equality, not assignability, so a type that implements a
            // listed interface but is not itself listed falls through to the final else.
            if (typeof(Type) == typeof(AbstractWidget))
            {
                // Every accepted type gets the same answer, because a branch has a single
                // child-widget collection to search.
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ICustomObject))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IHtmlElementWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IIfWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IInlineExpressionWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IPlaceholderWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferedByName))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferenceElement))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IServerPlaceholderWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IUserVisibleReferenceElement))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWatchable))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWebBlockInstanceWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IAbstractTable))
            {
                // IAbstractTable resolves through the using static import of WebWidgetInterfaces.
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
            {
                // Concrete classes are listed beside interfaces. A subclass is still not matched
                // unless it appears itself, because the comparison is by identity.
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferenceImage))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferencePlaceholder))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else
            {
                // Nothing is yielded on this path, so after the check returns the caller sees an
                // empty sequence.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
        }
    }
}

// The members of ReferenceIf.Generated.cs that build here (that file is left out: the rest of it belongs to another generator design).
namespace ServiceStudio.Model
{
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
            /// The same type list as the branch selector, but here a match yields the If widget's
            /// Branches collection, because an If's children are its branches. Each match yields
            /// exactly one element.
            /// </summary>
            private System.Collections.Generic.IEnumerable<CollectionMetadata> ContainerChildren_GetEnumerator<Type>() {
                if (typeof(Type) == typeof(AbstractWidget)) {
                    yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                    // The checks are separate ifs rather than an else chain. Without this yield
                    // break an accepted type would fall through to the
                    // CheckIfTypeIsInTypesForESpaceElementSelector call at the bottom.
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
                // Reached only when no listed type matched. The check runs, and the enumeration
                // then ends empty.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }
            
            /// <summary>
            /// A narrower list for reference lookups. Only AbstractWidget, IReferenceElement,
            /// IWatchable and IWidget reach the Branches collection. For example,
            /// &lt;IPlaceholderWidget&gt; yields Branches from ContainerChildren_GetEnumerator but
            /// goes to the check and yields nothing here.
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
                // The same fallback as the container selector: run the check, then yield nothing.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }
            
            /// <summary>
            /// Not generic. It always yields two collections in a fixed order, the shared
            /// TextResources collection first and then Branches, so enumerating text resources
            /// covers those on the If and those under its branches.
            /// </summary>
            private System.Collections.Generic.IEnumerable<CollectionMetadata> TextResources_GetEnumerator() {
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
                yield break;
            }
        }
        
        public sealed partial class ReferenceIfBranch : AbstractReferenceServerWebWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IIfBranchWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IIfBranch {

            public sealed partial class Kind : AbstractReferenceServerWebWidgetKind<WebWidgets.ReferenceIfBranch.Kind> {
                /// <summary>
                /// Assigned once by the static constructor and shared by every Kind instance.
                /// </summary>
                private static readonly Icon _icon;

                /// <summary>
                /// The tag string that identifies this kind. It carries the WebWidgets prefix,
                /// unlike DisplayName.
                /// </summary>
                public override string TagName {
                    get {
                        return "WebWidgets.ReferenceIfBranch";
                    }
                }

                /// <summary>
                /// DisplayName and DocName both return "IfBranch". Changing one does not change the
                /// other.
                /// </summary>
                public override string DisplayName {
                    get {
                        return "IfBranch";
                    }
                }

                /// <summary>
                /// Returns the shared icon loaded in the static constructor, not a new one per
                /// call.
                /// </summary>
                public override Icon Icon {
                    get {
                        return _icon;
                    }
                }

                /// <summary>
                /// Keeps branches out of the automatic documentation.
                /// </summary>
                public override bool ExcludeFromAutoDoc {
                    get {
                        return true;
                    }
                }
                
                /// <summary>
                /// The loader and merge paths build a branch the same way, from its ObjectKey
                /// alone, so a branch that is loaded and one that is merged start out identical.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    return new WebWidgets.ReferenceIfBranch(key);
                }
                
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    return new WebWidgets.ReferenceIfBranch(key);
                }
                
                /// <summary>
                /// Both conditions must hold. The parent kind must pass the base check and must
                /// also be the very same object as the ReferenceIf kind singleton, compared by
                /// reference. A branch under any other kind, even one that the base check accepts,
                /// is rejected.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind) && object.ReferenceEquals(parentKind, WebWidgets.AbstractReferenceTopLevelWidgetKind<WebWidgets.ReferenceIf.Kind>.Instance);
                }

                /// <summary>
                /// Stops a branch from being imported from the If root on its own.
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
                /// Copying an If always takes its branches with it, so a pasted If is never left
                /// without them.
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

                /// <summary>
                /// Classes the branch under SoftwareUnitClass.If, the same unit class as its parent
                /// construct.
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.If;
                    }
                }

                /// <summary>
                /// Only the custom style property is exposed. The static Properties further down
                /// lists the same single pair.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor,PropertyMetadata>> Properties {
                    get {
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor,PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }

                /// <summary>
                /// A branch has no runtime properties. Enumerable.Empty returns a shared empty
                /// sequence, so nothing is allocated per call.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string,bool,string>> RuntimeProperties {
                    get {
                        return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string,bool,string>>();
                    }
                }

                /// <summary>
                /// Lists only the child-widget collection. The text resources collection appears in
                /// CollectionsMetadata but not here.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return WebWidgets.ReferenceIfBranch.ChildWidgetsCollectionMetadata;
                    }
                }

                /// <summary>
                /// The parameterless constructor does nothing itself. The icon comes from the
                /// static constructor instead.
                /// </summary>
                public Kind() {
                }

                /// <summary>
                /// The static constructor runs once, before the first use of Kind, so _icon is set
                /// before the Icon getter can read it. ToIcon turns the image path into the icon.
                /// </summary>
                static Kind() {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/If.ico");
                }
            }

            // The children collection; same values as NRWebWidgets.ReferenceIfBranch.ChildWidgetsCollectionMetadata (the
            // reflected form in ReferenceIf.Generated.cs belongs to another generator design).
            public static readonly CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ChildWidgets, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(AbstractReferenceTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// Adds no scope entries of its own. Owner re-exposes the base owner as a
            /// ReferenceIfBranch through a cast, and the constructor accepts only a
            /// ReferenceIfBranch.
            /// </summary>
            private class ReferenceIfBranchScopeCache : AbstractReferenceServerWebWidget.AbstractReferenceServerWebWidgetScopeCache {
                
                /// <summary>
                /// The cast throws InvalidCastException if owner is ever anything other than a
                /// ReferenceIfBranch.
                /// </summary>
                private WebWidgets.ReferenceIfBranch Owner {
                    get {
                        return ((WebWidgets.ReferenceIfBranch)(this.owner));
                    }
                }
                
                public ReferenceIfBranchScopeCache(WebWidgets.ReferenceIfBranch owner) : 
                        base(owner) {
                }
            }

            /// <summary>
            /// Adds nothing to the base scope entry apart from a typed Owner that casts OwnerObject
            /// back to ReferenceIfBranch.
            /// </summary>
            private class ReferenceIfBranchScopeEntry : AbstractReferenceServerWebWidget.AbstractReferenceServerWebWidgetScopeEntry {
                
                private WebWidgets.ReferenceIfBranch Owner {
                    get {
                        return ((WebWidgets.ReferenceIfBranch)(this.OwnerObject));
                    }
                }
                
                /// <summary>
                /// Passes the parent entry, the context object and the owner straight to the base
                /// constructor unchanged.
                /// </summary>
                public ReferenceIfBranchScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, WebWidgets.ReferenceIfBranch owner) : 
                        base(parent, context, owner) {
                }
            }
            
            // Override CollectionsMetadata
            new public static System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor,PropertyMetadata>> Properties {
                // Must stay in step with Kind.Properties. Both yield only the custom style pair.
                get {
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor,PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                }
            }

            /// <summary>
            /// Static counterpart of Kind.RuntimeProperties, and empty in the same way.
            /// </summary>
            new public static System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string,bool,string>> RuntimeProperties {
                get {
                    return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string,bool,string>>();
                }
            }

            /// <summary>
            /// Statically known children are just the child-widget collection, matching
            /// Kind.Children.
            /// </summary>
            new public static System.Collections.Generic.IEnumerable<CollectionMetadata> Children_StaticallyKnown {
                get {
                    yield return WebWidgets.ReferenceIfBranch.ChildWidgetsCollectionMetadata;
                }
            }

            /// <summary>
            /// Unlike Children_StaticallyKnown, the full collection list puts the shared
            /// TextResources collection first, and then the child widgets.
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
        }
    }
}
