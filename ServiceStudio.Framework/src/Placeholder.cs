/*
 * Defines the Placeholder web widget's kind metadata, its conversions to and from
 * ReferencePlaceholder, and the scope objects that expose its runtime values. Kind supplies the
 * tag and display names, the icon, the factories used when loading, merging or inserting into a
 * parent, the ordered property list, the child collections and the placement rules. The two
 * conversion classes map between the Placeholder kind and the ReferencePlaceholder kind, one class
 * for each direction. PlaceholderScopeEntry adds a runtime Id property of type Text after the base
 * scope children. RuntimeProperties declares the same Id triplet, so the two must be changed
 * together.
 */
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;
using BridaNia.Internal.Db;
using ServiceStudio.CopyPaste;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using ServiceStudio.Import;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Concurrency;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using C5;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Pair = BridaNia.RuntimeCommon.Pair;
using Triplet = BridaNia.RuntimeCommon.Triplet;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;

namespace ServiceStudio
{
    namespace Model
    {
        public static partial class WebWidgets
        {
            public sealed partial class Placeholder : AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget, BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature, ServiceStudio.Model.Interfaces.IServerPlaceholderWidget, ServiceStudio.Model.Interfaces.IPlaceholderWidget, ServiceStudio.Model.Interfaces.IArgumentParameter, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IGridChildWidgetWithHeight, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IPlaceholder, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.Model.Interfaces.IWidgetWithAlignment
            {
                public sealed partial class Kind: AbstractTopLevelWidgetKind<Placeholder.Kind>, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind, ServiceStudio.PluginAPI.Model.UI.IWidgetKind, ServiceStudio.PluginAPI.DragDrop.IDraggableType
                {
                    /// <summary>
                    /// Set once in the static constructor and shared by every Kind instance; the
                    /// Icon getter only returns it.
                    /// </summary>
                    private static readonly Icon _icon;
                    public override string TagName {
                        get {
                            return "WebWidgets.Placeholder";
                        }
                    }

                    public override string DisplayName {
                        get {
                            return "Placeholder";
                        }
                    }

                    public override Icon Icon {
                        get {
                            return _icon;
                        }
                    }

                    /// <summary>
                    /// The loader and merge factories both build the widget from an existing
                    /// ObjectKey alone, with no parent; the two paths create identical objects.
                    /// </summary>
                    protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                    {
                        return new Placeholder(key);
                    }
                    protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                    {
                        return new Placeholder(key);
                    }

                    /// <summary>
                    /// Unlike the key-based factories, this creates a new widget attached to the
                    /// given parent, leaving the constructor's second argument null.
                    /// </summary>
                    public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
                    {
                        return new Placeholder(parent, null);
                    }

                    /// <summary>
                    /// Works together with IsAllowedIn below: it limits placement to blocks, while
                    /// IsAllowedIn rejects particular ancestors.
                    /// </summary>
                    public override bool OnlyAllowedInBlocks {
                        get { return true ; }
                    }

                    public override bool MustBeMatchedByKey
                    {
                        get { return true; }
                    }

                    public override bool IsShownInESpaceTree
                    {
                        get { return true; }
                    }

                    public override int PropertyHelpId {
                        get {
                            return 17142;
                        }
                    }

                    public override int HelpId {
                        get {
                            return 17141;
                        }
                    }

                    public override bool IsSoftwareUnit {
                        get {
                            return true;
                        }
                    }

                    public override string DocName {
                        get {
                            return "Placeholder";
                        }
                    }

                    public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                        get {
                            return BridaNia.Model.Implementation.SoftwareUnitClass.WebWidgets_AbstractWebBlockInstance;
                        }
                    }

                    /// <summary>
                    /// Each yield hands back one descriptor and metadata pair, twelve in all, in a
                    /// fixed order that consumers of the list see unchanged. Because this is an
                    /// iterator, the pairs are built again on every enumeration. The custom style
                    /// entry is read from AbstractWidget's statics, while the rest use members
                    /// reachable from this kind.
                    /// </summary>
                    public override System.Collections.Generic.IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                        get
                        {
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AlignPropertyDescriptor, AlignPropertyMetadata);
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(StylePropertyDescriptor, StylePropertyMetadata);
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ThisOrAncestorIsAjaxRefreshedPropertyDescriptor, ThisOrAncestorIsAjaxRefreshedPropertyMetadata);
                            // The raw width and margins are listed before the effective width and
                            // effective left margin.
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata);
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(HeightPropertyDescriptor, HeightPropertyMetadata);
                        }
                    }

                    /// <summary>
                    /// Declares a single runtime value: name Id, flag true, type name Text.
                    /// PlaceholderScopeEntry.GetRuntimeProperties builds a RuntimeProperty with the
                    /// same name, flag and type, so a change here must be made there as well.
                    /// </summary>
                    public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                        get {
                            yield return Triplet.Create("Id", true, "Text");
                        }
                    }

                    /// <summary>
                    /// A placeholder holds three child collections: metadata, child widgets and
                    /// extended properties, yielded in that order.
                    /// </summary>
                    public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
                        get
                        {
                            yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                            yield return ChildWidgetsCollectionMetadata;
                            yield return ExtendedPropertiesCollectionMetadata;
                        }
                    }

                    public override bool IsAllowedIn(AbstractObject parent)
                    {
                        // The base rule is checked first and short-circuits. Then the parent must
                        // not be, or be inside, a record list composite or another placeholder.
                        // Example: ListRecords implements IRecordListCompositeWidget, so dropping
                        // a Placeholder into one returns false. Placeholder implements the aliased
                        // IPlaceholderWidget, so a placeholder can't nest inside another.
                        return (base.IsAllowedIn(parent) && !parent.IsOrIsInside<IRecordListCompositeWidget>() && !parent.IsOrIsInside<IPlaceholderWidget>());
                    }

                    public Kind()
                    {
                    }

                    /// <summary>
                    /// The static constructor runs once, before the type's statics are first used
                    /// or its first instance is made, so _icon is loaded before any Icon read.
                    /// </summary>
                    static Kind()
                    {
                        // The icon is loaded from an embedded resource path, not from a file next
                        // to the program.
                        _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Placeholder.ico");
                    }
                }

                public sealed partial class FromPlaceholderToReferencePlaceholderConversion: FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<FromPlaceholderToReferencePlaceholderConversion>
                {
                    /// <summary>
                    /// Converts a Placeholder into a ReferencePlaceholder, using the singleton
                    /// Instance of each kind as source and target.
                    /// </summary>
                    public override AbstractObjectKind SourceKind {
                        get {
                            return AbstractTopLevelWidgetKind<Placeholder.Kind>.Instance;
                        }
                    }

                    public override AbstractObjectKind TargetKind {
                        get {
                            return AbstractReferenceTopLevelWidgetKind<ReferencePlaceholder.Kind>.Instance;
                        }
                    }

                    public FromPlaceholderToReferencePlaceholderConversion()
                    {
                    }
                }

                public sealed partial class FromReferencePlaceholderToPlaceholderConversion: AutoRegistryKindConversion<FromReferencePlaceholderToPlaceholderConversion>
                {
                    /// <summary>
                    /// Reverse of the conversion above, with source and target swapped. It derives
                    /// from AutoRegistryKindConversion directly rather than from the
                    /// referenceable-element base used for the forward direction.
                    /// </summary>
                    public override AbstractObjectKind SourceKind {
                        get {
                            return AbstractReferenceTopLevelWidgetKind<ReferencePlaceholder.Kind>.Instance;
                        }
                    }

                    public override AbstractObjectKind TargetKind {
                        get {
                            return AbstractTopLevelWidgetKind<Placeholder.Kind>.Instance;
                        }
                    }

                    public FromReferencePlaceholderToPlaceholderConversion()
                    {
                    }
                }

                // Scope cache for a placeholder. It adds nothing beyond the top-level widget cache
                // it derives from.
                private class PlaceholderScopeCache : AbstractTopLevelWidgetScopeCache
                {
                    /// <summary>
                    /// Casts the base class's owner back to Placeholder. The constructor accepts
                    /// only a Placeholder, which is what this cast depends on.
                    /// </summary>
                    private Placeholder Owner
                    {
                        get
                        {
                            return (Placeholder)owner;
                        }
                    }

                    public PlaceholderScopeCache(Placeholder owner) : base(owner)
                    {
                    }

                    /// <summary>
                    /// Adds only the entries that the base class adds.
                    /// </summary>
                    protected override void AddEntries()
                    {
                        base.AddEntries();
                    }
                }

                private partial class PlaceholderScopeEntry : AbstractTopLevelWidgetScopeEntry
                {
                    /// <summary>
                    /// Casts OwnerObject back to Placeholder. The constructor passes a Placeholder
                    /// owner to the base, which this cast depends on.
                    /// </summary>
                    private Placeholder Owner { get { return (Placeholder)OwnerObject; } }

                    public PlaceholderScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Placeholder owner) : base(parent, context, owner) { }

                    /// <summary>
                    /// Concat is lazy, so the base children are enumerated first and the Id runtime
                    /// property always comes last. Nothing is evaluated until the caller iterates.
                    /// </summary>
                    protected override IEnumerable<ServiceStudio.Scope.ScopeEntry> GetChildren()
                    {
                        return base
                                .GetChildren()
                                .Concat(GetRuntimeProperties());
                    }

                    private IEnumerable<ServiceStudio.Scope.ScopeEntry> GetRuntimeProperties()
                    {
                        // Each call creates a new RuntimeProperty with this entry as parent and
                        // the same context. The cast from the plugin TypeKind to the runtime
                        // TypeKind converts by the enum's numeric value, not by name.
                        yield return new ServiceStudio.Scope.RuntimeProperty(this,
                                                       context,
                                                       "Id",
                                                       true,
                                                       (BridaNia.RuntimeCommon.TypeKind)BridaNia.Model.Plugins.TypeKind.Text);
                    }
                }
            }
        }
    }
}
