/*
 * Describes how the model treats an edit record widget and the cells inside its rows. The
 * EditRecord part reports the previous name used for type renames, and lists which child
 * collections can be overridden, derived or searched for a given element type. EditRecordCell.Kind
 * describes the cell kind: its tag and display names, how instances are built on load and on
 * merge, which parent kind it may sit under, and its editable properties and child collections.
 * Two conversion classes pair the cell kind with the reference cell kind, one for each direction.
 * The scope cache and scope entry subclasses pass their arguments to their base classes and add a
 * typed Owner accessor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.ServerCommunications.API;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;


namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class EditRecord : AbstractSingleRecordTable, ILegacyWidgetWithFormatting
        {
            /// <summary>
            /// Yields at most one name. When PreviousTypeValue is set, its PreviousName is yielded.
            /// Otherwise the sequence is empty.
            /// </summary>
            public IEnumerable<string> GetPreviousNameForTypeRename(AbstractMetadata masterEntity)
            {
                if (this.PreviousTypeValue != null)
                {
                    yield return this.PreviousTypeValue.PreviousName;
                }
            }

            /// <summary>
            /// The new modifier hides the base class's static list, so callers going through
            /// EditRecord get these five collections, in yield order.
            /// </summary>
            public static new IEnumerable<CollectionMetadata> OverridableCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return WebWidgets.EditRecord.RowsCollectionMetadata;
                    yield return WebWidgets.AbstractTable.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return WebWidgets.EditRecord.SourceRecordCollectionMetadata;
                }
            }

            /// <summary>
            /// Only the source record collection is derivable, and it is also one of the five
            /// overridable collections above.
            /// </summary>
            public static new IEnumerable<CollectionMetadata> DerivableCollections
            {
                get
                {
                    yield return WebWidgets.EditRecord.SourceRecordCollectionMetadata;
                }
            }

            /// <summary>
            /// Maps the type argument to the EditRecord collections that can hold elements of that
            /// type. The test is exact type equality, so a subclass of AbstractWidget matches none
            /// of the branches. For example, GetAllMetadata&lt;IIntermediateObject&gt;() yields the
            /// Metadata collection and then the ExtendedProperties collection. Since this is an
            /// iterator, no branch runs until the caller enumerates the result.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetAllMetadata<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return WebWidgets.EditRecord.RowsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return WebWidgets.AbstractTable.ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
                {
                    yield return WebWidgets.EditRecord.RowsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return WebWidgets.EditRecord.RowsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return WebWidgets.AbstractTable.ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return WebWidgets.AbstractTable.ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return WebWidgets.AbstractTable.ExtendedPropertiesCollectionMetadata;
                    yield return WebWidgets.EditRecord.RowsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return WebWidgets.EditRecord.RowsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
                {
                    yield return WebWidgets.EditRecord.RowsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return WebWidgets.EditRecord.RowsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return WebWidgets.AbstractTable.ExtendedPropertiesCollectionMetadata;
                    yield return WebWidgets.EditRecord.RowsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return WebWidgets.EditRecord.RowsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return WebWidgets.EditRecord.RowsCollectionMetadata;
                }
                else
                {
                    // Any type not listed yields an empty sequence after this check is called. The
                    // check runs lazily, when the sequence is first enumerated, not when
                    // GetAllMetadata is called.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }

        public sealed partial class EditRecordCell : AbstractSingleRecordCell
        {
            public sealed partial class Kind : AbstractSingleRecordCellKind<EditRecordCell.Kind>
            {
                /// <summary>
                /// Fixed tag string for this kind. It is compared as an exact string, so changing
                /// it changes how the kind is identified wherever the tag is used.
                /// </summary>
                public override string TagName
                {
                    get
                    {
                        return "WebWidgets.EditRecordCell";
                    }
                }

                public override string DisplayName
                {
                    get
                    {
                        return "Cell";
                    }
                }

                /// <summary>
                /// The loader builds the cell directly from its key, and no other state is set
                /// here.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new EditRecordCell(key);
                }

                /// <summary>
                /// Merge builds the cell in the same way as the loader, so a merged cell and a
                /// loaded cell start out identical apart from their key.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new EditRecordCell(key);
                }

                /// <summary>
                /// Both conditions must hold. The base rule must accept the parent, and the parent
                /// must be exactly the EditRecordRow kind singleton, so the base rule alone cannot
                /// place a cell under any other row kind.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) && parentKind == AbstractSingleRecordRowKind<EditRecordRow.Kind>.Instance;
                }

                public override string DocName
                {
                    get
                    {
                        return "Cell";
                    }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return SoftwareUnitClass.WebFormRowOrColumn;
                    }
                }

                /// <summary>
                /// Yields eight descriptor and metadata pairs in a fixed order. Each descriptor is
                /// cast to PropertyDescriptor so that all pairs share one type. The descriptors
                /// come from several ancestor classes, such as the style from AbstractWidget and
                /// the column span from AbstractCellWithColumnSpan.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)WebWidgets.AbstractCell.NamePropertyDescriptor, WebWidgets.AbstractCell.NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)WebWidgets.AbstractCell.HeightPropertyDescriptor, WebWidgets.AbstractCell.HeightPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)WebWidgets.AbstractCell.VerticalAlignmentPropertyDescriptor, WebWidgets.AbstractCell.VerticalAlignmentPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)WebWidgets.AbstractCell.StylePropertyDescriptor, WebWidgets.AbstractCell.StylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)WebWidgets.AbstractCellWithColumnSpan.ColumnSpanPropertyDescriptor, WebWidgets.AbstractCellWithColumnSpan.ColumnSpanPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)WebWidgets.AbstractCellWithColumnAndRowSpan.RowSpanPropertyDescriptor, WebWidgets.AbstractCellWithColumnAndRowSpan.RowSpanPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)WebWidgets.AbstractSingleRecordCell.TypePropertyDescriptor, WebWidgets.AbstractSingleRecordCell.TypePropertyMetadata);
                    }
                }

                /// <summary>
                /// Exposes a single runtime property, the triple ("Id", true, "Text").
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        yield return Triplet.Create("Id", true, "Text");
                    }
                }

                /// <summary>
                /// Three child collections are exposed, in this order: metadata entries, child
                /// widgets, then extended properties.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                        yield return WebWidgets.AbstractCell.ExtendedPropertiesCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// Converts an edit record cell into a reference edit record cell. The source and
            /// target kinds are the singletons of each kind class, so the conversion applies to the
            /// kind as a whole, not to a single instance.
            /// </summary>
            public sealed class FromEditRecordCellToReferenceEditRecordCellConversion : FromReferenceableElementToReferenceElementConversion<EditRecordCell.FromEditRecordCellToReferenceEditRecordCellConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get
                    {
                        // The source is the cell kind singleton, the same singleton that the
                        // reverse conversion returns as its target.
                        return AbstractSingleRecordCellKind<EditRecordCell.Kind>.Instance;
                    }
                }

                public override AbstractObjectKind TargetKind
                {
                    get
                    {
                        // The target is the reference cell kind singleton, the same singleton that
                        // the reverse conversion uses as its source.
                        return AbstractReferenceSingleRecordCellKind<ReferenceEditRecordCell.Kind>.Instance;
                    }
                }
            }

            /// <summary>
            /// The reverse of the conversion above, with source and target swapped so the two form
            /// a round trip. Its base class is AutoRegistryKindConversion rather than the
            /// referenceable element conversion base.
            /// </summary>
            public sealed class FromReferenceEditRecordCellToEditRecordCellConversion : AutoRegistryKindConversion<EditRecordCell.FromReferenceEditRecordCellToEditRecordCellConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get
                    {
                        // The reference cell kind is the starting point for this direction.
                        return AbstractReferenceSingleRecordCellKind<ReferenceEditRecordCell.Kind>.Instance;
                    }
                }

                public override AbstractObjectKind TargetKind
                {
                    get
                    {
                        // The conversion ends at the plain edit record cell kind.
                        return AbstractSingleRecordCellKind<EditRecordCell.Kind>.Instance;
                    }
                }
            }

            /// <summary>
            /// Scope cache for a cell. All of its entries come from the base single record cell
            /// cache.
            /// </summary>
            private class EditRecordCellScopeCache : AbstractSingleRecordCell.AbstractSingleRecordCellScopeCache
            {
                private EditRecordCell Owner
                {
                    get
                    {
                        // Casts the base owner field back to EditRecordCell. The constructor only
                        // accepts an EditRecordCell, which is the type this cast relies on.
                        return (EditRecordCell)this.owner;
                    }
                }

                public EditRecordCellScopeCache(EditRecordCell owner) : base(owner)
                {
                }

                /// <summary>
                /// This override only delegates to the base method. Entries specific to this cell
                /// would be added after the base call.
                /// </summary>
                protected override void AddEntries()
                {
                    // Keeps the inherited entries. Without this call the cache would build none of
                    // them.
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry for a cell, used when resolving names inside the cell.
            /// </summary>
            private class EditRecordCellScopeEntry : AbstractSingleRecordCell.AbstractSingleRecordCellScopeEntry
            {
                private EditRecordCell Owner
                {
                    get
                    {
                        // Reads OwnerObject from the base entry and casts it to EditRecordCell.
                        // The constructor only accepts an EditRecordCell as the owner.
                        return (EditRecordCell)this.OwnerObject;
                    }
                }

                /// <summary>
                /// Passes parent, context and owner to the base constructor unchanged, so parent
                /// chaining and the context are handled entirely by
                /// AbstractSingleRecordCellScopeEntry.
                /// </summary>
                public EditRecordCellScopeEntry(ScopeEntry parent, AbstractObject context, EditRecordCell owner) : base(parent, context, owner)
                {
                }
            }
        }
    }
}
