/*
 * Models a filter that pairs one entity attribute of an event provider with an expression value,
 * living under a human activity, wait activity or conditional start. SynchronizeEventFilters
 * reconciles a consumer's filters with GetRelevantAttributes. It creates filters for attributes
 * that lack one, pre-filling identifier filters from a matching process input, and deletes filters
 * whose attribute is no longer relevant. Attribute changes flow through SetAttribute, which
 * records undo, moves the referer registration and deletes the filter when the attribute becomes
 * null. Value changes flow through SetValue when the expression child is added or removed. The
 * remaining members plug _attribute, _value and the Metadata child sequence into binary and XML
 * serialization, merge, scope, visitor, validation and property-descriptor infrastructure.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Expressions;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Merge;
using ServiceStudio.Commands;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.CopyPaste;
using ServiceStudio.Properties;
using Action = System.Action;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;

namespace ServiceStudio.Model
{
  public sealed partial class EventFilter : AbstractObject, IIntermediateObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, IParent<AbstractMetadata>, ServiceStudio.Model.Interfaces.IReferer
  {
    /// <summary>
    /// Referenced attribute. SetAttribute registers this filter as a referer of it. A filter is not
    /// kept without one: a null value deletes it in SetAttribute, and InnerRefreshState deletes it
    /// after import or merge.
    /// </summary>
    private AbstractEntityAttribute _attribute;
    /// <summary>
    /// Expression child for the filter value. It is written only by SetValue(AbstractExpression,
    /// SetReason), the undo deserializer and the undo field setter.
    /// </summary>
    private AbstractExpression _value;
    /// <summary>
    /// Starts as the shared empty sequence. AddChild or InitializeCollectionDuringLoad replaces it
    /// with a real owned sequence on first use.
    /// </summary>
    private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
    /// <summary>
    /// Type-wide caches built lazily on first access: specificProperties by
    /// SpecificPropertyCollection, and inheritedProperties and propertyCollection under a lock in
    /// PropertyCollection.
    /// </summary>
    private static List<IPropertyDescriptor> specificProperties;
    /// <summary>
    /// Per-instance cache of the descriptor array built by the Properties getter.
    /// </summary>
    private IEnumerable<PropertyDescriptor> properties;
    private static List<IPropertyDescriptor> inheritedProperties;
    private static List<IPropertyDescriptor> propertyCollection;
    #region Internal MetaData
  
    #region Populate methods

    /// <summary>
    /// Linear scan that returns the first filter whose Attribute compares equal (==) to the given
    /// attribute. Returns null when no filter uses it.
    /// </summary>
    public static EventFilter GetCorrespondingEventFilter(IEventFiltersConsumer eventsOwner, AbstractEntityAttribute attribute)
    {
      return eventsOwner.EventFilters.FirstOrDefault(eventFilter => eventFilter.Attribute == attribute);
    }

    /// <summary>
    /// The owner is cast to IEventConsumer, so it must implement both interfaces or the cast
    /// throws. With no event provider the result is empty, so no filters are considered relevant.
    /// </summary>
    public static IEnumerable<AbstractEntityAttribute> GetAttributes(IEventFiltersConsumer eventsOwner)
    {
      var eventProvider = ((IEventConsumer)eventsOwner).EventProvider;
      if (eventProvider == null)
      {
        return Enumerable.Empty<AbstractEntityAttribute>();
      }
      return eventProvider.EntityAttributes;
    }

    /// <summary>
    /// Lazy iterator that is re-evaluated on every enumeration. A Delete trigger yields nothing, so
    /// synchronization removes every filter for such a consumer.
    /// </summary>
    public static IEnumerable<AbstractEntityAttribute> GetRelevantAttributes(IEventFiltersConsumer eventsOwner)
    {
      if (((IEventConsumer)eventsOwner).EventTrigger == Trigger.Delete)
      {
        yield break;
      }

      foreach (var attribute in GetAttributes(eventsOwner))
      {
        // Tenant-id attributes are offered only when their parent entity has ShowTenantIdentifier
        // set.
        if (attribute.IsTenantIdAttribute && !attribute.GetParent().ShowTenantIdentifier)
        {
          continue;
        }
        // Attributes with no type are skipped; GetRequiredExpressionTypesOverride relies on a type
        // to constrain the value.
        if (attribute.Type == null)
        {
          continue;
        }
        // The identifier attribute is kept only for an UpdateEntity trigger; for every other
        // trigger it is dropped before the helper is consulted.
        if (attribute.IsIdentifierAttribute && ((IEventConsumer)eventsOwner).EventTrigger != Trigger.UpdateEntity)
        {
          continue;
        }
        // The final decision rests with the helper, given whether the attribute is the identifier
        // and whether its type is an entity reference.
        if (OmlAttributeFilterHelper.AttributeCanBeUsedInEventFilters(attribute.IsIdentifierAttribute, attribute.Type is IEntityReferenceType))
        {
          yield return attribute;
        }
      }
    }
  
    /// <summary>Synchronizes the event filters with the event provider (e.g. new attributes were added).</summary>
    public static void SynchronizeEventFilters(IEventFiltersConsumer eventsOwner)
    {
      var relevantAttributes = GetRelevantAttributes(eventsOwner);
      // Collects every filter kept or created in this pass. Anything in EventFilters that is not
      // in this set is deleted afterwards.
      var filters = new HashSet<EventFilter>();

      if (relevantAttributes != null)
      {
        foreach (var attribute in relevantAttributes)
        {
          // Each attribute costs one linear lookup, so the pass is proportional to attributes
          // times existing filters.
          var existingFilter = GetCorrespondingEventFilter(eventsOwner, attribute);

          if (existingFilter == null)
          {
            // The cast requires the owner to also implement IParent<EventFilter>; otherwise it
            // throws here.
            existingFilter = new EventFilter((IParent<EventFilter>)eventsOwner, attribute);

            if (attribute.IsIdentifierAttribute)
            {
              //special case: filtering by identifier typically means filtering by a variable that holds the identifier
              var process = eventsOwner.AsAbstractObject.GetParent() as Flows.Process;
              if (process != null)
              {
                // Takes the first process input whose type equals the provider's IdentifierType.
                // If the process has an input of that identifier type, the new filter's value
                // becomes that input's scope name, parsed as an expression by SetValue(string).
                var correspondingInput = process.InputParameters.FirstOrDefault(i => i.Type == ((IEventConsumer)eventsOwner).EventProvider.IdentifierType);
                if (correspondingInput != null)
                {
                  existingFilter.SetValue(correspondingInput.NameForScope);
                }
              }
            }
          }

          filters.Add(existingFilter);
        }
      }

      if (eventsOwner.EventFilters != null)
      {
        //delete the filters that no longer have a corresponding entity attribute
        foreach (var filter in eventsOwner.EventFilters.Except(filters).ToArray())
        {
          filter.Delete();
        }
      }
    }
  
    #endregion
  
    #region Change methods
  
    /// <summary>
    /// Does nothing to the field when the value is unchanged. Otherwise, under the write lock, it
    /// records undo first so the old value is captured, then assigns the field. It registers with
    /// the new attribute before unregistering from the old, then raises the property update.
    /// </summary>
    private void SetAttribute(AbstractEntityAttribute value, SetReason reason)
    {
      if (_attribute != value)
      {
      
        EnterWriteLock();
        try
        {
        
          var oldValue = _attribute;
        
          Undo.Operations.CreateChangeField(this, _attributeGetter, _attributeSetter, AttributePropertyDescriptor.PropertyCSharpType);
        
          _attribute = value;
        
          if (_attribute != null)
          {
            _attribute.AddReferer(this);
          }
        
          if (oldValue != null)
          {
            oldValue.RemoveReferer(this);
          }
        
          OnPropertyUpdate(AttributePropertyMetadata);
        }
        finally
        {
          ExitWriteLock();
        }
      }
      
      // Runs outside the equality check, so any assignment of null deletes the filter. This
      // includes ReplaceReferences with a non-attribute replacement and a merge that maps the
      // attribute to a zombie.
      if (value == null)
      {
        Delete();
      }
    }
    
    /// <summary>
    /// After base refresh, and only when Value or Attribute was just set, it acts if Value is
    /// absent or already has a parsed root element. For an identifier attribute it then asks the
    /// parent consumer to recompute its implicit event input. The parent must implement
    /// IEventConsumer for the cast.
    /// </summary>
    internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
    {
      base.RefreshState(reason, wasSet, additionalDataGetter);
      
     
      if (wasSet(ValuePropertyMetadata) || wasSet(AttributePropertyMetadata))
      { if (Value == null || Value.RootExpressionElement != null)
        {
          if (Attribute != null && Attribute.IsIdentifierAttribute)
          {
            // Process node does not know both inputs, so we have to fix them
            var eventFilterParent = (IEventConsumer)Parent;
  
            eventFilterParent.RefreshImplicitEventInput();
          }
        }
      }
    }

    /// <summary>
    /// The filter always offers its properties when shown as an intermediate object, whatever the
    /// flag.
    /// </summary>
    bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties)
    {
      return true;
    }

    /// <summary>
    /// Mirrors SetAttribute for the expression: undo is recorded before the field changes. Unlike
    /// SetAttribute, there is no referer bookkeeping and nothing happens on null. The property
    /// update is raised only when SkipPropertyUpdate does not suppress it.
    /// </summary>
    private void SetValue(AbstractExpression value, SetReason reason)
    {
      if (_value != value)
      {

        EnterWriteLock();
        try
        {
          Undo.Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);


          _value = value;
          if (!SkipPropertyUpdate(value))
          {

            OnPropertyUpdate(ValuePropertyMetadata);
          }
        }
        finally
        {
          ExitWriteLock();
        }
      }
    }
    #endregion
  
    #region Properties
  
    public AbstractEntityAttribute Attribute
    {
      get { return _attribute; }
      // Every assignment goes through SetAttribute, so assigning null deletes the filter.
      set { SetAttribute(value, SetReason.PropertyChanged); }
    }
    #endregion
  
    #endregion
  

    #region Identification

    /// <summary>
    /// The merge identity is the attribute's. Filters on the same attribute therefore match between
    /// the local and foreign models, and a null Attribute throws here.
    /// </summary>
    protected override MergeId InnerGetMergeId()
    {
      return Attribute.GetMergeId();
    }
  
    public sealed override AbstractObjectKind AbstractObjectKind 
    {
      get
      {
        return AbstractObjectKind<Kind>.Instance;
      }
    }

    IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind
    {
      get{ return AbstractObjectKind<Kind>.Instance; }
    }
    
    #region Kind
    /// <summary>
    /// Type-level metadata: tag and display names, loader and merge factories, allowed parents,
    /// declared properties and child collections.
    /// </summary>
    public sealed class Kind : AbstractObjectKind<Kind>, IIntermediateObjectKind
    {
      string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj)
      {
        return null;
      }
      
      bool IIntermediateObjectKind.GroupIsPartOfName
      {
        get{ return false; }
      }
      
      public override string TagName
      {
        get{ return "EventFilter"; }
      }
    
      public override string DisplayName
      {
        get { return "EventFilter"; }
      }
      
      public override bool ExcludeFromAutoDoc
      {
        get { return true; }
      }
    
      /// <summary>
      /// Loader and merge instances start empty; properties are filled afterwards by
      /// LoadPropertyAttributes or the merge methods.
      /// </summary>
      protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
      {
        return new EventFilter(key);
      }
    
      protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
      {
        return new EventFilter(key);
      }
  
      /// <summary>
      /// Requires both the base rule and one of exactly three parent kinds: human activity, wait
      /// activity or conditional start.
      /// </summary>
      public override bool IsAllowedInKind(AbstractObjectKind parentKind)
      {
        return BaseIsAllowedInKind(parentKind) &&
         (parentKind == ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.HumanActivity.Kind>.Instance ||
parentKind == ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.WaitActivity.Kind>.Instance ||
parentKind == ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.ConditionalStart.Kind>.Instance)
   ;
      }
    
      public override bool StoresTextResources
      {
        get { return false; }
      }
    
    
      public override string DocName
      {
        get  { return "EventFilter"; }
      }
    
      public override SoftwareUnitClass SoftwareUnitClass
      {
        get { return SoftwareUnitClass.EventFilter; }
      }
      
      /// <summary>
      /// Declares Attribute before Value, matching the order used by Serialize and the XML save
      /// methods.
      /// </summary>
      public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
      {
        get
        {
          yield return Pair.Create ((PropertyDescriptor)AttributePropertyDescriptor, AttributePropertyMetadata);
          yield return Pair.Create ((PropertyDescriptor)ValuePropertyDescriptor, ValuePropertyMetadata);
        }
      }
      
      public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
      {
          get
          {
              return Enumerable.Empty<Triplet<string,bool,string>>();
          }
      }
      
      
      public override IEnumerable<CollectionMetadata> Children
      {
        get
        {
          yield return MetadataCollectionMetadata;
        }
      }
    }
    #endregion

    #region Initialization

    /// <summary>
    /// Assigns through the Attribute property inside the write lock, so referer registration, undo
    /// and notification all run. A null attribute makes SetAttribute delete the newly created
    /// filter. OnAfterInit runs only after the attribute is set.
    /// </summary>
    public EventFilter(IParent<EventFilter> parent, AbstractEntityAttribute attribute) :
      base(parent.AsAbstractObject)
    {
      _metadata = Collections.EmptySequence<AbstractMetadata>();
      EnterWriteLock();
      try
      {
        Attribute = attribute;
        OnAfterInit();
      }
      finally
      {
        ExitWriteLock();
      }
    }

    /// <summary>
    /// Used only by the kind's loader and merge factories; it leaves _attribute and _value unset.
    /// </summary>
    private EventFilter(ObjectKey key) :
      base(key)
    {
      _metadata = Collections.EmptySequence<AbstractMetadata>();
    }

    /// <summary>
    /// The typed overloads limit callers to the three allowed parent kinds and forward through the
    /// IParent&lt;EventFilter&gt; cast.
    /// </summary>
    public EventFilter(ProcessNodes.HumanActivity parent, AbstractEntityAttribute attribute) : this((IParent<EventFilter>) parent, attribute)
    {
    }
    public EventFilter(ProcessNodes.WaitActivity parent, AbstractEntityAttribute attribute) : this((IParent<EventFilter>) parent, attribute)
    {
    }
    public EventFilter(ProcessNodes.ConditionalStart parent, AbstractEntityAttribute attribute) : this((IParent<EventFilter>) parent, attribute)
    {
    }
    /// <summary>
    /// Reads attribute, value and metadata in the same order Serialize writes them. A null metadata
    /// sequence is normalized to the empty sequence so later code can enumerate it.
    /// </summary>
    public EventFilter(IUndoDeserializer reader) :
      base(reader)
    {
      _metadata = Collections.EmptySequence<AbstractMetadata>();
      reader.Read(out _attribute);
      reader.Read(out _value);
      reader.Read(out _metadata);
      if(_metadata == null)
      {
          _metadata = Collections.EmptySequence<AbstractMetadata>();
      }
    }
    #endregion
    #region Serialization
    /// <summary>
    /// The write order must stay in step with the IUndoDeserializer constructor.
    /// </summary>
    public override void Serialize(IBinarySerializer writer)
    {
      base.Serialize(writer);

      if (writer.ShouldSerialize(AttributePropertyMetadata)) writer.Write(_attribute);
      if (writer.ShouldSerialize(ValuePropertyMetadata)) writer.Write(_value);
      if (writer.ShouldSerialize(MetadataCollectionMetadata)) writer.Write(Metadata);
    }
    /// <summary>
    /// The attribute is resolved as a reference. Value comes either as a child element, handled in
    /// InnerLoadChildren, or as a string attribute. The string form is wrapped in
    /// ExecuteDuringLoadOrImport rather than parsed on the spot.
    /// </summary>
    public override void LoadPropertyAttributes(IObjectAttributeReader loader)
    {
      base.LoadPropertyAttributes(loader);

      _attribute = loader.LoadReference<AbstractEntityAttribute>(this, AttributePropertyMetadata);        
      
      if (!loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
      {
        this.ExecuteDuringLoadOrImport(() =>
            SetValue(loader.GetString(ValuePropertyMetadata)));
      }
    }
    
    /// <summary>
    /// Mirrors LoadPropertyAttributes. Value is written as an attribute only when the serializer
    /// does not use element form; otherwise SaveChildren writes it.
    /// </summary>
    public override void SavePropertyAttributes(IXmlSerializer saver)
    {
      base.SavePropertyAttributes(saver);
        
      if (saver.ShouldSave(this, AttributePropertyMetadata))
      {
        saver.SaveReference(this, AttributePropertyMetadata, null, _attribute == null ? null : _attribute);
      }
      
      if (!saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
      {
      
        if (saver.ShouldSave(this, ValuePropertyMetadata))
        {
          saver.AddAttribute(ValuePropertyMetadata, _value);
        }
      }
    }
      /// <summary>
      /// Loads the element form of Value into the expression slot, then the metadata children when
      /// requested.
      /// </summary>
      protected override void InnerLoadChildren(IXmlDeserializer loader)
    {
      base.InnerLoadChildren(loader);

      if (loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
      {
        loader.LoadChildren(this, ValuePropertyDescriptor.CollectionIndex);
      }
      if (loader.ShouldLoad(MetadataCollectionMetadata)) loader.LoadChildren(this, CollectionIndex.Metadata);
    }
    
    /// <summary>
    /// Writes Value as a child element only in element form, then the metadata children with their
    /// count.
    /// </summary>
    public override void SaveChildren(IXmlSerializer saver)
    {
      base.SaveChildren(saver);

      if (saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) &&
        saver.ShouldSave(this, ValuePropertyMetadata))
      {
        saver.SaveChild(ValuePropertyMetadata, ValuePropertyDescriptor.CollectionIndex, Value);
      }
      
      if (saver.ShouldSave(this, MetadataCollectionMetadata)) saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
            
    }
    
    #endregion
  
    #region ReferencedObject handling
    
    /// <summary>
    /// Reacts only when the replaced object is the current attribute. A replacement that is not an
    /// AbstractEntityAttribute becomes null, and SetAttribute then deletes the filter.
    /// </summary>
    public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
    {
      base.ReplaceReferences(previousObject, newObject);

      if (_attribute != null && previousObject == _attribute)
      {
        var newRef = newObject as AbstractEntityAttribute;
        SetAttribute(newRef, SetReason.ReferenceReplaced);
      }
    }
    
    /// <summary>
    /// Clears the field directly, with no undo record or referer update. The assertion requires
    /// change tracking to be off.
    /// </summary>
    public override void CleanupReferences(AbstractObject previousObject)
    {
      base.CleanupReferences(previousObject);

      DebugExtensions.MustBeFalse(this.OwnerESpace.TrackChanges);

      if (_attribute != null && previousObject == _attribute)
      {
        _attribute = null;
      }
    }
    
    /// <summary>
    /// Yields base references first, then the attribute when present.
    /// </summary>
    public override IEnumerable<AbstractObject> ReferedObjects
    {
      get
      {
        foreach (var referedObject in base.ReferedObjects)
        {
          yield return referedObject;
        }

        
        if (_attribute != null)
        {
          yield return _attribute;
        }
      }
    }
    #endregion
  
    #region Merge handling
      
    /// <summary>
    /// After merge, raises one update per property the merge actually set.
    /// </summary>
    protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
    {
      base.CallEventsForMergedProperties(wasSet);
    
      if (wasSet(AttributePropertyMetadata))
      {
        OnPropertyUpdate(AttributePropertyMetadata);
      }

      if (wasSet(ValuePropertyMetadata))
      {
        OnPropertyUpdate(ValuePropertyMetadata);
      }
    }
    
    /// <summary>
    /// Maps the foreign attribute to its local counterpart. A missing or zombie counterpart becomes
    /// null, so SetAttribute deletes this filter. Skipped properties are reported back through
    /// skippedProperties.
    /// </summary>
    internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
    {
      base.MergeRegularProperties(skippedProperties);

      var foreignObject = (EventFilter) Match.ForeignObject;


      if (Match.SkipProperty(AttributePropertyMetadata))
      {
        skippedProperties.Add(AttributePropertyMetadata);
      }
      else
      {
        var localValue = foreignObject.Attribute;
        var localCorrespondingObject = localValue == null ? null : (AbstractEntityAttribute) MatchTree.ForeignToLocal(localValue);        
        
        //if the corresponding object is a zombie, we don't want to do anything with it
        if (localCorrespondingObject != null && localCorrespondingObject.IsZombie)
        {
          localCorrespondingObject = null;
        }
        
        SetAttribute(localCorrespondingObject, SetReason.Merge);
      }



    }
    


    /// <summary>
    /// Copies the foreign expression, mapping each referenced foreign object to its local match.
    /// The mapping is done through the private SetValue via the expression child mechanism.
    /// </summary>
    internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
    {
      base.MergeExpressionsAndSQLExpressions(skippedProperties);

      var foreignObject = (EventFilter) Match.ForeignObject;

      if (Match.SkipProperty(ValuePropertyMetadata, foreignObject?.Value))
      {
        skippedProperties.Add(ValuePropertyMetadata);
      }
      else
      {
        ServiceStudio.Expressions.AbstractExpression.SetExpression(this, ValuePropertyDescriptor, foreignObject.Value, obj =>  MatchTree.ForeignToLocal(obj));

        // Shares the foreign expression's match with the new local copy and points it at that
        // copy, so later references resolve foreign to local.
        if (foreignObject.Value != null)
        {
          //during merge, we might use the local object as referenced variable in the foreign expression, so we need to recreate foreign to local mapping
          Value.Match = foreignObject.Value.Match;
          Value.Match.LocalObject = Value;
        }
      }



    }
    #endregion
  
    #region Language Resources
  
    /// <summary>
    /// Visits the Value expression's text resources only when the kind reports translation
    /// resources for the Value property.
    /// </summary>
    internal override void ApplyToTextResources(VisitTextResource action)
    {
      base.ApplyToTextResources(action);
  
      if (Value != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Value", Value))
      {
        Value.ApplyToTextResources(action);
      }
    }
    #endregion
  
    #region Scope management
  
    /// <summary>
    /// The scope entry adds nothing beyond AbstractObjectScopeEntry apart from typed access to its
    /// owner.
    /// </summary>
    public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
    {
      return new EventFilterScopeEntry(parent, context, this);
    }
    #region EventFilterScopeEntry
    
    class EventFilterScopeEntry : AbstractObjectScopeEntry
    {
      private EventFilter Owner
      {
        get
        {
        	return (EventFilter) this.OwnerObject;
        }
      }
  
      public EventFilterScopeEntry(ScopeEntry parent, AbstractObject context, EventFilter owner) : 
        base(parent, context, owner)
      {
      }
    }
    #endregion
    /// <summary>
    /// The cache contributes only the base entries; the filter adds no names of its own to scope.
    /// </summary>
    protected override ScopeCache CreateTopLevelScopeEntriesCache()
    {
      return new EventFilterScopeCache(this);
    }
    
    #region EventFilterScopeCache
    
    private class EventFilterScopeCache : AbstractObjectScopeCache
    {
      private EventFilter Owner
      {
        get
        {
          return (EventFilter) this.owner;
        }
      }
  
      public EventFilterScopeCache(EventFilter owner) : 
        base(owner)
      {
      }
  
      protected override void AddEntries()
      {
        base.AddEntries();
      }
    }
    #endregion
    
    #endregion
    
    #region Object refresh
      
    /// <summary>
    /// After import or merge, a filter without an attribute is deleted and refresh stops there.
    /// Otherwise the attribute value is coerced, keeping the previous value.
    /// </summary>
    protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
    {
      base.InnerRefreshState(reason, wasSet, additionalDataGetter);

      if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
      {
        if (Attribute == null)
        {
          Delete();
          return;
        }
      }

      if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
      {
        AttributePropertyDescriptor.CoerceValueAndKeepPrevious(this);
      }

    }
    #endregion
    
    #region Subproperties
    
    /// <summary>
    /// Built once for the type and shared by all instances: Attribute, Value, then a wrapper
    /// exposing the Metadata children.
    /// </summary>
    protected override List<IPropertyDescriptor> SpecificPropertyCollection
    {
      get
      {
        return specificProperties ?? (specificProperties = new List<IPropertyDescriptor>()
				{ 
				AttributePropertyDescriptor,
				ValuePropertyDescriptor,
				new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata,  "Metadata")} );

      }
    }
    #endregion
    #region Text
    /// <summary>
    /// Hidden from the user.
    /// </summary>
    public override bool IsUserVisible
    {
      get
      {
        return false;
      }
    }
    
    /// <summary>
    /// Named after its attribute, as displayed when referenced from this filter. Falls back to the
    /// base name when no attribute is set.
    /// </summary>
    public sealed override string DisplayName
    {
      get
      {
        if (Attribute != null)
        {
          return Attribute.GetDisplayNameUsedInReference(this);
        }
        else
        {
          return base.DisplayName;
        }
      }
    }
    
    #endregion
    #region PartAccess
    /// <summary>
    /// The cast throws if the stored parent does not implement IParent&lt;EventFilter&gt;.
    /// </summary>
    public IParent<EventFilter> Parent
    {
        get{ return (IParent<EventFilter>)this.GetParent(); }
    }
    #endregion
    
    #region PropertiesThatAffectDisplayName
    
    /// <summary>
    /// Only Attribute is listed, matching DisplayName, which depends on the attribute alone.
    /// </summary>
    public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
    {
      get
      {
        yield return AttributePropertyDescriptor;
      }
    }
    
    #endregion
    
    #region Execute
    public sealed override void Execute(ParentDependentAction action)
    {
      action.Execute(Parent, this);
    }
    #endregion
    
    #region Execute Visitor
    [DebuggerNonUserCode]
    public sealed override void Accept(Visitor visitor)
    {
      visitor.Visit(this);
    }
    
    [DebuggerNonUserCode]
    protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
    {
      return visitor.OnEnter(this);
    }
    
    [DebuggerNonUserCode]
    protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
    {
      visitor.OnExit(this);
    }
    #endregion
  
    #region PropertyCollections
    
    /// <summary>
    /// Cached per instance on first read: base descriptors followed by Attribute and Value.
    /// </summary>
    public override IEnumerable<PropertyDescriptor> Properties
    {
      get
      {
        if (properties == null)
        {
          properties = base.Properties.Concat(
          new PropertyDescriptor[] {AttributePropertyDescriptor,
          ValuePropertyDescriptor
        }).ToArray();
        }
        return properties;
      }
    }
    
    /// <summary>
    /// Built once per type under a lock on typeof(EventFilter). inheritedProperties is created
    /// empty here, so the result is SpecificPropertyCollection after CustomizePropertiesOrder has
    /// reordered it.
    /// </summary>
    protected override List<IPropertyDescriptor> PropertyCollection
    {
      get
      {
        lock (typeof(EventFilter))
        {
					if (inheritedProperties == null)
					{
						inheritedProperties = new List<IPropertyDescriptor>();
					}
          
          if (propertyCollection == null)
          {
            propertyCollection = new List<IPropertyDescriptor>();

            propertyCollection.AddRange(inheritedProperties);
            propertyCollection.AddRange(SpecificPropertyCollection);
            
            CustomizePropertiesOrder(propertyCollection);
          }
          
          return propertyCollection;
        }
      }
    }
    
    
        
    /// <summary>
    /// Resolves this class's two property names first and leaves every other name to the base
    /// class.
    /// </summary>
    public override PropertyDescriptor GetPropertyByName(string name)
    {
      if (name == AttributePropertyDescriptor.Name)
      {
        return AttributePropertyDescriptor;
      }
      else if (name == ValuePropertyDescriptor.Name)
      {
        return ValuePropertyDescriptor;
      }
      
      return base.GetPropertyByName(name);
    }
    #endregion
    #region ModelFeatures
    
    /// <summary>
    /// Reports ElementsMetadata when any metadata child's kind has no feature or a feature other
    /// than ElementsMetadata. An empty Metadata sequence reports nothing.
    /// </summary>
    protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
    {
      base.InnerAddModelFeaturesUsages(addUsage);
      if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
      {
        addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
      }
      
    }
    
    #endregion

    #region Verify
    
    /// <summary>
    /// Attribute must be set, and Value is checked by its expression descriptor against
    /// GetRequiredExpressionTypes.
    /// </summary>
    protected override void ValidateProperties(Action<VerifyMessage> addMessage)
    {
      base.ValidateProperties(addMessage);
      
      AttributePropertyDescriptor.ValidateMandatory(this, addMessage);
      ValuePropertyDescriptor.Validate(this, addMessage);
    }
    #endregion


    #region ElementSelectorSupport
    /// <summary>
    /// Only IIntermediateObject maps to the metadata collection. Any other type is passed to
    /// CheckIfTypeIsInTypesForESpaceElementSelector and yields no collections.
    /// </summary>
    [DebuggerNonUserCode]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
    {
      if (typeof (Type) == typeof (IIntermediateObject))
      {
        yield return MetadataCollectionMetadata;
        yield break;
      }
      CheckIfTypeIsInTypesForESpaceElementSelector(typeof (Type));
    }
    
    [DebuggerNonUserCode]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
    {
       if (typeof (Type) == (typeof(IIntermediateObject)))
       {
        yield return MetadataCollectionMetadata;
        yield break;
       }
       CheckIfTypeIsInTypesForESpaceElementSelector(typeof (Type));
    }
    
    #endregion

    #region Metadata
    #region CollectionMetadata
    public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
    
    #endregion
    #region CollectionMetadataProperties
    static readonly System.Func<EventFilter, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
    static readonly System.Action<EventFilter, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
    /// <summary>
    /// The private setter records an undo field change before swapping the sequence. AddChild uses
    /// it when Collections.Initialize replaces the empty placeholder.
    /// </summary>
    public ISSSequence<AbstractMetadata> Metadata
    {
      get { return this._metadata; }
      private set
      {
        if (_metadata != value)
        {
          ServiceStudio.Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);

          _metadata = value;
        }
      }
    }
    #endregion
    #endregion
    /// <summary>
    /// Raises a ChildMoved update only when MergeOrderWith reports that the local order changed.
    /// </summary>
    internal override void MergeSequencesOrder()
    {
      base.MergeSequencesOrder();
      var foreignObject = (EventFilter) Match.ForeignObject;
      if (!Match.SkipProperty(CollectionIndex.Metadata))
      {
        if (this.Metadata != null && this.Metadata.MergeOrderWith(foreignObject.Metadata))
        {
          OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
        }
      }
    }
    #region ChildCollections
    
    public sealed override IEnumerable<CollectionMetadata> ChildCollections
    {
      get
      {
        yield return MetadataCollectionMetadata;
        yield return ValueCollectionMetadata;

      }
    }
    
    /// <summary>
    /// The Metadata slot takes metadata kinds and the Value slot takes expression kinds, each also
    /// subject to IsAllowedIn for this filter.
    /// </summary>
    public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
    {
      if (collectionIndex == CollectionIndex.Metadata)
      {
        return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
      }
      else if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
      {
        return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
      }
      
      return base.AcceptsKindInCollection(collectionIndex, childKind);
    }
    
    protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
    {
      if (collectionIndex == CollectionIndex.Metadata) return this._metadata;
      // Value is exposed as a sequence, so generic child enumeration sees the expression like any
      // other child.
      if (collectionIndex == ValuePropertyDescriptor.CollectionIndex) return Collections.ToSSSequence(Value);
      
      return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
    }
    
    /// <summary>
    /// Before loading metadata, the current sequence must be the read-only placeholder. When the
    /// feature flag is on, it may instead be a collection that can hold system objects. Existing
    /// items, which must all come from the system structure, are kept first. With 2 such items and
    /// capacity 3, the new sequence gets capacity 5 and starts with those 2.
    /// </summary>
    internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
    {
      if (collectionIndex == CollectionIndex.Metadata)
      {
        
      if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
      {
        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
      }
      else
      {
        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
      }
        if (Collections.IsEmpty(_metadata))
        {
          // No previous value
          _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
        }
        else
        {
          DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
          var previousValue = _metadata;
          _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + previousValue.Count);
          this._metadata.AddAll(previousValue);
        }
      }
      else
        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
    }
    
    /// <summary>
    /// The Value slot is empty exactly when no expression is set.
    /// </summary>
    public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
    {
      if (collectionIndex == CollectionIndex.Metadata)
      {
        return Collections.IsEmpty(this.Metadata);
      }
      else if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
      {
        return Value == null;
      }
      else
        return base.ChildCollectionIsEmpty(collectionIndex);
    }

/// <summary>
/// Inside the scope-cache change, replaces the placeholder with a real sequence if needed, then
/// adds the child, checking the result. The child-added hook runs before the collection update is
/// raised.
/// </summary>
void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
    {
      OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
        {
          this.Metadata = Collections.Initialize(this.Metadata, this, MetadataCollectionMetadata);
          this.Metadata.Add(child).AndCheckResult();
        });

      OnAfterChildAdded(child);
      
      OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
    }
    
    /// <summary>
    /// The index is taken before removal so OnAfterChildRemoved receives the child's original
    /// position. AndCheckResult rejects a child that is not in the collection.
    /// </summary>
    void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
    {
      var indexInParent = this.Metadata.IndexOf(child).AndCheckResult();
      OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
      {
        this.Metadata.RemoveAt(indexInParent);
      });
      
      OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
      

      OnAfterChildRemoved(child, indexInParent);
    }
    
    /// <summary>
    /// A change inside a metadata child is reported as an update of the whole collection, passing
    /// the original change details through.
    /// </summary>
    void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
    {
      OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
      OnAfterChildUpdated(child);
    }
    
    CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
    {
      return MetadataCollectionMetadata;
    }
    
    ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
    {
      return this.Metadata;
    }
    
    public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
    {
      if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
      return base.GetChildCollectionMetadataForKind(kind);
    }

    #endregion
    
    #region Expressions
    
    #region CollectionMetadata
    public static readonly CollectionMetadata ValueCollectionMetadata = new CollectionMetadata(CollectionIndex.Value, "Value", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
    #endregion
    #region CollectionMetadataProperties
    private static readonly System.Func<EventFilter, ServiceStudio.Expressions.AbstractExpression> _valueGetter =
            obj => obj._value;
    private static readonly System.Action<EventFilter, ServiceStudio.Expressions.AbstractExpression> _valueSetter = (obj, val) => obj._value = val;
    /// <summary>
    /// Read-only to callers. Change it through SetValue(string) or the expression child add and
    /// remove path, which run undo and notifications.
    /// </summary>
    public ServiceStudio.Expressions.AbstractExpression Value
    {
      get { return _value; }
    }
    
    

    /// <summary>
    /// Builds the Value expression from text through the shared expression machinery, using
    /// ValuePropertyDescriptor to locate the slot.
    /// </summary>
    public void SetValue(string value)
    {
      ServiceStudio.Expressions.AbstractExpression.SetExpression(this, ValuePropertyDescriptor, value);
    }
    #endregion
    public sealed override IEnumerable<CollectionMetadata> Expressions
    {
      get
      {
  
        yield return ValueCollectionMetadata;
  
      }
    }
    public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
    {
      if(expressionIndex == ValuePropertyDescriptor.CollectionIndex)
      {
        return Value;
      }
      return base.GetExpression(expressionIndex);
    }
    /// <summary>
    /// The Value slot holds at most one expression, so it must be empty before a new one is
    /// accepted. Expressions for other properties go to the base class.
    /// </summary>
    protected sealed override void AddExpression(AbstractExpression child)
    {
      if(child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
      {
        Value.MustNotBeSet();
        SetValue(child, SetReason.PropertyChanged);
        OnAfterChildAdded(child);
		return;
      }
      base.AddExpression(child);
    }
    /// <summary>
    /// The slot must currently hold an expression; it is cleared through SetValue(null), which
    /// records undo.
    /// </summary>
    protected sealed override void RemoveExpression(AbstractExpression child)
    {
      if(child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
      {
        Value.MustBeSet();
        SetValue(null, SetReason.PropertyChanged);
        return;
      }
      base.RemoveExpression(child);
    }
    protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
    {
      if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
      {
        return ValueCollectionMetadata;
      }
      return base.GetExpressionCollectionId(child);
    }
    
    /// <summary>
    /// Starts from RequiredTypes.Any for Value, then GetRequiredExpressionTypesOverride narrows it.
    /// </summary>
    public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
    {
      RequiredTypes baseResult;
      if (exprProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
      {
        baseResult = RequiredTypes.Any;
      }
      else
        baseResult = base.GetRequiredExpressionTypes(exprProperty);
      
      
	  GetRequiredExpressionTypesOverride(exprProperty, ref baseResult);
	  return baseResult;
    }
    
    /// <summary>
    /// Narrows Value to the attribute's type; Attribute must be non-null here. For an identifier
    /// attribute the type is the parent entity's IdentifierType, so an identifier filter expects an
    /// identifier expression rather than the attribute's own Type.
    /// </summary>
    private void GetRequiredExpressionTypesOverride(IExpressionPropertyDescriptor exprProperty, ref RequiredTypes result)
    {
	if (exprProperty == ValuePropertyDescriptor)
	{
		var attrType = Attribute.IsIdentifierAttribute ? Attribute.GetParent().IdentifierType : Attribute.Type;
		result = new RequiredTypes(attrType);
	}
    }
    #endregion

  #endregion
  }
}
