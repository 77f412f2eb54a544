/*
 * Supplies the type metadata for the Table Records widget through its nested Kind class: fixed
 * tag, display and document names, an icon loaded once, flags, the ordered list of editable
 * properties and the three child collections. The loader, merge and in-parent paths each go
 * through Kind to build a new ReferenceTableRecords, either from an object key or from a parent.
 * Two private scope classes hook the widget into the scope handling of AbstractReferenceTable.
 * Both only cast their owner back to ReferenceTableRecords and otherwise keep the base behaviour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Expressions;
using ServiceStudio.Scope;
using BridaNia.Model.Implementation;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;

namespace ServiceStudio
{
    namespace Model
    {
        public static partial class WebWidgets
        {
            public sealed partial class ReferenceTableRecords : AbstractReferenceTable, IWidgetSignature, ITableRecords, IGridChildWidget
            {
            }
        }

        public static partial class WebWidgets
        {
            public sealed partial class ReferenceTableRecords : AbstractReferenceTable, IWidgetSignature, ITableRecords, IGridChildWidget
            {
                public sealed new partial class Kind : AbstractReferenceTableKind<Kind>
                {
                }
            }
        }
    }

    namespace Model
    {
        public static partial class WebWidgets
        {
            public sealed partial class ReferenceTableRecords : AbstractReferenceTable, IWidgetSignature, ITableRecords, IGridChildWidget
            {
            }
        }

        public static partial class WebWidgets
        {
            public sealed partial class ReferenceTableRecords : AbstractReferenceTable, IWidgetSignature, ITableRecords, IGridChildWidget
            {
                public sealed new partial class Kind : AbstractReferenceTableKind<Kind>
                {
                    /// <summary>
                    /// Shared by every Kind instance and set once by the static constructor, so
                    /// each read of Icon returns the same object instead of loading the image
                    /// again.
                    /// </summary>
                    private static readonly Icon _icon;

                    /// <summary>
                    /// Runs before Kind is first used, so _icon is already set when any Icon getter
                    /// runs.
                    /// </summary>
                    static Kind()
                    {
                        _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/TableRecords.ico");
                    }

                    public Kind()
                    {
                    }

                    /// <summary>
                    /// Full type tag for this widget kind; it is distinct from DocName, which
                    /// returns the shorter "TableRecords" further down.
                    /// </summary>
                    public override string TagName
                    {
                        get { return "WebWidgets.ReferenceTableRecords"; }
                    }

                    public override string DisplayName
                    {
                        get { return "Table Records"; }
                    }

                    public override Icon Icon
                    {
                        get { return _icon; }
                    }

                    /// <summary>
                    /// The loader and merge paths both build the widget from an existing key alone,
                    /// so the new object takes that identity and gets no parent here.
                    /// </summary>
                    protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                    {
                        return new ReferenceTableRecords(key);
                    }

                    protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                    {
                        return new ReferenceTableRecords(key);
                    }

                    /// <summary>
                    /// Used when a widget is created under a parent; the constructor receives the
                    /// parent instead of a key.
                    /// </summary>
                    public override AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent)
                    {
                        return new ReferenceTableRecords(parent);
                    }

                    /// <summary>
                    /// Returns true unconditionally, so every Table Records widget reports that it
                    /// is enclosed in an Ajax span.
                    /// </summary>
                    public override bool EnclosedInAjaxSpan
                    {
                        get { return true; }
                    }

                    /// <summary>
                    /// Both help identifiers are constants returned unchanged.
                    /// </summary>
                    public override int PropertyHelpId
                    {
                        get { return 4042; }
                    }

                    public override int HelpId
                    {
                        get { return 17083; }
                    }

                    /// <summary>
                    /// Marks the kind as a software unit; SoftwareUnitClass below gives the class
                    /// value that goes with it.
                    /// </summary>
                    public override bool IsSoftwareUnit
                    {
                        get { return true; }
                    }

                    public override string DocName
                    {
                        get { return "TableRecords"; }
                    }

                    public override SoftwareUnitClass SoftwareUnitClass
                    {
                        get { return SoftwareUnitClass.WebWidgets_TableRecords; }
                    }

                    /// <summary>
                    /// Yields in a fixed order: custom style, then width and the left and top
                    /// margins, then effective width and effective left margin. Each pair ties a
                    /// descriptor to its metadata, and both come from static members of
                    /// AbstractWidget or AbstractReferenceTable. A change to those shared members
                    /// therefore also changes this list.
                    /// </summary>
                    public override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                    {
                        get
                        {
                            yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                            yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceTable.WidthPropertyDescriptor, AbstractReferenceTable.WidthPropertyMetadata);
                            yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceTable.MarginLeftPropertyDescriptor, AbstractReferenceTable.MarginLeftPropertyMetadata);
                            yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceTable.MarginTopPropertyDescriptor, AbstractReferenceTable.MarginTopPropertyMetadata);

                            yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceTable.EffectiveWidthPropertyDescriptor, AbstractReferenceTable.EffectiveWidthPropertyMetadata);
                            yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceTable.EffectiveMarginLeftPropertyDescriptor, AbstractReferenceTable.EffectiveMarginLeftPropertyMetadata);
                        }
                    }

                    /// <summary>
                    /// The sequence is empty but never null, so callers can enumerate it directly
                    /// without a null check.
                    /// </summary>
                    public override IEnumerable<BridaNia.RuntimeCommon.Triplet<System.String, System.Boolean, System.String>> RuntimeProperties
                    {
                        get { return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<System.String, System.Boolean, System.String>>(); }
                    }

                    /// <summary>
                    /// Children come in this order: extended properties first, then header rows,
                    /// then data rows. HeaderRowCollectionMetadata and DataRowCollectionMetadata
                    /// are reached without a qualifier, from the enclosing or base types.
                    /// </summary>
                    public override IEnumerable<CollectionMetadata> Children
                    {
                        get
                        {
                            yield return AbstractReferenceTable.ExtendedPropertiesCollectionMetadata;
                            yield return HeaderRowCollectionMetadata;
                            yield return DataRowCollectionMetadata;
                        }
                    }
                }

                /// <summary>
                /// Scope cache for one ReferenceTableRecords. The Owner getter casts the inherited
                /// owner field, which relies on that field holding the ReferenceTableRecords passed
                /// to the constructor.
                /// </summary>
                private class ReferenceTableRecordsScopeCache : AbstractReferenceTable.AbstractReferenceTableScopeCache
                {
                    private ReferenceTableRecords Owner
                    {
                        get { return (ReferenceTableRecords)owner; }
                    }

                    public ReferenceTableRecordsScopeCache(ReferenceTableRecords owner) : base(owner)
                    {
                    }

                    /// <summary>
                    /// Calls only the base, so this widget's entries are exactly those the base
                    /// table adds. Entries specific to this widget would go after this call.
                    /// </summary>
                    protected override void AddEntries()
                    {
                        base.AddEntries();
                    }
                }

                /// <summary>
                /// Scope entry for one ReferenceTableRecords. Owner casts the inherited OwnerObject
                /// back to the concrete widget type.
                /// </summary>
                private class ReferenceTableRecordsScopeEntry : AbstractReferenceTable.AbstractReferenceTableScopeEntry
                {
                    private ReferenceTableRecords Owner
                    {
                        get { return (ReferenceTableRecords)OwnerObject; }
                    }

                    /// <summary>
                    /// Passes the parent entry, the context and the owner to the base unchanged.
                    /// </summary>
                    public ReferenceTableRecordsScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceTableRecords owner) : base(parent, context, owner)
                    {
                    }
                }
            }
        }
    }
}
