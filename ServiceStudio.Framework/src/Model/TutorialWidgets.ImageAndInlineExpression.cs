/*
 * Defines two tutorial widgets: Image, which holds a reference to an image object plus width and
 * height expressions, and InlineExpression, which holds one text-typed value expression plus a
 * style and an example string. Image saves and loads width and height either as XML attributes or
 * as child elements, following what the serializer asks for. When its image reference cannot be
 * resolved, Image keeps it as a PreviousValue and restores it later by name through Rebind or
 * during refresh. Its merge methods copy values from the matched foreign Image. InlineExpression's
 * setters take a write lock, record an undo field change, assign the field and then raise a
 * property update; its Value expression is exposed as a single-slot child collection.
 */
namespace ServiceStudio.Model
{

  public static partial class TutorialWidgets
  {
    
    
    public sealed partial class Image : ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IImageWidget, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName
    {
      /// <summary>
      /// Shared by every Image instance because it is static. SpecificPropertyCollection fills it
      /// once, on first use, with the image, width and height descriptors in that order.
      /// </summary>
      private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
      /// <summary>
      /// Created empty under the type lock in PropertyCollection. Its contents are copied in ahead
      /// of the specific properties when the combined list is built.
      /// </summary>
      private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
      /// <summary>
      /// The combined, reordered descriptor list. PropertyCollection builds it once under the type
      /// lock and then returns the same instance on every call.
      /// </summary>
      private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
      /// <summary>
      /// Writes the properties that are stored as XML attributes. SaveChildren writes the ones that
      /// go out as elements. The image reference is handed to SaveReference together with the
      /// previous-value metadata; the argument is simply the field, which is null when no image is
      /// set.
      /// </summary>
      public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
      {
        base.SavePropertyAttributes(saver);
        if ((saver.ShouldSave(this, ActualImagePropertyMetadata)))
        {
          saver.SaveReference(this, ActualImagePropertyMetadata, PreviousActualImageValuePropertyMetadata, _actualImage != null ? _actualImage : null);
        }
        // The stored previous value is written only while there is no live image. For example, if
        // both _actualImage and _previousActualImageValue are set, only the reference above is
        // saved.
        if ((saver.ShouldSave(this, PreviousActualImageValuePropertyMetadata) && _previousActualImageValue != null && _actualImage == null))
        {
          saver.AddAttribute(PreviousActualImageValuePropertyMetadata, _previousActualImageValue);
        }
        // This is the opposite branch of the test that SaveChildren makes. For a given serializer
        // answer, width is written either as an attribute here or as a child element there, never
        // both. Height below follows the same rule.
        if ((! saver.SaveExpressionOrSQLExpressionAsElement(WidthPropertyMetadata)))
        {
          if ((saver.ShouldSave(this, WidthPropertyMetadata)))
          {
            saver.AddAttribute(WidthPropertyMetadata, _width);
          }
        }
        if ((! saver.SaveExpressionOrSQLExpressionAsElement(HeightPropertyMetadata)))
        {
          if ((saver.ShouldSave(this, HeightPropertyMetadata)))
          {
            saver.AddAttribute(HeightPropertyMetadata, _height);
          }
        }
      }
      
      /// <summary>
      /// Mirrors SaveChildren. When the loader reports that width or height was stored as an
      /// element, the matching child collection is loaded through the descriptor's collection
      /// index.
      /// </summary>
      protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
      {
        base.InnerLoadChildren(loader);
        if (loader.LoadExpressionOrSQLExpressionAsElement(WidthPropertyMetadata))
        {
          loader.LoadChildren(this, WidthPropertyDescriptor.CollectionIndex);
        }
        if (loader.LoadExpressionOrSQLExpressionAsElement(HeightPropertyMetadata))
        {
          loader.LoadChildren(this, HeightPropertyDescriptor.CollectionIndex);
        }
      }
      
      /// <summary>
      /// Writes width and height as child elements only when the serializer asks for element form
      /// and ShouldSave agrees. These are the cases SavePropertyAttributes skipped.
      /// </summary>
      public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
      {
        base.SaveChildren(saver);
        if (saver.SaveExpressionOrSQLExpressionAsElement(WidthPropertyMetadata))
        {
          if ((saver.ShouldSave(this, WidthPropertyMetadata)))
          {
            saver.SaveChild(WidthPropertyMetadata, WidthPropertyDescriptor.CollectionIndex, this.Width);
          }
        }
        if (saver.SaveExpressionOrSQLExpressionAsElement(HeightPropertyMetadata))
        {
          if ((saver.ShouldSave(this, HeightPropertyMetadata)))
          {
            saver.SaveChild(HeightPropertyMetadata, HeightPropertyDescriptor.CollectionIndex, this.Height);
          }
        }
      }
      
      /// <summary>
      /// When the replaced object is the current image, the replacement is cast with as. A
      /// replacement that is not an AbstractImage therefore clears the image. The change goes
      /// through SetActualImage with the ReferenceReplaced reason.
      /// </summary>
      public override void ReplaceReferences(ServiceStudio.Model.AbstractObject previousObject, ServiceStudio.Model.AbstractObject newObject)
      {
        base.ReplaceReferences(previousObject, newObject);
        if (_actualImage != null && previousObject == _actualImage)
        {
          ServiceStudio.Model.AbstractImage newObj = (ServiceStudio.Model.AbstractImage)(newObject as ServiceStudio.Model.AbstractImage);
          SetActualImage(newObj, ServiceStudio.Model.SetReason.ReferenceReplaced);
        }
      }
      
      public override void CleanupReferences(ServiceStudio.Model.AbstractObject previousObject)
      {
        base.CleanupReferences(previousObject);
        // Requires that the owning ESpace is not tracking changes, because the field is cleared
        // directly below rather than through SetActualImage.
        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(this.OwnerESpace.TrackChanges);
        if (_actualImage != null && previousObject == _actualImage)
        {
          _actualImage = (ServiceStudio.Model.AbstractImage)null;
        }
      }
      
      /// <summary>
      /// Yields the base class's referenced objects first, then the image if one is set. A widget
      /// with no image adds nothing.
      /// </summary>
      public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.AbstractObject> ReferedObjects
      {
        get
        {
          foreach (ServiceStudio.Model.AbstractObject obj in base.ReferedObjects)
          {
            yield return obj;
          }
          if (_actualImage != null)
          {
            yield return _actualImage;
          }
        }
      }
      /// <summary>
      /// Returns false only when renamedObj's Name matches the stored PreviousName, ignoring case,
      /// but it cannot be used: it is not an AbstractImage, its reference name differs, or the
      /// descriptor or rebind check rejects it. Otherwise it returns true, including when there is
      /// no previous value. For example, if PreviousName is "Logo" and an AbstractImage named
      /// "logo" arrives with a matching reference name and passes both checks, ActualImage is set,
      /// the previous value is cleared and the result is true.
      /// </summary>
      bool ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.Rebind(ServiceStudio.Model.Interfaces.IReferedByName renamedObj)
      {
        bool result = true;
        // There are two separate name checks. The name that GetNameUsedInReference gives for the
        // object from this widget is compared with PreviousNameUsedInReference. The object's own
        // Name is compared with PreviousName.
        string nameUsedInReference = ((ServiceStudio.Model.Interfaces.IObject)renamedObj).AsAbstractObject.GetNameUsedInReference(this);
        string renamedObjLastName = ((ServiceStudio.Model.Interfaces.IObject)renamedObj).AsAbstractObject.Name;
        if (this.PreviousActualImageValue != null && BridaNia.RuntimeCommon.StringUtils.EqualsIgnoreCase(renamedObjLastName, this.PreviousActualImageValue.PreviousName))
        {
          ServiceStudio.Model.AbstractImage asActualImage = renamedObj as ServiceStudio.Model.AbstractImage;
          if (asActualImage == null)
          {
            result = false;
          }
          else
          {
            if (BridaNia.RuntimeCommon.StringUtils.EqualsIgnoreCase(nameUsedInReference, this.PreviousActualImageValue.PreviousNameUsedInReference) && ActualImagePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(ActualImagePropertyDescriptor, renamedObj))
            {
              this.ActualImage = asActualImage;
              this.PreviousActualImageValue = null;
            }
            else
            {
              result = false;
            }
          }
        }
        return result;
      }
      /// <summary>
      /// Yields at most one name: the PreviousName of the unresolved image reference. It yields
      /// nothing while no previous value is stored.
      /// </summary>
      System.Collections.Generic.IEnumerable<string> ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames
      {
        get
        {
          if (this.PreviousActualImageValue != null)
          {
            yield return this.PreviousActualImageValue.PreviousName;
          }
        }
      }
      [System.Diagnostics.DebuggerNonUserCode()]
      public sealed override void Accept(ServiceStudio.Model.WidgetVisitor visitor)
      {
        visitor.Visit(this);
      }
      
      /// <summary>
      /// Double dispatch: the visitor's Image-specific OnEnter and OnExit overloads are chosen
      /// here.
      /// </summary>
      protected override ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(ServiceStudio.Model.RecursiveWidgetVisitor visitor)
      {
        return visitor.OnEnter(this);
      }
      
      protected override void CallOnExitOfVisitor(ServiceStudio.Model.RecursiveWidgetVisitor visitor)
      {
        visitor.OnExit(this);
      }
      [System.Diagnostics.DebuggerNonUserCode()]
      public string HtmlTag
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return "img";
        }
      }
      /// <summary>
      /// Returns the shared empty array, so the image contributes no CSS class names.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode()]
      public string[] CssClasses
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return BridaNia.RuntimeCommon.EmptyArray<string>.Instance;
        }
      }
      /// <summary>
      /// Turns the width and height preview texts into CSS entries in the dictionary. A null
      /// preview text is replaced with an empty string before parsing.
      /// </summary>
      public void GetCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
      {
        ServiceStudio.Model.HtmlModel.CssParser.ParseWidth(global::ServiceStudio.Model.WidgetExtensions.TryGetPreviewText(this.Width, true) ?? "", dictionary);
        ServiceStudio.Model.HtmlModel.CssParser.ParseHeight(global::ServiceStudio.Model.WidgetExtensions.TryGetPreviewText(this.Height, true) ?? "", dictionary);
      }
      /// <summary>
      /// Image passes no CSS properties down to inherited styles, so this adds nothing.
      /// </summary>
      public void GetInheritedCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
      {
      }
      
      /// <summary>
      /// Runs after the base class's events. It raises OnPropertyUpdate for each of the four Image
      /// properties that the merge reported as set.
      /// </summary>
      protected override void CallEventsForMergedProperties(System.Func<ServiceStudio.Model.PropertyMetadata, bool> wasSet)
      {
        base.CallEventsForMergedProperties(wasSet);
        if (wasSet(ActualImagePropertyMetadata))
        {
          this.OnPropertyUpdate(ActualImagePropertyMetadata);
        }
        if (wasSet(PreviousActualImageValuePropertyMetadata))
        {
          this.OnPropertyUpdate(PreviousActualImageValuePropertyMetadata);
        }
        if (wasSet(WidthPropertyMetadata))
        {
          this.OnPropertyUpdate(WidthPropertyMetadata);
        }
        if (wasSet(HeightPropertyMetadata))
        {
          this.OnPropertyUpdate(HeightPropertyMetadata);
        }
      }
      
      /// <summary>
      /// Casts Match.ForeignObject to Image without a check, so the match must pair this widget
      /// with an Image. The previous value is merged before the image reference because the
      /// reference step may overwrite PreviousActualImageValue. Merging the previous value
      /// afterwards would discard that update.
      /// </summary>
      internal override void MergeRegularProperties(System.Collections.Generic.HashSet<ServiceStudio.Model.PropertyMetadata> skippedProperties)
      {
        base.MergeRegularProperties(skippedProperties);
        ServiceStudio.Model.TutorialWidgets.Image foreignImage = (ServiceStudio.Model.TutorialWidgets.Image)this.Match.ForeignObject;
        if (ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match, PreviousActualImageValuePropertyMetadata))
        {
          skippedProperties.Add(PreviousActualImageValuePropertyMetadata);
        }
        else
        {
          this.SetPreviousActualImageValue(foreignImage.PreviousActualImageValue, ServiceStudio.Model.SetReason.Merge);
        }
        if (ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match, ActualImagePropertyMetadata))
        {
          skippedProperties.Add(ActualImagePropertyMetadata);
        }
        else
        {
          ServiceStudio.Model.AbstractImage foreignValue = foreignImage.ActualImage;
          // Maps the foreign image to its local counterpart through the match tree. A null foreign
          // image maps straight to null.
          ServiceStudio.Model.AbstractImage matchedValue = foreignValue != null ? (ServiceStudio.Model.AbstractImage)this.MatchTree.ForeignToLocal(foreignValue) : null;
          // A local counterpart that is a zombie counts as missing.
          if (matchedValue != null && matchedValue.IsZombie)
          {
            matchedValue = null;
          }
          // The foreign image exists but has no live local counterpart. It is kept as a
          // PreviousValue so it can be rebound by name, and the image itself is then set to null.
          if (matchedValue == null && foreignValue != null)
          {
            this.PreviousActualImageValue = new ServiceStudio.Model.PreviousValue(this, foreignValue);
          }
          this.SetActualImage(matchedValue, ServiceStudio.Model.SetReason.Merge);
        }
      }
      
      /// <summary>
      /// Copies the width and height expressions from the foreign Image with SetExpression, mapping
      /// the objects they reference to local ones through MatchTree.ForeignToLocal.
      /// </summary>
      internal override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<ServiceStudio.Model.PropertyMetadata> skippedProperties)
      {
        base.MergeExpressionsAndSQLExpressions(skippedProperties);
        ServiceStudio.Model.TutorialWidgets.Image foreignImage = (ServiceStudio.Model.TutorialWidgets.Image)this.Match.ForeignObject;
        if (ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match, WidthPropertyMetadata, foreignImage?.Width))
        {
          skippedProperties.Add(WidthPropertyMetadata);
        }
        else
        {
          ServiceStudio.Expressions.AbstractExpression.SetExpression(this, WidthPropertyDescriptor, foreignImage.Width, obj => this.MatchTree.ForeignToLocal(obj));
          if (foreignImage.Width != null)
          {
            // The local copy takes over the foreign expression's Match, and LocalObject is pointed
            // at the copy, so the match links the foreign expression to this widget's expression.
            this.Width.Match = foreignImage.Width.Match;
            this.Width.Match.LocalObject = this.Width;
          }
        }
        if (ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match, HeightPropertyMetadata, foreignImage?.Height))
        {
          skippedProperties.Add(HeightPropertyMetadata);
        }
        else
        {
          ServiceStudio.Expressions.AbstractExpression.SetExpression(this, HeightPropertyDescriptor, foreignImage.Height, obj => this.MatchTree.ForeignToLocal(obj));
          if (foreignImage.Height != null)
          {
            this.Height.Match = foreignImage.Height.Match;
            this.Height.Match.LocalObject = this.Height;
          }
        }
      }
      
      /// <summary>
      /// Visits the width or height text resources only when the expression exists and the kind
      /// reports translation resources for the property named "Width" or "Height".
      /// </summary>
      internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action)
      {
        base.ApplyToTextResources(action);
        if (this.Width != null && this.AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "Width", this.Width))
        {
          this.Width.ApplyToTextResources(action);
        }
        if (this.Height != null && this.AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "Height", this.Height))
        {
          this.Height.ApplyToTextResources(action);
        }
      }
      
      /// <summary>
      /// Wraps this image in an ImageScopeEntry that carries the parent entry and the context
      /// object.
      /// </summary>
      public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, ServiceStudio.Model.AbstractObject context)
      {
        return new ServiceStudio.Model.TutorialWidgets.Image.ImageScopeEntry(parent, context, this);
      }
      
      protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
      {
        return new ServiceStudio.Model.TutorialWidgets.Image.ImageScopeCache(this);
      }
      
      /// <summary>
      /// Any change to the image, width or height increases the preview generation of this widget
      /// and of its referers.
      /// </summary>
      protected override void InnerRefreshState(ServiceStudio.Model.RefreshReason reason, System.Func<ServiceStudio.Model.PropertyMetadata, bool> wasSet, System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
      {
        base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        if (wasSet(ActualImagePropertyMetadata) || wasSet(WidthPropertyMetadata) || wasSet(HeightPropertyMetadata))
        {
          this.IncreasePreviewGeneration(ServiceStudio.Model.ContentObjectChangeType.Self);
          this.IncreaseReferersPreviewGeneration();
        }
        // Runs only after an import or a merge, and only for a live widget that still holds a
        // previous value. A valid current image makes the previous value redundant. Otherwise the
        // image is looked up from the previous value. If it is found, the previous value is
        // cleared; if not, it is registered with the ESpace as a named reference.
        if (reason == ServiceStudio.Model.RefreshReason.ImportedObject || reason == ServiceStudio.Model.RefreshReason.MergedObject)
        {
          if (this.PreviousActualImageValue != null && ! this.IsZombie)
          {
            if (this.ActualImage != null)
            {
              if (ActualImagePropertyDescriptor.IsValid(this, this.ActualImage))
              {
                this.PreviousActualImageValue = null;
              }
              else
              {
                this.ActualImage = (ServiceStudio.Model.AbstractImage)ActualImagePropertyDescriptor.GetValueByPreviousValue(this, this.PreviousActualImageValue);
                if (this.ActualImage == null)
                {
                  this.OwnerESpace.RegisterNamedReference(this, this.PreviousActualImageValue);
                }
                else
                {
                  this.PreviousActualImageValue = null;
                }
              }
            }
            else
            {
              this.ActualImage = (ServiceStudio.Model.AbstractImage)ActualImagePropertyDescriptor.GetValueByPreviousValue(this, this.PreviousActualImageValue);
              if (this.ActualImage == null)
              {
                this.OwnerESpace.RegisterNamedReference(this, this.PreviousActualImageValue);
              }
              else
              {
                this.PreviousActualImageValue = null;
              }
            }
          }
        }
        // Runs after every import or merge refresh, whether or not a previous value was resolved
        // above.
        if (reason == ServiceStudio.Model.RefreshReason.ImportedObject || reason == ServiceStudio.Model.RefreshReason.MergedObject)
        {
          ActualImagePropertyDescriptor.CoerceValueAndKeepPrevious(this);
        }
      }
      
      /// <summary>
      /// Builds the list lazily and caches it in the static field. Inside PropertyCollection this
      /// runs under the type lock.
      /// </summary>
      protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
      {
        get
        {
          if (specificProperties == null)
          {
            specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>()
            {
              ActualImagePropertyDescriptor,
              WidthPropertyDescriptor,
              HeightPropertyDescriptor
            };
          }
          return specificProperties;
        }
      }
      
      /// <summary>
      /// Locks on the Image type object so the shared static lists are built only once across
      /// threads. The result is the inherited properties followed by the image, width and height
      /// descriptors, reordered once by CustomizePropertiesOrder. Every caller gets the same list
      /// instance.
      /// </summary>
      protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
      {
        get
        {
          lock (typeof(ServiceStudio.Model.TutorialWidgets.Image))
          {
            if (inheritedProperties == null)
            {
              inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
            }
            if (propertyCollection == null)
            {
              propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
              propertyCollection.AddRange(inheritedProperties);
              propertyCollection.AddRange(this.SpecificPropertyCollection);
              this.CustomizePropertiesOrder(propertyCollection);
            }
            return propertyCollection;
          }
        }
      }
      /// <summary>
      /// Image exposes no style through IImageWidget.
      /// </summary>
      string ServiceStudio.Model.Interfaces.IImageWidget.Style
      {
        get
        {
          return null;
        }
      }
    }
    
    
    public sealed partial class InlineExpression : ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IInlineExpressionWidget
    {
      /// <summary>
      /// A per-instance cache of the descriptor array that the Properties getter fills on first
      /// read.
      /// </summary>
      private System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
      /// <summary>
      /// The single expression in the Value child collection. It is assigned only through the
      /// private SetValue.
      /// </summary>
      private ServiceStudio.Expressions.AbstractExpression _value;
      /// <summary>
      /// Backing field for Style; it changes only through SetStyle.
      /// </summary>
      private BridaNia.Model.Implementation.Enumerations.TutorialStyle _style;
      /// <summary>
      /// Holds the example text as normalized by SetExample.
      /// </summary>
      private string _example;
      public sealed override ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind
      {
        get
        {
          // Every InlineExpression shares the same kind singleton for its Kind type.
          return ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidgetKind<ServiceStudio.Model.TutorialWidgets.InlineExpression.Kind>.Instance;
        }
      }
      
      /// <summary>
      /// Does nothing when the same reference is passed. Otherwise, under the write lock, the
      /// change is recorded with CreateChangeField using the field's getter and setter before the
      /// new value is assigned. Unlike SetStyle and SetExample, the property update is skipped
      /// whenever SkipPropertyUpdate says so for the value.
      /// </summary>
      private void SetValue(ServiceStudio.Expressions.AbstractExpression value, ServiceStudio.Model.SetReason reason)
      {
        if ((_value != value))
        {
          this.EnterWriteLock();
          try
          {
            ServiceStudio.Undo.Operations.CreateChangeField<ServiceStudio.Model.TutorialWidgets.InlineExpression, ServiceStudio.Expressions.AbstractExpression>(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
            _value = value;
            if ((! this.SkipPropertyUpdate(value)))
            {
              OnPropertyUpdate(ValuePropertyMetadata);
            }
          }
          finally
          {
            // Releases the lock even when recording the change or the update throws.
            this.ExitWriteLock();
          }
        }
      }
      
      /// <summary>
      /// Same pattern as SetValue, except that the property update is always raised once the value
      /// differs.
      /// </summary>
      private void SetStyle(BridaNia.Model.Implementation.Enumerations.TutorialStyle value, ServiceStudio.Model.SetReason reason)
      {
        if ((_style != value))
        {
          this.EnterWriteLock();
          try
          {
            ServiceStudio.Undo.Operations.CreateChangeField<ServiceStudio.Model.TutorialWidgets.InlineExpression, BridaNia.Model.Implementation.Enumerations.TutorialStyle>(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
            _style = value;
            OnPropertyUpdate(StylePropertyMetadata);
          }
          finally
          {
            this.ExitWriteLock();
          }
        }
      }
      
      /// <summary>
      /// Normalizes the text before the equality test. A value that equals the stored one after
      /// normalization creates no undo entry and raises no update.
      /// </summary>
      private void SetExample(string value, ServiceStudio.Model.SetReason reason)
      {
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        
        if ((_example != value))
        {
          this.EnterWriteLock();
          try
          {
            ServiceStudio.Undo.Operations.CreateChangeField<ServiceStudio.Model.TutorialWidgets.InlineExpression, string>(this, _exampleGetter, _exampleSetter, ExamplePropertyDescriptor.PropertyCSharpType);
            _example = value;
            OnPropertyUpdate(ExamplePropertyMetadata);
          }
          finally
          {
            this.ExitWriteLock();
          }
        }
      }
      
      /// <summary>
      /// The setter always uses the PropertyChanged reason.
      /// </summary>
      public BridaNia.Model.Implementation.Enumerations.TutorialStyle Style
      {
        get
        {
          return _style;
        }
        
        set
        {
          SetStyle(value, ServiceStudio.Model.SetReason.PropertyChanged);
        }
      }
      
      public string Example
      {
        get
        {
          return _example;
        }
        
        set
        {
          SetExample(value, ServiceStudio.Model.SetReason.PropertyChanged);
        }
      }
      
      [System.Diagnostics.DebuggerNonUserCode()]
      public sealed override void Accept(ServiceStudio.Model.Visitor visitor)
      {
        visitor.Visit(this);
      }
      
      [System.Diagnostics.DebuggerNonUserCode()]
      protected sealed override ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(ServiceStudio.Model.RecursiveVisitor visitor)
      {
        return visitor.OnEnter(this);
      }
      
      [System.Diagnostics.DebuggerNonUserCode()]
      protected sealed override void CallOnExitOfVisitor(ServiceStudio.Model.RecursiveVisitor visitor)
      {
        visitor.OnExit(this);
      }
      
      /// <summary>
      /// Built once per instance as an array: the base descriptors first, then Value, Style and
      /// Example.
      /// </summary>
      public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
      {
        get
        {
          if (properties == null)
          {
            properties = System.Linq.Enumerable.ToArray(BridaNia.RuntimeCommon.CollectionsExtensions.Concat<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor>(base.Properties, ValuePropertyDescriptor, StylePropertyDescriptor, ExamplePropertyDescriptor));
          }
          return properties;
        }
      }
      
      /// <summary>
      /// Compares names with ==, so the match is case-sensitive. This class's three descriptors are
      /// checked before the base lookup.
      /// </summary>
      public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
      {
        if (name == ValuePropertyDescriptor.Name)
        {
          return ValuePropertyDescriptor;
        }
        else if (name == StylePropertyDescriptor.Name)
        {
          return StylePropertyDescriptor;
        }
        else if (name == ExamplePropertyDescriptor.Name)
        {
          return ExamplePropertyDescriptor;
        }
        return base.GetPropertyByName(name);
      }
      
      /// <summary>
      /// Beyond the base checks, only the Value descriptor is validated; Style and Example are not
      /// checked here.
      /// </summary>
      protected override void ValidateProperties(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage)
      {
        base.ValidateProperties(addMessage);
        ValuePropertyDescriptor.Validate(this, addMessage);
      }
      
      /// <summary>
      /// This is an iterator, so nothing runs until it is enumerated. For IIntermediateObject it
      /// yields only the metadata collection. For any other type it yields nothing and passes the
      /// type to CheckIfTypeIsInTypesForESpaceElementSelector.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode()]
      public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
      {
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
        {
          yield return ServiceStudio.Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;
          yield break;
        }
        ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }
      
      /// <summary>
      /// Behaves exactly like GetCollectionsThatMayHaveChildrenOfType, including running only when
      /// enumerated.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode()]
      public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
      {
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
        {
          yield return ServiceStudio.Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;
          yield break;
        }
        ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }
      
      /// <summary>
      /// Yields the text resources, metadata and value collections, in that order.
      /// </summary>
      public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> ChildCollections
      {
        get
        {
          yield return ServiceStudio.Model.AbstractObject.TextResourcesCollectionMetadata;
          yield return ServiceStudio.Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;
          yield return ValueCollectionMetadata;
        }
      }
      
      /// <summary>
      /// The value collection accepts only expression kinds that report themselves allowed in this
      /// widget. Other collections defer to the base.
      /// </summary>
      public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, ServiceStudio.Model.AbstractObjectKind childKind)
      {
        if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
        {
          return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
        }
        else
        {
          return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
      }
      
      protected override global::ServiceStudio.Model.ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
      {
        if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
        {
          // Exposes the single Value expression as a sequence for the value collection index.
          return global::ServiceStudio.Model.Collections.ToSSSequence<ServiceStudio.Expressions.AbstractExpression>(this.Value);
        }
        else
        {
          return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }
      }
      
      /// <summary>
      /// The value collection is empty exactly when Value is null.
      /// </summary>
      public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
      {
        if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
        {
          return this.Value == null;
        }
        else
        {
          return base.ChildCollectionIsEmpty(collectionIndex);
        }
      }
      /// <summary>
      /// Read-only. Value changes through SetValue(string) or through AddExpression and
      /// RemoveExpression.
      /// </summary>
      public ServiceStudio.Expressions.AbstractExpression Value
      {
        get
        {
          return _value;
        }
      }
      
      /// <summary>
      /// Hands the text to SetExpression together with ValuePropertyDescriptor, which decides how
      /// the expression is stored.
      /// </summary>
      public void SetValue(string value)
      {
        ServiceStudio.Expressions.AbstractExpression.SetExpression(this, ValuePropertyDescriptor, value);
      }
      
      /// <summary>
      /// Value is the only expression collection that this widget declares.
      /// </summary>
      public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> Expressions
      {
        get
        {
          yield return ValueCollectionMetadata;
        }
      }
      
      public sealed override ServiceStudio.Expressions.AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
      {
        if (expressionIndex == ValuePropertyDescriptor.CollectionIndex)
        {
          return this.Value;
        }
        else
        {
          return base.GetExpression(expressionIndex);
        }
      }
      
      /// <summary>
      /// Routes a child by its associated property. The Value slot holds one expression, so it must
      /// be empty before the child is set; OnAfterChildAdded then runs after the assignment.
      /// </summary>
      protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child)
      {
        if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
        {
          global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(this.Value);
          SetValue(child, ServiceStudio.Model.SetReason.PropertyChanged);
          OnAfterChildAdded(child);
        }
        else
        {
          base.AddExpression(child);
        }
      }
      
      /// <summary>
      /// Requires a current Value and clears it to null. No after-removal hook is called here.
      /// </summary>
      protected sealed override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child)
      {
        if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
        {
          global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(this.Value);
          SetValue((ServiceStudio.Expressions.AbstractExpression)null, ServiceStudio.Model.SetReason.PropertyChanged);
        }
        else
        {
          base.RemoveExpression(child);
        }
      }
      
      /// <summary>
      /// Maps a Value expression to ValueCollectionMetadata; any other expression is resolved by
      /// the base.
      /// </summary>
      protected sealed override ServiceStudio.Model.CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child)
      {
        if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
        {
          return ValueCollectionMetadata;
        }
        return base.GetExpressionCollectionId(child);
      }
      
      /// <summary>
      /// Value must evaluate to Text, with the required types resolved against the owning ESpace.
      /// </summary>
      public sealed override ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty)
      {
        ServiceStudio.Expressions.RequiredTypes result;
        if (exprProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
        {
          result = new ServiceStudio.Expressions.RequiredTypes(this.OwnerESpace, BridaNia.RuntimeCommon.TypeKind.Text);
        }
        else
        {
          result = base.GetRequiredExpressionTypes(exprProperty);
        }
        return result;
      }
      
      /// <summary>
      /// Mandatory-value messages for Value come from its descriptor; other expression properties
      /// defer to the base.
      /// </summary>
      public sealed override void ValidateMandatoryOfExpression(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty, System.Action<ServiceStudio.Verify.VerifyMessage> addMessage)
      {
        if (exprProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
        {
          ValuePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
        }
        else
        {
          base.ValidateMandatoryOfExpression(exprProperty, addMessage);
        }
      }
      /// <summary>
      /// Bold is reported as the default style value.
      /// </summary>
      public BridaNia.Model.Implementation.Enumerations.TutorialStyle StyleDefaultValue
      {
        get
        {
          return BridaNia.Model.Implementation.Enumerations.TutorialStyle.Bold;
        }
      }
    }
  }
}
