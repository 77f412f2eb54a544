/*
 * Declares two members of the WebWidgets partial class. The first is ReferenceCustomWidget's
 * generic filter iterators, which map a requested element type to the collection metadata entries
 * returned for it. The second is ReferenceEditRecord's Kind descriptor and its scope cache and
 * scope entry classes. Each filter compares its type argument by exact identity against a fixed
 * list, yields the matching collections in a set order, and hands any unlisted type to
 * CheckIfTypeIsInTypesForESpaceElementSelector. Kind supplies the edit record's fixed names, icon,
 * help ids, properties and child collections, and builds instances from a key or a parent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;



namespace ServiceStudio.Model
{
    /// <summary>Provides classes for web widgets</summary>
    public static partial class WebWidgets
    {
        public partial class ReferenceCustomWidget : AbstractReferenceTopLevelWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ICustomWidget, ServiceStudio.Model.Interfaces.IWebCustomWidget, ServiceStudio.Model.Interfaces.IReferenceCustomObject, ServiceStudio.PluginAPI.Model.UI.Legacy.ILegacyCustomWidget, ServiceStudio.PluginAPI.Model.UI.IWidgetWithPlaceholders, ServiceStudio.PluginAPI.Model.ICustomObjectWithEventHandlers, CustomWidgetCommonBehaviors.ICustomWidgetCommon
        {
            /// <summary>
            /// Static iterator that hides the inherited member of the same name with new, so the
            /// version used depends on the class named at the call site. Nothing runs until the
            /// result is enumerated. For example, Type = IReferenceElement yields three entries:
            /// custom properties, then child placeholders, then extended properties. A type
            /// matching no branch yields nothing and is passed to
            /// CheckIfTypeIsInTypesForESpaceElementSelector.
            /// </summary>
            public static new IEnumerable<CollectionMetadata> FilterElementsAndIntermediateObjectsCollectionMetadata<Type>()
            {
                // The test is exact type equality, not assignability, so a class deriving from
                // AbstractWidget or implementing a listed interface does not match unless it is
                // the listed type itself.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // In this filter an IIntermediateObject request yields only the custom and
                    // extended property collections and skips child placeholders. The second
                    // filter below also yields child placeholders for the same type.
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    // Properties referred to by name are looked up only in the custom properties
                    // collection here.
                    yield return CustomPropertiesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IReferenceElement))
                {
                    // The reference element case is the only branch in this filter that yields all
                    // three collections.
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    // Watchable requests, like the AbstractWidget and IWidget requests, search
                    // only the child placeholders.
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Same exact-type dispatch as the filter above, over a longer list of types. Most
            /// branches yield only ChildPlaceholdersCollectionMetadata. The branches that yield
            /// more are IIntermediateObject, IObjectWithPropertiesReferedByName and
            /// IReferenceElement. An unlisted type yields nothing and goes to
            /// CheckIfTypeIsInTypesForESpaceElementSelector. Each branch ends with yield break, so
            /// a caller sees at most three entries.
            /// </summary>
            public static new IEnumerable<CollectionMetadata> FilterElementsExceptIntermediateAndReferenceCollectionMetadata<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // The order here differs from the IReferenceElement branch. Extended
                    // properties come before child placeholders, so code that depends on
                    // enumeration order sees different sequences for the two types.
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    // Unlike the first filter, the name-referenced case here also walks child
                    // placeholders after the custom properties.
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IReferenceElement))
                {
                    // Yields the same three collections in the same order as the matching branch
                    // of the first filter.
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IUserVisibleReferenceElement))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
                {
                    // Concrete reference classes are listed by exact type too. A subclass of
                    // AbstractReferenceWebBlockInstance does not reach this branch.
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ReferenceImage))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ReferencePlaceholder))
                {
                    // ReferencePlaceholder is the last listed type. Anything after it falls to the
                    // selector check.
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        public sealed partial class ReferenceEditRecord : AbstractReferenceSingleRecordTable, BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEditRecord
        {

            public sealed partial class Kind : AbstractReferenceSingleRecordTableKind<Kind>
            {
                /// <summary>
                /// Constant tag that identifies this kind. It returns the same literal on every
                /// call.
                /// </summary>
                public override string TagName
                {
                    get
                    {
                        return @"WebWidgets.ReferenceEditRecord";
                    }
                }

                /// <summary>
                /// Fixed user-facing label for the widget kind.
                /// </summary>
                public override string DisplayName
                {
                    get
                    {
                        return @"Edit Record";
                    }
                }
                /// <summary>
                /// Loaded once when the Kind class is initialised and shared by every Kind
                /// instance, so the getter below does no further loading.
                /// </summary>
                private static readonly Icon _icon = "ServiceStudio.Framework/Images/EditRecord.ico".ToIcon();
                public override Icon Icon
                {
                    get
                    {
                        return _icon;
                    }
                }

                /// <summary>
                /// Used when an edit record is read by the loader. It builds the widget from its
                /// object key alone.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new ReferenceEditRecord(key);
                }
                /// <summary>
                /// The merge path builds the instance the same way as the loader, from the key
                /// only.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new ReferenceEditRecord(key);
                }

                /// <summary>
                /// Creates a new edit record attached to the given parent. Here the parent is
                /// passed in instead of a key.
                /// </summary>
                public override AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent)
                {
                    return new ReferenceEditRecord(parent);
                }


                /// <summary>
                /// Always returns true for this kind.
                /// </summary>
                public override bool NotAllowedInEmail
                {
                    get
                    {
                        return true;
                    }
                }

                /// <summary>
                /// Fixed help identifier for the property panel, returned unchanged.
                /// </summary>
                public override int PropertyHelpId
                {
                    get
                    {
                        return 4021;
                    }
                }

                /// <summary>
                /// Fixed general help identifier, returned unchanged.
                /// </summary>
                public override int HelpId
                {
                    get
                    {
                        return 17081;
                    }
                }

                /// <summary>
                /// Constant true for every edit record kind.
                /// </summary>
                public override bool IsSoftwareUnit
                {
                    get { return true; }
                }

                /// <summary>
                /// Lazily yields six descriptor and metadata pairs in a fixed order: custom style,
                /// width, margin left, margin top, effective width, then effective margin left. The
                /// style pair comes from AbstractWidget and the rest from AbstractReferenceTable.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceTable.WidthPropertyDescriptor, AbstractReferenceTable.WidthPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceTable.MarginLeftPropertyDescriptor, AbstractReferenceTable.MarginLeftPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceTable.MarginTopPropertyDescriptor, AbstractReferenceTable.MarginTopPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceTable.EffectiveWidthPropertyDescriptor, AbstractReferenceTable.EffectiveWidthPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceTable.EffectiveMarginLeftPropertyDescriptor, AbstractReferenceTable.EffectiveMarginLeftPropertyMetadata);
                    }
                }

                /// <summary>
                /// Yields exactly two child collections, the extended properties first and the rows
                /// second. Any code that indexes into this sequence relies on that order.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        { yield return (AbstractReferenceTable.ExtendedPropertiesCollectionMetadata); }
                        { yield return (RowsCollectionMetadata); }
                    }
                }

                /// <summary>
                /// Parameterless constructor with no body of its own beyond the base construction.
                /// </summary>
                public Kind()
                {
                }
            }

            /// <summary>
            /// Scope cache for an edit record. Its constructor accepts only a ReferenceEditRecord
            /// and passes it to the base cache.
            /// </summary>
            class ReferenceEditRecordScopeCache : AbstractReferenceSingleRecordTableScopeCache
            {
                /// <summary>
                /// Casts the base class's owner back to ReferenceEditRecord. The cast throws
                /// InvalidCastException if that owner is some other type.
                /// </summary>
                private ReferenceEditRecord Owner
                {
                    get { return ((ReferenceEditRecord)owner); }
                }

                public ReferenceEditRecordScopeCache(ReferenceEditRecord owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// Adds no entries of its own and only runs the base class's entry population.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry tied to an edit record. It passes the parent entry, the context object
            /// and the owner straight to the base entry.
            /// </summary>
            class ReferenceEditRecordScopeEntry : AbstractReferenceSingleRecordTableScopeEntry
            {
                /// <summary>
                /// Reads the base entry's OwnerObject and casts it to ReferenceEditRecord, matching
                /// the owner type the constructor requires.
                /// </summary>
                private ReferenceEditRecord Owner
                {
                    get { return ((ReferenceEditRecord)OwnerObject); }
                }

                public ReferenceEditRecordScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ReferenceEditRecord owner)
                    : base(parent, context, owner)
                {
                }
            }
        }
    }
}
