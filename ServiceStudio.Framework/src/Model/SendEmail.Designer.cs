using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.Model;
using ServiceStudio.Model.Interfaces;

using System.Collections;
using System.Reactive.Linq;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
namespace ServiceStudio.Model  {
public static partial class Nodes {
#region SendEmail
public sealed partial class SendEmail : AbstractNode, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.ISendEmailNode, IReferedInScope, IReferedByName, IBreakpointable, IWatchable, IObjectWithWritableName, IObjectWithCalculatedName, IObjectWithPropertiesReferedByName, IReferer {
  #region NamePropertyDescriptor
  #endregion
  #region NamePropertyMetadata
  #endregion
  #region Name
  #endregion
  #region FromPropertyDescriptor
  #endregion
  #region FromPropertyMetadata
  #endregion
  #region From
  #endregion
  #region ToPropertyDescriptor
  #endregion
  #region ToPropertyMetadata
  #endregion
  #region To
  #endregion
  #region CCPropertyDescriptor
  #endregion
  #region CCPropertyMetadata
  #endregion
  #region CC
  #endregion
  #region BCCPropertyDescriptor
  #endregion
  #region BCCPropertyMetadata
  #endregion
  #region BCC
  #endregion
  #region StoreContentPropertyDescriptor
  #endregion
  #region StoreContentPropertyMetadata
  #endregion
  #region HasStoreContentDefaultValue
  public bool HasStoreContentDefaultValue {
  	get { return HasDefaultValue(SendEmail.StoreContentPropertyDescriptor); }
  }
  #endregion
  #region StoreContent
  #endregion
  #region Kind
  public sealed partial class Kind : AbstractNodeKind<SendEmail.Kind> {
    private static readonly Icon _icon;
    public override string TagName {
      get { return "Nodes.SendEmail"; }
    }
    public override string DisplayName {
      get { return "Send Email"; }
    }
    public override Icon Icon {
      get { return _icon; }
    }
    public override bool IsAdvanced {
      get { return true; }
    }
    protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
      return new SendEmail(key);
    }
    protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
      return new SendEmail(key);
    }
    public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent) {
      return new SendEmail(parent, null);
    }
    public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
      return BaseIsAllowedInKind(parentKind)
        && parentKind is Flows.AbstractActionFlowKind
        && parentKind != Flows.AbstractScreenPreparationFlowKind<Flows.EmailPreparation.Kind>.Instance
        && !(parentKind is TestFlows.AbstractTestFlowKind)
        && !(parentKind is NRFlows.AbstractClientScreenActionFlowKind)
        && !(parentKind is NRFlows.AbstractClientActionFlowKind)
        && !(parentKind is NRFlows.AbstractClientExceptionHandlingFlowKind)
        && !(parentKind is NRFlows.AbstractSystemClientActionKind);
    }
    public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind {
      get { return BridaNia.MetaModel.Enumerations.RuntimeKind.SendEmail; }
    }
    public override int HelpId {
      get { return 17009; }
    }
    public override bool IsSoftwareUnit {
      get { return true; }
    }
    public override string DocName {
      get { return "SendEmail"; }
    }
    public override bool IsTopLevelScopeEntry {
      get { return true; }
    }
    public sealed override PropertyDescriptor DefaultPropertyForKind {
      get { return SendEmail.EmailScreenPropertyDescriptor; }
    }
    public sealed override PropertyDescriptor NavigationProperty {
      get { return SendEmail.EmailScreenPropertyDescriptor; }
    }
    public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
      get { return BridaNia.Model.Implementation.SoftwareUnitClass.SendEmail; }
    }
    public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties {
      get {
        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(SendEmail.NamePropertyDescriptor, SendEmail.NamePropertyMetadata);
        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(SendEmail.FromPropertyDescriptor, SendEmail.FromPropertyMetadata);
        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(SendEmail.ToPropertyDescriptor, SendEmail.ToPropertyMetadata);
        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(SendEmail.CCPropertyDescriptor, SendEmail.CCPropertyMetadata);
        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(SendEmail.BCCPropertyDescriptor, SendEmail.BCCPropertyMetadata);
        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(SendEmail.StoreContentPropertyDescriptor, SendEmail.StoreContentPropertyMetadata);
        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(SendEmail.EmailScreenPropertyDescriptor, SendEmail.EmailScreenPropertyMetadata);
        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(SendEmail.CustomNamePropertyDescriptor, SendEmail.CustomNamePropertyMetadata);
        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(SendEmail.CustomNameIsSuffixPropertyDescriptor, SendEmail.CustomNameIsSuffixPropertyMetadata);
      }
    }
    public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
             get {
               yield return BridaNia.RuntimeCommon.Triplet.Create<string, bool, string>("EmailId", false, ""); 
             }
           }
    public override IEnumerable<CollectionMetadata> Children {
      get {
        yield return AbstractNode.LinksCollectionMetadata;
        yield return SendEmail.ArgumentsCollectionMetadata;
        yield return SendEmail.MetadataCollectionMetadata;
      }
    }
    static Kind() {
      _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/SendEmail.ico");
    }
  }
  #endregion
  #region ScopeEntry
  private partial class SendEmailScopeEntry : AbstractNodeScopeEntry {
    #region Owner
    private SendEmail Owner { get { return (SendEmail)OwnerObject; }}
    #endregion
    #region SendEmailScopeEntry
    public SendEmailScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, SendEmail owner) : base(parent, context, owner) {}
    #endregion
    #region ScopeTreeFolder
    public override string ScopeTreeFolder {
      get { return "Locals"; }
    }
    #endregion
    #region GetChildren
    protected override IEnumerable<ServiceStudio.Scope.ScopeEntry> GetChildren() {
      return base.GetChildren().Concat(GetRuntimeProperties());
    }
    #endregion
    #region GetRuntimeProperties
    private IEnumerable<ServiceStudio.Scope.ScopeEntry> GetRuntimeProperties() {
      yield return new ServiceStudio.Scope.RuntimeProperty(this, context, "EmailId", false, () => Owner.GetEmailIdType(context));
    }
    #endregion
  }
  private class SendEmailScopeCache : AbstractNodeScopeCache {
    #region Owner
    private SendEmail Owner { get { return (SendEmail)owner; } }
    #endregion
    #region SendEmailScopeCache
    public SendEmailScopeCache(SendEmail owner) : base(owner) { }
    #endregion
    #region AddEntries
    protected override void AddEntries () {
      base.AddEntries();
    }
    #endregion
  }
  #endregion
  #region StoreContentDefaultValue
  #endregion
  #region EmailScreenPropertyDescriptor
  #endregion
  #region EmailScreenPropertyMetadata
  #endregion
  #region EmailScreen
  #endregion
  #region CustomNamePropertyDescriptor
  #endregion
  #region CustomNamePropertyMetadata
  #endregion
  #region CustomNameIsSuffixPropertyDescriptor
  #endregion
  #region CustomNameIsSuffixPropertyMetadata
  #endregion
  #region CustomNameIsSuffix
  #endregion
  #region CustomName
  #endregion
  #region CustomNameIsSuffixDefaultValue
  /// <summary>
  /// This property is no longer used, and will be removed in a future release.<para/>
  /// If CustomName is used as prefix or suffix.
  /// </summary>
  [Category(PropertyDescriptor.BridaNiaCategory)]
  [DefaultValue(true)]
  public bool CustomNameIsSuffixDefaultValue {
    get {
      return true;
    }
  }
  #endregion
}
#endregion
}
}
