/*
 * Defines the model node for a feedback message, which holds a label, a Message text expression, a
 * FeedbackMessageType value and a child collection of metadata objects. Static PropertyMetadata,
 * CollectionMetadata and descriptor instances describe each member once; property lookup,
 * validation, child-collection queries, binary undo serialization, XML load/save, merge and
 * text-resource visits all key off these shared instances. Metadata starts as a shared empty
 * sequence and is replaced by an owned sequence when a child is added or a load initializes it.
 * Message is exposed as a one-element expression collection and is written through
 * AbstractExpression.SetExpression rather than a setter.
 */
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Logic.Nodes;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using BridaNia.RuntimeCommon;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
  public static partial class NRNodes
  {
    public sealed partial class FeedbackMessage : IMessageNode, IObjectWithWritableLabel, IParent<AbstractMetadata>
    {
      #region Properties

      #region Label

      private string _label;

      #endregion // Label

      #region Message

      private AbstractExpression _message;

      #endregion // Message

      #region Type

      private FeedbackMessageType _type;

      /// <summary>
      /// Static accessor pairs read and write the backing fields without capturing an instance, so
      /// one delegate serves every FeedbackMessage; the Metadata setter hands its pair to the
      /// change recorder.
      /// </summary>
      private static readonly Func<FeedbackMessage, string> _labelGetter = obj => obj._label;
      private static readonly Action<FeedbackMessage, string> _labelSetter = (obj, val) => obj._label = val;
      private static readonly Func<FeedbackMessage, FeedbackMessageType> _typeGetter = obj => obj._type;
      private static readonly Action<FeedbackMessage, FeedbackMessageType> _typeSetter = (obj, val) => obj._type = val;
      private static readonly Func<FeedbackMessage, AbstractExpression> _messageGetter = obj => obj._message;
      private static readonly Action<FeedbackMessage, AbstractExpression> _messageSetter = (obj, val) => obj._message = val;

      #endregion // Type

      #region Metadata

      /// <summary>
      /// Starts as a shared empty placeholder; an owned sequence is created by AddChild (through
      /// Initialize) or by InitializeCollectionDuringLoad, so code must not assume this instance
      /// belongs to this node.
      /// </summary>
      private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

      private static readonly Func<FeedbackMessage, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
      private static readonly Action<FeedbackMessage, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

      public ISSSequence<AbstractMetadata> Metadata
      {
        get { return _metadata; }
        private set
        {
          // Reference comparison means assigning the same sequence instance again records nothing;
          // otherwise the change is registered with Operations before the field is overwritten.
          if ((object)_metadata != (object)value)
          {
            Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
            _metadata = value;
          }
        }
      }

      #endregion // Metadata

      #region PropertyMetadata

      /// <summary>
      /// These metadata instances are the keys that serializers (ShouldSerialize, ShouldSave),
      /// merge (SkipProperty) and update events use to identify each property.
      /// </summary>
      public static readonly PropertyMetadata LabelPropertyMetadata = new PropertyMetadata("Label", "Label", true, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

      public static readonly PropertyMetadata MessagePropertyMetadata = new PropertyMetadata("Message", "Message", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

      public static readonly PropertyMetadata TypePropertyMetadata = new PropertyMetadata("Type", "Type", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

      #endregion // PropertyMetadata

      #region CollectionMetadata

      /// <summary>
      /// Metadata children are accepted as AbstractMetadataKind, while Message is treated as a
      /// child collection of AbstractExpressionKind under CollectionIndex.Message.
      /// </summary>
      public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

      public static readonly CollectionMetadata MessageCollectionMetadata = new CollectionMetadata(CollectionIndex.Message, "Message", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

      #endregion //CollectionMetadata

      #region PropertyDescriptors

      /// <summary>
      /// Reads and writes go through the Label property, so descriptor-driven edits take the same
      /// path as direct assignments.
      /// </summary>
      public static readonly StringPropertyDescriptor<FeedbackMessage> LabelPropertyDescriptor = new StringPropertyDescriptor<FeedbackMessage>(
        new PropertyDescriptorInfo(PropertyType.Text, "Label", "Label", null, null, false, false, false, true, true, true, false, obj => null, null),
        o => LabelPropertyMetadata,
        obj => obj.Label,
        (obj, val) => obj.Label = val,
        false);

      /// <summary>
      /// No setter delegate is given; Message changes go through SetMessage and
      /// AbstractExpression.SetExpression, and the descriptor's CollectionIndex is
      /// CollectionIndex.Message.
      /// </summary>
      public static readonly ExpressionPropertyDescriptor<FeedbackMessage> MessagePropertyDescriptor = new ExpressionPropertyDescriptor<FeedbackMessage>(
        new PropertyDescriptorInfo(PropertyType.Expression, "Message", "Message", null, null, false, false, false, true, true, false, false, obj => null, null),
        o => MessagePropertyMetadata,
        obj => obj.Message,
        null,
        null,
        CollectionIndex.Message,
        MessagePropertyMetadata,
        false);

      /// <summary>
      /// The default-value delegate returns TypeDefaultValue, which is FeedbackMessageType.None.
      /// </summary>
      public static readonly EnumPropertyDescriptor<FeedbackMessage, FeedbackMessageType> TypePropertyDescriptor = new EnumPropertyDescriptor<FeedbackMessage, FeedbackMessageType>(
        new PropertyDescriptorInfo(PropertyType.Enumeration, "Type", "Type", null, null, false, false, false, true, true, false, false, obj => ((FeedbackMessage)obj).TypeDefaultValue, null),
        o => TypePropertyMetadata,
        obj => obj.Type,
        (obj, val) => obj.Type = val);

      #endregion // PropertyDescriptors

      #endregion // Properties

      /// <summary>
      /// Matches the requested name against each local descriptor's Name in turn and falls back to
      /// the base class, so "Message" returns MessagePropertyDescriptor and any unknown name is
      /// resolved by the base.
      /// </summary>
      public override PropertyDescriptor GetPropertyByName(string name)
      {
        if (name == LabelPropertyDescriptor.Name)
        {
          return LabelPropertyDescriptor;
        }

        if (name == MessagePropertyDescriptor.Name)
        {
          return MessagePropertyDescriptor;
        }

        if (name == TypePropertyDescriptor.Name)
        {
          return TypePropertyDescriptor;
        }

        return base.GetPropertyByName(name);
      }

      /// <summary>
      /// Only Message gets extra validation here; Label and Type rely on whatever the base checks.
      /// </summary>
      protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage)
      {
        base.ValidateProperties(addMessage);
        MessagePropertyDescriptor.Validate(this, addMessage);
      }

      /// <summary>
      /// Iterator method: nothing runs, including the type check at the end, until the caller
      /// enumerates. IIntermediateObject yields Metadata and Links, IObjectWithMetadata yields only
      /// Links, and any other type yields nothing.
      /// </summary>
      [DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<T>()
      {
        if (typeof(T) == typeof(IIntermediateObject))
        {
          yield return MetadataCollectionMetadata;
          yield return LinksCollectionMetadata;
          yield break;
        }

        if (typeof(T) == typeof(IObjectWithMetadata))
        {
          yield return LinksCollectionMetadata;
          yield break;
        }

        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(T));
      }

      /// <summary>
      /// Differs from the method above only for IIntermediateObject, which here yields just
      /// Metadata and not Links.
      /// </summary>
      [DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<T>()
      {
        if (typeof(T) == typeof(IIntermediateObject))
        {
          yield return MetadataCollectionMetadata;
          yield break;
        }

        if (typeof(T) == typeof(IObjectWithMetadata))
        {
          yield return LinksCollectionMetadata;
          yield break;
        }

        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(T));
      }

      /// <summary>
      /// After the base merge, reorders local metadata to follow the foreign object's order and
      /// raises ChildMoved only when MergeOrderWith reports that something moved.
      /// </summary>
      internal override void MergeSequencesOrder()
      {
        base.MergeSequencesOrder();

        var foreignObject = (FeedbackMessage)Match.ForeignObject;

        if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null)
        {
          if (Metadata.MergeOrderWith(foreignObject.Metadata))
          {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
          }
        }
      }

      /// <summary>
      /// Yields text resources, metadata, links and the message expression, in that order.
      /// </summary>
      public sealed override IEnumerable<CollectionMetadata> ChildCollections
      {
        get
        {
	        yield return TextResourcesCollectionMetadata;

          yield return MetadataCollectionMetadata;
          yield return LinksCollectionMetadata;
          yield return MessageCollectionMetadata;
        }
      }

      /// <summary>
      /// A child kind is accepted in Metadata or Message only if it has the matching kind type and
      /// its own IsAllowedIn check passes; other indexes are decided by the base.
      /// </summary>
      public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, Model.AbstractObjectKind childKind)
      {
        if (collectionIndex == CollectionIndex.Metadata)
        {
          return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
        }

        if (collectionIndex == MessagePropertyDescriptor.CollectionIndex)
        {
          return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
        }

        return base.AcceptsKindInCollection(collectionIndex, childKind);
      }

      /// <summary>
      /// Metadata returns the field itself, which may still be the shared empty placeholder;
      /// Message is wrapped into a sequence on each call. skipUnloadedObjects only matters for
      /// collections handled by the base.
      /// </summary>
      protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
      {
        if (collectionIndex == CollectionIndex.Metadata)
        {
          return _metadata;
        }

        if (collectionIndex == MessagePropertyDescriptor.CollectionIndex)
        {
          return Message.ToSSSequence();
        }

        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
      }
      internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
      {
	      if (collectionIndex == CollectionIndex.Metadata)
	      {
		      // With the feature flag off the collection must still be read-only here; with it on,
		      // a collection that may contain system objects is also allowed.
		      if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
		      {
			      DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
		      }
		      else
		      {
			      DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
		      }


		      // An empty placeholder is simply replaced by an owned sequence sized for the
		      // expected children.
		      if (_metadata.IsEmpty())
		      {
			      _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
		      }
		      else
		      {
			      // Existing entries must all come from the system structure; they are copied into
			      // a new owned sequence sized for both groups, e.g. capacity 3 with 2 existing
			      // entries gives capacity 5 with those 2 first.
			      DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));

			      var oldChildren = _metadata;
			      _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldChildren.Count);
			      _metadata.AddAll(oldChildren);
		      }

		      return;
	      }
        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
      }

		  public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
      {
        if (collectionIndex == CollectionIndex.Metadata)
        {
          // Message counts as empty exactly when it is null.
          return Metadata.IsEmpty();
        }

        if (collectionIndex == MessagePropertyDescriptor.CollectionIndex)
        {
          return Message == null;
        }

        return base.ChildCollectionIsEmpty(collectionIndex);
      }

      void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
      {
        // The add runs inside DoModelChangeAffectingScopeCaches, and isLazyLoading is passed
        // through; the child-added and collection-update notifications fire after the change
        // completes.
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
        {
          // Assigning through the private setter means that if Initialize returns a different
          // sequence than the placeholder, the swap is recorded as a field change.
          Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
          DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)Metadata).Add(child));
        });

        OnAfterChildAdded(child);
        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
      }

      void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
      {
        // The index is taken before removal so it can still be passed to OnAfterChildRemoved
        // afterwards.
        var indexInParent = DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)Metadata).IndexOf(child));

        // Unlike AddChild, removal always passes false for lazy loading, and the collection update
        // is raised before OnAfterChildRemoved.
        OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => ((C5.IList<AbstractMetadata>)Metadata).RemoveAt(indexInParent));

        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
        OnAfterChildRemoved(child, indexInParent);
      }

      /// <summary>
      /// Forwards a metadata child's change as a ChildUpdated collection update, keeping the
      /// original change source and tracking flag.
      /// </summary>
      void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
      {
        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
      }

      /// <summary>
      /// Every AbstractMetadata child lives in the single Metadata collection, so the child
      /// argument is not inspected.
      /// </summary>
      CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
      {
        return MetadataCollectionMetadata;
      }

      ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
      {
        return Metadata;
      }

      /// <summary>
      /// Any AbstractMetadataKind maps to the Metadata collection; other kinds are resolved by the
      /// base.
      /// </summary>
      public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
      {
        if (kind is AbstractMetadataKind)
          return MetadataCollectionMetadata;

        return base.GetChildCollectionMetadataForKind(kind);
      }

      #region Properties

      #region Message

      /// <summary>
      /// Read-only accessor; writes go through SetMessage or the merge and load paths.
      /// </summary>
      public AbstractExpression Message
      {
        get { return _message; }
      }

      /// <summary>
      /// Passes the text and the Message descriptor to AbstractExpression.SetExpression, which
      /// updates the expression for this node.
      /// </summary>
      public void SetMessage(string value)
      {
        AbstractExpression.SetExpression(this, MessagePropertyDescriptor, value);
      }

      #endregion // Message

      /// <summary>
      /// Message is the only expression this node adds.
      /// </summary>
      public sealed override IEnumerable<CollectionMetadata> Expressions
      {
        get
        {
          yield return MessageCollectionMetadata;
        }
      }

      public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
      {
        if (expressionIndex == MessagePropertyDescriptor.CollectionIndex)
        {
          return Message;
        }

        return base.GetExpression(expressionIndex);
      }

      /// <summary>
      /// Expressions are matched to Message by descriptor identity; Message must still be unset, so
      /// a second Message expression trips the debug check. OnAfterChildAdded is raised only for
      /// this branch.
      /// </summary>
      protected sealed override void AddExpression(AbstractExpression child)
      {
        if (child.AssociatedProperty.AsPropertyDescriptor == MessagePropertyDescriptor)
        {
          DebugExtensions.MustNotBeSet(Message);
          SetMessage(child, SetReason.PropertyChanged);

          OnAfterChildAdded(child);
        }
        else
        {
          base.AddExpression(child);
        }
      }

      protected sealed override void RemoveExpression(AbstractExpression child)
      {
        // Message must already be set before it is cleared to null.
        if (child.AssociatedProperty.AsPropertyDescriptor == MessagePropertyDescriptor)
        {
          DebugExtensions.MustBeSet(Message);
          SetMessage(null, SetReason.PropertyChanged);
        }
        else
        {
          base.RemoveExpression(child);
        }
      }

      protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
      {
        if (child.AssociatedProperty.AsPropertyDescriptor == MessagePropertyDescriptor)
        {
          return MessageCollectionMetadata;
        }

        return base.GetExpressionCollectionId(child);
      }

      /// <summary>
      /// The Message expression must evaluate to Text in the owning eSpace.
      /// </summary>
      public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
      {
        RequiredTypes requiredTypes;

        if (exprProperty.AsPropertyDescriptor == MessagePropertyDescriptor)
        {
          requiredTypes = new RequiredTypes(OwnerESpace, TypeKind.Text);
        }
        else
        {
          requiredTypes = base.GetRequiredExpressionTypes(exprProperty);
        }
        return requiredTypes;
      }

      /// <summary>
      /// Mandatory checks for Message are delegated to its descriptor; other expressions go to the
      /// base.
      /// </summary>
      public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<Verify.VerifyMessage> addMessage)
      {
        if (exprProperty.AsPropertyDescriptor == MessagePropertyDescriptor)
        {
          MessagePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
        }
        else
        {
          base.ValidateMandatoryOfExpression(exprProperty, addMessage);
        }
      }

      #endregion // Properties

      #region Type

      public FeedbackMessageType TypeDefaultValue
      {
        get { return FeedbackMessageType.None; }
      }

      #endregion // Type

      /// <summary>
      /// Called from the parented constructors under the write lock; fills Type from
      /// TypeDefaultValue only while Type is None.
      /// </summary>
      private void InitializeDefaultValues()
      {
        if (Type == FeedbackMessageType.None)
        {
          Type = TypeDefaultValue;
        }
      }

      #region Methods

      #region Constructor

      /// <summary>
      /// The typed overloads only cast the parent and forward to the IParent&lt;AbstractNode&gt;
      /// constructor.
      /// </summary>
      public FeedbackMessage(AbstractEntity parent)
        : this((IParent<AbstractNode>)parent)
      {
      }

      public FeedbackMessage(AbstractFlow parent)
        : this((IParent<AbstractNode>)parent)
      {
      }

      public FeedbackMessage(AbstractWebInteractiveContentNode parent)
        : this((IParent<AbstractNode>)parent)
      {
      }

      /// <summary>
      /// Defaults and OnAfterInit run under the write lock, and the finally block releases the lock
      /// even if either throws.
      /// </summary>
      public FeedbackMessage(IParent<AbstractNode> parent)
        : base(parent)
      {
        _metadata = Collections.EmptySequence<AbstractMetadata>();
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
      /// Key-only construction sets the empty metadata placeholder but skips default values and
      /// OnAfterInit.
      /// </summary>
      private FeedbackMessage(BridaNia.ObjectKeys.ObjectKey key)
        : base(key)
      {
        _metadata = Collections.EmptySequence<AbstractMetadata>();
      }

      /// <summary>
      /// Same sequence as the parent-only constructor, with an explicit object key supplied.
      /// </summary>
      [ModelAPIConstructor]
      internal FeedbackMessage(IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key)
        : base(parent, key)
      {
        _metadata = Collections.EmptySequence<AbstractMetadata>();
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

      #endregion // Constructor

      #region Undo

      #region IUndoImportable Members

      /// <summary>
      /// Fields are read in the order Serialize writes them: label, message, type, metadata.
      /// </summary>
      public FeedbackMessage(IUndoDeserializer reader)
        : base(reader)
      {
        _metadata = Collections.EmptySequence<AbstractMetadata>();
        reader.Read(out _label);
        reader.Read(out _message);
        reader.Read(out _type);
        reader.Read(out _metadata);

        // A null metadata read is replaced by the empty placeholder so later calls such as IsEmpty
        // and Count have a sequence to work on.
        if (_metadata == null)
        {
          _metadata = Collections.EmptySequence<AbstractMetadata>();
        }
      }

      /// <summary>
      /// Each field is written only if the writer asks for it, after the base data, in the same
      /// order the deserializing constructor reads.
      /// </summary>
      public override void Serialize(IBinarySerializer writer)
      {
        base.Serialize(writer);

        #region Label

        if (writer.ShouldSerialize(LabelPropertyMetadata))
        {
          writer.Write(_label);
        }

        #endregion // Label

        #region Message

        if (writer.ShouldSerialize(MessagePropertyMetadata))
        {
          writer.Write(_message);
        }

        #endregion // Message

        #region Type

        if (writer.ShouldSerialize(TypePropertyMetadata))
        {
          writer.Write(_type);
        }

        #endregion // Type

        #region Metadata

        if (writer.ShouldSerialize(MetadataCollectionMetadata))
        {
          writer.Write(Metadata);
        }

        #endregion // Metadata
      }

      #endregion

      #endregion // Undo

      #region XStorage

      public override void LoadPropertyAttributes(IObjectAttributeReader loader)
      {
        base.LoadPropertyAttributes(loader);
        
        #region Label

        // Label and Type are read directly as attributes into their fields, bypassing change
        // recording.
        _label = loader.GetString(LabelPropertyMetadata);

        #endregion // Label

        #region Type

        _type = loader.GetEnum<FeedbackMessageType>(TypePropertyMetadata);

        #endregion // Type

        #region Message

        // When Message is stored as an element it is loaded later by InnerLoadChildren; otherwise
        // its attribute text is applied through SetMessage inside ExecuteDuringLoadOrImport.
        if (!loader.LoadExpressionOrSQLExpressionAsElement(MessagePropertyMetadata))
        {
          ExecuteDuringLoadOrImport(() => SetMessage(loader.GetString(MessagePropertyMetadata)));
        }

        #endregion // Message
      }

      public override void SavePropertyAttributes(IXmlSerializer saver)
      {
        base.SavePropertyAttributes(saver);
        
        #region Label

        if (saver.ShouldSave(this, LabelPropertyMetadata))
        {
          saver.AddAttribute(LabelPropertyMetadata, _label);
        }

        #endregion // Label

        #region Type

        if (saver.ShouldSave(this, TypePropertyMetadata))
        {
          saver.AddAttribute(TypePropertyMetadata, _type);
        }

        #endregion // Type

        #region Message

        // Mirrors LoadPropertyAttributes: Message is written as an attribute only when it is not
        // saved as an element.
        if (!saver.SaveExpressionOrSQLExpressionAsElement(MessagePropertyMetadata))
        {
          if (saver.ShouldSave(this, MessagePropertyMetadata))
          {
            saver.AddAttribute(MessagePropertyMetadata, _message);
          }
        }

        #endregion // Message
      }

      protected override void InnerLoadChildren(IXmlDeserializer loader)
      {
        base.InnerLoadChildren(loader);

        #region Message

        // Loads Message from child elements only for the element form; the attribute form was
        // handled in LoadPropertyAttributes.
        if (loader.LoadExpressionOrSQLExpressionAsElement(MessagePropertyMetadata))
        {
          loader.LoadChildren(this, MessagePropertyDescriptor.CollectionIndex);
        }

        #endregion // Message

        #region Metadata

        if (loader.ShouldLoad(MetadataCollectionMetadata))
        {
          loader.LoadChildren(this, CollectionIndex.Metadata);
        }

        #endregion // Metadata
      }

      public override void SaveChildren(IXmlSerializer saver)
      {
        base.SaveChildren(saver);

        #region Message

        // Message is saved as a child element only in the element form and only if ShouldSave
        // allows it.
        if (saver.SaveExpressionOrSQLExpressionAsElement(MessagePropertyMetadata))
        {
          if (saver.ShouldSave(this, MessagePropertyMetadata))
          {
            saver.SaveChild(MessagePropertyMetadata, MessagePropertyDescriptor.CollectionIndex, Message);
          }
        }

        #endregion // Message

        #region Metadata

        if (saver.ShouldSave(this, MetadataCollectionMetadata))
        {
          // Metadata is written with its current count, which is zero for the empty placeholder.
          saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
        }

        #endregion // Metadata
      }

      #endregion // XStorage

      #region Events

      /// <summary>
      /// After the base events, raises one property update for each of Label, Message and Type that
      /// the merge set.
      /// </summary>
      protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
      {
        base.CallEventsForMergedProperties(wasSet);

        if (wasSet(LabelPropertyMetadata)) { OnPropertyUpdate(LabelPropertyMetadata); }
        if (wasSet(MessagePropertyMetadata)) { OnPropertyUpdate(MessagePropertyMetadata); }
        if (wasSet(TypePropertyMetadata)) { OnPropertyUpdate(TypePropertyMetadata); }
      }

      #endregion // Events

      #region Merge

      /// <summary>
      /// For Label and Type, a skipped property is recorded in skippedProperties; otherwise the
      /// foreign value is applied with SetReason.Merge. Message is merged separately in
      /// MergeExpressionsAndSQLExpressions.
      /// </summary>
      internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
      {
        base.MergeRegularProperties(skippedProperties);

        var foreignObject = (FeedbackMessage)(Match.ForeignObject);

        #region Label

        if (Match.SkipProperty(LabelPropertyMetadata))
        {
          skippedProperties.Add(LabelPropertyMetadata);
        }
        else
        {
          SetLabel(foreignObject.Label, SetReason.Merge);
        }

        #endregion // Label

        #region Type

        if (Match.SkipProperty(TypePropertyMetadata))
        {
          skippedProperties.Add(TypePropertyMetadata);
        }
        else
        {
          SetType(foreignObject.Type, SetReason.Merge);
        }

        #endregion // Type
      }

      internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
      {
        base.MergeExpressionsAndSQLExpressions(skippedProperties);

        var foreignObject = (FeedbackMessage)Match.ForeignObject;

        #region Message

        // SkipProperty also receives the foreign Message, and the null-conditional keeps that call
        // from failing when there is no foreign object.
        if (Match.SkipProperty(MessagePropertyMetadata, foreignObject?.Message))
        {
          skippedProperties.Add(MessagePropertyMetadata);
        }
        else
        {
          // Copies the foreign expression, mapping referenced objects through
          // MatchTree.ForeignToLocal; the new local Message then takes over the foreign Match,
          // whose LocalObject is pointed back at it.
          AbstractExpression.SetExpression(this, MessagePropertyDescriptor, foreignObject.Message, obj => MatchTree.ForeignToLocal(obj));
          if (foreignObject.Message != null)
          {
            Message.Match = foreignObject.Message.Match;
            Message.Match.LocalObject = Message;
          }
        }

        #endregion // Message
      }

      #endregion // Merge

      #region TextResources

      internal override void ApplyToTextResources(VisitTextResource action)
      {
        base.ApplyToTextResources(action);

        // Text resources of Message are visited only when Message exists and
        // HasTranslationResources reports resources for this property.
        if (Message != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, MessagePropertyDescriptor.Name, Message))
        {
          Message.ApplyToTextResources(action);
        }
      }

      #endregion // TextResources

      #region Scope

      /// <summary>
      /// Scope entries and the top-level scope cache both come from FeedbackMessage-specific types
      /// bound to this node.
      /// </summary>
      public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
      {
        return new FeedbackMessageScopeEntry(parent, context, this);
      }

      protected override ScopeCache CreateTopLevelScopeEntriesCache()
      {
        return new FeedbackMessageScopeCache(this);
      }

      #endregion // Scope

      protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
      {
        // When Label was set, a label equal to the display name is cleared before the base refresh
        // runs.
        if (wasSet(LabelPropertyMetadata))
        {
          ((IObjectWithWritableLabel)this).CleanDefaultLabel();
        }
        base.InnerRefreshState(reason, wasSet, additionalDataGetter);
      }

      /// <summary>
      /// Stores a label that matches DisplayName as null, e.g. Label "Feedback" with DisplayName
      /// "Feedback" becomes null, while any other label is kept.
      /// </summary>
      void IObjectWithWritableLabel.CleanDefaultLabel()
      {
        if (Label == DisplayName)
        {
          Label = null;
        }
      }

      /// <summary>
      /// Exposes the same Label descriptor used by GetPropertyByName.
      /// </summary>
      PropertyDescriptor IObjectWithWritableLabel.LabelPropertyDescriptor
      {
        get { return LabelPropertyDescriptor; }
      }

      #endregion // Methods
    }
  }
}
