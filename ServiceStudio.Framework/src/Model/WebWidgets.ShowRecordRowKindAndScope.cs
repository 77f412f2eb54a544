/*
 * Describes the show-record row widget to the model. Its Kind supplies the row's tag name, display
 * and documentation names, its allowed parent kind, its property descriptors, its runtime
 * properties and its child collections, and it builds new rows from an object key both when
 * loading and when merging. Two conversion classes pair this row kind with the reference
 * show-record row kind, one for each direction. The private scope cache and scope entry classes
 * tie scope lookups to a ShowRecordRow owner by casting the owner held by their base classes.
 */
namespace ServiceStudio.Model
{
  using global::ServiceStudio.Commands;
  using global::ServiceStudio.CopyPaste;
  using global::ServiceStudio.DragDrop;
  using global::ServiceStudio.Import;
  using global::ServiceStudio.Model;
  using global::ServiceStudio.Model.HtmlModel;
  using global::ServiceStudio.Model.PropertyDescriptors;
  using static global::ServiceStudio.Model.Reference;
  using global::ServiceStudio.PluginAPI.Commands;
  using global::ServiceStudio.PluginAPI.DragDrop;
  using global::ServiceStudio.PluginAPI.Model;
  using global::ServiceStudio.PluginAPI.Model.UI;
  using global::ServiceStudio.Properties;
  using global::ServiceStudio.Scope;
  using global::ServiceStudio.Serialization;
  using global::ServiceStudio.WeakReferences;
  using global::BridaNia.Model;
  using global::BridaNia.Model.Implementation;
  using global::BridaNia.Model.UI;
  using global::BridaNia.Model.UI.Web;
  using global::BridaNia.Model.UI.Web.Widgets;
  using global::BridaNia.ObjectKeys;
  using global::BridaNia.RuntimeCommon;

  using global::ServiceStudio.Model.Interfaces;
  using static global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
  public static partial class WebWidgets
  {
    public  sealed partial class ShowRecordCell : AbstractSingleRecordCell, global::BridaNia.Model.UI.IWidget, global::BridaNia.Model.UI.Web.Widgets.ICellWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IShowRecordCell
    {
    }
    public  sealed partial class ShowRecordRow : AbstractSingleRecordRow, global::BridaNia.Model.UI.IWidget, global::BridaNia.Model.UI.Web.Widgets.IRowWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IShowRecordRow
    {
      public  sealed partial class Kind : AbstractSingleRecordRowKind<Kind>
      {
        /// <summary>
        /// The tag name is the row's string identifier and is the same for every instance of this
        /// kind.
        /// </summary>
        public override global::System.String TagName
        {
          get
          {
            return "WebWidgets.ShowRecordRow";
          }
        }
        /// <summary>
        /// DisplayName and DocName both return "Row", so a change to one does not carry over to the
        /// other.
        /// </summary>
        public override global::System.String DisplayName
        {
          get
          {
            return "Row";
          }
        }
        /// <summary>
        /// Loading and merging both create a plain ShowRecordRow from the key, so a row starts out
        /// the same whichever path created it.
        /// </summary>
        protected override global::ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(global::BridaNia.ObjectKeys.ObjectKey key)
        {
          return new ServiceStudio.Model.WebWidgets.ShowRecordRow(key);
        }
        protected override global::ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(global::BridaNia.ObjectKeys.ObjectKey key)
        {
          return new ServiceStudio.Model.WebWidgets.ShowRecordRow(key);
        }
        /// <summary>
        /// A row is allowed only when both checks pass: the base check, and the parent kind being
        /// the single ShowRecord table kind instance. Any other parent is rejected, even one the
        /// base check accepts.
        /// </summary>
        public override global::System.Boolean IsAllowedInKind(global::ServiceStudio.Model.AbstractObjectKind parentKind)
        {
          return BaseIsAllowedInKind(parentKind) && parentKind == ServiceStudio.Model.WebWidgets.AbstractSingleRecordTableKind<ServiceStudio.Model.WebWidgets.ShowRecord.Kind>.Instance;
        }
        public override global::System.String DocName
        {
          get
          {
            return "Row";
          }
        }
        /// <summary>
        /// The row is classed as a Screen software unit.
        /// </summary>
        public override global::BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
        {
          get
          {
            return global::BridaNia.Model.Implementation.SoftwareUnitClass.Screen;
          }
        }
        /// <summary>
        /// Yields three descriptor and metadata pairs, and enumeration order follows the yield
        /// order: custom style, name, style.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<global::BridaNia.RuntimeCommon.Pair<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>> Properties
        {
          get
          {
            // Custom style comes from AbstractWidget. Name and style on the next two lines come
            // from AbstractSingleRecordRow, so this kind declares no property of its own.
            yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)global::ServiceStudio.Model.AbstractWidget.CustomStylePropertyDescriptor, global::ServiceStudio.Model.AbstractWidget.CustomStylePropertyMetadata);
            yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)global::ServiceStudio.Model.WebWidgets.AbstractSingleRecordRow.NamePropertyDescriptor, global::ServiceStudio.Model.WebWidgets.AbstractSingleRecordRow.NamePropertyMetadata);
            yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)global::ServiceStudio.Model.WebWidgets.AbstractSingleRecordRow.StylePropertyDescriptor, global::ServiceStudio.Model.WebWidgets.AbstractSingleRecordRow.StylePropertyMetadata);
          }
        }
        /// <summary>
        /// Declares exactly one runtime property.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<global::BridaNia.RuntimeCommon.Triplet<global::System.String, global::System.Boolean, global::System.String>> RuntimeProperties
        {
          get
          {
            // The property is named Id and is paired with true and the string "Text".
            yield return global::BridaNia.RuntimeCommon.Triplet.Create<global::System.String, global::System.Boolean, global::System.String>("Id", true, "Text");
          }
        }
        /// <summary>
        /// Yields three child collections in this order: metadata, extended properties and cells.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<CollectionMetadata> Children
        {
          get
          {
            // The metadata collection is shared from AbstractNonReferenceWidget, and the extended
            // properties collection comes from AbstractRow.
            yield return global::ServiceStudio.Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;
            yield return global::ServiceStudio.Model.WebWidgets.AbstractRow.ExtendedPropertiesCollectionMetadata;
            // The cells collection is the only child collection declared on ShowRecordRow itself.
            yield return global::ServiceStudio.Model.WebWidgets.ShowRecordRow.CellsCollectionMetadata;
          }
        }
      }
      public  sealed partial class FromShowRecordRowToReferenceShowRecordRowConversion : FromReferenceableElementToReferenceElementConversion<FromShowRecordRowToReferenceShowRecordRowConversion>
      {
        /// <summary>
        /// This class only names its source and target kinds: the plain row as source and the
        /// reference row as target. The base class supplies the conversion behaviour.
        /// </summary>
        public override global::ServiceStudio.Model.AbstractObjectKind SourceKind
        {
          get
          {
            return ServiceStudio.Model.WebWidgets.AbstractSingleRecordRowKind<ServiceStudio.Model.WebWidgets.ShowRecordRow.Kind>.Instance;
          }
        }
        public override global::ServiceStudio.Model.AbstractObjectKind TargetKind
        {
          get
          {
            return ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordRowKind<ServiceStudio.Model.WebWidgets.ReferenceShowRecordRow.Kind>.Instance;
          }
        }
      }
      public  sealed partial class FromReferenceShowRecordRowToShowRecordRowConversion : AutoRegistryKindConversion<FromReferenceShowRecordRowToShowRecordRowConversion>
      {
        /// <summary>
        /// Mirrors the conversion above with the kinds swapped, and derives from
        /// AutoRegistryKindConversion instead.
        /// </summary>
        public override global::ServiceStudio.Model.AbstractObjectKind SourceKind
        {
          get
          {
            return ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordRowKind<ServiceStudio.Model.WebWidgets.ReferenceShowRecordRow.Kind>.Instance;
          }
        }
        public override global::ServiceStudio.Model.AbstractObjectKind TargetKind
        {
          get
          {
            return ServiceStudio.Model.WebWidgets.AbstractSingleRecordRowKind<ServiceStudio.Model.WebWidgets.ShowRecordRow.Kind>.Instance;
          }
        }
      }
      /// <summary>
      /// Scope cache bound to a single ShowRecordRow owner.
      /// </summary>
      private  class ShowRecordRowScopeCache : AbstractSingleRecordRowScopeCache
      {
        /// <summary>
        /// Casts the base owner field back to ShowRecordRow. The constructor accepts only that
        /// type, so the cast matches what was passed in.
        /// </summary>
        private ServiceStudio.Model.WebWidgets.ShowRecordRow Owner
        {
          get
          {
            return (ServiceStudio.Model.WebWidgets.ShowRecordRow)this.owner;
          }
        }
        public ShowRecordRowScopeCache(ServiceStudio.Model.WebWidgets.ShowRecordRow owner) : base(owner)
        {
        }
        /// <summary>
        /// Only calls the base method, so the cache holds no entries beyond those
        /// AbstractSingleRecordRowScopeCache adds.
        /// </summary>
        protected override void AddEntries()
        {
          base.AddEntries();
        }
      }
      /// <summary>
      /// Scope entry whose owning object is a ShowRecordRow.
      /// </summary>
      private  class ShowRecordRowScopeEntry : AbstractSingleRecordRowScopeEntry
      {
        /// <summary>
        /// Casts the base OwnerObject to ShowRecordRow. This cast relies on the constructor having
        /// been given a ShowRecordRow.
        /// </summary>
        private ServiceStudio.Model.WebWidgets.ShowRecordRow Owner
        {
          get
          {
            return (ServiceStudio.Model.WebWidgets.ShowRecordRow)this.OwnerObject;
          }
        }
        /// <summary>
        /// Passes the parent entry, context and owner to the base unchanged and adds no state of
        /// its own.
        /// </summary>
        public ShowRecordRowScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, global::ServiceStudio.Model.AbstractObject context, ServiceStudio.Model.WebWidgets.ShowRecordRow owner) : base(parent, context, owner)
        {
        }
      }
    }
  }
}
