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
using ModelExtensions = BridaNia.Model.ModelExtensions;
using System.Collections;
using System.Reactive.Linq;
namespace ServiceStudio.Model  {
public static partial class Nodes {
#region SendEmail
public sealed partial class SendEmail : AbstractNode, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.ISendEmailNode, IReferedInScope, IReferedByName, IWatchable, IObjectWithWritableName, IObjectWithCalculatedName {
  #region NamePropertyDescriptor
  /// <summary>
  /// The Name property of this node.<para/>
  /// </summary>
  public static readonly PropertyDescriptor NamePropertyDescriptor =
  	new PropertyDescriptor("Name", typeof(SendEmail), BridaNia.Model.Implementation.ModelImplementationExtensions.ToProperty("Name"));
  #endregion
  #region NamePropertyMetadata
  internal static readonly PropertyMetadata NamePropertyMetadata =
  	new PropertyMetadata(
  		NamePropertyDescriptor,
  		PropertyOption.IsCriterionForFindUsages | PropertyOption.IsUsageInformationProperty | PropertyOption.IsRequired | PropertyOption.PropertyQualifiesAsReference | PropertyOption.AllowsVariableLengthCharacters | PropertyOption.FromSystemStructureDefaultValue,
  		null,
  		obj => obj.Name,
  		null,
  		(obj, val) => obj.SetName(val),
  		null);
  #endregion
  #region Name
  /// <summary>Node's name or label.</summary>
  [Category(PropertyDescriptor.BridaNiaCategory)]
  [PropertyDescriptor("Name", IsCriterionForFindUsages = true, IsReferenceToObjectType = false, IsReference = true, ExternalSerialization = false, IsWritable = true, QualifiesAsReference = true, IsTranslatable = false, AlsoNeedsContainerUpdate = false, HasExceptionsForOneInstance = false, IsRequired = true, OnlyUpdateAffectedObjects = false, ReferenceToVariableType = PropertyDescriptor.ReferenceToVariableTypes.No, IsUsageInformationProperty = true, IsInverseSerializationProperty = false, HasRestrictedExpressions = false, AllowsVariableLengthCharacters = true, RequiresContainerUpdateToAddOrRemoveReference = false, IsReferenceWithUniqueTarget = false)]
  [DefaultValue("")]
  public string Name {
    get { return (string) this[SendEmail.NamePropertyDescriptor]; }
    set { SetName(value); }
  }
  #endregion
  #region FromPropertyDescriptor
  /// <summary>
  /// The From property of this node.<para/>
  /// </summary>
  public static readonly PropertyDescriptor FromPropertyDescriptor =
  	new PropertyDescriptor("From", typeof(SendEmail), BridaNia.Model.Implementation.ModelImplementationExtensions.ToProperty("From"));
  #endregion
  #region FromPropertyMetadata
  internal static readonly PropertyMetadata FromPropertyMetadata =
  	new PropertyMetadata(
  		FromPropertyDescriptor,
  		PropertyOption.IsRequired | PropertyOption.PropertySearchesForward,
  		null,
  		obj => obj.From,
  		null,
  		(obj, val) => obj.From = val,
  		null);
  #endregion
  #region From
  /// <summary>
  /// Address from which the email should be sent.
  /// </summary>
  [Category(PropertyDescriptor.BridaNiaCategory)]
  [PropertyDescriptor("From", IsCriterionForFindUsages = false, IsReferenceToObjectType = false, IsReference = true, ExternalSerialization = false, IsWritable = true, QualifiesAsReference = false, IsTranslatable = false, AlsoNeedsContainerUpdate = false, HasExceptionsForOneInstance = false, IsRequired = true, OnlyUpdateAffectedObjects = false, ReferenceToVariableType = PropertyDescriptor.ReferenceToVariableTypes.No, IsUsageInformationProperty = false, IsInverseSerializationProperty = false, HasRestrictedExpressions = false, AllowsVariableLengthCharacters = true, RequiresContainerUpdateToAddOrRemoveReference = false, IsReferenceWithUniqueTarget = false)]
  [DefaultValue("")]
  public AbstractExpression From {
    get { return (AbstractExpression) this[SendEmail.FromPropertyDescriptor]; }
    set {
      var currentValue = From;
      if(currentValue != null && currentValue != value)
        currentValue.Dispose();
      this[SendEmail.FromPropertyDescriptor] = value;
    }
  }
  #endregion
  #region ToPropertyDescriptor
  /// <summary>
  /// The To property of this node.<para/>
  /// </summary>
  public static readonly PropertyDescriptor ToPropertyDescriptor =
  	new PropertyDescriptor("To", typeof(SendEmail), BridaNia.Model.Implementation.ModelImplementationExtensions.ToProperty("To"));
  #endregion
  #region ToPropertyMetadata
  internal static readonly PropertyMetadata ToPropertyMetadata =
  	new PropertyMetadata(
  		ToPropertyDescriptor,
  		PropertyOption.IsRequired | PropertyOption.PropertySearchesForward,
  		null,
  		obj => obj.To,
  		null,
  		(obj, val) => obj.To = val,
  		null);
  #endregion
  #region To
  /// <summary>
  /// List of addresses (delimited by ,) or text identifier to which the email is being sent.
  /// </summary>
  [Category(PropertyDescriptor.BridaNiaCategory)]
  [PropertyDescriptor("To", IsCriterionForFindUsages = false, IsReferenceToObjectType = false, IsReference = true, ExternalSerialization = false, IsWritable = true, QualifiesAsReference = false, IsTranslatable = false, AlsoNeedsContainerUpdate = false, HasExceptionsForOneInstance = false, IsRequired = true, OnlyUpdateAffectedObjects = false, ReferenceToVariableType = PropertyDescriptor.ReferenceToVariableTypes.No, IsUsageInformationProperty = false, IsInverseSerializationProperty = false, HasRestrictedExpressions = false, AllowsVariableLengthCharacters = true, RequiresContainerUpdateToAddOrRemoveReference = false, IsReferenceWithUniqueTarget = false)]
  [DefaultValue("")]
  public AbstractExpression To {
    get { return (AbstractExpression) this[SendEmail.ToPropertyDescriptor]; }
    set {
      var currentValue = To;
      if(currentValue != null && currentValue != value)
        currentValue.Dispose();
      this[SendEmail.ToPropertyDescriptor] = value;
    }
  }
  #endregion
  #region CCPropertyDescriptor
  /// <summary>
  /// The CC property of this node.<para/>
  /// </summary>
  public static readonly PropertyDescriptor CCPropertyDescriptor =
  	new PropertyDescriptor("CC", typeof(SendEmail), BridaNia.Model.Implementation.ModelImplementationExtensions.ToProperty("CC"));
  #endregion
  #region CCPropertyMetadata
  internal static readonly PropertyMetadata CCPropertyMetadata =
  	new PropertyMetadata(
  		CCPropertyDescriptor,
  		PropertyOption.PropertySearchesForward,
  		null,
  		obj => obj.CC,
  		null,
  		(obj, val) => obj.CC = val,
  		null);
  #endregion
  #region CC
  /// <summary>
  /// List of addresses (delimited by ,) or text identifier to which the email will be sent as 
  /// carbon copy.
  /// </summary>
  [Category(PropertyDescriptor.BridaNiaCategory)]
  [PropertyDescriptor("CC", IsCriterionForFindUsages = false, IsReferenceToObjectType = false, IsReference = true, ExternalSerialization = false, IsWritable = true, QualifiesAsReference = false, IsTranslatable = false, AlsoNeedsContainerUpdate = false, HasExceptionsForOneInstance = false, IsRequired = false, OnlyUpdateAffectedObjects = false, ReferenceToVariableType = PropertyDescriptor.ReferenceToVariableTypes.No, IsUsageInformationProperty = false, IsInverseSerializationProperty = false, HasRestrictedExpressions = false, AllowsVariableLengthCharacters = true, RequiresContainerUpdateToAddOrRemoveReference = false, IsReferenceWithUniqueTarget = false)]
  [DefaultValue("")]
  public AbstractExpression CC {
    get { return (AbstractExpression) this[SendEmail.CCPropertyDescriptor]; }
    set {
      var currentValue = CC;
      if(currentValue != null && currentValue != value)
        currentValue.Dispose();
      this[SendEmail.CCPropertyDescriptor] = value;
    }
  }
  #endregion
  #region BCCPropertyDescriptor
  /// <summary>
  /// The BCC property of this node.<para/>
  /// </summary>
  public static readonly PropertyDescriptor BCCPropertyDescriptor =
  	new PropertyDescriptor("BCC", typeof(SendEmail), BridaNia.Model.Implementation.ModelImplementationExtensions.ToProperty("BCC"));
  #endregion
  #region BCCPropertyMetadata
  internal static readonly PropertyMetadata BCCPropertyMetadata =
  	new PropertyMetadata(
  		BCCPropertyDescriptor,
  		PropertyOption.PropertySearchesForward,
  		null,
  		obj => obj.BCC,
  		null,
  		(obj, val) => obj.BCC = val,
  		null);
  #endregion
  #region BCC
  /// <summary>
  /// List of addresses (delimited by ,) or text identifier to which the email is being sent 
  /// without other recipients being aware of the BCC list.
  /// </summary>
  [Category(PropertyDescriptor.BridaNiaCategory)]
  [PropertyDescriptor("BCC", IsCriterionForFindUsages = false, IsReferenceToObjectType = false, IsReference = true, ExternalSerialization = false, IsWritable = true, QualifiesAsReference = false, IsTranslatable = false, AlsoNeedsContainerUpdate = false, HasExceptionsForOneInstance = false, IsRequired = false, OnlyUpdateAffectedObjects = false, ReferenceToVariableType = PropertyDescriptor.ReferenceToVariableTypes.No, IsUsageInformationProperty = false, IsInverseSerializationProperty = false, HasRestrictedExpressions = false, AllowsVariableLengthCharacters = true, RequiresContainerUpdateToAddOrRemoveReference = false, IsReferenceWithUniqueTarget = false)]
  [DefaultValue("")]
  public AbstractExpression BCC {
    get { return (AbstractExpression) this[SendEmail.BCCPropertyDescriptor]; }
    set {
      var currentValue = BCC;
      if(currentValue != null && currentValue != value)
        currentValue.Dispose();
      this[SendEmail.BCCPropertyDescriptor] = value;
    }
  }
  #endregion
  #region StoreContentPropertyDescriptor
  /// <summary>
  /// The StoreContent property of this node.<para/>
  /// </summary>
  public static readonly PropertyDescriptor StoreContentPropertyDescriptor =
  	new PropertyDescriptor("StoreContent", typeof(SendEmail), BridaNia.Model.Implementation.ModelImplementationExtensions.ToProperty("StoreContent"));
  #endregion
  #region StoreContentPropertyMetadata
  internal static readonly PropertyMetadata StoreContentPropertyMetadata =
  	new PropertyMetadata(
  		StoreContentPropertyDescriptor,
  		PropertyOption.HasDefaultValue,
  		false,
  		obj => obj.StoreContent,
  		(obj,val) => obj.StoreContentDefaultValue = val,
  		(obj, val) => obj.StoreContent = val,
  		null);
  #endregion
  #region HasStoreContentDefaultValue
  public bool HasStoreContentDefaultValue {
  	get { return HasDefaultValue(SendEmail.StoreContentPropertyDescriptor); }
  }
  #endregion
  #region StoreContent
  /// <summary>
  /// Property not included in this version.<para/>
  /// [Runtime only] This property only applies to email sent with Amazon SES and enables email tracking.<para/>
  /// Does not track attachments.
  /// </summary>
  [Category(PropertyDescriptor.BridaNiaCategory)]
  [PropertyDescriptor("StoreContent", IsCriterionForFindUsages = false, IsReferenceToObjectType = false, IsReference = false, ExternalSerialization = false, IsWritable = false, QualifiesAsReference = false, IsTranslatable = false, AlsoNeedsContainerUpdate = false, HasExceptionsForOneInstance = false, IsRequired = false, OnlyUpdateAffectedObjects = false, ReferenceToVariableType = PropertyDescriptor.ReferenceToVariableTypes.No, IsUsageInformationProperty = false, IsInverseSerializationProperty = false, HasRestrictedExpressions = false, AllowsVariableLengthCharacters = true, RequiresContainerUpdateToAddOrRemoveReference = false, IsReferenceWithUniqueTarget = false)]
  [DefaultValue(false)]
  public bool StoreContent {
    get { return (bool) this[SendEmail.StoreContentPropertyDescriptor]; }
    set { StoreContentDefaultValue = value; }
  }
  #endregion
  #region Kind
  public sealed partial class Kind : AbstractNodeKind<SendEmail.Kind> {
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
  /// <summary>
  /// This property is no longer used, and will be removed in a future release.<para/>
  /// [Runtime only] This property only applies to email sent with Amazon SES and enables email tracking.<para/>
  /// Does not track attachments.
  /// </summary>
  [Category(PropertyDescriptor.BridaNiaCategory)]
  [PropertyDescriptor("StoreContent", IsCriterionForFindUsages = false, IsReferenceToObjectType = false, IsReference = false, ExternalSerialization = false, IsWritable = true, DefaultValueMetadata = "False", QualifiesAsReference = false, IsTranslatable = false, AlsoNeedsContainerUpdate = false, HasExceptionsForOneInstance = false, IsRequired = false, OnlyUpdateAffectedObjects = false, ReferenceToVariableType = PropertyDescriptor.ReferenceToVariableTypes.No, IsUsageInformationProperty = false, IsInverseSerializationProperty = false, HasRestrictedExpressions = false, AllowsVariableLengthCharacters = true, RequiresContainerUpdateToAddOrRemoveReference = false, IsReferenceWithUniqueTarget = false)]
  [DefaultValue(false)]
  public bool StoreContentDefaultValue {
    get {
      SetupDefaultValues();
      return (bool) cachedDefaultValues[SendEmail.StoreContentPropertyDescriptor];
    }
    set {
      if(value != StoreContentDefaultValue) {
        SetupDefaultValues();
        cachedDefaultValues[SendEmail.StoreContentPropertyDescriptor] = value;
      }
    }
  }
  #endregion
  #region EmailScreenPropertyDescriptor
  /// <summary>
  /// The EmailScreen property of this node.<para/>
  /// </summary>
  public static readonly PropertyDescriptor EmailScreenPropertyDescriptor =
  	new PropertyDescriptor("EmailScreen", typeof(SendEmail), BridaNia.Model.Implementation.ModelImplementationExtensions.ToProperty("EmailScreen"));
  #endregion
  #region EmailScreenPropertyMetadata
  internal static readonly PropertyMetadata EmailScreenPropertyMetadata =
  	new PropertyMetadata(
  		EmailScreenPropertyDescriptor,
  		PropertyOption.IsRequired | PropertyOption.PropertyQualifiesAsReference | PropertyOption.IsCriterionForFindUsages,
  		null,
  		obj => obj.EmailScreen,
  		obj => obj.PreviousEmailScreenValue,
  		(obj, val) => obj.EmailScreen = val,
  		(obj, val) => obj.PreviousEmailScreenValue = val);
  #endregion
  #region EmailScreen
  /// <summary>
  /// Screen used as source to send and email.
  /// </summary>
  [Category(PropertyDescriptor.BridaNiaCategory)]
  [PropertyDescriptor("EmailScreen", IsCriterionForFindUsages = true, IsReferenceToObjectType = false, IsReference = true, ExternalSerialization = false, IsWritable = true, QualifiesAsReference = true, IsTranslatable = false, AlsoNeedsContainerUpdate = false, HasExceptionsForOneInstance = false, IsRequired = true, OnlyUpdateAffectedObjects = false, ReferenceToVariableType = PropertyDescriptor.ReferenceToVariableTypes.No, IsUsageInformationProperty = false, IsInverseSerializationProperty = false, HasRestrictedExpressions = false, AllowsVariableLengthCharacters = false, RequiresContainerUpdateToAddOrRemoveReference = false, IsReferenceWithUniqueTarget = false)]
  [DefaultValue("Email/UnsentNew")]
  public EmailScreen EmailScreen {
    get { return (EmailScreen) this[SendEmail.EmailScreenPropertyDescriptor]; }
    set { this[SendEmail.EmailScreenPropertyDescriptor] = value; }
  }
  #endregion
  #region CustomNamePropertyDescriptor
  /// <summary>
  /// The CustomName property of this node.<para/>
  /// </summary>
  public static readonly PropertyDescriptor CustomNamePropertyDescriptor =
  	new PropertyDescriptor("CustomName", typeof(SendEmail), BridaNia.Model.Implementation.ModelImplementationExtensions.ToProperty("CustomName"));
  #endregion
  #region CustomNamePropertyMetadata
  internal static readonly PropertyMetadata CustomNamePropertyMetadata =
  	new PropertyMetadata(
  		CustomNamePropertyDescriptor,
  		PropertyOption.AllowsVariableLengthCharacters | PropertyOption.FromSystemStructureDefaultValue,
  		null,
  		obj => obj.CustomName,
  		null,
  		(obj, val) => obj.CustomName = val,
  		null);
  #endregion
  #region CustomNameIsSuffixPropertyDescriptor
  /// <summary>
  /// The CustomNameIsSuffix property of this node.<para/>
  /// </summary>
  public static readonly PropertyDescriptor CustomNameIsSuffixPropertyDescriptor =
  	new PropertyDescriptor("CustomNameIsSuffix", typeof(SendEmail), BridaNia.Model.Implementation.ModelImplementationExtensions.ToProperty("CustomNameIsSuffix"));
  #endregion
  #region CustomNameIsSuffixPropertyMetadata
  internal static readonly PropertyMetadata CustomNameIsSuffixPropertyMetadata =
  	new PropertyMetadata(
  		CustomNameIsSuffixPropertyDescriptor,
  		PropertyOption.HasDefaultValue,
  		true,
  		obj => obj.CustomNameIsSuffix,
  		(obj,val) => obj.CustomNameIsSuffixDefaultValue = val,
  		(obj, val) => obj.CustomNameIsSuffix = val,
  		null);
  #endregion
  #region CustomNameIsSuffix
  /// <summary>
  /// Used when the StoreContent property is set to true and used to name the traceable email when 
  /// it is later listed in the traced emails screen.
  /// </summary>
  [Category(PropertyDescriptor.BridaNiaCategory)]
  [PropertyDescriptor("CustomNameIsSuffix", IsCriterionForFindUsages = false, IsReferenceToObjectType = false, IsReference = false, ExternalSerialization = false, IsWritable = false, QualifiesAsReference = false, IsTranslatable = false, AlsoNeedsContainerUpdate = false, HasExceptionsForOneInstance = false, IsRequired = false, OnlyUpdateAffectedObjects = false, ReferenceToVariableType = PropertyDescriptor.ReferenceToVariableTypes.No, IsUsageInformationProperty = false, IsInverseSerializationProperty = false, HasRestrictedExpressions = false, AllowsVariableLengthCharacters = true, RequiresContainerUpdateToAddOrRemoveReference = false, IsReferenceWithUniqueTarget = false)]
  [DefaultValue(true)]
  public bool CustomNameIsSuffix {
    get { return (bool) this[SendEmail.CustomNameIsSuffixPropertyDescriptor]; }
    set { CustomNameIsSuffixDefaultValue = value; }
  }
  #endregion
  #region CustomName
  /// <summary>
  /// Custom email name.
  /// </summary>
  [Category(PropertyDescriptor.BridaNiaCategory)]
  [PropertyDescriptor("CustomName", IsCriterionForFindUsages = false, IsReferenceToObjectType = false, IsReference = true, ExternalSerialization = false, IsWritable = true, QualifiesAsReference = false, IsTranslatable = false, AlsoNeedsContainerUpdate = false, HasExceptionsForOneInstance = false, IsRequired = false, OnlyUpdateAffectedObjects = false, ReferenceToVariableType = PropertyDescriptor.ReferenceToVariableTypes.No, IsUsageInformationProperty = false, IsInverseSerializationProperty = false, HasRestrictedExpressions = false, AllowsVariableLengthCharacters = true, RequiresContainerUpdateToAddOrRemoveReference = false, IsReferenceWithUniqueTarget = false)]
  [DefaultValue("")]
  public string CustomName {
    get { return (string) this[SendEmail.CustomNamePropertyDescriptor]; }
    set { this[SendEmail.CustomNamePropertyDescriptor] = value; }
  }
  #endregion
  #region CustomNameIsSuffixDefaultValue
  /// <summary>
  /// This property is no longer used, and will be removed in a future release.<para/>
  /// If CustomName is used as prefix or suffix.
  /// </summary>
  [Category(PropertyDescriptor.BridaNiaCategory)]
  [PropertyDescriptor("CustomNameIsSuffix", IsCriterionForFindUsages = false, IsReferenceToObjectType = false, IsReference = false, ExternalSerialization = false, IsWritable = true, DefaultValueMetadata = "True", QualifiesAsReference = false, IsTranslatable = false, AlsoNeedsContainerUpdate = false, HasExceptionsForOneInstance = false, IsRequired = false, OnlyUpdateAffectedObjects = false, ReferenceToVariableType = PropertyDescriptor.ReferenceToVariableTypes.No, IsUsageInformationProperty = false, IsInverseSerializationProperty = false, HasRestrictedExpressions = false, AllowsVariableLengthCharacters = true, RequiresContainerUpdateToAddOrRemoveReference = false, IsReferenceWithUniqueTarget = false)]
  [DefaultValue(true)]
  public bool CustomNameIsSuffixDefaultValue {
    get {
      SetupDefaultValues();
      return (bool) cachedDefaultValues[SendEmail.CustomNameIsSuffixPropertyDescriptor];
    }
    set {
      if(value != CustomNameIsSuffixDefaultValue) {
        SetupDefaultValues();
        cachedDefaultValues[SendEmail.CustomNameIsSuffixPropertyDescriptor] = value;
      }
    }
  }
  #endregion
}
#endregion
}
}
