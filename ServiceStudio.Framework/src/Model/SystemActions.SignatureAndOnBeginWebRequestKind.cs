/*
 * Builds the signatures and kind metadata for two system server actions.
 * OnMobileTerminatedMessage.CreateSignatureElements creates one structure named "SMSMT" owned by
 * the action and gives it twenty-one typed attributes. It then adds a mandatory list input "SmsIn"
 * and a list output "SmsOut". FixSignatureElementTypes later finds those two parameters again
 * among the action's direct children by the same literal local keys and assigns their list types
 * again. For OnBeginWebRequest, the nested Kind supplies names, runtime kind, documentation
 * settings, property descriptors and child collections, and builds instances from a key on load or
 * merge; its scope cache and entry classes defer to their bases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStudio.Model.Exceptions;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Signatures;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Scope;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Expressions;
using BridaNia.Model.Implementation;
using BridaNia.Internal.Db;
using BridaNia.Model.Concurrency;
using BridaNia.MetaModel.Enumerations;
using static BridaNia.MetaModel.LocalKeyValueExtensions;

namespace ServiceStudio.Model {
  public static partial class SystemActions {
    
    public sealed partial class OnMobileTerminatedMessage : Flows.AbstractSystemServerAction {
      
      /// <summary>
      /// Creates the action's signature. The structure is made first because every attribute
      /// constructor takes it as its parent, and the two parameters are made last. Each element
      /// gets a fixed local key turned into an ObjectKey, and FixSignatureElementTypes depends on
      /// the parameter keys staying identical to the ones used here.
      /// </summary>
      protected override void CreateSignatureElements() {
        // The structure is passed as the first argument to every attribute below, which is the
        // only link between them in this method; it is not returned or stored in a field.
        var actionLogicStructure_0 = new SystemActionStructure(
          this,
          ((LocalKeyValue)348).ToObjectKey(),
          "SMSMT"
        );
        
        // Attributes come in three shapes: PhoneNumber and Integer attributes get only a Type,
        // while every Text attribute also gets a length of 50 through SetLength, which takes the
        // length as a string.
        var actionStructureAttributeMSISDN = new SystemActionStructureAttribute(
          actionLogicStructure_0,
          ((LocalKeyValue)339).ToObjectKey(),
          "MSISDN"
        ) {
          // The resolved constant type is cast to AbstractSerializableType because that is what an
          // attribute's Type needs, unlike the parameters further down, which take the resolved
          // value directly.
          Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(TypeKind.PhoneNumber, ParameterTypeResolver)
        };

        var actionStructureAttributeLargeAccount = new SystemActionStructureAttribute(
          actionLogicStructure_0,
          ((LocalKeyValue)328).ToObjectKey(),
          "LargeAccount"
        ) {
          Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(TypeKind.PhoneNumber, ParameterTypeResolver)
        };

        // Text attributes are built with a plain constructor call, and their length and type are
        // set by separate statements afterwards instead of in an object initializer.
        var actionStructureAttributeMessage = new SystemActionStructureAttribute(
          actionLogicStructure_0,
          ((LocalKeyValue)354).ToObjectKey(),
          "Message");
        // Message, like each Text attribute in this method, gets the same length string "50", so
        // changing the limit means editing each SetLength call separately.
        actionStructureAttributeMessage.SetLength("50");
        actionStructureAttributeMessage.Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(TypeKind.Text, ParameterTypeResolver);

        // BinaryMessage and UDH carry text whose Description says it is hexadecimal-encoded
        // binary, so their length of 50 counts text characters, not bytes.
        var actionStructureAttributeBinaryMessage = new SystemActionStructureAttribute(
          actionLogicStructure_0,
          ((LocalKeyValue)349).ToObjectKey(),
          "BinaryMessage") {
          Description = "Binary encoded in hexadecimal"
        };
        actionStructureAttributeBinaryMessage.SetLength("50");
        actionStructureAttributeBinaryMessage.Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(TypeKind.Text, ParameterTypeResolver);
        
        var actionStructureAttributeudh = new SystemActionStructureAttribute(
          actionLogicStructure_0,
          ((LocalKeyValue)359).ToObjectKey(),
          "UDH") {
          Description = "Binary encoded in hexadecimal"
        };
        actionStructureAttributeudh.SetLength("50");
        actionStructureAttributeudh.Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(TypeKind.Text, ParameterTypeResolver);

        var actionStructureAttributeMessageId = new SystemActionStructureAttribute(
          actionLogicStructure_0,
          ((LocalKeyValue)329).ToObjectKey(),
          "MessageId");
        actionStructureAttributeMessageId.SetLength("50");
        actionStructureAttributeMessageId.Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(TypeKind.Text, ParameterTypeResolver);

        var actionStructureAttributeOriginalMessageId = new SystemActionStructureAttribute(
          actionLogicStructure_0,
          ((LocalKeyValue)355).ToObjectKey(),
          "OriginalMessageId");
        actionStructureAttributeOriginalMessageId.SetLength("50");
        actionStructureAttributeOriginalMessageId.Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(TypeKind.Text, ParameterTypeResolver);

        // Priority is an Integer, and its Description documents a range from 1 for top to 4 for
        // low; nothing here checks that range.
        var actionStructureAttributePriority = new SystemActionStructureAttribute(
          actionLogicStructure_0,
          ((LocalKeyValue)357).ToObjectKey(),
          "Priority") {
          Description = "1-Top... 4-Low",
          Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(TypeKind.Integer, ParameterTypeResolver)
        };

        // The Description lists the accepted Encoding values separated by "|", but the attribute
        // stays plain Text, so those values are documentation only.
        var actionStructureAttributeEncoding = new SystemActionStructureAttribute(
          actionLogicStructure_0,
          ((LocalKeyValue)351).ToObjectKey(),
          "Encoding") {
          Description = "default7bit|8bit|ucs2"
        };
        actionStructureAttributeEncoding.SetLength("50");
        actionStructureAttributeEncoding.Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(TypeKind.Text, ParameterTypeResolver);
        
        var actionStructureAttributepid = new SystemActionStructureAttribute(
          actionLogicStructure_0,
          ((LocalKeyValue)356).ToObjectKey(),
          "Pid") {
          Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(TypeKind.Integer, ParameterTypeResolver)
        };
        
        // Like Encoding, MClass states its allowed values only in the Description and is typed as
        // Text of length 50.
        var actionStructureAttributeMClass = new SystemActionStructureAttribute(
          actionLogicStructure_0,
          ((LocalKeyValue)353).ToObjectKey(),
          "MClass") {
          Description = "NoClass|Alert|Me|Sim|TE"
        };
        actionStructureAttributeMClass.SetLength("50");
        actionStructureAttributeMClass.Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(TypeKind.Text, ParameterTypeResolver);
        
        var actionStructureAttributeConnection = new SystemActionStructureAttribute(
          actionLogicStructure_0,
          ((LocalKeyValue)323).ToObjectKey(),
          "Connection");
        actionStructureAttributeConnection.SetLength("50");
        actionStructureAttributeConnection.Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(TypeKind.Text, ParameterTypeResolver);
        
        var actionStructureAttributeOperatorCode = new SystemActionStructureAttribute(
          actionLogicStructure_0,
          ((LocalKeyValue)330).ToObjectKey(),
          "OperatorCode");
        actionStructureAttributeOperatorCode.SetLength("50");
        actionStructureAttributeOperatorCode.Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(TypeKind.Text, ParameterTypeResolver);
        
        var actionStructureAttributeBillingDescription = new SystemActionStructureAttribute(
          actionLogicStructure_0,
          ((LocalKeyValue)321).ToObjectKey(),
          "BillingDescription");
        actionStructureAttributeBillingDescription.SetLength("50");
        actionStructureAttributeBillingDescription.Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(TypeKind.Text, ParameterTypeResolver);
        
        var actionStructureAttributeBillingCode = new SystemActionStructureAttribute(
          actionLogicStructure_0,
          ((LocalKeyValue)322).ToObjectKey(),
          "BillingCode");
        actionStructureAttributeBillingCode.SetLength("50");
        actionStructureAttributeBillingCode.Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(TypeKind.Text, ParameterTypeResolver);
        
        var actionStructureAttributeCustom1 = new SystemActionStructureAttribute(
          actionLogicStructure_0,
          ((LocalKeyValue)324).ToObjectKey(),
          "Custom1");
        actionStructureAttributeCustom1.SetLength("50");
        actionStructureAttributeCustom1.Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(TypeKind.Text, ParameterTypeResolver);
        
        var actionStructureAttributeCustom2 = new SystemActionStructureAttribute(
          actionLogicStructure_0,
          ((LocalKeyValue)325).ToObjectKey(),
          "Custom2");
        actionStructureAttributeCustom2.SetLength("50");
        actionStructureAttributeCustom2.Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(TypeKind.Text, ParameterTypeResolver);
        
        var actionStructureAttributeCustom3 = new SystemActionStructureAttribute(
          actionLogicStructure_0,
          ((LocalKeyValue)326).ToObjectKey(),
          "Custom3");
        actionStructureAttributeCustom3.SetLength("50");
        actionStructureAttributeCustom3.Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(TypeKind.Text, ParameterTypeResolver);
        
        var actionStructureAttributeDeliveryReport = new SystemActionStructureAttribute(
          actionLogicStructure_0,
          ((LocalKeyValue)350).ToObjectKey(),
          "DeliveryReport");
        actionStructureAttributeDeliveryReport.SetLength("50");
        actionStructureAttributeDeliveryReport.Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(TypeKind.Text, ParameterTypeResolver);
        
        // CustomId and MaximumParts are Integer attributes and, like Priority and Pid, get no
        // length.
        var actionStructureAttributeCustomId = new SystemActionStructureAttribute(
          actionLogicStructure_0,
          ((LocalKeyValue)336).ToObjectKey(),
          "CustomId") {
          Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(TypeKind.Integer, ParameterTypeResolver)
        };
        
        var actionStructureAttributeMaximumParts = new SystemActionStructureAttribute(
          actionLogicStructure_0,
          ((LocalKeyValue)352).ToObjectKey(),
          "MaximumParts") {
          Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(TypeKind.Integer, ParameterTypeResolver)
        };

        // The new parameter is not assigned to anything, so its only link to the action is the
        // this argument passed to its constructor.
        new Variables.GenericInputParameter(
          this,
          ((LocalKeyValue)334).ToObjectKey(),
          "SmsIn"
        ) {
          // SmsIn is the only element marked mandatory; SmsOut leaves IsMandatory unset.
          IsMandatory = true,
          Type = ConstantTypeSignature.Resolve(TypeKind.List, ParameterTypeResolver)
        };

        // SmsOut uses the same List type as SmsIn. FixSignatureElementTypes looks it up by the
        // same local key value, so the key must stay in step with that method.
        new Variables.GenericOutputParameter(
          this,
          ((LocalKeyValue)335).ToObjectKey(),
          "SmsOut"
        ) {
          Type = ConstantTypeSignature.Resolve(TypeKind.List, ParameterTypeResolver)
        };
        
      }
      
      /// <summary>
      /// Assigns the List type again to the two parameters from CreateSignatureElements and leaves
      /// the structure attributes untouched.
      /// </summary>
      protected override void FixSignatureElementTypes() {
        // A child is found by comparing its key with EqualsIgnoringParent against the creation
        // key. If the lookup returns nothing, or a child of another type, the is pattern fails and
        // no type is set; no exception is thrown.
        if (DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((LocalKeyValue)334).ToObjectKey())) is Variables.GenericInputParameter inParam) {
          inParam.Type = ConstantTypeSignature.Resolve(TypeKind.List, ParameterTypeResolver);
        }
        // The output parameter is handled the same way but matched as GenericOutputParameter. A
        // child with this key but a different type is skipped.
        if (DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((LocalKeyValue)335).ToObjectKey())) is Variables.GenericOutputParameter outParam) {
          outParam.Type = ConstantTypeSignature.Resolve(TypeKind.List, ParameterTypeResolver);
        }
      }
      
    }
    
    public sealed partial class OnBeginWebRequest :
      Flows.AbstractSystemServerAction,
      BridaNia.Model.IFlow,
      BridaNia.Model.IFlowSignature,
      BridaNia.Model.IObjectSignature,
      BridaNia.Model.IObject,
      BridaNia.Model.Logic.ISystemEvent
    {
      
      public sealed partial class Kind :
        Flows.AbstractSystemServerActionKind<SystemActions.OnBeginWebRequest.Kind>
      {
        
        #region TagName
          
        /// <summary>
        /// TagName is the dotted name of the action; DisplayName below carries the spaced form
        /// shown to users.
        /// </summary>
        public override string TagName {
          get {
            return @"SystemActions.OnBeginWebRequest";
          }
        }
          
        #endregion
          
        #region DisplayName
          
        public override string DisplayName {
          get {
            return @"On Begin Web Request";
          }
        }
          
        #endregion
        
        #region CreateInstanceFromLoader
        
        /// <summary>
        /// Loading and merging, in the override below, both build a bare instance from the key
        /// alone, so the two paths give identical new objects and any later state must come from
        /// their callers.
        /// </summary>
        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
          return new OnBeginWebRequest(key);
        }
          
        #endregion
          
        #region CreateInstanceOnMerge
        
        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
          return new OnBeginWebRequest(key);
        }
          
        #endregion
        
        #region RuntimeKind
        
        /// <summary>
        /// Marks this event as a server-side action, matching its AbstractSystemServerAction base.
        /// </summary>
        public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind {
          get {
            return BridaNia.MetaModel.Enumerations.RuntimeKind.ServerVersion;
          }
        }
        
        #endregion
        
        #region Index
        
        /// <summary>
        /// Returns a fixed local key value as the signature element index; the value is kept as
        /// given.
        /// </summary>
        public override LocalKeyValue SignatureElementIndex {
          get {
            return ((LocalKeyValue)344);
          }
        }
        
        #endregion
        
        #region Documentation Group: HelpId, DocName, DocSummary
        
        #region HelpId
          
        /// <summary>
        /// HelpId, DocName and DocSummary set how the action is documented; DocName matches the
        /// action's type name without spaces.
        /// </summary>
        public override int HelpId {
          get {
            return 17168;
          }
        }
          
        #endregion
        
        #region DocName
          
        public override string DocName {
          get {
            return @"OnBeginWebRequest";
          }
        }
          
        #endregion
          
        #region DocSummary
          
        /// <summary>
        /// DocSummary is a flag, and it is always true for this kind.
        /// </summary>
        public override bool DocSummary {
          get {
            return true;
          }
        }
          
        #endregion
        
        #endregion
        
        #region SoftwareUnitClass
          
        /// <summary>
        /// Places this kind in the SystemEvent_Kind class of software units, in line with the
        /// ISystemEvent interface that the action implements.
        /// </summary>
        public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
          get {
            return BridaNia.Model.Implementation.SoftwareUnitClass.SystemEvent_Kind;
          }
        }
          
        #endregion
        
        #region Properties
        
        /// <summary>
        /// Yields eight descriptor and metadata pairs, each taken from a base class rather than
        /// defined here. The iterator is lazy, so the pairs are created again on each enumeration,
        /// always in this order.
        /// </summary>
        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
          get {
            
            // The first pair is the user read-only sessions setting. It is followed by the
            // created, modified and merged audit fields from AbstractActionFlow, then the
            // description and folder.
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
            
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
            
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
            
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
            
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
            
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
            
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractSystemAction.DescriptionPropertyDescriptor, Flows.AbstractSystemAction.DescriptionPropertyMetadata);
            
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractSystemServerAction.FolderPropertyDescriptor, Flows.AbstractSystemServerAction.FolderPropertyMetadata);
            
          }
        }
        
        #endregion
        
        #region RuntimeProperties
        
        /// <summary>
        /// The kind has no runtime properties, so an empty sequence is returned instead of null.
        /// </summary>
        public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
          get {
            return Enumerable.Empty<Triplet<string, bool, string>>();
          }
        }
        
        #endregion
        
        #region Children
        
        /// <summary>
        /// Lists the seven child collections the action can hold: flow nodes shown in and hidden
        /// from the tree, metadata, local variables, input and output parameters, and structures.
        /// The order is fixed by the yield sequence.
        /// </summary>
        public override IEnumerable<CollectionMetadata> Children {
          get {
            
            yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
            
            yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
            
            yield return AbstractFlow.MetadataCollectionMetadata;
            
            yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
            
            yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
            
            yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
            
            yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
            
          }
        }
        
        #endregion
        
      }
      
      #region Signature
      
      /// <summary>
      /// Scope cache for OnBeginWebRequest. It adds no entries beyond those its base provides.
      /// </summary>
      private class OnBeginWebRequestScopeCache :
        Flows.AbstractSystemServerAction.AbstractSystemServerActionScopeCache
      {
        
        /// <summary>
        /// The cast throws InvalidCastException if owner holds another type; the constructor
        /// accepts only an OnBeginWebRequest and passes it to the base.
        /// </summary>
        private OnBeginWebRequest Owner {
          get {
            return (OnBeginWebRequest)owner;
          }
        }
        
        public OnBeginWebRequestScopeCache(OnBeginWebRequest owner) : 
            base(owner)
        {
        }
        
        /// <summary>
        /// Only calls the base implementation, so the scope of this action matches that of any
        /// other system server action.
        /// </summary>
        protected override void AddEntries() {
          base.AddEntries();
        }
      }
      
      /// <summary>
      /// Scope entry for OnBeginWebRequest. Like the cache, it adds only a typed Owner view of the
      /// owning object.
      /// </summary>
      private class OnBeginWebRequestScopeEntry :
        Flows.AbstractSystemServerAction.AbstractSystemServerActionScopeEntry
      {
        
        private OnBeginWebRequest Owner {
          get {
            return (OnBeginWebRequest)(OwnerObject);
          }
        }
        
        /// <summary>
        /// The parent entry, context object and owner are passed unchanged to the base constructor;
        /// no checks are made here.
        /// </summary>
        public OnBeginWebRequestScopeEntry(ScopeEntry parent, AbstractObject context, OnBeginWebRequest owner) : 
            base(parent, context, owner)
        {
        }
      }
      
      #endregion
      
    }
    
    
  }
}
