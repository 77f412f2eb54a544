/*
 * Describes a flow node that reads a spreadsheet into a list of records, as node-kind metadata
 * plus scope support. The nested Kind supplies the node's display data, the parents it may be
 * placed under, its ordered property list, its child collections and the factories that build
 * instances from an object key or inside a parent. The scope cache and scope entry classes let the
 * node appear among local names, typed by its record definition or by an unknown record list type
 * when none is set.
 */
namespace ServiceStudio.Model
{
public static partial class Nodes
{
  public sealed partial class ErrorHandler : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IExceptionHandlerNode, ServiceStudio.Model.Interfaces.IServerScreenFlowNode, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IWatchable, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithCalculatedName, ServiceStudio.Model.Interfaces.IReferer{
  }
  public sealed partial class ExcelToRecordList : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IExcelToRecordListNode, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IWatchable, ServiceStudio.Model.Interfaces.IObjectWithTypeDependentOnRecordDefinition, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithTypeProperty, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer{
    public sealed partial class Kind : ServiceStudio.Model.AbstractNodeKind<ServiceStudio.Model.Nodes.ExcelToRecordList.Kind>
    {
      /// <summary>
      /// Converted once when the kind type is initialised and shared by every instance, so the Icon
      /// getter below does no image lookup per call.
      /// </summary>
      private static readonly global::ServiceStudio.Model.Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ExcelToRecordList.ico");

      public override string TagName => "Nodes.ExcelToRecordList";
      public override string DisplayName => "Excel To Record List";
      public override global::ServiceStudio.Model.Icon Icon => _icon;
      public override bool IsAdvanced => true;

      /// <summary>
      /// The loader and merge factories both build the node from an existing object key, so
      /// identity comes from the key rather than from a parent.
      /// </summary>
      protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) => new Nodes.ExcelToRecordList(key);
      protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) => new Nodes.ExcelToRecordList(key);
      /// <summary>
      /// The cast to string picks the constructor overload that takes a parent and a name, passing
      /// no name.
      /// </summary>
      public override ServiceStudio.Model.AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) => new Nodes.ExcelToRecordList(parent, (string)null);
      /// <summary>
      /// Accepts only parents that pass the base check and are action flow kinds, then rejects four
      /// client-side flow kinds. For example, a kind that is both an AbstractActionFlowKind and an
      /// AbstractClientActionFlowKind fails the second test and returns false.
      /// </summary>
      public override bool IsAllowedInKind(AbstractObjectKind parentKind) => BaseIsAllowedInKind(parentKind) && parentKind is ServiceStudio.Model.Flows.AbstractActionFlowKind && !(parentKind is ServiceStudio.Model.NRFlows.AbstractClientScreenActionFlowKind) && !(parentKind is ServiceStudio.Model.NRFlows.AbstractClientActionFlowKind) && !(parentKind is ServiceStudio.Model.NRFlows.AbstractClientExceptionHandlingFlowKind) && !(parentKind is ServiceStudio.Model.NRFlows.AbstractSystemClientActionKind);
      public override bool AllowDropFromDefaultPropertyDrag => false;
      public override int HelpId => 17108;
      public override bool IsSoftwareUnit => true;
      public override string DocName => "ExcelToRecordList";
      public override bool IsTopLevelScopeEntry => true;
      public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind => Nodes.ExcelToRecordList.TypeRecordDefinitionPropertyDescriptor;
      public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.ExcelToRecordList;

      /// <summary>
      /// Yields descriptor and metadata pairs in a fixed order: the shared node position and
      /// disabled flag first, then name, description, record type, file and sheet name. Callers see
      /// the properties in this order.
      /// </summary>
      public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>> Properties { get {
        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(Nodes.ExcelToRecordList.NamePropertyDescriptor, Nodes.ExcelToRecordList.NamePropertyMetadata);
        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(Nodes.ExcelToRecordList.DescriptionPropertyDescriptor, Nodes.ExcelToRecordList.DescriptionPropertyMetadata);
        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(Nodes.ExcelToRecordList.TypeRecordDefinitionPropertyDescriptor, Nodes.ExcelToRecordList.TypePropertyMetadata);
        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(Nodes.ExcelToRecordList.FilePropertyDescriptor, Nodes.ExcelToRecordList.FilePropertyMetadata);
        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(Nodes.ExcelToRecordList.SheetNamePropertyDescriptor, Nodes.ExcelToRecordList.SheetNamePropertyMetadata);
      } }

      /// <summary>
      /// The node exposes no runtime properties, so an empty sequence is returned instead of null.
      /// </summary>
      public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties => System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
      /// <summary>
      /// Two child collections: the link collection shared by all nodes and this node's own
      /// metadata collection.
      /// </summary>
      public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> Children { get {
        yield return AbstractNode.LinksCollectionMetadata;
        yield return Nodes.ExcelToRecordList.MetadataCollectionMetadata;
      } }
    }

    /// <summary>
    /// Scope cache for this node kind; it currently contributes nothing beyond what the base node
    /// cache adds.
    /// </summary>
    class ExcelToRecordListScopeCache : ServiceStudio.Model.AbstractNode.AbstractNodeScopeCache
    {
      /// <summary>
      /// Downcasts the base owner field, which is valid because the only constructor accepts an
      /// ExcelToRecordList.
      /// </summary>
      Nodes.ExcelToRecordList Owner => (Nodes.ExcelToRecordList)owner;
      public ExcelToRecordListScopeCache(Nodes.ExcelToRecordList owner) : base(owner) { }
      /// <summary>
      /// Adds only the base node entries; new local names for this node would be added after the
      /// base call.
      /// </summary>
      protected override void AddEntries()
      {
        base.AddEntries();
      }
    }

    class ExcelToRecordListScopeEntry : ServiceStudio.Model.AbstractNode.AbstractNodeScopeEntry
    {
      /// <summary>
      /// The cast holds as long as OwnerObject is the owner handed to the constructor below.
      /// </summary>
      Nodes.ExcelToRecordList Owner => (Nodes.ExcelToRecordList)OwnerObject;
      public ExcelToRecordListScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Nodes.ExcelToRecordList owner) : base(parent, context, owner) { }

      /// <summary>
      /// Places the node's entry in the Locals folder of the scope tree.
      /// </summary>
      public override string ScopeTreeFolder => "Locals";
      /// <summary>
      /// When the node has no record definition yet, Owner.Type is null and the entry falls back to
      /// the eSpace's unknown record list type, so it still reads as a record list rather than
      /// having no type.
      /// </summary>
      public override AbstractType Type => Owner.Type ?? BasicTypes.GetUnknownRecordListType(OwnerESpace);
    }
  }
}
}
