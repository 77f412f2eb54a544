/*
 * Represents a branching flow node that holds an optional label, a Boolean condition expression
 * and a sequence of metadata children, and connects it to the model's visitor, property,
 * persistence, undo, merge and scope machinery. The condition has no property setter: it changes
 * only through AbstractExpression.SetExpression and the AddExpression/RemoveExpression overrides.
 * The display name comes from the label or, failing that, from the condition text. Metadata
 * children are edited through the IParent<AbstractMetadata> methods, which wrap each edit in a
 * scope-cache-aware change and raise events afterwards. Persistence has two forms: XML through the
 * Load/Save methods, and a binary undo form whose constructor reads fields in the order Serialize
 * writes them.
 */
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic.Nodes;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;



namespace ServiceStudio.Model
{
  public static partial class Nodes
{
      /// <summary>
          /// If IObject.
          /// </summary>
    public sealed partial class If : AbstractNode, BridaNia.Model.Logic.Nodes.IIfNode, IBreakpointable, IObjectWithWritableLabel, IParent<AbstractMetadata>
    {
        /// <summary>
        /// Backing field for Condition, where null means no condition is set; it is assigned
        /// through the static field accessors and by the undo constructor, not by a public setter.
        /// </summary>
        private AbstractExpression _condition;
        /// <summary>
        /// Shared by all instances and built lazily on the first read of
        /// SpecificPropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Per-instance list that PropertyCollection creates empty and copies to the front of the
        /// shared combined list when that list is first built.
        /// </summary>
        private List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Shared combined descriptor list, built once under the type lock in PropertyCollection
        /// and then returned to every instance.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Per-instance cache of the Properties array, filled on first access.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;

      
        #region DisplayName
        
        /// <summary>
        /// Uses the first available source: a non-empty label with line breaks removed, then the
        /// condition text with line breaks removed plus a trailing question mark, then the base
        /// name.
        /// </summary>
        public sealed override string DisplayName
        {
          get{ if(!BridaNia.RuntimeCommon.StringUtils.IsEmpty(this.Label)) return this.Label == null? null : BridaNia.RuntimeCommon.StringUtils.RemoveNewLines(this.Label);
               // For example, with no label and the condition "Count > 0" this yields "Count >
               // 0?"; if the condition text is empty, the null on the left concatenates to just
               // "?".
               if(this.Condition != null) return (BridaNia.RuntimeCommon.StringUtils.IsEmpty(this.Condition.GetText())? null:BridaNia.RuntimeCommon.StringUtils.RemoveNewLines(this.Condition.GetText()))+"?";
               return base.DisplayName;}
        }
        
        #endregion

        #region Accept(Visitor)
        
        /// <summary>
        /// Double dispatch: calls the visitor overload for If, so a visitor can handle this node
        /// type specifically.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
          visitor.Visit(this);
        }

        /// <summary>
        /// Lets a recursive visitor choose, through its returned result, how traversal continues
        /// when it enters this node.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
          return visitor.OnEnter(this);
        }

        /// <summary>
        /// Counterpart to CallOnEnterOfVisitor; it tells the recursive visitor that it is leaving
        /// this node.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
          visitor.OnExit(this);
        }
        #endregion
        
        #region Specific properties

        /// <summary>
        /// Gets the properties that only this node has.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
          get
          {
            // The list holds the label, the condition and a wrapper exposing the Metadata
            // children; because the field is static, the first call fixes the list for the whole
            // type.
            specificProperties ??= new List<IPropertyDescriptor>() { LabelPropertyDescriptor, ConditionPropertyDescriptor, new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, nameof(Metadata)) };
            return specificProperties;
          }
        }
                
        #endregion

        #region Properties

        /// <summary>
        /// Property Getter to get the Properties list. If the Lists is null, it will instantiate it with the Inherited and specific Property Descriptors.
        /// </summary>
        /// <returns>properties</returns>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
          get
          {
            // Locking on the type object serializes first-time construction of the static list, so
            // concurrent callers cannot build it twice or read it half-filled.
            lock (typeof(If))
            {
              if (this.inheritedProperties == null)
                  this.inheritedProperties = new List<IPropertyDescriptor>();
              if (propertyCollection == null)
              {
                  // Runs only once per type: later instances find the list already set and go
                  // straight to the return, so their own inherited lists are never read.
                  propertyCollection = new List<IPropertyDescriptor>();
                  propertyCollection.AddRange(this.inheritedProperties);
                  propertyCollection.AddRange(this.SpecificPropertyCollection);
                  // Reordering is done in place before the lock is released, so callers only ever
                  // receive the reordered list.
                  this.CustomizePropertiesOrder(propertyCollection);

              }
              return propertyCollection;
            }
          }
        }


        #endregion
        
        #region PropertyDescriptors

        #region properties that affect display name

        /// <summary>
        /// Lists the properties whose changes must refresh DisplayName, matching the two sources
        /// its getter reads.
        /// </summary>
        public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
        {
          get
          {
            yield return ConditionPropertyDescriptor;
            yield return LabelPropertyDescriptor;
          }
        }
        #endregion

        #region Properties

        public override IEnumerable<PropertyDescriptor> Properties
        {
          get
          {
            // Appends the label and condition to the base descriptors and turns the result into an
            // array, so the base enumeration runs only once per instance.
            properties ??= base.Properties.Concat(new PropertyDescriptor[] { LabelPropertyDescriptor, ConditionPropertyDescriptor }).ToArray();
            return properties;
          }
        }

        #endregion

        #region GetPropertyByName
        /// <summary>
        /// Matches this node's two descriptors by name before asking the base, so a base property
        /// with the same name would be shadowed.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
          if (name == LabelPropertyDescriptor.Name)
              return LabelPropertyDescriptor;

          if (name == ConditionPropertyDescriptor.Name)
              return ConditionPropertyDescriptor;


          return base.GetPropertyByName(name);
        }

        #endregion

        #region ValidateProperties
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
          base.ValidateProperties(addMessage);
          // Runs the condition descriptor's own validation after the base checks, sending messages
          // to the same sink.
          ConditionPropertyDescriptor.Validate(this, addMessage);
        }
        #endregion

        #endregion

        #region Children collections
        #region GetCollectionsThatMayHaveChildren
        /// <summary>
        /// Reports which child collections may hold objects of the requested interface anywhere
        /// below this node: Metadata and Links for IIntermediateObject, only Links for
        /// IObjectWithMetadata.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
          if (typeof(Type) == typeof(IIntermediateObject))
          {
            yield return MetadataCollectionMetadata;
            yield return LinksCollectionMetadata;
          }
          else if (typeof(Type) == typeof(IObjectWithMetadata))
          {
            yield return LinksCollectionMetadata;
          }
          else
          {
            // Any other type yields an empty sequence; this call only checks the type against the
            // element-selector set.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
          }
        }

        /// <summary>
        /// Same as the method above but for direct children only, so for IIntermediateObject only
        /// Metadata is reported and Links is left out.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
          if (typeof(Type) == typeof(IIntermediateObject))
          {
            yield return MetadataCollectionMetadata;
          }
          else if (typeof(Type) == typeof(IObjectWithMetadata))
          {
            yield return LinksCollectionMetadata;
          }
          else
          {
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
          }
        }
        #endregion
        #region ChildCollections

        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
          get
          {
            // This order sets how child collections are enumerated: text resources, metadata,
            // links, then the condition.
            yield return TextResourcesCollectionMetadata;
            yield return MetadataCollectionMetadata;
            yield return LinksCollectionMetadata;
            yield return ConditionCollectionMetadata;
          }
        }
        #endregion

        #region AcceptsKindInCollection
        /// <summary>
        /// Metadata accepts only metadata kinds and the condition slot only expression kinds, and
        /// each kind must also allow this node as its container; other collections use the base
        /// rules.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
          if (collectionIndex == CollectionIndex.Metadata)
          {
            return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
          }
          else if (collectionIndex == ConditionPropertyDescriptor.CollectionIndex)
          {
            return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
          }

          return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        #endregion
        
        #region TryGetChildCollection
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
          // The metadata branch returns the raw field without going through the property getter,
          // while the condition branch wraps the single expression as a sequence.
          if(collectionIndex == CollectionIndex.Metadata)
          return this._metadata;
            
          else if(collectionIndex == ConditionPropertyDescriptor.CollectionIndex)
          return Condition.ToSSSequence();
            
          return base.TryGetChildCollection(collectionIndex,skipUnloadedObjects);
        }

        #endregion

        #region InitializeCollectionDuringLoad
        /// <summary>
        /// Prepares the Metadata collection before children are read during load, sizing it for the
        /// expected number of children.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
          if (collectionIndex == CollectionIndex.Metadata)  
          {
            // With the feature flag off, the collection must still be read-only; with it on,
            // either read-only or a collection index that may contain system objects is accepted.
            if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) 
            { 
              _metadata.IsReadOnly.MustBeTrue();
            }
            else
            {
              (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
            }           
            // An empty collection is simply replaced by a new one sized to capacity.
            if (this._metadata.IsEmpty())
            {
              this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
            }
            else
            {
              // A non-empty collection at this point may hold only system-structure items. They
              // are copied into a new sequence sized for both, so they come first; for example,
              // capacity 3 with 2 existing items gives room for 5.
              _metadata.All(x => x.FromSystemStructure).MustBeTrue();
              ISSSequence<AbstractMetadata> existing = this._metadata;
              this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + existing.Count);
              _metadata.AddAll(existing);
            }
          }
          else
          {
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
          }
        }
        #endregion
        
        #region ChildCollectionIsEmpty
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
          if(collectionIndex ==  CollectionIndex.Metadata)
          return this.Metadata.IsEmpty();
            
          else if(collectionIndex == ConditionPropertyDescriptor.CollectionIndex)
          return this.Condition == null;
            
          return base.ChildCollectionIsEmpty(collectionIndex);
        }

        #endregion

        #endregion

        #region IParent
#pragma warning disable 1591
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
          // The edit runs inside a change that affects scope caches and passes the lazy-load flag
          // on. Initialize is applied to the current sequence with this node as owner, and its
          // result goes through the Metadata setter so undo records it.
          this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
          {
            this.Metadata = this.Metadata.Initialize(this, MetadataCollectionMetadata);
            // AndCheckResult asserts that the add succeeded.
            this.Metadata.Add(child).AndCheckResult();
          });
          // Notifications are raised only after the guarded change completes: the per-child hook
          // first, then the collection update.
          OnAfterChildAdded(child);

          OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {           
          // The index is captured, and asserted valid, before removal because OnAfterChildRemoved
          // needs the child's former position.
          int indexInParent = this.Metadata.IndexOf(child).AndCheckResult();
          this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
          {
            this.Metadata.RemoveAt(indexInParent);
          });
          // Unlike AddChild, this method raises the collection event before the per-child hook.
          OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
          OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards a change inside a metadata child as an update of the Metadata collection,
        /// passing along the original change's metadata and owner, then runs the per-child hook.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
          OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
          OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every metadata child lives in the single Metadata collection, so the child argument is
        /// not inspected.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
          return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
          return Metadata;
        }
#pragma warning restore 1591

        #endregion

        #region GetChildCollectionMetadataForKind
        /// <summary>
        /// Maps any metadata kind to the Metadata collection; other kinds are resolved by the base.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
          if (kind is AbstractMetadataKind)
            return MetadataCollectionMetadata;
          return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion

        #region LoadPropertyAttributes/SavePropertyAttributes
        /// <summary>
        /// The label is always read from an attribute. The condition is read as an attribute only
        /// when the loader does not treat it as an element; in that case InnerLoadChildren loads it
        /// instead.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
          base.LoadPropertyAttributes(loader);
          this._label = loader.GetString(LabelPropertyMetadata);
          if (!loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata))
          {
            // Parsing the condition string is deferred through ExecuteDuringLoadOrImport rather
            // than done inline.
            ExecuteDuringLoadOrImport(() =>
            {
              SetCondition(loader.GetString(ConditionPropertyMetadata));
            });
          }
        }

        /// <summary>
        /// Mirrors LoadPropertyAttributes: the label is written as an attribute when the saver
        /// wants it, and the condition is written as an attribute only when SaveChildren is not
        /// saving it as an element.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
          base.SavePropertyAttributes(saver);
          if (saver.ShouldSave(this, LabelPropertyMetadata))
              saver.AddAttribute(LabelPropertyMetadata, this._label);
          if (!saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata))
          {
            if (saver.ShouldSave(this, ConditionPropertyMetadata))
                saver.AddAttribute(ConditionPropertyMetadata, this._condition);
          }
        }
        #endregion

        #region Load & Save
        
        #region LoadChildren
        /// <summary>
        /// Loads the condition in element form when the loader uses that form, then loads the
        /// metadata children if the loader asks for them.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
          base.InnerLoadChildren(loader);
          if(loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata))
            loader.LoadChildren(this, ConditionPropertyDescriptor.CollectionIndex);
          if (loader.ShouldLoad(MetadataCollectionMetadata))
            loader.LoadChildren(this, CollectionIndex.Metadata);
        }

        #endregion
        #region SaveChildren
        public override void SaveChildren(IXmlSerializer saver)
        {
          base.SaveChildren(saver);
          // The condition element is written only when element form is used and the saver wants
          // the property; metadata children are written together with their current count.
          if(saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata) && saver.ShouldSave(this, ConditionPropertyMetadata))
            saver.SaveChild(ConditionPropertyMetadata, ConditionPropertyDescriptor.CollectionIndex, Condition);
          if (saver.ShouldSave(this, MetadataCollectionMetadata))
            saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
        }
        #endregion
        #endregion

        #region Metadata property

        #region MetadataCollectionMetadata
        /// <summary>
        /// Describes the Metadata child collection used in loading, saving, events and kind lookup;
        /// its flag values are passed as given.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
        #endregion
        #region Private field
        /// <summary>
        /// It is recommended NOT to use the field directly.
        /// It exists only for serialization purposes.
        ///
        /// NOTICE: Because of performance reasons the read is direct and the logic behind the get property is not triggered (event wrappers, empty values, ...) so everyone is warned not to use it.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>(); 
        /// <summary>
        /// Field accessors given to the undo system so it can restore the collection without going
        /// through the property setter.
        /// </summary>
        static readonly Func<If, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        static readonly Action<If, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
        #endregion
        #region SelectorMetadata
        /// <summary>
        /// Metadata Collection.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
          get
          {
            return _metadata;
          }
          private set
          {
            // The reference check skips recording when the same sequence is assigned again;
            // otherwise the old value is recorded before the field changes, so the order of these
            // two lines matters.
            if ((object)this._metadata != (object)value)
            {
              Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
              this._metadata = value;
            }
          }
        }
        #endregion
        #endregion

        #region Merge
        /// <summary>
        /// Reorders the local metadata children to follow the matched foreign node, and raises a
        /// ChildMoved update only when MergeOrderWith reports a change.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
          base.MergeSequencesOrder();
          // The matched foreign object is cast to If; an object of another type would throw
          // InvalidCastException here.
          If ex = (If)Match.ForeignObject;
          if (!Match.SkipProperty(CollectionIndex.Metadata) && this.Metadata != null && this.Metadata.MergeOrderWith(ex.Metadata))
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
        }
        #endregion

        #region Expressions
        #region Children access
        #region ConditionCollectionMetadata
        /// <summary>
        /// Describes the single-expression Condition slot returned by GetExpressionCollectionId,
        /// ChildCollections and Expressions.
        /// </summary>
        protected static readonly CollectionMetadata ConditionCollectionMetadata = new CollectionMetadata(CollectionIndex.Condition, "Condition", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
        #endregion
        #endregion

        #region Expressions
        /// <summary>Get Requested Expression Types</summary>
        public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
        {
          RequiredTypes retVal;

          // The condition must evaluate to a Boolean within this node's eSpace; any other
          // expression property is typed by the base.
          if(exprProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
          retVal = new RequiredTypes(OwnerESpace, BridaNia.RuntimeCommon.TypeKind.Boolean);            
          else
          retVal = base.GetRequiredExpressionTypes(exprProperty);

          return retVal;
        }        

        #region ValidateMandatoryOfExpression
        public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
        {
          // Mandatory-value checks for the condition come from its own descriptor; other
          // expression properties go to the base.
          if(exprProperty.AsPropertyDescriptor == ConditionPropertyDescriptor) ConditionPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
          else base.ValidateMandatoryOfExpression(exprProperty, addMessage);
        }
        #endregion
        
        #region AddExpression

        /// <summary>
        /// Keeps at most one condition: it asserts that none is set, stores the child with reason
        /// PropertyChanged, then runs the add hook. Expressions for other properties go to the
        /// base.
        /// </summary>
        protected sealed override void AddExpression(AbstractExpression child)
        {
          if(child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
          { Condition.MustNotBeSet(); SetCondition(child, SetReason.PropertyChanged); OnAfterChildAdded(child); }
          else
          base.AddExpression(child);            
        }        
        #endregion
        
        #region RemoveExpression
        /// <summary>
        /// Asserts that a condition exists, then clears it to null with reason PropertyChanged.
        /// </summary>
        protected sealed override void RemoveExpression(AbstractExpression child)
        {
          if(child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
          { Condition.MustBeSet(); SetCondition(null, SetReason.PropertyChanged); }
          else
          base.RemoveExpression(child);
        }
        #endregion

        #region GetExpressionCollectionId
        protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
        {
          // Condition expressions map to ConditionCollectionMetadata; any other expression is
          // resolved by the base.
          if(child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor) 
          return ConditionCollectionMetadata;
          else
          return base.GetExpressionCollectionId(child);
        }
        #endregion

        #region GetExpression
        public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
        {
          // The condition is the only expression this override returns itself; other indexes go to
          // the base.
          if(expressionIndex == ConditionPropertyDescriptor.CollectionIndex) return Condition;
          else return base.GetExpression(expressionIndex);
        }
        #endregion

        #region GetExpressions
        /// <summary>
        /// Lists this node's own expression slots, which is only the condition.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> Expressions
        {
          get
          {
            yield return ConditionCollectionMetadata;
            
          }
        }
        #endregion

        /// <summary>
        /// Condition ExpressionProperty.
        /// </summary>
        public AbstractExpression Condition 
        { 
          // Read-only; changes go through SetCondition, AddExpression/RemoveExpression or
          // AbstractExpression.SetExpression.
          get
          {
            return this._condition;
           
          }
        }
        /// <summary>
        /// Sets Condition Property with an string value.
        /// </summary>        
        public void SetCondition(string value)
        {
          // Passes the text to AbstractExpression.SetExpression with the condition descriptor, the
          // same entry point used when the condition is loaded as an attribute.
          AbstractExpression.SetExpression(this, ConditionPropertyDescriptor, value);
        }
        
        /// <summary>
        /// Condition PropertyDescriptor.
        /// </summary>
        public static readonly ExpressionPropertyDescriptor<If> ConditionPropertyDescriptor;
        /// <summary>
        /// Describes how the Condition property is persisted and merged; its flag values are passed
        /// as given.
        /// </summary>
        public static readonly PropertyMetadata ConditionPropertyMetadata = new PropertyMetadata("Condition","Condition",default(bool),String.Empty,true,default(bool),default(bool),default(bool),default(bool),default(bool),default(bool),default(bool),default(bool),default(bool),default(bool),default(bool),default(bool),default(bool),null);        
        /// <summary>
        /// Field accessors for the condition that bypass the Condition property.
        /// </summary>
        private static readonly Func<If, AbstractExpression> _conditionGetter = obj => obj._condition;
        private static readonly Action<If, AbstractExpression> _conditionSetter = (obj, val) => obj._condition = val;

        #endregion
        #endregion

        #region IfScopeEntry
        /// <summary>
        /// IfScopeEntry.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
          // Creates a scope entry bound to this node and the given context, nested under the
          // parent entry.
          return new IfScopeEntry(parent, context, this);
        }
        #endregion

        #region IfScopeCache
        /// <summary>
        /// Creates the cache of the Scope entries that are introduced by this node.
        /// </summary>
        /// <remarks>This method is called only once per object. Therefore this method must ensure that it will only ever be called when cache has been initialized.</remarks>
        /// <returns>The cache of the Scope entries that are introduced by this node.</returns>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
          return new IfScopeCache(this);
        }
        #endregion

        #region CleanDefaultLabel
        #region RefreshState
        #region InnerRefreshState
        /// <summary>
        /// When a refresh reports that the label was set, a label equal to the default name is
        /// cleared before the base refresh runs.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
          if (wasSet(LabelPropertyMetadata))
          {
            ((IObjectWithWritableLabel)this).CleanDefaultLabel();
          }
          base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }
        #endregion
        #endregion
        #region CleanDefaultLabelInterfaceMethod
        #region CleanDefaultLabel
        void IObjectWithWritableLabel.CleanDefaultLabel() 
        {
          // Compares against base.DisplayName, not the override, because the override would just
          // echo a non-empty label. A label equal to the default name becomes null, so DisplayName
          // then falls back to the condition text.
          if (this.Label == base.DisplayName)
            this.Label = null;
        }
        #endregion
        #endregion
        #endregion

        #region FlowNodeSignature
        /// <summary>
        /// Label PropertyDescriptor.
        /// </summary>
        public static readonly StringPropertyDescriptor<If> LabelPropertyDescriptor;
        /// <summary>
        /// Describes how the Label property is persisted; its flag values are passed as given.
        /// </summary>
        public static readonly PropertyMetadata LabelPropertyMetadata = new PropertyMetadata("Label","Label",true,String.Empty,default(bool),default(bool),default(bool),default(bool),true,default(bool),default(bool),default(bool),default(bool),default(bool),default(bool),default(bool),default(bool),default(bool),null);        
        /// <summary>
        /// Field accessors for the label that bypass the Label property.
        /// </summary>
        private static readonly Func<If, string> _labelGetter = obj => obj._label;
        private static readonly Action<If, string> _labelSetter = (obj, val) => obj._label = val;
        /// <summary>
        /// Custom Label property descriptor with implementation of property descriptor API
        /// </summary>
        PropertyDescriptor IObjectWithWritableLabel.LabelPropertyDescriptor
        {
          get
          {
            return LabelPropertyDescriptor;
          }
        }
        #endregion

        #region Static constructor
        /// <summary>
        /// Static field initializers run before this body, so the metadata fields used here are
        /// already assigned. The label descriptor reads and writes through Label, while the
        /// condition descriptor has only a getter, so condition edits go through the expression
        /// methods.
        /// </summary>
        static If()
        {
          LabelPropertyDescriptor = new StringPropertyDescriptor<If>(
            new PropertyDescriptorInfo(PropertyType.Text, "Label", "Label", null, null, false, false, false, true, true, true, false, obj => null, null),
            o => LabelPropertyMetadata,
            obj => obj.Label,
            (obj, val) => obj.Label = val,
            false);
          ConditionPropertyDescriptor = new ExpressionPropertyDescriptor<If>(
            new PropertyDescriptorInfo(PropertyType.Expression, "Condition", "Condition", "ServiceStudio.Framework/Images/Expression.ico", null, false, false, false, true, true, false, false, obj => null, null),
            o => ConditionPropertyMetadata,
            obj => obj.Condition,
            null,
            null,
            CollectionIndex.Condition,
            ConditionPropertyMetadata,
            false);
        }
        #endregion

        #region Load
        /// <summary>
        /// Initializes a new instance of the If class.
        /// </summary>
        [ModelAPIConstructor]
        internal If(IParent<AbstractNode> parent, ObjectKey key) : base(parent, key)
        {
          // The metadata sequence starts empty, and OnAfterInit runs under the write lock, which
          // the finally block releases even if OnAfterInit throws.
          this._metadata = Collections.EmptySequence<AbstractMetadata>();
          EnterWriteLock();
          try
          {
            OnAfterInit();
          }
          finally
          {
            ExitWriteLock();
          }
        }

        /// <summary>
        /// Initializes a new instance of the If class with the given key.
        /// </summary>
        private If(ObjectKey key) : base(key)
        {
          // Key-only construction sets just the empty metadata sequence and does not call
          // OnAfterInit or take the write lock.
          this._metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Initializes a new instance of the If class from undo data.
        /// </summary>
        public If(IUndoDeserializer reader) : base(reader)
        {
          this._metadata = Collections.EmptySequence<AbstractMetadata>();
          // Fields are read in the order Serialize writes them: label, condition, metadata; the
          // cast requires the undo reader to also be a binary deserializer.
          IBinaryDeserializer binaryReader = (IBinaryDeserializer)reader;
          binaryReader.Read(out this._label);
          binaryReader.Read<AbstractExpression>(out this._condition);
          binaryReader.Read<ISSSequence<AbstractMetadata>>(out this._metadata);
          // A null metadata value is replaced with an empty sequence, so code reading Metadata
          // after an undo gets a sequence rather than null.
          if (this._metadata == null)
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Each field is written only if the writer asks for it, in the same order the undo
        /// constructor reads them.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
          base.Serialize(writer);
          if (writer.ShouldSerialize(LabelPropertyMetadata))
            writer.Write(this._label);
          if (writer.ShouldSerialize(ConditionPropertyMetadata))
            writer.Write((ISSSerializable)this._condition);
          if (writer.ShouldSerialize(MetadataCollectionMetadata))
            writer.Write<AbstractMetadata>(this.Metadata);
        }
        #endregion
        #region Constructor/Destructor/Close
        /// <summary>
        /// Initializes a new instance of the If class.
        /// </summary>        
        public If(AbstractEntity parent) : this((IParent<AbstractNode>)parent){}
        /// <summary>
        /// Initializes a new instance of the If class.
        /// </summary>        
        public If(AbstractFlow parent) : this((IParent<AbstractNode>)parent){}
        /// <summary>
        /// Initializes a new instance of the If class.
        /// </summary>        
        public If(NRNodes.AbstractWebInteractiveContentNode parent) : this((IParent<AbstractNode>)parent){}
        /// <summary>
        /// Initializes a new instance of the If class.
        /// </summary>
        /// <param name="parent"></param>
        public If(IParent<AbstractNode> parent) 
          : base(parent)
        {
          // Same initialization as the keyed internal constructor: an empty metadata sequence,
          // then OnAfterInit under the write lock.
          this._metadata = Collections.EmptySequence<AbstractMetadata>();
          EnterWriteLock();
          try
          {
            OnAfterInit();
          }
          finally
          {
            ExitWriteLock();
          }
        }
        #endregion
        #region Merge

        #region CallEventsForMergedProperties
        /// <summary>
        /// After a merge, raises a property update for the label and for the condition if the merge
        /// set them.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
          base.CallEventsForMergedProperties(wasSet);
          if (wasSet(LabelPropertyMetadata))
            OnPropertyUpdate(LabelPropertyMetadata);
          if (wasSet(ConditionPropertyMetadata))
            OnPropertyUpdate(ConditionPropertyMetadata);
        }
        #endregion

        #region MergeRegularProperties
        /// <summary>
        /// Copies the foreign label with reason Merge unless the match skips it, in which case the
        /// label is recorded in skippedProperties.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
          base.MergeRegularProperties(skippedProperties);
          If ex = (If)Match.ForeignObject;
          if (Match.SkipProperty(LabelPropertyMetadata))
          {
            skippedProperties.Add(LabelPropertyMetadata);
            // The early return ends the method, since the label is the only property this override
            // merges.
            return;
          }
          this.SetLabel(ex.Label,SetReason.Merge);
        }
        #endregion

        #region MergeExpressionsAndSQLExpressions
        /// <summary>
        /// Copies the foreign condition, mapping foreign object references to local ones through
        /// MatchTree; if the match skips the condition, it is recorded in skippedProperties
        /// instead.
        /// </summary>
        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
        {
          base.MergeExpressionsAndSQLExpressions(skippedProperties);
          If ex = (If)Match.ForeignObject;
          // The null-conditional access passes null to the skip check when the foreign object has
          // no condition.
          if (Match.SkipProperty(ConditionPropertyMetadata, ex?.Condition))
          {
            skippedProperties.Add(ConditionPropertyMetadata);
            return;
          }
          AbstractExpression.SetExpression(this, ConditionPropertyDescriptor, ex.Condition, (AbstractObject obj) => MatchTree.ForeignToLocal(obj));
          // When the foreign node has a condition, the local copy takes over its match, and the
          // match is pointed back at the local expression.
          if (ex.Condition != null)
          {
            this.Condition.Match = ex.Condition.Match;
            this.Condition.Match.LocalObject = this.Condition;
          }
        }
        #endregion

        #endregion

        #region TextResources


        #region TextResources
        internal override void ApplyToTextResources(VisitTextResource action)
        {
          base.ApplyToTextResources(action);
          // Visits the condition's text resources only when the kind reports translation resources
          // for this property and expression.
          if (Condition != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, ConditionPropertyMetadata.Name, Condition))
            Condition.ApplyToTextResources(action);
        }
        #endregion
        #endregion

        #region AddModelFeaturesUsages
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage)
        {
          base.InnerAddModelFeaturesUsages(addUsage);
          // Reports the ElementsMetadata feature once if any metadata child's kind has no feature
          // or a feature other than ElementsMetadata; an empty Metadata reports nothing here.
          if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
            addUsage.Invoke(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }
        #endregion

        #region LinkTo
        /// <summary>
        /// Links an Node.
        /// </summary>
        /// <param name="destination"></param>
        /// <returns></returns>
        public override AbstractLink LinkTo(AbstractNode destination)
        {
          // The first link from this node becomes the true branch; once a TrueLink exists, every
          // further link is created as a false branch. For example, linking twice yields True,
          // then False.
          if (this.TrueLink == null)
            return new Links.True(this, destination);
          else
            return new Links.False(this, destination);
        }
        #endregion
    }
}
}
