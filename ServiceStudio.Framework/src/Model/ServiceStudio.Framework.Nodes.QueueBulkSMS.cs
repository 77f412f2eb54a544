/*
 * Models a bulk-SMS queue node. It holds one text-typed MSISDN list expression, a reference to an
 * MSISDN attribute and its parent attribute, a previous-value record for that attribute, and
 * delivery-report and priority enums. Public constructors fill in enum defaults under the node's
 * write lock. The undo deserializing constructor reads the fields in the same order that Serialize
 * writes them. XML load and save split the list between attribute form and element form, handled
 * by the attribute and children methods. Reference replacement, cleanup and rename rebinding keep
 * the two attribute references and the previous-value record consistent.
 */
namespace ServiceStudio.Model
{
  using ModelNodes = Model.Nodes;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using ServiceStudio.Undo;
  using ServiceStudio;
  using ServiceStudio.Commands;
  using ServiceStudio.Common;
  using ServiceStudio.Expressions;
  using ServiceStudio.Import;
  using ServiceStudio.Model;
  using ServiceStudio.Model.Interfaces;
  using ServiceStudio.Model.PropertyDescriptors;
  using ServiceStudio.PluginAPI.Commands;
  using ServiceStudio.PluginAPI.DragDrop;
  using ServiceStudio.Serialization;
  using ServiceStudio.Verify;
  using BridaNia.MetaModel.Enumerations;
  using BridaNia.Model;
  using BridaNia.Model.Concurrency;
  using BridaNia.Model.Implementation;
  using BridaNia.Model.Implementation.Enumerations;
  using BridaNia.Model.Implementation.Keys;
  using BridaNia.Model.ModelFeatures;
  using BridaNia.ObjectKeys;
  using BridaNia.RuntimeCommon;
  public static partial class Nodes
  {
    #region Class definition

    public sealed partial class QueueBulkSMS:
      AbstractQueueSMSContentNode
    {
      #region Properties

      #region MSISDNList

      /// <summary>
      /// Maps the MSISDNList collection index to the single list expression, wrapped as a sequence
      /// by ToSSSequence. Every other index is passed to the base class, so collections declared
      /// higher up still resolve.
      /// </summary>
      protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
      {
        if (collectionIndex == MSISDNListPropertyDescriptor.CollectionIndex)
        {
          return MSISDNList.ToSSSequence();
        }
        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
      }
      /// <summary>
      /// For the list slot, "empty" means no expression object is assigned (null). An expression
      /// whose text is blank still counts as present.
      /// </summary>
      public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
      {
        if (collectionIndex == MSISDNListPropertyDescriptor.CollectionIndex)
        {
          return MSISDNList == null;
        }
        return base.ChildCollectionIsEmpty(collectionIndex);
      }

      /// <summary>
      /// Read-only from outside. The backing field changes only through the SetMSISDNList
      /// overloads, the expression add/remove hooks and deserialization.
      /// </summary>
      public AbstractExpression MSISDNList
      {
        get
        {
          return _msisdnList;
        }
      }
      /// <summary>
      /// Hands the raw text and the list's descriptor to AbstractExpression.SetExpression, which
      /// creates or updates the expression child. LoadPropertyAttributes uses this when the list
      /// was stored as an XML attribute.
      /// </summary>
      public void SetMSISDNList(string value)
      {
        AbstractExpression.SetExpression(this, MSISDNListPropertyDescriptor, value);
      }
      /// <summary>
      /// This override advertises only the MSISDNList metadata. Because it is sealed, that one
      /// expression slot is all that callers enumerating expressions see from this node.
      /// </summary>
      public sealed override IEnumerable<CollectionMetadata> Expressions
      {
        get
        {
          yield return MSISDNListCollectionMetadata;
        }
      }
      /// <summary>
      /// Returns the list expression for its collection index. Any other index is resolved by the
      /// base class.
      /// </summary>
      public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
      {
        if (expressionIndex == MSISDNListPropertyDescriptor.CollectionIndex)
        {
          return MSISDNList;
        }
        return base.GetExpression(expressionIndex);
      }
      /// <summary>
      /// Matches the child by its associated property descriptor. The debug check requires the slot
      /// to be empty, so adding a second list expression without removing the first is flagged. The
      /// child is stored before OnAfterChildAdded runs, so the node already holds it when that
      /// notification fires.
      /// </summary>
      protected sealed override void AddExpression(AbstractExpression child)
      {
        if (child.AssociatedProperty.AsPropertyDescriptor == MSISDNListPropertyDescriptor)
        {
          DebugExtensions.MustNotBeSet(MSISDNList);
          SetMSISDNList(child, SetReason.PropertyChanged);
          OnAfterChildAdded(child);
          return;
        }
        base.AddExpression(child);
      }
      /// <summary>
      /// Mirror of AddExpression. The debug check requires a list to be present, and the slot is
      /// then cleared. No after-child notification is raised on this path.
      /// </summary>
      protected sealed override void RemoveExpression(AbstractExpression child)
      {
        if (child.AssociatedProperty.AsPropertyDescriptor == MSISDNListPropertyDescriptor)
        {
          DebugExtensions.MustBeSet(MSISDNList);
          SetMSISDNList(null, SetReason.PropertyChanged);
          return;
        }
        base.RemoveExpression(child);
      }
      /// <summary>
      /// Any child tied to the list descriptor belongs to MSISDNListCollectionMetadata. Children
      /// tied to other properties are classified by the base class.
      /// </summary>
      protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
      {
        if (child.AssociatedProperty.AsPropertyDescriptor == MSISDNListPropertyDescriptor)
        {
          return MSISDNListCollectionMetadata;
        }
        return base.GetExpressionCollectionId(child);
      }
      /// <summary>
      /// The list expression must evaluate to Text in the owning eSpace. Other expression
      /// properties get their required types from the base class.
      /// </summary>
      public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
      {
        if (exprProperty.AsPropertyDescriptor == MSISDNListPropertyDescriptor)
        {
          return new RequiredTypes(OwnerESpace, TypeKind.Text);
        } 
        return base.GetRequiredExpressionTypes(exprProperty);
      }
      /// <summary>
      /// The list descriptor is flagged mandatory, so it adds its own verify messages through
      /// addMessage. Every other expression property is validated by the base class.
      /// </summary>
      public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
      {
        if (exprProperty.AsPropertyDescriptor == MSISDNListPropertyDescriptor)
        {
          MSISDNListPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
        } else
        {
          base.ValidateMandatoryOfExpression(exprProperty, addMessage);
        }
      }

      #endregion
      #region MSISDNAttributeParent

      private AbstractAttribute _msisdnAttributeParent;
      /// <summary>
      /// Static getter/setter lambdas give typed access to the private field. Every stored property
      /// in this class has such a pair next to its field.
      /// </summary>
      private static readonly Func<Nodes.QueueBulkSMS,AbstractAttribute> _msisdnAttributeParentGetter = obj => obj._msisdnAttributeParent;
      private static readonly Action<Nodes.QueueBulkSMS,AbstractAttribute> _msisdnAttributeParentSetter = (obj, val) => obj._msisdnAttributeParent = val;

      #endregion
      #region MSISDNAttribute

      /// <summary>
      /// Holds the resolved MSISDN attribute reference. It is nulled by CleanupReferences, swapped
      /// by ReplaceReferences and assigned by Rebind.
      /// </summary>
      private AbstractAttribute _msisdnAttribute;
      private static readonly Func<Nodes.QueueBulkSMS,AbstractAttribute> _msisdnAttributeGetter = obj => obj._msisdnAttribute;
      private static readonly Action<Nodes.QueueBulkSMS,AbstractAttribute> _msisdnAttributeSetter = (obj, val) => obj._msisdnAttribute = val;

      #endregion
      #region PreviousMSISDNAttributeValue

      /// <summary>
      /// Records the attribute name while the reference is unresolved. Rebind compares it against
      /// renamed objects, UnboundReferencesNames reports it, and SavePropertyAttributes writes it
      /// only when no attribute is bound.
      /// </summary>
      private PreviousValue _previousMSISDNAttributeValue;
      private static readonly Func<Nodes.QueueBulkSMS,PreviousValue> _previousMSISDNAttributeValueGetter = obj => obj._previousMSISDNAttributeValue;
      private static readonly Action<Nodes.QueueBulkSMS,PreviousValue> _previousMSISDNAttributeValueSetter = (obj, val) => obj._previousMSISDNAttributeValue = val;

      #endregion
      #region DeliveryReport

      private SMSDeliveryReportWithInheritance _deliveryReport;
      private static readonly Func<Nodes.QueueBulkSMS,SMSDeliveryReportWithInheritance> _deliveryReportGetter = obj => obj._deliveryReport;
      private static readonly Action<Nodes.QueueBulkSMS,SMSDeliveryReportWithInheritance> _deliveryReportSetter = (obj, val) => obj._deliveryReport = val;

      /// <summary>
      /// Off is the delivery-report fallback. Both InitializeDefaultValues and the descriptor's
      /// FnDefaultValue read it here.
      /// </summary>
      public SMSDeliveryReportWithInheritance DeliveryReportDefaultValue
      {
        get
        {
          return SMSDeliveryReportWithInheritance.Off;
        }
      }

      #endregion
      #region Priority

      private Priority _priority;
      private static readonly Func<Nodes.QueueBulkSMS,Priority> _priorityGetter = obj => obj._priority;
      private static readonly Action<Nodes.QueueBulkSMS,Priority> _prioritySetter = (obj, val) => obj._priority = val;

      /// <summary>
      /// Low is the priority fallback. It is used both when constructing a node and by the priority
      /// descriptor's FnDefaultValue.
      /// </summary>
      public Priority PriorityDefaultValue
      {
        get
        {
          return Priority.Low;
        }
      }

      #endregion
      #endregion
      #region Property descriptors

      #region PropertyMetadata

      /// <summary>
      /// Metadata for the list: saved in the key, and not a previous-value or versioned property.
      /// The serializer's ShouldSerialize and ShouldSave checks are keyed on these metadata
      /// objects.
      /// </summary>
      internal static readonly PropertyMetadata MSISDNListPropertyMetadata =
        new PropertyMetadata(
          "MSISDNList",
          /* name in XML             */ "MSISDNList",
          /* has existing default    */ false,
          /* default value           */  string.Empty,
          /* saveInKey               */ true,
          /* consistentOnPublish     */ false,
          /* synchronousNotification */ false,
          /* newAttrName             */ false,
          /* previousValue           */ false,
          /* versionOnRename         */ false,
          /* versionOnChange         */ false,
          /* versionOnLayout         */ false,
          /* group                   */ false,
          /* flowIndependent         */ false,
          /* isOwnerTopLevel         */ false,
          /* serializeMerge          */ false
          , /* debugOnly               */ false
          , false
          , /* ownerKey                */ null
        );
      /// <summary>
      /// Same flags as the list metadata except the unlabelled argument before ownerKey. It is true
      /// here, as it is for the previous-value metadata.
      /// </summary>
      internal static readonly PropertyMetadata MSISDNAttributeParentPropertyMetadata =
        new PropertyMetadata(
          "MSISDNAttributeParent",
          /* name in XML             */ "MSISDNAttributeParent",
          /* has existing default    */ false,
          /* default value           */  string.Empty,
          /* saveInKey               */ true,
          /* consistentOnPublish     */ false,
          /* synchronousNotification */ false,
          /* newAttrName             */ false,
          /* previousValue           */ false,
          /* versionOnRename         */ false,
          /* versionOnChange         */ false,
          /* versionOnLayout         */ false,
          /* group                   */ false,
          /* flowIndependent         */ false,
          /* isOwnerTopLevel         */ false,
          /* serializeMerge          */ false
          , /* debugOnly               */ false
          , true
          , /* ownerKey                */ null
        );
      /// <summary>
      /// Metadata for the attribute reference. SaveReference receives it together with the
      /// previous-value metadata so both are written against one reference.
      /// </summary>
      internal static readonly PropertyMetadata MSISDNAttributePropertyMetadata =
        new PropertyMetadata(
          "MSISDNAttribute",
          /* name in XML             */ "MSISDNAttribute",
          /* has existing default    */ false,
          /* default value           */  string.Empty,
          /* saveInKey               */ true,
          /* consistentOnPublish     */ false,
          /* synchronousNotification */ false,
          /* newAttrName             */ false,
          /* previousValue           */ false,
          /* versionOnRename         */ false,
          /* versionOnChange         */ false,
          /* versionOnLayout         */ false,
          /* group                   */ false,
          /* flowIndependent         */ false,
          /* isOwnerTopLevel         */ false,
          /* serializeMerge          */ false
          , /* debugOnly               */ false
          , false
          , /* ownerKey                */ null
        );
      /// <summary>
      /// This is the only metadata in the class flagged previousValue and versionOnChange. Those
      /// flags are what separate the stored previous name from an ordinary property.
      /// </summary>
      internal static readonly PropertyMetadata PreviousMSISDNAttributeValuePropertyMetadata =
        new PropertyMetadata(
          "PreviousMSISDNAttributeValue",
          /* name in XML             */ "",
          /* has existing default    */ false,
          /* default value           */  string.Empty,
          /* saveInKey               */ true,
          /* consistentOnPublish     */ false,
          /* synchronousNotification */ false,
          /* newAttrName             */ false,
          /* previousValue           */ true,
          /* versionOnRename         */ false,
          /* versionOnChange         */ true,
          /* versionOnLayout         */ false,
          /* group                   */ false,
          /* flowIndependent         */ false,
          /* isOwnerTopLevel         */ false,
          /* serializeMerge          */ false
          , /* debugOnly               */ false
          , true
          , /* ownerKey                */ null
        );
      /// <summary>
      /// The default is stated as text and mirrors DeliveryReportDefaultValue. If one of them is
      /// changed, the other must be changed to match.
      /// </summary>
      internal static readonly PropertyMetadata DeliveryReportPropertyMetadata =
        new PropertyMetadata(
          "DeliveryReport",
          /* name in XML             */ "DeliveryReport",
          /* has existing default    */ false,
          /* default value           */  "SMSDeliveryReportWithInheritance.Off",
          /* saveInKey               */ true,
          /* consistentOnPublish     */ false,
          /* synchronousNotification */ false,
          /* newAttrName             */ false,
          /* previousValue           */ false,
          /* versionOnRename         */ false,
          /* versionOnChange         */ false,
          /* versionOnLayout         */ false,
          /* group                   */ false,
          /* flowIndependent         */ false,
          /* isOwnerTopLevel         */ false,
          /* serializeMerge          */ false
          , /* debugOnly               */ false
          , false
          , /* ownerKey                */ null
        );
      /// <summary>
      /// The text default must stay in step with PriorityDefaultValue, which returns Priority.Low.
      /// </summary>
      internal static readonly PropertyMetadata PriorityPropertyMetadata =
        new PropertyMetadata(
          "Priority",
          /* name in XML             */ "Priority",
          /* has existing default    */ false,
          /* default value           */  "Priority.Low",
          /* saveInKey               */ true,
          /* consistentOnPublish     */ false,
          /* synchronousNotification */ false,
          /* newAttrName             */ false,
          /* previousValue           */ false,
          /* versionOnRename         */ false,
          /* versionOnChange         */ false,
          /* versionOnLayout         */ false,
          /* group                   */ false,
          /* flowIndependent         */ false,
          /* isOwnerTopLevel         */ false,
          /* serializeMerge          */ false
          , /* debugOnly               */ false
          , false
          , /* ownerKey                */ null
        );

      #endregion

      #region MSISDNList

      /// <summary>
      /// Backing store for the single list expression. It is null when no list is assigned, which
      /// is the case ChildCollectionIsEmpty tests for.
      /// </summary>
      private AbstractExpression _msisdnList;
      private static readonly Func<Nodes.QueueBulkSMS,AbstractExpression> _msisdnListGetter = obj => obj._msisdnList;
      private static readonly Action<Nodes.QueueBulkSMS,AbstractExpression> _msisdnListSetter = (obj, val) => obj._msisdnList = val;
      /// <summary>
      /// This is single-valued expression metadata under the MSISDNList
      /// index.
      /// </summary>
      internal static readonly CollectionMetadata MSISDNListCollectionMetadata =
        new CollectionMetadata(
          CollectionIndex.MSISDNList,
          "MSISDNList"
          , /* multiValued             */ false            
          , /* isComputed              */ false
          , /* isNotProcessedIfFlagged */ false
          , /* expression              */ true
          , /* isLocal                 */ false
          , /* isMethodFlow            */ false
          , /* isSubscribedToEntries   */ false
          , null
          , null
          , /* isExpand                */ false
          , /* owningType              */ typeof(AbstractExpressionKind)
          , false, false, false, false, false, false, false, false, false, false
        );


      /// <summary>
      /// The descriptor is mandatory and an element, and its plain setters are null. Writes
      /// therefore go through SetMSISDNList and the expression hooks, not through the descriptor.
      /// Its CollectionIndex is the value every list-related override compares against.
      /// </summary>
      internal static readonly ExpressionPropertyDescriptor<Nodes.QueueBulkSMS> MSISDNListPropertyDescriptor =
        new ExpressionPropertyDescriptor<Nodes.QueueBulkSMS>(
          new PropertyDescriptorInfo(
            PropertyType.MSISDNList,
            /* Name                    */ "MSISDNList",
            /* DisplayName             */  "MSISDN List",
            /* RelativePath            */  null,
            /* Description             */  null,
            /* Is Runtime Editable     */ false,
            /* Is Read Only            */ false,
            /* Is DBOnly               */ false,
            /* Is Mandatory            */ true,
            /* Is Element              */ true,
            /* Is Fake                 */ false,
            /* Is Unused               */ false,
            /* FnDefaultValue          */ obj => null,
            null
          ),
          obj => MSISDNListPropertyMetadata,
          obj => obj.MSISDNList,
          /* Setter                  */ null,
          /* SetterWithKey           */ null,
          CollectionIndex.MSISDNList,
          MSISDNListPropertyMetadata,
          false
        );
      #endregion
      #region MSISDNAttributeParent

      /// <summary>
      /// The parent descriptor is marked fake and optional. Its last lambda returns MSISDNList,
      /// which ties the parent attribute to the list expression. It is declared new, hiding a base
      /// member with the same name.
      /// </summary>
      internal new static readonly AttributeParentPropertyDescriptor<Nodes.QueueBulkSMS> MSISDNAttributeParentPropertyDescriptor =
      new AttributeParentPropertyDescriptor<Nodes.QueueBulkSMS>(
      new PropertyDescriptorInfo(
        PropertyType.Attribute,
        /* Name                    */ "MSISDNAttributeParent",
        /* DisplayName             */  "MSISDNAttributeParent",
        /* RelativePath            */  null,
        /* Description             */  null,
        /* Is Runtime Editable     */ false,
        /* Is Read Only            */ false,
        /* Is DBOnly               */ false,
        /* Is Mandatory            */ false,
        /* Is Element              */ false,
        /* Is Fake                 */ true,
        /* Is Unused               */ false,
        /* FnDefaultValue          */ obj => null,
        null
      ),
      obj => MSISDNAttributeParentPropertyMetadata,
      obj => obj.MSISDNAttributeParent,
      (obj, val) => obj.MSISDNAttributeParent = val,
      obj => obj.MSISDNList
    );
      #endregion
      #region MSISDNAttribute

      /// <summary>
      /// Wires the attribute's getter and setter, the previous-value getter and setter, and the
      /// list and parent descriptors into one source-attribute descriptor. Rebind calls its IsValid
      /// before accepting a renamed object.
      /// </summary>
      internal static readonly SourceAttributePropertyDescriptor<Nodes.QueueBulkSMS> MSISDNAttributePropertyDescriptor =
        new SourceAttributePropertyDescriptor<Nodes.QueueBulkSMS>(
          new PropertyDescriptorInfo(
            PropertyType.Attribute,
            /* Name                    */ "MSISDNAttribute",
            /* DisplayName             */  "MSISDN Attribute",
            /* RelativePath            */  null,
            /* Description             */  null,
            /* Is Runtime Editable     */ false,
            /* Is Read Only            */ false,
            /* Is DBOnly               */ false,
            /* Is Mandatory            */ true,
            /* Is Element              */ true,
            /* Is Fake                 */ false,
            /* Is Unused               */ false,
            /* FnDefaultValue          */ obj => null,
            null
          ),
          obj => MSISDNAttributePropertyMetadata,
          obj => obj.MSISDNAttribute,
          (obj, val) => obj.MSISDNAttribute = val,
          obj => obj.PreviousMSISDNAttributeValue,
          (obj, val) => obj.PreviousMSISDNAttributeValue = val,
          MSISDNListPropertyDescriptor,
          MSISDNAttributeParentPropertyDescriptor,
          null
        );
      #endregion
      #region PreviousMSISDNAttributeValue

      /// <summary>
      /// Bound to the attribute descriptor, so the previous value is tracked for that one
      /// reference. Unlike the other descriptors here, it is runtime editable.
      /// </summary>
      internal new static readonly PreviousValuePropertyDescriptor<Nodes.QueueBulkSMS> PreviousMSISDNAttributeValuePropertyDescriptor =
        new PreviousValuePropertyDescriptor<Nodes.QueueBulkSMS>(
          new PropertyDescriptorInfo(
            PropertyType.IntrinsicPreviousName,
            /* Name                    */ "PreviousMSISDNAttributeValue",
            /* DisplayName             */  "PreviousMSISDNAttributeValue",
            /* RelativePath            */  null,
            /* Description             */  null,
            /* Is Runtime Editable     */ true,
            /* Is Read Only            */ false,
            /* Is DBOnly               */ false,
            /* Is Mandatory            */ false,
            /* Is Element              */ false,
            /* Is Fake                 */ false,
            /* Is Unused               */ false,
            /* FnDefaultValue          */ obj => null,
            null
          ),
          obj => PreviousMSISDNAttributeValuePropertyMetadata,
          obj => obj.PreviousMSISDNAttributeValue,
          MSISDNAttributePropertyDescriptor
        );
      #endregion
      #region DeliveryReport

      /// <summary>
      /// Mandatory enum descriptor. Its default comes from DeliveryReportDefaultValue on the
      /// instance cast to QueueBulkSMS.
      /// </summary>
      internal static readonly EnumPropertyDescriptor<Nodes.QueueBulkSMS, SMSDeliveryReportWithInheritance> DeliveryReportPropertyDescriptor =
        new EnumPropertyDescriptor<Nodes.QueueBulkSMS, SMSDeliveryReportWithInheritance>(
          new PropertyDescriptorInfo(
            PropertyType.Enum,
            /* Name                    */ "DeliveryReport",
            /* DisplayName             */  "Delivery Report",
            /* RelativePath            */  null,
            /* Description             */  null,
            /* Is Runtime Editable     */ false,
            /* Is Read Only            */ false,
            /* Is DBOnly               */ false,
            /* Is Mandatory            */ true,
            /* Is Element              */ true,
            /* Is Fake                 */ false,
            /* Is Unused               */ false,
            /* FnDefaultValue          */ obj => (obj as Nodes.QueueBulkSMS).DeliveryReportDefaultValue,
            null
          ),
          obj => DeliveryReportPropertyMetadata,
          obj => obj.DeliveryReport,
          (obj, val) => obj.DeliveryReport = val);
      #endregion
      #region Priority

      /// <summary>
      /// Same shape as the delivery-report descriptor. Its default comes from PriorityDefaultValue.
      /// </summary>
      internal static readonly EnumPropertyDescriptor<Nodes.QueueBulkSMS, Priority> PriorityPropertyDescriptor =
        new EnumPropertyDescriptor<Nodes.QueueBulkSMS, Priority>(
          new PropertyDescriptorInfo(
            PropertyType.Enum,
            /* Name                    */ "Priority",
            /* DisplayName             */  "Priority",
            /* RelativePath            */  null,
            /* Description             */  null,
            /* Is Runtime Editable     */ false,
            /* Is Read Only            */ false,
            /* Is DBOnly               */ false,
            /* Is Mandatory            */ true,
            /* Is Element              */ true,
            /* Is Fake                 */ false,
            /* Is Unused               */ false,
            /* FnDefaultValue          */ obj => (obj as Nodes.QueueBulkSMS).PriorityDefaultValue,
            null
          ),
          obj => PriorityPropertyMetadata,
          obj => obj.Priority,
          (obj, val) => obj.Priority = val);
      #endregion

      #endregion

      #region Constructors

      /// <summary>
      /// Only fields still at their enum's zero default are replaced, and values set earlier are
      /// kept. Example: a fresh node with DeliveryReport at
      /// default(SMSDeliveryReportWithInheritance) becomes Off, and Priority at default(Priority)
      /// becomes Low.
      /// </summary>
      private void InitializeDefaultValues()
      {
        if (DeliveryReport == default(SMSDeliveryReportWithInheritance))
        {
          DeliveryReport = DeliveryReportDefaultValue;
        }
        if (Priority == default(Priority))
        {
          Priority = PriorityDefaultValue;
        }
      }
      /// <summary>
      /// The three typed constructors only cast their parent and defer to the IParent-based
      /// constructor. Defaults and OnAfterInit therefore run in one place for all of them.
      /// </summary>
      public QueueBulkSMS(AbstractEntity parent, String name)
      : this((IParent<AbstractNode>)parent, name) {}
      public QueueBulkSMS(AbstractFlow parent, String name)
      : this((IParent<AbstractNode>)parent, name) {}
      public QueueBulkSMS(NRNodes.AbstractWebInteractiveContentNode parent, String name)
      : this((IParent<AbstractNode>)parent, name) {}
      /// <summary>
      /// Defaults and OnAfterInit run while the write lock is held, so OnAfterInit already sees the
      /// default enum values. The finally block releases the lock even if either call throws.
      /// </summary>
      public QueueBulkSMS(IParent<AbstractNode> parent, String name)
      : base(parent, name)
      {
        EnterWriteLock();
        try 
        {
          InitializeDefaultValues();
          OnAfterInit();
        }
        finally 
        {
          ExitWriteLock();
        }
      }

      /// <summary>
      /// Key-only constructor. It takes no lock, sets no defaults and does not call OnAfterInit, so
      /// the enum fields stay at their zero values here.
      /// </summary>
      private QueueBulkSMS(ObjectKey key)
      : base(key) {}

      /// <summary>
      /// Same sequence as the public constructor, with an explicit object key. The attribute marks
      /// it as a model-API construction path.
      /// </summary>
      [ModelAPIConstructor]
      internal QueueBulkSMS(IParent<AbstractNode> parent, ObjectKey key, String name)
      : base(parent, key, name)
      {
        EnterWriteLock();
        try 
        {
          InitializeDefaultValues();
          OnAfterInit();
        } 
        finally 
        {
          ExitWriteLock();
        }
      }

      #endregion
      #region Serialization

      /// <summary>
      /// Fields are read in exactly the order Serialize writes them, after the base state.
      /// Reordering either side would misalign every field that follows.
      /// </summary>
      public QueueBulkSMS(IUndoDeserializer reader)
      : base(reader)
      {
        reader.Read(out _msisdnList);
        reader.Read(out _msisdnAttributeParent);
        reader.Read(out _msisdnAttribute);
        reader.Read(out _previousMSISDNAttributeValue);
        reader.Read(out _deliveryReport);
        reader.Read(out _priority);
      }
      /// <summary>
      /// The base state goes first, then each field is written when its metadata passes
      /// ShouldSerialize. The field order must match the deserializing constructor.
      /// </summary>
      public override void Serialize(IBinarySerializer writer)
      {
        base.Serialize(writer);
        if (writer.ShouldSerialize(MSISDNListPropertyMetadata))
        {
          writer.Write(_msisdnList);
        }
        if (writer.ShouldSerialize(MSISDNAttributeParentPropertyMetadata))
        {
          writer.Write(_msisdnAttributeParent);
        }
        if (writer.ShouldSerialize(MSISDNAttributePropertyMetadata))
        {
          writer.Write(_msisdnAttribute);
        }
        if (writer.ShouldSerialize(PreviousMSISDNAttributeValuePropertyMetadata))
        {
          writer.Write(_previousMSISDNAttributeValue);
        }
        if (writer.ShouldSerialize(DeliveryReportPropertyMetadata))
        {
          writer.Write(_deliveryReport);
        }
        if (writer.ShouldSerialize(PriorityPropertyMetadata))
        {
          writer.Write(_priority);
        }
      }
      #endregion
      #region Load/Save

      /// <summary>
      /// References and enums come straight from attributes. The list is handled here only when it
      /// was not stored as an element. The element case is left to InnerLoadChildren, so each load
      /// reads the list in exactly one place.
      /// </summary>
      public override void LoadPropertyAttributes(IObjectAttributeReader loader)
      {
        base.LoadPropertyAttributes(loader);
        _msisdnAttributeParent = loader.LoadReference<AbstractAttribute>(this, MSISDNAttributeParentPropertyMetadata);
        _msisdnAttribute = loader.LoadReference<AbstractAttribute>(this, MSISDNAttributePropertyMetadata);
        _previousMSISDNAttributeValue = loader.GetPreviousValue(PreviousMSISDNAttributeValuePropertyMetadata);
        _deliveryReport = loader.GetEnum<SMSDeliveryReportWithInheritance>(DeliveryReportPropertyMetadata);
        _priority = loader.GetEnum<Priority>(PriorityPropertyMetadata);
        if (!loader.LoadExpressionOrSQLExpressionAsElement(MSISDNListPropertyMetadata))
        {
          // The string setter is deferred through ExecuteDuringLoadOrImport, so creating the
          // expression from text happens in that load or import phase rather than during attribute
          // reading.
          ExecuteDuringLoadOrImport(() => 
          {
            SetMSISDNList(loader.GetString(MSISDNListPropertyMetadata));
          });
        }
      }
      public override void SavePropertyAttributes(IXmlSerializer saver)
      {
        base.SavePropertyAttributes(saver);
        if (saver.ShouldSave(this, MSISDNAttributeParentPropertyMetadata))
        {
          // The conditional passes null for null and the field otherwise, so the parent attribute
          // is saved as-is.
          saver.SaveReference(this, MSISDNAttributeParentPropertyMetadata, null, _msisdnAttributeParent == null ? null : _msisdnAttributeParent);
        }
        if (saver.ShouldSave(this, MSISDNAttributePropertyMetadata))
        {
          // The previous-value metadata goes with the attribute reference, so the saver handles
          // both under one reference.
          saver.SaveReference(this, MSISDNAttributePropertyMetadata, PreviousMSISDNAttributeValuePropertyMetadata, _msisdnAttribute == null ? null : _msisdnAttribute);
        }
        // A separate previous-value attribute is written only when no attribute is bound. A
        // resolved reference therefore never also carries a stale previous name.
        if (saver.ShouldSave(this, PreviousMSISDNAttributeValuePropertyMetadata)
            && _previousMSISDNAttributeValue != null && _msisdnAttribute == null)
        {
          saver.AddAttribute(PreviousMSISDNAttributeValuePropertyMetadata, _previousMSISDNAttributeValue);
        }
        if (saver.ShouldSave(this, DeliveryReportPropertyMetadata))
        {
          saver.AddAttribute(DeliveryReportPropertyMetadata, _deliveryReport);
        }
        if (saver.ShouldSave(this, PriorityPropertyMetadata))
        {
          saver.AddAttribute(PriorityPropertyMetadata, _priority);
        }
        // The list is written as an attribute only when it is not saved as an element.
        // SaveChildren handles the opposite condition, so the list is written once.
        if (!saver.SaveExpressionOrSQLExpressionAsElement(MSISDNListPropertyMetadata) &&
            saver.ShouldSave(this, MSISDNListPropertyMetadata))
        {
          saver.AddAttribute(MSISDNListPropertyMetadata, _msisdnList);
        }
      }
      /// <summary>
      /// Loads the list as a child only when it was stored as an element. This complements the
      /// string path in LoadPropertyAttributes.
      /// </summary>
      protected override void InnerLoadChildren(IXmlDeserializer loader)
      {
        base.InnerLoadChildren(loader);
        if (loader.LoadExpressionOrSQLExpressionAsElement(MSISDNListPropertyMetadata))
        {
          loader.LoadChildren(this, MSISDNListPropertyDescriptor.CollectionIndex);
        }
      }
      /// <summary>
      /// The element-form counterpart to the attribute save in SavePropertyAttributes. The same
      /// ShouldSave check applies.
      /// </summary>
      public override void SaveChildren(IXmlSerializer saver)
      {
        base.SaveChildren(saver);
        if (saver.SaveExpressionOrSQLExpressionAsElement(MSISDNListPropertyMetadata) &&
            saver.ShouldSave(this, MSISDNListPropertyMetadata))
        {
          saver.SaveChild(MSISDNListPropertyMetadata, MSISDNListPropertyDescriptor.CollectionIndex, MSISDNList);
        }
      }

      #endregion
      #region Reference maintaining

      /// <summary>
      /// Matches by object identity. If newObject is not an AbstractAttribute, the as-cast yields
      /// null and the matching reference is cleared through its setter with ReferenceReplaced.
      /// </summary>
      public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
      {
        base.ReplaceReferences(previousObject, newObject);
        if (_msisdnAttributeParent != null && ReferenceEquals(previousObject, _msisdnAttributeParent))
        {
          var val = newObject as AbstractAttribute;
          SetMSISDNAttributeParent(val, SetReason.ReferenceReplaced);
        }
        if (_msisdnAttribute != null && ReferenceEquals(previousObject, _msisdnAttribute))
        {
          var val = newObject as AbstractAttribute;
          SetMSISDNAttribute(val, SetReason.ReferenceReplaced);
        }
      }
      /// <summary>
      /// Unlike ReplaceReferences, this nulls the fields directly without going through the setters
      /// or a SetReason. The previous-value record is left untouched.
      /// </summary>
      public override void CleanupReferences(AbstractObject previousObject)
      {
        base.CleanupReferences(previousObject);
        if (_msisdnAttributeParent != null && ReferenceEquals(previousObject, _msisdnAttributeParent))
        {
          _msisdnAttributeParent = null;
        }
        if (_msisdnAttribute != null && ReferenceEquals(previousObject, _msisdnAttribute))
        {
          _msisdnAttribute = null;
        }
      }
      /// <summary>
      /// Yields the base references first, then whichever of the two attribute references is
      /// non-null.
      /// </summary>
      public override IEnumerable<AbstractObject> ReferedObjects
      {
        get
        {
          foreach (AbstractObject obj in base.ReferedObjects) yield return obj;
          if (_msisdnAttributeParent != null) yield return _msisdnAttributeParent;
          if (_msisdnAttribute != null) yield return _msisdnAttribute;
        }
      }
      #endregion
      #region Renamings

      /// <summary>
      /// Applies only when the stored previous name equals the renamed object's name, ignoring
      /// case. Example: previous name "Phone", renamed attribute "Phone", matching reference name
      /// and a valid descriptor: the attribute is bound, the previous value is cleared, and the
      /// base result is returned. A non-attribute or failed check returns false and keeps the
      /// previous name.
      /// </summary>
      protected override bool Rebind(IReferedByName renamedObj)
      {
        bool ret = base.Rebind(renamedObj);
        var natr = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
        var obj = renamedObj.AsAbstractObject.Name;
        if (PreviousMSISDNAttributeValue != null && PreviousMSISDNAttributeValue.PreviousName.EqualsIgnoreCase(obj))  
        {
          var nObj = renamedObj as AbstractAttribute;
          if (nObj == null)
          {
            ret = false;
          }
          else if ((PreviousMSISDNAttributeValue.PreviousNameUsedInReference.EqualsIgnoreCase(natr))
            && (MSISDNAttributePropertyDescriptor.IsValid(this, renamedObj))
            && (IsValidValueForPropertyRebind(MSISDNAttributePropertyDescriptor, renamedObj)))
          {
            MSISDNAttribute = nObj;
            PreviousMSISDNAttributeValue = null;
          }
          else
          {
            ret = false;
          }
        }        
        return ret;
      }
      /// <summary>
      /// Appends this node's unresolved name to whatever the base class reports.
      /// </summary>
      protected override IEnumerable<string> UnboundReferencesNames
      {
        get
        {
          return base.UnboundReferencesNames.Concat(InnerUnboundReferencesNames);
        }
      }
      /// <summary>
      /// Yields the previous name only while one is stored, which is the case when the attribute is
      /// unresolved.
      /// </summary>
      private IEnumerable<string> InnerUnboundReferencesNames
      {
        get
        {
          if (PreviousMSISDNAttributeValue != null)
          {
            yield return PreviousMSISDNAttributeValue.PreviousName;
          }
        }
      }
      #endregion
      #region Visitor acceptance

      /// <summary>
      /// Dispatches to the visitor's QueueBulkSMS-typed OnEnter overload, so visitors can treat
      /// this node type specifically.
      /// </summary>
      protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
      {
        return visitor.OnEnter(this);
      }
      /// <summary>
      /// Exit counterpart to CallOnEnterOfVisitor, also dispatching on the concrete node type.
      /// </summary>
      protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
      {
        visitor.OnExit(this);
      }
      #endregion
    }
    #endregion
  }
}
