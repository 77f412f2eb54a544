/*
 * Defines the fixed model shape of the OnDeliveryReport system server action: which child
 * collections it owns, which of those can directly hold a child of a given type, how it plugs into
 * scope lookup, and the input parameters of its signature. A lookup by child type returns
 * collection metadata objects that also appear in ChildCollections. The public constructors build
 * the action under its parent and run OnAfterInit under the write lock. The other two constructors
 * rebuild it from an object key or from an undo reader. CreateSignatureElements adds fifteen
 * mandatory input parameters, each with a fixed local key, a name and a constant type.
 */
#region Auto-generated classes for eSpace

using BridaNia.MetaModel;

namespace ServiceStudio.Model {

  public static partial class SystemActions {

    
    /// <summary>
    /// This action is executed by the SMS gateway after SMS delivery and it informs the application of the message state. The application uses this message to maintain the status of sent messages. This action can also be used to respond directly to messages sent by mobile users.
    /// </summary>
    public sealed partial class OnDeliveryReport : Flows.AbstractSystemServerAction {
      
      /// <summary>
      /// The debugger steps over this method. It is an iterator, so none of the type tests below
      /// run until a caller starts enumerating the result.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      public override sealed global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
        
        // Each test compares types exactly with ==, so only the listed type matches. A derived or
        // implementing type that is not listed gets no entries from a base's branch. The first
        // matching branch yields its collections and stops with yield break, so branches never
        // combine. For example, asking for AbstractRecord yields only the structures collection.
        if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNamedRecord)) {
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        
        // Node types can sit in either node collection, so both are yielded, the shown-in-tree
        // collection first. A caller that needs every candidate collection must look at both.
        if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNode)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.AbstractRecord)) {
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.AbstractSerializableType)) {
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.AbstractStructure)) {
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.AbstractType)) {
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.AbstractURLSerializableType)) {
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        
        // Variables can live in three collections: local variables, input parameters and output
        // parameters. They come in that order, so callers that take the first entry get local
        // variables.
        if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable)) {
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource)) {
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        // The metadata collection is reached only through this one interface branch; no other
        // listed type yields it.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
          yield return AbstractFlow.MetadataCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        // Change tracking, metadata, writable names and name references cover every child
        // collection here except text resources. All six non-text collections are yielded, nodes
        // first and structures last.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType)) {
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield break;
        }
        
        // For concrete or abstract node classes, the answer differs per class and is not inherited
        // from a base branch. AbstractContentNode yields only the shown-in-tree node collection,
        // while AbstractQuery yields both node collections and AdvancedQuery yields only the
        // not-shown collection.
        if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        // Concrete flow nodes such as AdvancedQuery, Assign, If or Start map only to the not-shown
        // node collection. QueueBulkSMS is the exception among the concrete nodes: it maps only to
        // the shown-in-tree collection.
        if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.Assign)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.Comment)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.DataSet)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.End)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.ForEach)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.If)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.RaiseError)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.Start)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Nodes.Switch)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        
        // Concrete parameter base classes split by direction. The input base maps to input
        // parameters only and the output base to output parameters only, unlike IParameter, which
        // yields both.
        if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield break;
        }
        
        if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield break;
        }
        
        // Reached only when no branch matched, so the sequence yields nothing from this method.
        // The check runs lazily, when enumeration gets this far, not when the method is called.
        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }
      
      /// <summary>
      /// Lists every child collection of this action in a fixed order: text resources, input and
      /// output parameters, structures, local variables, both node collections, then metadata. The
      /// type lookup above never yields the text resources collection; it appears only here.
      /// </summary>
      public override sealed global::System.Collections.Generic.IEnumerable<Model.CollectionMetadata> ChildCollections { get {
        yield return AbstractObject.TextResourcesCollectionMetadata;
        yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
        yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
        yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield return AbstractFlow.MetadataCollectionMetadata;
      }}

      #region Construction
      
      /// <summary>
      /// Convenience overload for an ESpace parent. The explicit cast to the generic parent
      /// interface is checked at run time and throws InvalidCastException if the object does not
      /// implement it.
      /// </summary>
      public OnDeliveryReport(ESpace parent)
      : this((ServiceStudio.Model.Interfaces.IParent<Flows.AbstractSystemServerAction>)parent) { 
      }

      /// <summary>
      /// Main constructor used to create a new action under a parent. The base constructor runs
      /// first, then OnAfterInit runs while the write lock is held.
      /// </summary>
      [ModelAPIConstructorAttribute]
      public OnDeliveryReport(ServiceStudio.Model.Interfaces.IParent<Flows.AbstractSystemServerAction> parent)
      : base(parent) {
        // The lock is taken before the try block, so the finally block only releases a lock that
        // was actually acquired.
        EnterWriteLock();
        try {
          OnAfterInit();
        } finally {
          // Runs even when OnAfterInit throws, so a failed initialization never leaves the write
          // lock held.
          ExitWriteLock();
        }
      }

      /// <summary>
      /// Private constructor that rebuilds the action from an existing object key. It only calls
      /// the base constructor and does not run OnAfterInit.
      /// </summary>
      private OnDeliveryReport(BridaNia.ObjectKeys.ObjectKey key)
      : base(key) { 
      }

      /// <summary>
      /// Rebuilds the action from an undo reader. Like the key constructor, it does not call
      /// OnAfterInit or take the write lock here.
      /// </summary>
      public OnDeliveryReport(ServiceStudio.Undo.IUndoDeserializer reader)
      : base(reader) { 
      }
      
      #endregion Construction

      #region ScopeEntry
      
      /// <summary>
      /// Wraps this action as a scope entry under the given parent entry and context object.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      public override sealed ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
        // A new entry object is created on every call. Callers that compare entries must not rely
        // on reference identity across calls.
        return new OnDeliveryReportScopeEntry(parent, context, this);
      }
      
      /// <summary>
      /// Supplies the cache that holds this action's top-level scope entries. The cache is bound to
      /// this instance and is created here only on request.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
        return new OnDeliveryReportScopeCache(this);
      }
      #endregion ScopeEntry
      
      #region Signatures
      /// <summary>
      /// The style suggestion to use target-typed new is suppressed for this method, which builds
      /// its items with explicit type names.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0090:Use 'new(...)'")]
      protected override void CreateSignatureElements() {
        {
          // Each block builds one input parameter whose parent is this action. The fixed local key
          // value is converted to an object key, so each parameter's identity is fixed by that
          // value. All fifteen key values in this method are distinct. The braces scope the local
          // `item` to its block, so the next block can reuse the name.
          var item = new Variables.GenericInputParameter((ServiceStudio.Model.Interfaces.IParent<Variables.GenericInputParameter>)this, ((BridaNia.ObjectKeys.LocalKeyValue)339).ToObjectKey(), "MSISDN");
          item.IsMandatory = true;
          // Parameter types come from a TypeKind resolved through ParameterTypeResolver rather
          // than from a user-chosen type. MSISDN and LargeAccount are the only PhoneNumber
          // parameters.
          item.Type = Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.PhoneNumber, ParameterTypeResolver);
        }
        {
          var item = new Variables.GenericInputParameter((ServiceStudio.Model.Interfaces.IParent<Variables.GenericInputParameter>)this, ((BridaNia.ObjectKeys.LocalKeyValue)328).ToObjectKey(), "LargeAccount");
          item.IsMandatory = true;
          item.Type = Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.PhoneNumber, ParameterTypeResolver);
        }
        {
          // CustomId is one of only two Integer parameters; DlrStatus is the other. Code that
          // reads these values expects integers, not text.
          var item = new Variables.GenericInputParameter((ServiceStudio.Model.Interfaces.IParent<Variables.GenericInputParameter>)this, ((BridaNia.ObjectKeys.LocalKeyValue)336).ToObjectKey(), "CustomId");
          item.IsMandatory = true;
          item.Type = Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Integer, ParameterTypeResolver);
        }
        {
          var item = new Variables.GenericInputParameter((ServiceStudio.Model.Interfaces.IParent<Variables.GenericInputParameter>)this, ((BridaNia.ObjectKeys.LocalKeyValue)333).ToObjectKey(), "Screen");
          item.IsMandatory = true;
          item.Type = Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
        }
        {
          var item = new Variables.GenericInputParameter((ServiceStudio.Model.Interfaces.IParent<Variables.GenericInputParameter>)this, ((BridaNia.ObjectKeys.LocalKeyValue)329).ToObjectKey(), "MessageId");
          item.IsMandatory = true;
          item.Type = Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
        }
        {
          var item = new Variables.GenericInputParameter((ServiceStudio.Model.Interfaces.IParent<Variables.GenericInputParameter>)this, ((BridaNia.ObjectKeys.LocalKeyValue)332).ToObjectKey(), "ResultDescription");
          item.IsMandatory = true;
          item.Type = Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
        }
        {
          // DlrStatus is Integer while ResultCode below is Text. Any code reading both must handle
          // the two types separately.
          var item = new Variables.GenericInputParameter((ServiceStudio.Model.Interfaces.IParent<Variables.GenericInputParameter>)this, ((BridaNia.ObjectKeys.LocalKeyValue)327).ToObjectKey(), "DlrStatus");
          item.IsMandatory = true;
          item.Type = Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Integer, ParameterTypeResolver);
        }
        {
          var item = new Variables.GenericInputParameter((ServiceStudio.Model.Interfaces.IParent<Variables.GenericInputParameter>)this, ((BridaNia.ObjectKeys.LocalKeyValue)331).ToObjectKey(), "ResultCode");
          item.IsMandatory = true;
          item.Type = Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
        }
        {
          // Connection and OperatorCode, like the billing fields, are Text. Every parameter in
          // this method is marked mandatory, with no default-valued optional ones.
          var item = new Variables.GenericInputParameter((ServiceStudio.Model.Interfaces.IParent<Variables.GenericInputParameter>)this, ((BridaNia.ObjectKeys.LocalKeyValue)323).ToObjectKey(), "Connection");
          item.IsMandatory = true;
          item.Type = Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
        }
        {
          var item = new Variables.GenericInputParameter((ServiceStudio.Model.Interfaces.IParent<Variables.GenericInputParameter>)this, ((BridaNia.ObjectKeys.LocalKeyValue)330).ToObjectKey(), "OperatorCode");
          item.IsMandatory = true;
          item.Type = Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
        }
        {
          var item = new Variables.GenericInputParameter((ServiceStudio.Model.Interfaces.IParent<Variables.GenericInputParameter>)this, ((BridaNia.ObjectKeys.LocalKeyValue)321).ToObjectKey(), "BillingDescription");
          item.IsMandatory = true;
          item.Type = Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
        }
        {
          var item = new Variables.GenericInputParameter((ServiceStudio.Model.Interfaces.IParent<Variables.GenericInputParameter>)this, ((BridaNia.ObjectKeys.LocalKeyValue)322).ToObjectKey(), "BillingCode");
          item.IsMandatory = true;
          item.Type = Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
        }
        {
          // Custom1, Custom2 and Custom3 use consecutive key values and are all mandatory Text
          // parameters.
          var item = new Variables.GenericInputParameter((ServiceStudio.Model.Interfaces.IParent<Variables.GenericInputParameter>)this, ((BridaNia.ObjectKeys.LocalKeyValue)324).ToObjectKey(), "Custom1");
          item.IsMandatory = true;
          item.Type = Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
        }
        {
          var item = new Variables.GenericInputParameter((ServiceStudio.Model.Interfaces.IParent<Variables.GenericInputParameter>)this, ((BridaNia.ObjectKeys.LocalKeyValue)325).ToObjectKey(), "Custom2");
          item.IsMandatory = true;
          item.Type = Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
        }
        {
          // This is the last signature element. After it the action has fifteen input parameters:
          // two PhoneNumber, two Integer and eleven Text. No output parameters are added in this
          // method.
          var item = new Variables.GenericInputParameter((ServiceStudio.Model.Interfaces.IParent<Variables.GenericInputParameter>)this, ((BridaNia.ObjectKeys.LocalKeyValue)326).ToObjectKey(), "Custom3");
          item.IsMandatory = true;
          item.Type = Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
        }

      }
      #endregion Signatures
    }    
  }
}
#endregion Auto-generated classes for eSpace
