/*
 * Describes two nested model classes of the static WebWidgets container. ReferencePlaceholder maps
 * a requested element type to the collections it offers for scope lookup, and lists all the
 * collections it holds. ReferencePlaceholderArgument gets a Kind object that carries its tag,
 * display name, icon and help and documentation attributes. The Kind also allows the argument only
 * under reference web block instance kinds and builds new instances when the model is loaded or
 * merged. Its scope cache and scope entry types pass everything to their base classes and only
 * narrow the owner to this class.
 */
using ServiceStudio.ServerCommunications;
using ServiceStudio.Model.PropertyDescriptors;
#region Namespaces
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using ServiceStudio.Undo;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Properties;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

#endregion

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region Classes

        public sealed partial class ReferencePlaceholder : AbstractReferenceTopLevelWidget, IReferencePlaceholder
        {
            #region Constructor

            #endregion

            #region Properties

            #region Metadata Collections
            
            /// <summary>
            /// Compares the type argument with a fixed list in order, using exact equality, so a
            /// subtype or an interface not named here does not match. The first match yields its
            /// collections and ends the sequence. Because this is an iterator, none of these checks
            /// run until the result is enumerated.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> AvailableScopeMetadata<Type>()
            {
                if (typeof(Type) == typeof(ICustomObject)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IHtmlElementWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IIfWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInlineExpressionWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                // IIntermediateObject is the only case that yields ExtendedProperties alone,
                // without ChildWidgets.
                if (typeof(Type) == typeof(IIntermediateObject)) { yield return ExtendedPropertiesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return ChildWidgetsCollectionMetadata; yield break; }

                if (typeof(Type) == typeof(IObjectWithWritableName)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IPlaceholderWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IReferedByName)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                // IReferenceElement is the only case that yields two collections, ChildWidgets
                // followed by ExtendedProperties.
                if (typeof(Type) == typeof(IReferenceElement)) { yield return ChildWidgetsCollectionMetadata; yield return ExtendedPropertiesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IServerPlaceholderWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ISignatureVisibleReferenceElement)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IUserVisibleReferenceElement)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IWatchable)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IWebBlockInstanceWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }

                if (typeof(Type) == typeof(WebWidgetInterfaces.IAbstractTable)) { yield return ChildWidgetsCollectionMetadata; yield break; }

                if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ReferenceImage)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ReferencePlaceholder)) { yield return ChildWidgetsCollectionMetadata; yield break; }

                if (typeof(Type) == typeof(AbstractWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }

                // Reached only when no listed type matched. After this check returns, the iterator
                // ends, so the caller gets an empty sequence.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Yields the three collections in a fixed order. TextResources appears here but is
            /// never returned by AvailableScopeMetadata, so it is stored but not offered for scope
            /// lookup.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> AllCollectionsMetadata
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
            }
            #endregion

            #endregion

            #region Methods

            #endregion
        }


        public sealed partial class ReferencePlaceholderArgument : AbstractReferenceServerWebWidget, WebWidgetInterfaces.IPlaceholderArgument
        {
            #region Kind
            public sealed partial class Kind : AbstractReferenceServerWebWidgetKind <ReferencePlaceholderArgument.Kind >
            {
                /// <summary>
                /// Loaded once by the static constructor and shared by every Kind instance, so
                /// reading Icon costs no extra work.
                /// </summary>
                private static readonly Icon _icon;
                #region Constructor

                static Kind()
                {
                    // The static constructor runs before the Kind type is first used, so _icon is
                    // set before Icon can return it.
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/PlaceholderArgument.ico");
                }

                #endregion

                #region Properties

                public override string TagName => "WebWidgets.ReferencePlaceholderArgument";

                public override string DisplayName => "Placeholder Content";

                public override Icon Icon => _icon;

                #endregion

                #region KindInstanceCreation

                /// <summary>
                /// Builds the object for a key read by the loader. Nothing is copied from
                /// elsewhere; any later state is filled in by the caller.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new ReferencePlaceholderArgument(key);
                }

                /// <summary>
                /// Uses the same constructor as loading, so a merged argument starts out exactly
                /// like a loaded one with the given key.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new ReferencePlaceholderArgument(key);
                }

                #endregion

                #region HierarchyRules

                /// <summary>
                /// Both conditions must hold: the parent must pass the base rule and be an
                /// AbstractReferenceWebBlockInstanceKind. The is test also accepts subclasses of
                /// that kind. For example, a ReferencePlaceholder kind as parent fails the second
                /// test even if the base rule passes.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind)
                        && parentKind is AbstractReferenceWebBlockInstanceKind;
                }

                #endregion

                #region Attributes

                public override int HelpId => 17141;

                /// <summary>
                /// Marks the argument as a software unit of its own; the class it belongs to is
                /// given by SoftwareUnitClass below.
                /// </summary>
                public override bool IsSoftwareUnit => true;

                public override bool GenerateScriptingMetadata => true;

                public override string DocName => "PlaceholderArgument";

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                    => BridaNia.Model.Implementation.SoftwareUnitClass.ReferencePlaceholderArgument;

                #endregion

                #region Metadata Collections

                /// <summary>
                /// Exposes exactly one editable property, the custom style, reusing the descriptor
                /// and metadata defined on AbstractWidget so that both are handled the same way.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }

                /// <summary>
                /// Returns an empty sequence rather than null, so callers can enumerate it without
                /// a null check.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Only child widgets count as children here. Text resources and extended
                /// properties are not offered for this kind.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return ChildWidgetsCollectionMetadata;
                    }
                }

                #endregion
            }
            #endregion

            #region Scope Cache and Entry and methods
            
            /// <summary>
            /// Adds no scope entries beyond those of the base cache. It exists so that Owner can be
            /// typed as ReferencePlaceholderArgument.
            /// </summary>
            private class ReferencePlaceholderArgumentScopeCache : AbstractReferenceServerWebWidgetScopeCache
            {
                #region Constructor

                public ReferencePlaceholderArgumentScopeCache(ReferencePlaceholderArgument owner) : base(owner) { }

                #endregion

                #region Methods

                /// <summary>
                /// Only forwards to the base. New scope entries for this widget would be added
                /// after this call.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }

                #endregion

                #region Properties

                /// <summary>
                /// Hides the base Owner with a cast of the owner field. The constructor takes only
                /// a ReferencePlaceholderArgument, which this cast relies on.
                /// </summary>
                private new ReferencePlaceholderArgument Owner
                {
                    get { return (ReferencePlaceholderArgument)owner; }
                }

                #endregion

            }

            /// <summary>
            /// Passes parent, context and owner straight to the base entry, adding no state of its
            /// own.
            /// </summary>
            private class ReferencePlaceholderArgumentScopeEntry : AbstractReferenceServerWebWidgetScopeEntry
            {
                #region Constructor

                public ReferencePlaceholderArgumentScopeEntry(ScopeEntry parent, AbstractObject context, ReferencePlaceholderArgument owner)
                    : base(parent, context, owner)
                {
                }

                #endregion

                #region Properties
                /// <summary>
                /// Narrows OwnerObject with a cast in the same way the cache's Owner does.
                /// </summary>
                private new ReferencePlaceholderArgument Owner
                {
                    get { return (ReferencePlaceholderArgument)OwnerObject; }
                }

                #endregion
            }
            #endregion

            #region Properties


            #endregion
        }
        #endregion
    }
}
