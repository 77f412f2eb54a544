/*
 * Describes two kinds of row widget used inside reference tables. ReferenceTableRow.Kind tells the
 * loader and merge which object to build for a key. It also allows that row only under a
 * ReferenceTable parent, and lists one editable property, no runtime properties and two child
 * collections. The nested scope cache and scope entry classes add only typed Owner accessors to
 * their bases. ReferenceTableRecordsHeaderRow maps a requested type to child collection metadata
 * in three ways: any depth, direct children only, or every collection regardless of type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.Interfaces;
using System.Collections;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Undo;
using System.ComponentModel;
using ServiceStudio.Serialization;
using ServiceStudio.Model.PropertyDescriptors;
using C5;
using ServiceStudio.Commands;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets {
        public sealed partial class ReferenceTableRow : AbstractReferenceRow, ITableRow, ILegacyWidgetWithFormatting {

            /// <summary>
            /// Kind represents the type (kind) of Widget. Each Widget has its own unique Widget kind that distinguishes it from any other 
            /// Widget.
            /// </summary>
            public new sealed partial class Kind : AbstractReferenceRowKind<Kind> {

                /// <summary>
                /// The XML tag name used during loader/serialization of widgets.
                /// </summary>
                public sealed override string TagName
                {
                    get { return "WebWidgets.ReferenceTableRow"; }
                }

                /// <summary>
                /// The display_name is a human friendly name that identifies the Widget.
                /// </summary>
                public override string DisplayName { get { return "Row"; } }

                /// <summary>
                /// Loading and merging both build a plain ReferenceTableRow from the given key, so
                /// the two paths produce the same kind of object.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new ReferenceTableRow(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new ReferenceTableRow(key);
                }


                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Both tests must pass: the base rule, and an identity comparison with the
                    // ReferenceTable kind singleton. A row placed under any other parent kind is
                    // rejected, even when the base rule accepts it.
                    return BaseIsAllowedInKind(parentKind) && ReferenceTable.Kind.Instance == parentKind;
                }

                public override string DocName { 
                    get { return "Row"; }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                  get { return BridaNia.Model.Implementation.SoftwareUnitClass.Web; }
                }

                /// <summary>
                /// Yields exactly one pair: the shared custom style descriptor, cast to the model
                /// PropertyDescriptor type, with its metadata.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                  get
                  {
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((PropertyDescriptors.PropertyDescriptor)AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                  }
                }

                /// <summary>
                /// Widget's runtime properties.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    // Returns an empty sequence rather than null, so callers can enumerate it
                    // without a check.
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }
                /// <summary>
                /// The order is fixed: extended properties first, then cells.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get {
                        yield return AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
                        yield return ReferenceTableRow.CellsCollectionMetadata;
                    }
                }
            }

                /// <summary>
                /// Metadata for style
                /// </summary>
                public static PropertyMetadata StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                /// <summary>
                /// Metadata for attribute: Cells
                /// </summary>
                public static CollectionMetadata CellsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Cells, "Cells", false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceTableCell.Kind), false, false, false, false, false, false, false, false, false, false);
                /// <summary>
                /// AddEntries only calls the base, so this row contributes the same scope entries
                /// as any abstract reference row. Owner casts the base owner field, which holds the
                /// ReferenceTableRow passed to the constructor.
                /// </summary>
                private class ReferenceTableRowScopeCache : AbstractReferenceRowScopeCache {
                    private new ReferenceTableRow Owner { get { return (ReferenceTableRow)base.owner; } }
                    public ReferenceTableRowScopeCache(ReferenceTableRow owner) : base(owner) { }
                    protected override void AddEntries()
                    {
                        base.AddEntries();
                    }
                }

                /// <summary>
                /// Owner casts the base owner object to ReferenceTableRow, matching the owner
                /// passed to the constructor together with the parent entry and context.
                /// </summary>
                private class ReferenceTableRowScopeEntry : AbstractReferenceRowScopeEntry {
                    private new ReferenceTableRow Owner { get { return (ReferenceTableRow)base.OwnerObject; } }
                    public ReferenceTableRowScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ReferenceTableRow owner) : base(parent, context, owner) { }
                }


        }

            public sealed partial class ReferenceTableRecordsHeaderRow : AbstractReferenceTableRecordsRow, ITableRecordsHeaderRow {
            }
            
            public sealed partial class ReferenceTableRecordsHeaderRow
            {
                #region IRow Members

                /// <summary>
                /// Compares the type argument by exact equality against a fixed list, not by
                /// assignability. A subtype of a listed type therefore matches nothing. The first
                /// matching branch yields and stops. Most types yield only the cells metadata.
                /// IIntermediateObject and IReferenceElement yield extended properties first and
                /// then cells. For example, GetChildCollectionsForType&lt;IWidget&gt;() yields just
                /// cells.
                /// </summary>
                private IEnumerable<CollectionMetadata> GetChildCollectionsForType<Type>()
    {
        if (typeof(Type) == typeof(AbstractWidget))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(ICustomObject))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IHtmlElementWidget))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IIfWidget))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IInlineExpressionWidget))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        // One of only two branches in this method that yields two collections.
        if (typeof(Type) == typeof(IIntermediateObject))
        {
            yield return ExtendedPropertiesCollectionMetadata;
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IObjectWithDefaultValue))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IObjectWithWritableName))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IPlaceholderWidget))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IReferedByName))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IReferenceElement))
        {
            yield return ExtendedPropertiesCollectionMetadata;
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IServerPlaceholderWidget))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IUserVisibleReferenceElement))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IWatchable))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IWebBlockInstanceWidget))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IWidget))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IAbstractTable))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
        {
            yield return WebWidgets.ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(ReferenceImage))
        {
            yield return WebWidgets.ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(ReferencePlaceholder))
        {
            yield return WebWidgets.ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }

        // Reached only when no branch matched, so the sequence is empty. Because this is an
        // iterator, the check runs only when a caller actually enumerates the result, not when the
        // method is called.
        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }

    /// <summary>
    /// A narrower list than the any-depth lookup. Several types that yield cells there, such as
    /// ICustomObject or IIfWidget, match nothing here and fall through to the selector check with
    /// an empty result.
    /// </summary>
    private IEnumerable<CollectionMetadata> GetDirectChildCollectionsForType<Type>()
    {
        if (typeof(Type) == typeof(AbstractWidget))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IHtmlElementWidget))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        // Unlike the any-depth lookup, IIntermediateObject yields only extended properties here
        // and no cells.
        if (typeof(Type) == typeof(IIntermediateObject))
        {
            yield return ExtendedPropertiesCollectionMetadata;
            yield break;
        }
        // IReferenceElement is the only type here that yields two collections, in the same order
        // as the any-depth lookup.
        if (typeof(Type) == typeof(IReferenceElement))
        {
            yield return ExtendedPropertiesCollectionMetadata;
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IWatchable))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IWidget))
        {
            yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
            yield break;
        }

        // Same lazy fallback as the any-depth lookup: it runs only on enumeration and follows an
        // empty result.
        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }

    /// <summary>
    /// Ignores type and yields three collections, including text resources, which neither
    /// type-filtered lookup returns.
    /// </summary>
    private IEnumerable<CollectionMetadata> GetAllChildCollections()
    {
        yield return TextResourcesCollectionMetadata;
        yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
        yield return ExtendedPropertiesCollectionMetadata;
    }

    #endregion
            }

    }
}
