/*
 * Describes the reference custom placeholder widget to the model framework. Its nested Kind
 * supplies fixed names, an icon, creation from an ObjectKey, the one parent kind the widget may
 * sit under, its single custom style property and its one child collection. The scope cache and
 * scope entry subclasses pass everything to their base classes and add no entries of their own.
 * The two generic Allowed methods say which collections of this widget may hold a given type: each
 * yields ChildWidgetsCollectionMetadata when the type argument exactly equals one of a fixed list
 * of types, and otherwise hands the type to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector. Both are iterators, so nothing,
 * that check included, runs until the result is enumerated.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using System;
using System.Collections.Generic;
using C5;
using BridaNia.Model.Implementation;
using ServiceStudio.Undo;
using System.Linq;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.DragDrop;
using System.Collections;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.UI.Web;
using ICustomObject = ServiceStudio.Model.Interfaces.ICustomObject;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceCustomPlaceholderWidget : AbstractReferenceServerWebWidget, ICustomPlaceholderWidget
        {
            /// <summary>
            /// This is the Kind of ReferenceCustomPlaceholderWidget objects
            /// </summary>
            public sealed partial class Kind : AbstractReferenceServerWebWidgetKind<ReferenceCustomPlaceholderWidget.Kind>
            {
                /// <summary>
                /// Built once, when Kind's static fields are initialized, and returned by the Icon
                /// getter on every call, so all uses of this kind share one Icon object.
                /// </summary>
                private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/PlaceholderArgument.ico");

                #region AbstractObjectKind Implementation

                /// <summary>
                /// TagName, DisplayName and DocName each return a different fixed string for the
                /// same kind; changing one does not change the others.
                /// </summary>
                public override string TagName
                {
                    get { return "WebWidgets.ReferenceCustomPlaceholderWidget"; }
                }

                public override string DisplayName
                {
                    get { return "CustomPlaceholderWidget"; }
                }

                public override Icon Icon
                {
                    get { return _icon; }
                }

                /// <summary>
                /// Constant true; no state of the kind or of a widget can change it.
                /// </summary>
                public override bool ExcludeFromAutoDoc
                {
                    get { return true; }
                }

                /// <summary>
                /// Creates a widget that carries only the given key; CreateInstanceOnMerge below
                /// builds it the same way, so loading and merging produce the same type.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new ReferenceCustomPlaceholderWidget(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new ReferenceCustomPlaceholderWidget(key); //used for consistency model repair comparisons.
                }
                #endregion //AbstractObjectKind Implementation

                #region AbstractReferenceModelObjectKind Members

                /// <summary>
                /// Both tests must pass, and the &amp;&amp; skips the type test when the base rule
                /// fails. The parent must be ReferenceCustomWidget.Kind or a kind derived from it.
                /// Any other parent kind is refused whatever the base rule says, and a
                /// ReferenceCustomWidget.Kind parent is still refused when BaseIsAllowedInKind
                /// returns false.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) && (parentKind is ReferenceCustomWidget.Kind);
                }
                #endregion //AbstractReferenceModelObjectKind Members

                #region ICustomPlaceholderWidgetKind Members

                public override string DocName
                {
                    get
                    {
                        return "Placeholder";
                    }
                }

                #endregion
                #region Implementation of AbstractBridaniaModelUnitLocation

                /// <summary>
                /// <see cref="AbstractBridaniaModelUnitLocation.SoftwareUnitClass"/> 
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass
                {
                    // Fixed to CUSTOM_PLACEHOLDER; nothing in a widget's state selects another
                    // class.
                    get { return SoftwareUnitClass.CUSTOM_PLACEHOLDER; }
                }

                #endregion

                /// <summary>
                /// Yields exactly one pair, the custom style descriptor and its metadata, both
                /// taken from AbstractWidget; another property would need its own yielded pair.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }

                /// <summary>
                /// Returns an empty sequence rather than null, so callers can enumerate it
                /// directly; this kind declares no runtime properties.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// The only child collection, the same ChildWidgetsCollectionMetadata that both
                /// Allowed methods yield for an accepted type.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return ReferenceCustomPlaceholderWidget.ChildWidgetsCollectionMetadata; 
                    }
                }
            }

            #region Custom Scope

            /// <summary>
            /// Adds no state of its own: Owner only casts the owner held by the base class back to
            /// this widget type.
            /// </summary>
            private class ReferenceCustomPlaceholderWidgetScopeCache : AbstractReferenceServerWebWidget.AbstractReferenceServerWebWidgetScopeCache
            {
                private ReferenceCustomPlaceholderWidget Owner { get { return (ReferenceCustomPlaceholderWidget)this.owner; } }

                public ReferenceCustomPlaceholderWidgetScopeCache(ReferenceCustomPlaceholderWidget owner) : base(owner)
                {
                }

                /// <summary>
                /// Calling base.AddEntries is all this does, so the cache holds the same entries
                /// the base class produces.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Passes parent, context and owner to the base constructor unchanged; Owner casts the
            /// base's OwnerObject back to this widget type.
            /// </summary>
            private class ReferenceCustomPlaceholderWidgetScopeEntry : AbstractReferenceServerWebWidget.AbstractReferenceServerWebWidgetScopeEntry
            {
                private ReferenceCustomPlaceholderWidget Owner { get { return (ReferenceCustomPlaceholderWidget)this.OwnerObject; } }

                public ReferenceCustomPlaceholderWidgetScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceCustomPlaceholderWidget owner)
                    : base(parent, context, owner)
                {
                }
            }
            #endregion

            #region Allowed Types

            /// <summary>
            /// Type is the generic parameter here, not System.Type, so every typeof(Type) names the
            /// caller's type argument. Matching is by exact type equality, so a class derived from
            /// ReferenceImage, for example, matches none of the tests. Because a type equals at
            /// most one listed type, the separate ifs yield at most one item.
            /// </summary>
            public IEnumerable<CollectionMetadata> AllowedTypesInChildWidgets<Type>()
            {
                // For example, AllowedTypesInChildWidgets<IWidget>() yields
                // ChildWidgetsCollectionMetadata once, from the IWidget test below, and skips the
                // final check because IWidget is in that check's list.
                if (typeof(Type) == typeof(AbstractWidget))
                    yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(ICustomObject))
                    yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IHtmlElementWidget))
                    yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IIfWidget))
                    yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                    yield return ChildWidgetsCollectionMetadata;
                // IIntermediateObject and IObjectWithDefaultValue are accepted here but not by
                // AllowedElementTypesInChildWidgets, which sends them to the selector check
                // instead.
                if (typeof(Type) == typeof(IIntermediateObject))
                    yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                    yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                    yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IObjectWithWritableName))
                    yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IPlaceholderWidget))
                    yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IReferedByName))
                    yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IReferenceElement))
                    yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                    yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                    yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
                    yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IUserVisibleReferenceElement))
                    yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IWatchable))
                    yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                    yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IWidget))
                    yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                    yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
                    yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(ReferenceImage))
                    yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(ReferencePlaceholder))
                    yield return ChildWidgetsCollectionMetadata;
                // This list repeats all 23 types tested above, so the check runs only when none of
                // them matched. A type added above must also be added here, or it would both yield
                // and reach the check. Because this is an iterator, the check runs during
                // enumeration, not when the method is called.
                if (typeof(Type) != typeof(AbstractWidget) && typeof(Type) != typeof(ICustomObject) && typeof(Type) != typeof(IHtmlElementWidget) && typeof(Type) != typeof(IIfWidget) && typeof(Type) != typeof(IInlineExpressionWidget) && typeof(Type) != typeof(IIntermediateObject) && typeof(Type) != typeof(IObjectWithDefaultValue) && typeof(Type) != typeof(IObjectWithPropertiesReferedByName) && typeof(Type) != typeof(IObjectWithWritableName) && typeof(Type) != typeof(IPlaceholderWidget) && typeof(Type) != typeof(IReferedByName) && typeof(Type) != typeof(IReferenceElement) && typeof(Type) != typeof(IServerPlaceholderWidget) && typeof(Type) != typeof(IServerWebBlockInstanceWidget) && typeof(Type) != typeof(ISignatureVisibleReferenceElement) && typeof(Type) != typeof(IUserVisibleReferenceElement) && typeof(Type) != typeof(IWatchable) && typeof(Type) != typeof(IWebBlockInstanceWidget) && typeof(Type) != typeof(IWidget) && typeof(Type) != typeof(global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable) && typeof(Type) != typeof(AbstractReferenceWebBlockInstance) && typeof(Type) != typeof(ReferenceImage) && typeof(Type) != typeof(ReferencePlaceholder))
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Applies the same test as AllowedTypesInChildWidgets, but as one else-if chain over
            /// 21 types, so the final else reaches the check exactly when no branch matched. For
            /// IObjectWithDefaultValue, this method yields nothing and passes the type to
            /// CheckIfTypeIsInTypesForESpaceElementSelector, while AllowedTypesInChildWidgets
            /// yields ChildWidgetsCollectionMetadata.
            /// </summary>
            public IEnumerable<CollectionMetadata> AllowedElementTypesInChildWidgets<Type>()
            {
                // As in the other method, Type is the generic parameter and the comparison is
                // exact, so at most one branch yields and the enumerated result has zero or one
                // item.
                if (typeof(Type) == typeof(AbstractWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(ICustomObject))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IHtmlElementWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IIfWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IInlineExpressionWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IPlaceholderWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IReferedByName))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IReferenceElement))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IServerPlaceholderWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IUserVisibleReferenceElement))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IWatchable))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(ReferenceImage))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(ReferencePlaceholder))
                    yield return ChildWidgetsCollectionMetadata;
                else
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            #endregion
        }
    }
}
