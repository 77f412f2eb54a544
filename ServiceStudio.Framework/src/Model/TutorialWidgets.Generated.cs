/*
 * Holds the model code for two tutorial widgets. The first is an Image that references an image
 * object and carries Width and Height number expressions. The second is an IfBranch whose truth
 * value comes from comparing itself with its parent's TrueBranch. On Image, the private Set
 * methods take the write lock, register an undo change through Operations.CreateChangeField using
 * static field delegates, store the value, keep referer or named-reference registrations in step,
 * and raise OnPropertyUpdate. Static metadata and descriptors built once in the static constructor
 * drive name lookup, validation, child-collection routing, binary serialization and XML loading.
 * IfBranch builds one shared property-descriptor list lazily under a type lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.DragDrop;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
public static partial class TutorialWidgets
{
  public sealed partial class Image : AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IImageWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer
  {
    /// <summary>
    /// Per-instance cache for Properties; stays null until that getter is first read, then holds a
    /// fixed array.
    /// </summary>
    private IEnumerable<PropertyDescriptor> properties;
    /// <summary>
    /// Every Image reports the same singleton kind object for TutorialWidgets.Image.Kind.
    /// </summary>
    public override sealed AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind { get { return AbstractTopLevelWidgetKind<TutorialWidgets.Image.Kind>.Instance; } }
  
    #region Reference 'ActualImage': Image (Image)

    /// <summary>
    /// Static getter and setter read and write the raw field only, with none of the referer
    /// bookkeeping in SetActualImage; they are handed to Operations.CreateChangeField.
    /// </summary>
    static readonly Func<TutorialWidgets.Image, AbstractImage> _actualImageGetter = obj => obj._actualImage;
    static readonly Action<TutorialWidgets.Image, AbstractImage> _actualImageSetter = (obj, val) => { obj._actualImage = val; };
    AbstractImage _actualImage;

    /// <summary>
    /// Does nothing when the new value is the same reference, so re-assigning the current image
    /// records no change and raises no update. Otherwise the old value is kept in previous so
    /// referers can be moved after the field changes.
    /// </summary>
    private void SetActualImage(AbstractImage value, SetReason reason) {
      if (_actualImage != value) {
        EnterWriteLock();
        try {
          AbstractImage previous = _actualImage;
  
          // Called while the field still holds the old value, before the assignment below.
          Operations.CreateChangeField(this, _actualImageGetter, _actualImageSetter, ActualImagePropertyDescriptor.PropertyCSharpType);
          _actualImage = value;
  
          // The new image learns that this widget refers to it, and the old image then drops this
          // widget. Null on either side skips that half.
          if (_actualImage != null) {
            _actualImage.AddReferer(this);
          }
  
          if (previous != null) {
            previous.RemoveReferer(this);
          }
  
  
          // A PreviousValue is kept only when the reference is cleared with reason
          // ReferenceReplaced on a live object. The public setter always passes PropertyChanged,
          // so ActualImage = null leaves PreviousActualImageValue untouched.
          if (value == null) {
            if (reason == SetReason.ReferenceReplaced && !IsZombie) {
  
              // previous cannot be null here: value is null, and the equality check at the top
              // already rejected a null-to-null call.
              IReferedByName reference = previous;
              PreviousActualImageValue = new PreviousValue(this, reference);;
  
            }
          } else {
            // Assigning a real image discards any remembered previous value. That runs
            // SetPreviousActualImageValue, which unregisters it from the owning ESpace.
            PreviousActualImageValue = null;
          }
          // Raised last, once the field, referers and previous value agree.
          OnPropertyUpdate(ActualImagePropertyMetadata);
  
        } finally {
          ExitWriteLock();
        }
      }
    }
  
    /// <summary>
    /// Reads return the stored reference; writes go through SetActualImage with reason
    /// PropertyChanged.
    /// </summary>
    public AbstractImage ActualImage {
      get { return _actualImage; }
      set {
        SetActualImage(value, SetReason.PropertyChanged);
      }
    }
    #endregion
  
    #region Reference 'PreviousActualImageValue': PreviousValue (PreviousValue)
    /// <summary>
    /// Raw field delegates used for change recording, matching the ActualImage pair above.
    /// </summary>
    static readonly Func<TutorialWidgets.Image, PreviousValue> _previousActualImageValueGetter = obj => obj._previousActualImageValue;
    static readonly Action<TutorialWidgets.Image, PreviousValue> _previousActualImageValueSetter = (obj, val) => { obj._previousActualImageValue = val; };
    PreviousValue _previousActualImageValue;

    /// <summary>
    /// Keeps the owning ESpace's named-reference registrations equal to the field. The old value is
    /// unregistered before the change, and the new one is registered after it. Passing the current
    /// value does nothing.
    /// </summary>
    private void SetPreviousActualImageValue(PreviousValue value, SetReason reason) {
      if (_previousActualImageValue != value) {
        EnterWriteLock();
        try {
          if (_previousActualImageValue != null) {
            OwnerESpace.UnregisterNamedReference(this, _previousActualImageValue);
          }
  
          Operations.CreateChangeField(this, _previousActualImageValueGetter, _previousActualImageValueSetter, PreviousActualImageValuePropertyDescriptor.PropertyCSharpType);
          _previousActualImageValue = value;
  
          if (_previousActualImageValue != null) {
            OwnerESpace.RegisterNamedReference(this, _previousActualImageValue);
          }
  
          OnPropertyUpdate(PreviousActualImageValuePropertyMetadata);
  
        } finally {
          ExitWriteLock();
        }
      }
    }
  
    /// <summary>
    /// Previous value that was referencing an element that is not available anymore.
    /// </summary>
    public PreviousValue PreviousActualImageValue {
      get { return _previousActualImageValue; }
      // Private, so outside callers cannot set it directly; the descriptor lambdas in the static
      // constructor write through it.
      private set {
        SetPreviousActualImageValue(value, SetReason.PropertyChanged);
      }
    }
    #endregion
  
    #region Expression 'Width': AbstractExpression (ImageWidth)

    static readonly Func<TutorialWidgets.Image, AbstractExpression> _widthGetter = obj => obj._width;
    static readonly Action<TutorialWidgets.Image, AbstractExpression> _widthSetter = (obj, val) => { obj._width = val; };
    AbstractExpression _width;

    /// <summary>
    /// Unlike SetActualImage, this keeps no referers. The update notification is raised only when
    /// SkipPropertyUpdate returns false for the new expression.
    /// </summary>
    private void SetWidth(AbstractExpression value, SetReason reason) {
      if (_width != value) {
        EnterWriteLock();
        try {
          Operations.CreateChangeField(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
          _width = value;
  
          if (!SkipPropertyUpdate(value)) {
            OnPropertyUpdate(WidthPropertyMetadata);
          }
  
        } finally {
          ExitWriteLock();
        }
      }
    }
  
    /// <summary>
    /// No setter: the expression changes via SetWidth(string), or via AddExpression and
    /// RemoveExpression.
    /// </summary>
    public AbstractExpression Width { get { return _width; } }
    /// <summary>
    /// Takes expression text and hands it to AbstractExpression.SetExpression with the Width
    /// descriptor. It differs from the private SetWidth overload by taking a string only.
    /// </summary>
    public void SetWidth(string value) { AbstractExpression.SetExpression(this, WidthPropertyDescriptor, value); }
    #endregion
  
    #region Expression 'Height': AbstractExpression (ImageHeight)

    static readonly Func<TutorialWidgets.Image, AbstractExpression> _heightGetter = obj => obj._height;
    static readonly Action<TutorialWidgets.Image, AbstractExpression> _heightSetter = (obj, val) => { obj._height = val; };
    AbstractExpression _height;

    /// <summary>
    /// Same flow as SetWidth: no-op on the same reference, change recorded, field stored, update
    /// raised unless SkipPropertyUpdate says otherwise.
    /// </summary>
    private void SetHeight(AbstractExpression value, SetReason reason) {
      if (_height != value) {
        EnterWriteLock();
        try {
          Operations.CreateChangeField(this, _heightGetter, _heightSetter, HeightPropertyDescriptor.PropertyCSharpType);
          _height = value;
  
          if (!SkipPropertyUpdate(value)) {
            OnPropertyUpdate(HeightPropertyMetadata);
          }
  
        } finally {
          ExitWriteLock();
        }
      }
    }
  
    public AbstractExpression Height { get { return _height; } }
    /// <summary>
    /// Text form of the Height setter, routed through AbstractExpression.SetExpression with the
    /// Height descriptor.
    /// </summary>
    public void SetHeight(string value) { AbstractExpression.SetExpression(this, HeightPropertyDescriptor, value); }
    #endregion
  
    #region Generated GetChildCollection
    [DebuggerNonUserCode]
    public override sealed void Accept(Visitor visitor) {
      visitor.Visit(this);
    }
    
    [DebuggerNonUserCode]
    protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
      return visitor.OnEnter(this);
    }
    
    [DebuggerNonUserCode]
    protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
      visitor.OnExit(this);
    }
    /// <summary>
    /// Built on the first read and then reused. It holds the base properties followed by
    /// ActualImage, PreviousActualImageValue, Width and Height. ToArray snapshots the result, so
    /// the list is not rebuilt on later reads.
    /// </summary>
    public override IEnumerable<PropertyDescriptor> Properties { get {
        if (properties == null) {
          properties = base.Properties.Concat(ActualImagePropertyDescriptor, PreviousActualImageValuePropertyDescriptor, WidthPropertyDescriptor, HeightPropertyDescriptor).ToArray();
        }
        return properties;
    } }
    /// <summary>
    /// Checks the four local descriptor names in order and falls back to the base class for
    /// anything else. For example, "Height" returns HeightPropertyDescriptor, and an unknown name
    /// goes to base.
    /// </summary>
    public override PropertyDescriptor GetPropertyByName(string name) {
      if (name == ActualImagePropertyDescriptor.Name) {
        return ActualImagePropertyDescriptor;
      }
      if (name == PreviousActualImageValuePropertyDescriptor.Name) {
        return PreviousActualImageValuePropertyDescriptor;
      }
      if (name == WidthPropertyDescriptor.Name) {
        return WidthPropertyDescriptor;
      }
      if (name == HeightPropertyDescriptor.Name) {
        return HeightPropertyDescriptor;
      }
      return base.GetPropertyByName(name);
    }
    
    /// <summary>
    /// ActualImage is checked only for being set, and Width and Height get full descriptor
    /// validation. PreviousActualImageValue is not validated.
    /// </summary>
    protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage) {
      base.ValidateProperties(addMessage);
      ActualImagePropertyDescriptor.ValidateMandatory(this, addMessage);
      WidthPropertyDescriptor.Validate(this, addMessage);
      HeightPropertyDescriptor.Validate(this, addMessage);
    }
    [DebuggerNonUserCode]
    public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
      if (typeof(Type) == typeof(IIntermediateObject)) {
        yield return MetadataCollectionMetadata;
      }
      else {
        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }
    }
    
    [DebuggerNonUserCode]
    public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
      if (typeof(Type) == typeof(IIntermediateObject)) {
        yield return MetadataCollectionMetadata;
      }
      else {
        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }
    }
    /// <summary>
    /// Fixed order: text resources, metadata, then Width and Height.
    /// </summary>
    public override sealed IEnumerable<CollectionMetadata> ChildCollections { get {
        yield return TextResourcesCollectionMetadata;
        yield return MetadataCollectionMetadata;
        yield return WidthCollectionMetadata;
        yield return HeightCollectionMetadata;
    } }
    /// <summary>
    /// The Width and Height slots accept a kind only if it is an expression kind and
    /// IsAllowedIn(this) agrees. Every other collection index is decided by the base class.
    /// </summary>
    public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
      if (collectionIndex == WidthPropertyDescriptor.CollectionIndex) {
        return (childKind is AbstractExpressionKind) && childKind.IsAllowedIn(this);
      }
      if (collectionIndex == HeightPropertyDescriptor.CollectionIndex) {
        return (childKind is AbstractExpressionKind) && childKind.IsAllowedIn(this);
      }
      
      return base.AcceptsKindInCollection(collectionIndex, childKind);
    }
    
    /// <summary>
    /// Each expression slot is exposed as a sequence built from its single expression.
    /// </summary>
    protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
      if (collectionIndex == WidthPropertyDescriptor.CollectionIndex) {
        return Width.ToSSSequence();
      }
      if (collectionIndex == HeightPropertyDescriptor.CollectionIndex) {
        return Height.ToSSSequence();
      }
      
      return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
    }
    /// <summary>
    /// An expression slot counts as empty exactly when its field is null.
    /// </summary>
    public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
      if (collectionIndex == WidthPropertyDescriptor.CollectionIndex) {
        return Width == null;
      }
      if (collectionIndex == HeightPropertyDescriptor.CollectionIndex) {
        return Height == null;
      }
      
      return base.ChildCollectionIsEmpty(collectionIndex);
    }
    #endregion
  
    #region Generated GetExpressionCollectionId
    
    public override sealed IEnumerable<CollectionMetadata> Expressions { get {
      yield return WidthCollectionMetadata;
      yield return HeightCollectionMetadata;
    } }
    
    /// <summary>
    /// Maps a collection index to the stored expression; other indexes fall back to base.
    /// </summary>
    public override sealed AbstractExpression GetExpression(CollectionIndex expressionIndex) {
      if (expressionIndex == WidthPropertyDescriptor.CollectionIndex) {
        return Width;
      }
      if (expressionIndex == HeightPropertyDescriptor.CollectionIndex) {
        return Height;
      }
      return base.GetExpression(expressionIndex);
    }
    
    
    /// <summary>
    /// Routes an added expression by its AssociatedProperty. MustNotBeSet checks that the slot is
    /// still free before SetWidth or SetHeight stores it, and OnAfterChildAdded then runs.
    /// Expressions for other properties go to the base class.
    /// </summary>
    protected override sealed void AddExpression(AbstractExpression child) {
      PropertyDescriptor associatedProperty = child.AssociatedProperty.AsPropertyDescriptor;
      
      if (associatedProperty == WidthPropertyDescriptor) {
        DebugExtensions.MustNotBeSet(Width);
        SetWidth(child, SetReason.PropertyChanged);
        OnAfterChildAdded(child);
        return;
      }
      if (associatedProperty == HeightPropertyDescriptor) {
        DebugExtensions.MustNotBeSet(Height);
        SetHeight(child, SetReason.PropertyChanged);
        OnAfterChildAdded(child);
        return;
      }
      
      base.AddExpression(child);
    }
    
    /// <summary>
    /// Mirror of AddExpression: MustBeSet checks that the slot is filled, and the slot is then
    /// cleared to null. No after-removal hook is called here.
    /// </summary>
    protected override sealed void RemoveExpression(AbstractExpression child) {
      PropertyDescriptor associatedProperty = child.AssociatedProperty.AsPropertyDescriptor;
      
      if (associatedProperty == WidthPropertyDescriptor) {
        DebugExtensions.MustBeSet(Width);
        SetWidth(null, SetReason.PropertyChanged);
        return;
      }
      if (associatedProperty == HeightPropertyDescriptor) {
        DebugExtensions.MustBeSet(Height);
        SetHeight(null, SetReason.PropertyChanged);
        return;
      }
      
      base.RemoveExpression(child);
    }
    
    
    /// <summary>
    /// Maps an expression to the collection metadata of the property it belongs to, with base as
    /// the fallback.
    /// </summary>
    protected override sealed CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
      PropertyDescriptor associatedProperty = child.AssociatedProperty.AsPropertyDescriptor;
      
      if (associatedProperty == WidthPropertyDescriptor) {
        return WidthCollectionMetadata;
      }
      if (associatedProperty == HeightPropertyDescriptor) {
        return HeightCollectionMetadata;
      }
      return base.GetExpressionCollectionId(child);
    }
    
    #endregion
  
    #region Generated GetRequiredTypes
    
    /// <summary>
    /// Both Width and Height must evaluate to a Number type within the owning ESpace, so for
    /// example a text expression would not match the required types.
    /// </summary>
    public sealed override RequiredTypes GetRequiredExpressionTypes(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty) {
      PropertyDescriptor associatedProperty = exprProperty.AsPropertyDescriptor;
      
      if (associatedProperty == WidthPropertyDescriptor) {
        return new RequiredTypes(OwnerESpace, TypeKind.Number);
      }
      if (associatedProperty == HeightPropertyDescriptor) {
        return new RequiredTypes(OwnerESpace, TypeKind.Number);
      }
      return base.GetRequiredExpressionTypes(exprProperty);
    }
    #endregion
  
    #region Metadata
    /// <summary>
    /// Static model description shared by every Image. The static constructor assigns these in
    /// dependency order: metadata first, then descriptors, then collection metadata.
    /// </summary>
    public static readonly PropertyMetadata ActualImagePropertyMetadata;
    public static readonly PropertyMetadata PreviousActualImageValuePropertyMetadata;
    public static readonly ReferedByNamePropertyDescriptor<TutorialWidgets.Image, AbstractImage> ActualImagePropertyDescriptor;
    public static readonly PreviousValuePropertyDescriptor<TutorialWidgets.Image> PreviousActualImageValuePropertyDescriptor;
    public static readonly PropertyMetadata WidthPropertyMetadata;
    public static readonly PropertyMetadata HeightPropertyMetadata;
    public static readonly ExpressionPropertyDescriptor<TutorialWidgets.Image> WidthPropertyDescriptor;
    public static readonly ExpressionPropertyDescriptor<TutorialWidgets.Image> HeightPropertyDescriptor;
    public static readonly CollectionMetadata WidthCollectionMetadata;
    public static readonly CollectionMetadata HeightCollectionMetadata;
    static Image() {
      // The last argument supplies the image kind singleton for any object that asks for the
      // target kind of this reference.
      ActualImagePropertyMetadata = new PropertyMetadata(
        "ActualImage",
        "Image",
        false,
        "",
        true,
        false, false, false, false, false, false, false, false, false, false, false, false, false,
        obj => AbstractImageKind<ServiceStudio.Model.Image.Kind>.Instance);
      PreviousActualImageValuePropertyMetadata = new PropertyMetadata(
        "PreviousActualImageValue",
        "",
        false,
        "",
        true,
        false, false, false, true, false, true, false, false, false, false, false, false, true,
        null);
      WidthPropertyMetadata = new PropertyMetadata(
        "Width",
        "Width",
        false,
        "",
        true,
        false, false, false, false, false, false, false, false, false, false, false, false, false,
        null);
      HeightPropertyMetadata = new PropertyMetadata(
        "Height",
        "Height",
        false,
        "",
        true,
        false, false, false, false, false, false, false, false, false, false, false, false, false,
        null);
      // Links the ActualImage reference to its previous-value slot by taking both getter and
      // setter pairs. The setter lambda uses the public property, so descriptor writes use reason
      // PropertyChanged.
      ActualImagePropertyDescriptor = new ReferedByNamePropertyDescriptor<TutorialWidgets.Image, AbstractImage>( 
          info: new PropertyDescriptorInfo(
              BridaNia.MetaModel.Enumerations.PropertyType.Reference,
              name: "ActualImage",
              "Image",
              null,
              null,
              false,
              false,
              false,
              true,
              true,
              false,
              false, obj => { return null; },
              null), 
          metadataGetter: obj => ActualImagePropertyMetadata,
          obj => obj.ActualImage,
          (obj, val) => { obj.ActualImage = val; },
          obj => obj.PreviousActualImageValue,
          (obj, val) => { obj.PreviousActualImageValue = val; });
      // Receives ActualImagePropertyDescriptor as an argument, so it has to be built after it.
      // Otherwise it would capture a null.
      PreviousActualImageValuePropertyDescriptor = new PreviousValuePropertyDescriptor<TutorialWidgets.Image>( 
          info: new PropertyDescriptorInfo(
              BridaNia.MetaModel.Enumerations.PropertyType.UnloadedObjectReference,
              name: "PreviousActualImageValue",
              "PreviousActualImageValue",
              null,
              null,
              true,
              false,
              false,
              false,
              false,
              false,
              false, obj => { return null; },
              null), 
          metadataGetter: obj => PreviousActualImageValuePropertyMetadata,
          obj => obj.PreviousActualImageValue,
          ActualImagePropertyDescriptor);
      // Uses collectionIndex CollectionIndex.Width, the same index that AcceptsKindInCollection,
      // TryGetChildCollection and GetExpression compare against. WidthPropertyMetadata is passed
      // by value here, so it must already be assigned.
      WidthPropertyDescriptor = new ExpressionPropertyDescriptor<TutorialWidgets.Image>( 
          info: new PropertyDescriptorInfo(
              BridaNia.MetaModel.Enumerations.PropertyType.Number,
              name: "Width",
              "Width",
              null,
              null,
              false,
              false,
              false,
              true,
              true,
              true,
              false, obj => { return null; },
              null), 
          metadataGetter: obj => WidthPropertyMetadata,
          obj => obj.Width,
          null,
          null,
          collectionIndex: CollectionIndex.Width, 
          WidthPropertyMetadata,
          false);
      // Same shape as the Width descriptor, tied to CollectionIndex.Height.
      HeightPropertyDescriptor = new ExpressionPropertyDescriptor<TutorialWidgets.Image>( 
          info: new PropertyDescriptorInfo(
              BridaNia.MetaModel.Enumerations.PropertyType.Number,
              name: "Height",
              "Height",
              null,
              null,
              false,
              false,
              false,
              true,
              true,
              true,
              false, obj => { return null; },
              null), 
          metadataGetter: obj => HeightPropertyMetadata,
          obj => obj.Height,
          null,
          null,
          collectionIndex: CollectionIndex.Height, 
          HeightPropertyMetadata,
          false);
      // The child kind type is AbstractExpressionKind, which matches the check in
      // AcceptsKindInCollection.
      WidthCollectionMetadata = new CollectionMetadata(
          CollectionIndex.Width,
          "Width",
          false, false, false, true, false, false, false,
          null,
          null,
          false,
          typeof(AbstractExpressionKind),
          false, false, false, false, false, false, false, false, false, false);
      // Height counterpart of WidthCollectionMetadata.
      HeightCollectionMetadata = new CollectionMetadata(
          CollectionIndex.Height,
          "Height",
          false, false, false, true, false, false, false,
          null,
          null,
          false,
          typeof(AbstractExpressionKind),
          false, false, false, false, false, false, false, false, false, false);
    }  
    #endregion
    #region Constructor
    
    /// <summary>
    /// Each typed parent constructor casts its parent to IParent&lt;AbstractTopLevelWidget&gt; and
    /// chains to the general constructor, so all of them end in OnAfterInit.
    /// </summary>
    public Image(ScriptNodes.Task parent) : this((IParent<AbstractTopLevelWidget>)parent) {
    }
    public Image(TutorialWidgets.IfBranch parent) : this((IParent<AbstractTopLevelWidget>)parent) {
    }
    public Image(TutorialWidgets.SubTask parent) : this((IParent<AbstractTopLevelWidget>)parent) {
    }
    public Image(ListItem parent) : this((IParent<AbstractTopLevelWidget>)parent) {
    }
    public Image(TutorialWidgets.AbstractContainer parent) : this((IParent<AbstractTopLevelWidget>)parent) {
    }

    /// <summary>
    /// OnAfterInit runs while holding the write lock, and the finally block releases the lock even
    /// if OnAfterInit throws.
    /// </summary>
    public Image(IParent<AbstractTopLevelWidget> parent) : base(parent) {
      EnterWriteLock();
      try {
      
        OnAfterInit();
      } finally {
        ExitWriteLock();
      }
    }

    /// <summary>
    /// Key-only constructor that just passes the key to the base; it does not run OnAfterInit.
    /// </summary>
    private Image(ObjectKey key) : base (key) {
    }
    
    [ModelAPIConstructor]
    internal Image(IParent<AbstractTopLevelWidget> parent, ObjectKey key) : base (parent, key) {
      
      EnterWriteLock();
      try {
        OnAfterInit();
      } finally {
        ExitWriteLock();
      }
    }
    #endregion
    #region Load/Creation
    /// <summary>
    /// Assigns the four fields directly in the order ActualImage, previous value, Width, Height.
    /// This skips the Set methods, so no referer or named-reference registration, change record or
    /// update notification happens here.
    /// </summary>
    public Image(ServiceStudio.Undo.IUndoDeserializer reader)
      : base(reader) 
    {
      reader.Read(out _actualImage);
      reader.Read(out _previousActualImageValue);
      reader.Read(out _width);
      reader.Read(out _height);
    }
    #endregion
    #region Save
    /// <summary>
    /// Writes the base state first, then each field in the same order, but only when the writer's
    /// ShouldSerialize accepts that property's metadata.
    /// </summary>
    public override void Serialize (ServiceStudio.Serialization.IBinarySerializer writer) 
    {
      base.Serialize(writer);
      if (writer.ShouldSerialize(ActualImagePropertyMetadata)) {
        writer.Write(_actualImage);
      }
      if (writer.ShouldSerialize(PreviousActualImageValuePropertyMetadata)) {
        writer.Write(_previousActualImageValue);
      }
      if (writer.ShouldSerialize(WidthPropertyMetadata)) {
        writer.Write(_width);
      }
      if (writer.ShouldSerialize(HeightPropertyMetadata)) {
        writer.Write(_height);
      }
    }
    #endregion
    #region Xml
    /// <summary>
    /// Reference and previous value are assigned straight to the fields without referer
    /// registration. For each expression, if the loader did not already load it as an element, the
    /// string attribute is applied later through ExecuteDuringLoadOrImport and the public
    /// SetWidth/SetHeight(string).
    /// </summary>
    public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
    {
      base.LoadPropertyAttributes(loader);
      _actualImage = loader.LoadReference<AbstractImage>(this, ActualImagePropertyMetadata);
      _previousActualImageValue = loader.GetPreviousValue(PreviousActualImageValuePropertyMetadata);
      if (!loader.LoadExpressionOrSQLExpressionAsElement(WidthPropertyMetadata)) {
        ExecuteDuringLoadOrImport(() => {SetWidth(loader.GetString(WidthPropertyMetadata)); });
      }
      if (!loader.LoadExpressionOrSQLExpressionAsElement(HeightPropertyMetadata)) {
        ExecuteDuringLoadOrImport(() => {SetHeight(loader.GetString(HeightPropertyMetadata)); });
      }
    }
    #endregion
  }
  
  public sealed partial class IfBranch : AbstractTutorialWidget, ServiceStudio.Model.Interfaces.ITopLevelTutorialWidgetParent, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IIfBranchWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IExpandableWidget
  {
    /// <summary>
    /// Static caches, so every IfBranch shares one set of descriptor lists.
    /// </summary>
    private static List<IPropertyDescriptor> specificProperties;
    private static List<IPropertyDescriptor> inheritedProperties;
    private static List<IPropertyDescriptor> propertyCollection;
    #region Property Collection
    /// <summary>
    /// Holds a single wrapper descriptor for the ChildWidgets collection, created on the first read
    /// and then reused.
    /// </summary>
    protected override List<IPropertyDescriptor> SpecificPropertyCollection { get {
      if (specificProperties == null) {
        specificProperties  = new List<IPropertyDescriptor>() { (IPropertyDescriptor) new ChildrenWrapperPropertyDescriptor(ChildWidgetsCollectionMetadata.CollectionIndex, "ChildWidgets") };;
      }
      return specificProperties;
    } }
    
    
    /// <summary>
    /// Builds the shared list once under a lock on the IfBranch type. inheritedProperties is
    /// created empty here, so the list starts as just the ChildWidgets wrapper before
    /// CustomizePropertiesOrder reorders it.
    /// </summary>
    protected override List<IPropertyDescriptor> PropertyCollection {
      get {
        lock (typeof(IfBranch)) {
          if (inheritedProperties == null) {
            inheritedProperties = new List<IPropertyDescriptor>();
          }
          if (propertyCollection == null) {
            propertyCollection = new List<IPropertyDescriptor>();
            propertyCollection.AddRange(inheritedProperties);
            propertyCollection.AddRange(SpecificPropertyCollection);
            CustomizePropertiesOrder(propertyCollection);
          }
          return propertyCollection;
        }
      }
    }
    #endregion
  
    #region Condition 'Branch'

    /// <summary>
    /// True only when this branch is the parent's TrueBranch; any other branch of the same parent
    /// reads as false. Parent must be set before this is read.
    /// </summary>
    public bool Branch {
      get {
        return this == Parent.TrueBranch;
      }
    }
    #endregion
    #region Generated WidgetProperties
    
    /// <summary>
    /// Exposes the parent through the IIfBranchWidget view as an IIfWidget.
    /// </summary>
    IIfWidget IIfBranchWidget.Parent {
      get {
        return Parent;
      }
    }
    /// <summary>
    /// Picks the icon from Branch: True.ico for the true branch and False.ico otherwise.
    /// </summary>
    public override ServiceStudio.Model.Icon Icon {
      get {
        if (!Branch) {
          return "ServiceStudio.Framework/Images/False.ico".ToIcon();
        }
        return "ServiceStudio.Framework/Images/True.ico".ToIcon();
      }
    }
    
    /// <summary>
    /// A branch counts as empty when its ChildWidgets collection has no items.
    /// </summary>
    bool IIfBranchWidget.IsEmpty {
      get {
        return ChildWidgets.IsEmpty();
      }
    }
    /// <summary>
    /// Forwards to the IsExpanded() extension for this widget.
    /// </summary>
    bool IExpandableWidget.IsExpanded {
      get {
        return this.IsExpanded();
      }
    }
    
    /// <summary>
    /// The parent is the owner that controls expansion for this branch.
    /// </summary>
    IWidgetWithDesignMode IExpandableWidget.ExpandingOwner {
      get {
        return Parent;
      }
    }
    #endregion
  }
  }
}
