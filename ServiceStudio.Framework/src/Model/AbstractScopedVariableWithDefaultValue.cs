/*
 * Gives a scoped variable an optional default value, held as a single expression child, and
 * connects that value to the model's property, persistence, merge, validation and text-resource
 * machinery. The static constructor builds the metadata and descriptor that every other member
 * compares against to recognise the default value. AddExpression and RemoveExpression reach the
 * private SetDefaultValue, which takes the write lock, records a field change through the getter
 * and setter delegates, assigns the field and raises a property update. XML persistence stores the
 * value either as an attribute or as a child element, as the serializer decides, while binary
 * serialization writes the field directly. The property lists are built lazily and cached, per
 * instance for Properties and in static fields for the descriptor collections.
 */
#nullable disable
namespace ServiceStudio.Model
{
  using BridaNia.ObjectKeys;
  using BridaNia.RuntimeCommon;
  using ServiceStudio.CopyPaste;
  using ServiceStudio.DragDrop;
  using ServiceStudio.Expressions;
  using ServiceStudio.Import;
  using ServiceStudio.Merge;
  using ServiceStudio.Model.Interfaces;
  using ServiceStudio.ModelFeatures;
  using ServiceStudio.PluginAPI.Commands;
  using ServiceStudio.PluginAPI.DragDrop;
  using ServiceStudio.Serialization;
  using ServiceStudio.Undo;
  using ServiceStudio.Verify;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Runtime;
  using System.Text;

  public static partial class Variables
  {
    public abstract partial class AbstractScopedVariableWithDefaultValue : AbstractScopedVariable, Interfaces.IObjectWithDefaultValue
    {
      /// <summary>
      /// Backing field for DefaultValue. Null means there is no default value, which
      /// ChildCollectionIsEmpty reports as an empty collection for the default value's collection
      /// index.
      /// </summary>
      private AbstractExpression _defaultValue;
      /// <summary>
      /// Paired with _defaultValueSetter and handed to Operations.CreateChangeField, so the change
      /// operation can read and write this field on a given instance without reflection.
      /// </summary>
      private static readonly Func<AbstractScopedVariableWithDefaultValue, AbstractExpression> _defaultValueGetter;
      private static readonly Action<AbstractScopedVariableWithDefaultValue, AbstractExpression> _defaultValueSetter;
      public static readonly PropertyMetadata DefaultValuePropertyMetadata;
      public static readonly CollectionMetadata DefaultValueCollectionMetadata;
      public static readonly PropertyDescriptors.DefaultValuePropertyDescriptor<AbstractScopedVariableWithDefaultValue> DefaultValuePropertyDescriptor;
      /// <summary>
      /// Per-instance cache filled on the first read of Properties. It is a snapshot, so later
      /// changes to base.Properties are not reflected.
      /// </summary>
      private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
      /// <summary>
      /// Static caches shared by every instance. PropertyCollection builds them once under a lock
      /// on the type, and the built list is then returned for all later calls.
      /// </summary>
      private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
      private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
      private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
      /// <summary>
      /// Builds the default value's metadata, collection metadata and descriptor. The metadata is
      /// created first because the descriptor constructor receives it directly as its last
      /// argument, and a lambda also returns it later. The accessor reads the public DefaultValue
      /// property, and the descriptor and the collection metadata share
      /// CollectionIndex.DefaultValue. That shared index is how the collection-index overrides
      /// below recognise the default value.
      /// </summary>
      static AbstractScopedVariableWithDefaultValue()
      {
        DefaultValuePropertyMetadata = new PropertyMetadata("DefaultValue", "DefaultValue", false, string.Empty, true, false, false, false, false, true, false, false, false, false, false, false, false, false, null);
        _defaultValueGetter = obj => obj._defaultValue;
        _defaultValueSetter = (obj, val) => obj._defaultValue = val;
        DefaultValueCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.DefaultValue, "DefaultValue", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, true, false, false, false, false, false, false);
        Func<AbstractScopedVariableWithDefaultValue, AbstractExpression> defaultValueAccessor = obj => obj.DefaultValue;
        DefaultValuePropertyDescriptor = new PropertyDescriptors.DefaultValuePropertyDescriptor<AbstractScopedVariableWithDefaultValue>(
          new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "DefaultValue", "Default Value", null, null, false, false, false, true, true, true, false, obj => null, null),
          o => DefaultValuePropertyMetadata,
          defaultValueAccessor,
          null,
          null,
          BridaNia.Model.Implementation.CollectionIndex.DefaultValue,
          DefaultValuePropertyMetadata);
      }

      protected AbstractScopedVariableWithDefaultValue(AbstractObject parent, string name) : base(parent, name)
      {
        EnterWriteLock();
        try
        {
        }
        finally
        {
          ExitWriteLock();
        }
      }

      /// <summary>
      /// Unlike the other constructors, this one takes no write lock, and it leaves _defaultValue
      /// null.
      /// </summary>
      protected AbstractScopedVariableWithDefaultValue(ObjectKey key) : base(key)
      {
      }

      protected internal AbstractScopedVariableWithDefaultValue(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name)
      {
        EnterWriteLock();
        try
        {
        }
        finally
        {
          ExitWriteLock();
        }
      }

      /// <summary>
      /// Reads the default value straight into the field after the base fields. This bypasses
      /// SetDefaultValue, so no field change is recorded and no property update is raised while
      /// deserializing.
      /// </summary>
      protected AbstractScopedVariableWithDefaultValue(IUndoDeserializer reader) : base(reader)
      {
        ((IBinaryDeserializer)reader).Read(out _defaultValue);
      }

      /// <summary>
      /// Read-only if the base says so. Otherwise only the default value's descriptor can become
      /// read-only here, and every other property returns false.
      /// </summary>
      internal override bool PropertyIsReadOnly(PropertyDescriptors.PropertyDescriptor prop)
      {
        if (base.PropertyIsReadOnly(prop))
        {
          return true;
        }

        if (prop == DefaultValuePropertyDescriptor)
        {
          // The default value is read-only when the variable's type is unset or cannot have one
          // for this object kind.
          return VariableType == null || !VariableType.CanHaveDefaultValue(AbstractObjectKind);
        }

        return false;
      }

      /// <summary>
      /// The base refresh runs first, so the VariableType checked below is already the refreshed
      /// one.
      /// </summary>
      internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
      {
        base.RefreshState(reason, wasSet, additionalDataGetter);

        // When the type changes to one that cannot hold a default, the existing default is
        // cleared, so a stale value is not kept (a type set to null leaves the default as it is).
        if (wasSet(VariableTypePropertyMetadata) && VariableType != null && !VariableType.CanHaveDefaultValue(AbstractObjectKind))
        {
          SetDefaultValue((string)null);
        }

        // Previews are invalidated only when the owning eSpace is neither loading nor
        // unregistered, and only if the default value itself was set.
        if (!OwnerESpace.IsLoading && !ESpaceInstances.IsUnregisteredESpace(OwnerESpace) && wasSet(DefaultValuePropertyMetadata))
        {
          // If the DefaultValue has changed make the dependent expression to update
          this.InvalidateDependentExpressionPreviews();
        }
      }

      #region IObjectWithDefaultValue Members

      /// <summary>
      /// The default-value contract takes its type from the variable's own VariableType.
      /// </summary>
      AbstractType Interfaces.IObjectWithDefaultValue.Type
      {
        get 
        {
          return VariableType;
        }
      }

      #endregion

      /// <summary>
      /// Runs the base ordering first and then moves the default value descriptor last. For
      /// example, a list of [Name, DefaultValue] ends with DefaultValue in last place.
      /// </summary>
      protected override void CustomizePropertiesOrder(System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> properties)
      {
        base.CustomizePropertiesOrder(properties);
        properties.MoveToEnd(DefaultValuePropertyDescriptor);
      }

      #region IBasicVariableLogic Members

      /// <summary>
      /// <see cref="ServiceStudio.Model.Variables.AbstractScopedVariable.AbstractScopedVariableKind"/>
      /// </summary>
      public abstract AbstractScopedVariableWithDefaultValueKind AbstractScopedVariableWithDefaultValueKind { get; }

      /// <summary>
      /// Sealed so that subclasses only provide AbstractScopedVariableWithDefaultValueKind, which
      /// this property then reports as the base kind.
      /// </summary>
      public override sealed AbstractScopedVariableKind AbstractScopedVariableKind
      {
        get
        {
          return AbstractScopedVariableWithDefaultValueKind;
        }
      }

      #endregion

      #region Member Variables

      /// <summary>
      /// <see cref="DefaultValue"/>
      /// </summary>
      private void SetDefaultValue(AbstractExpression value, SetReason reason)
      {
        // Setting a value that does not compare unequal to the current one is a no-op: no lock, no
        // change record and no update event. The reason argument is not read.
        if (_defaultValue != value)
        {
          EnterWriteLock();
          try
          {
            // Called before the assignment, while _defaultValueGetter still returns the old value.
            Operations.CreateChangeField(this, _defaultValueGetter, _defaultValueSetter, DefaultValuePropertyDescriptor.PropertyCSharpType);
            _defaultValue = value;

            // SkipPropertyUpdate can suppress the update event for the new value, but the field is
            // still assigned and the change is still recorded.
            if (!SkipPropertyUpdate(value))
            {
              OnPropertyUpdate(DefaultValuePropertyMetadata);
            }
          }
          finally
          {
            ExitWriteLock();
          }
        }
      }

      /// <see cref="ServiceStudio.Model.Variables.AbstractScopedVariable.SkipNameClashing" />
      public override bool SkipNameClashing
      {
        // A variable whose parent is an AbstractElementActionSignature always skips name clashing.
        // Otherwise the base decides.
        get 
        {
          return GetParent() is AbstractElementActionSignature || base.SkipNameClashing;
        }
      }
      #endregion

      #region AbstractObject Properties and Methods

      /// <summary>
      /// <see cref="ServiceStudio.Model.AbstractObject.Properties"/>
      /// </summary>
      public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
      {
        get
        {
          // Appends the default value descriptor once, after all base properties, then keeps the
          // array for this instance.
          if (properties == null)
          {
            properties = base.Properties.Concat(DefaultValuePropertyDescriptor).ToArray();
          }
          return properties;
        }
      }

      /// <summary>
      /// <see cref="ServiceStudio.Model.AbstractObject.GetPropertyByName(string)"/>
      /// </summary>
      public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
      {
        // The default value's name is matched here before falling back to the base lookup.
        if (name == DefaultValuePropertyDescriptor.Name)
          return DefaultValuePropertyDescriptor;
        return base.GetPropertyByName(name);
      }

      /// <summary>
      /// <see cref="ServiceStudio.Model.AbstractObject.LoadPropertyAttributes(IObjectAttributeReader)"/>
      /// </summary>
      public override void LoadPropertyAttributes(IObjectAttributeReader loader)
      {
        base.LoadPropertyAttributes(loader);
        // When the loader keeps the expression as an element, nothing is read here and
        // InnerLoadChildren loads it instead. Otherwise the attribute string is applied through
        // SetDefaultValue(string), deferred with ExecuteDuringLoadOrImport.
        if (!loader.LoadExpressionOrSQLExpressionAsElement(AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata))
        {
          ExecuteDuringLoadOrImport(delegate { SetDefaultValue(loader.GetString(AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata)); });
        }
      }

      public override void SavePropertyAttributes(IXmlSerializer saver)
      {
        base.SavePropertyAttributes(saver);
        // The attribute is written only when the serializer does not store the expression as an
        // element. Combined with SaveChildren, this writes at most one of the two forms, and
        // nothing when ShouldSave is false.
        if (!saver.SaveExpressionOrSQLExpressionAsElement(DefaultValuePropertyMetadata) && saver.ShouldSave(this, DefaultValuePropertyMetadata))
        {
          saver.AddAttribute(DefaultValuePropertyMetadata, _defaultValue);
        }
      }

      protected override void InnerLoadChildren(IXmlDeserializer loader)
      {
        base.InnerLoadChildren(loader);
        // Element-form counterpart of the attribute path in LoadPropertyAttributes. It loads
        // children into the default value's collection index.
        if (loader.LoadExpressionOrSQLExpressionAsElement(DefaultValuePropertyMetadata))
        {
          loader.LoadChildren(this, DefaultValuePropertyDescriptor.CollectionIndex);
        }
      }

      public override void SaveChildren(IXmlSerializer saver)
      {
        base.SaveChildren(saver);
        // Writes DefaultValue as a child element under the same collection index that
        // InnerLoadChildren reads.
        if (saver.SaveExpressionOrSQLExpressionAsElement(DefaultValuePropertyMetadata) && saver.ShouldSave(this, DefaultValuePropertyMetadata))
        {
          saver.SaveChild(DefaultValuePropertyMetadata, DefaultValuePropertyDescriptor.CollectionIndex, DefaultValue);
        }
      }

      protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
      {
        base.CallEventsForMergedProperties(wasSet);

        // Raises the update only when the merge set the default value.
        if (wasSet(DefaultValuePropertyMetadata))
        {
          OnPropertyUpdate(DefaultValuePropertyMetadata);
        }
      }

      internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
      {
        base.MergeExpressionsAndSQLExpressions(skippedProperties);

        // The null-conditional match?.DefaultValue is used only in the SkipProperty call. When the
        // property is skipped, it is recorded in skippedProperties and the method returns early.
        var match = (AbstractScopedVariableWithDefaultValue)(Match.ForeignObject);

        if (Match.SkipProperty(DefaultValuePropertyMetadata, match?.DefaultValue))
        {
          skippedProperties.Add(DefaultValuePropertyMetadata);
          return;
        }

        // The foreign default value is applied through SetExpression, with
        // MatchTree.ForeignToLocal mapping the foreign objects it refers to onto local ones.
        AbstractExpression.SetExpression(this, DefaultValuePropertyDescriptor, match.DefaultValue, obj => MatchTree.ForeignToLocal(obj));
        if (match.DefaultValue != null)
        {
          // The local expression takes over the foreign expression's Match, and that Match then
          // points back to the local DefaultValue as its local object.
          DefaultValue.Match = match.DefaultValue.Match;
          DefaultValue.Match.LocalObject = DefaultValue;
        }
      }

      internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action)
      {
        base.ApplyToTextResources(action);
        // The expression is visited only when it exists and the object kind reports translation
        // resources for the DefaultValue property.
        if (DefaultValue != null && AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "DefaultValue", DefaultValue))
        {
          DefaultValue.ApplyToTextResources(action);
        }
      }

      /// <summary>
      /// <see cref="ServiceStudio.Model.AbstractObject.Serialize"/>
      /// </summary>
      public override void Serialize(IBinarySerializer writer)
      {
        base.Serialize(writer);
        // Written only when the writer asks for this property. The deserializing constructor reads
        // it unconditionally after the base fields.
        if (writer.ShouldSerialize(DefaultValuePropertyMetadata))
        {
          writer.Write((ISSSerializable)_defaultValue);
        }
      }

      /// <summary>
      /// <see cref="ServiceStudio.Model.AbstractObject.ValidateProperties(Action{VerifyMessage})"/>
      /// </summary>
      protected override void ValidateProperties(Action<VerifyMessage> addMessage)
      {
        base.ValidateProperties(addMessage);
        // Runs after base validation. The descriptor adds any messages about the default value.
        DefaultValuePropertyDescriptor.Validate(this, addMessage);
      }

      /// <summary>
      /// <see cref="ServiceStudio.Model.AbstractObject.AcceptsKindInCollection"/>
      /// </summary>
      public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
      {
        // The default value's collection accepts only expression kinds that are allowed in this
        // object.
        if (collectionIndex == AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor.CollectionIndex)
        {
          return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
        }
        return base.AcceptsKindInCollection(collectionIndex, childKind);
      }

      /// <summary>
      /// <see cref="ServiceStudio.Model.AbstractObject.TryGetChildCollection"/>
      /// </summary>
      protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
      {
        if (collectionIndex == AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor.CollectionIndex)
        {
          // Exposes the single DefaultValue as a sequence for generic child-collection code.
          return DefaultValue.ToSSSequence();
        }
        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
      }

      /// <summary>
      /// <see cref="ServiceStudio.Model.AbstractObject.ChildCollectionIsEmpty"/>
      /// </summary>
      public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
      {
        if (collectionIndex == AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor.CollectionIndex)
        {
          // The collection holds at most one element, so it is empty exactly when DefaultValue is
          // null.
          return DefaultValue == null;
        }
        return base.ChildCollectionIsEmpty(collectionIndex);
      }

      #endregion AbstractObject Properties and Methods

      protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
      {
        get
        {
          // Lazily built and not locked itself. PropertyCollection calls it from inside its own
          // lock.
          if (specificProperties == null)
          {
            specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> {
              DefaultValuePropertyDescriptor
            };
          }
          return specificProperties;
        }
      }

      protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
      {
        get
        {
          // Built once per process: the inherited Name descriptor, then the specific ones, then
          // CustomizePropertiesOrder applied to the combined list. For example, [Name,
          // DefaultValue] stays in that order after MoveToEnd.
          lock (typeof(Variables.AbstractScopedVariableWithDefaultValue))
          {
            if (inheritedProperties == null)
            {
              inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> {
                ServiceStudio.Model.AbstractVariable.NamePropertyDescriptor
              };
            }

            if (propertyCollection == null)
            {
              propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>(inheritedProperties);
              propertyCollection.AddRange(SpecificPropertyCollection);
              CustomizePropertiesOrder(propertyCollection);
            }
            return propertyCollection;
          }
        }
      }

      public AbstractExpression DefaultValue
      {
        get
        {
          return _defaultValue;
        }
      }

      /// <summary>
      /// Public string-based setter. It goes through AbstractExpression.SetExpression with the
      /// default value's descriptor.
      /// </summary>
      public void SetDefaultValue(string value)
      {
        AbstractExpression.SetExpression(this, DefaultValuePropertyDescriptor, value);
      }

      /// <summary>
      /// <see cref="ServiceStudio.Model.AbstractObject.Expressions"/>
      /// </summary>
      public override IEnumerable<CollectionMetadata> Expressions
      {
        get
        {
          // Yields exactly one entry and does not include base.Expressions.
          yield return DefaultValueCollectionMetadata;
          yield break;
        }
      }

      /// <summary>
      /// <see cref="ServiceStudio.Model.AbstractObject.GetExpression"/>
      /// </summary>
      public override AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
      {
        if (expressionIndex == AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor.CollectionIndex)
        {
          return DefaultValue;
        }
        return base.GetExpression(expressionIndex);
      }

      /// <summary>
      /// <see cref="ServiceStudio.Model.AbstractObject.AddExpression"/>
      /// </summary>
      protected override void AddExpression(AbstractExpression child)
      {
        // Expressions are routed by their associated descriptor. A default-value child must not
        // already be present, is stored through SetDefaultValue, and OnAfterChildAdded runs only
        // after the field holds it.
        if (child.AssociatedProperty.AsPropertyDescriptor == DefaultValuePropertyDescriptor)
        {
          DebugExtensions.MustNotBeSet(DefaultValue);
          SetDefaultValue(child, SetReason.PropertyChanged);
          OnAfterChildAdded(child);
        }
        else
        {
          base.AddExpression(child);
        }
      }

      /// <summary>
      /// <see cref="ServiceStudio.Model.AbstractObject.RemoveExpression"/>
      /// </summary>
      protected override void RemoveExpression(AbstractExpression child)
      {
        // A default-value child must currently be set. Removing it clears the field through
        // SetDefaultValue.
        if (child.AssociatedProperty.AsPropertyDescriptor == DefaultValuePropertyDescriptor)
        {
          DebugExtensions.MustBeSet(DefaultValue);
          SetDefaultValue(null, SetReason.PropertyChanged);
        }
        else
        {
          base.RemoveExpression(child);
        }
      }

      /// <summary>
      /// <see cref="ServiceStudio.Model.AbstractObject.GetExpressionCollectionId"/>
      /// </summary>
      protected override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
      {
        // Maps a default-value child to its collection metadata. Any other child is resolved by
        // the base.
        if (child.AssociatedProperty.AsPropertyDescriptor == DefaultValuePropertyDescriptor)
        {
          return DefaultValueCollectionMetadata;
        }

        return base.GetExpressionCollectionId(child);
      }

      /// <summary>
      /// Narrows the requirement for the default value to the variable's own type. For any other
      /// descriptor, result is left unchanged.
      /// </summary>
      private void GetRequiredExpressionTypesOverride(PropertyDescriptors.IExpressionPropertyDescriptor exprProperty, ref RequiredTypes result)
      {
        if (exprProperty.AsPropertyDescriptor == DefaultValuePropertyDescriptor)
        {
          result = new RequiredTypes(new AbstractType[] { VariableType });
        }
      }

      /// <summary>
      /// <see cref="ServiceStudio.Model.AbstractObject.GetRequiredExpressionTypes"/>
      /// </summary>
      public override RequiredTypes GetRequiredExpressionTypes(PropertyDescriptors.IExpressionPropertyDescriptor exprProperty)
      {
        RequiredTypes result;

        // Starts from Any for the default value and then lets the override narrow it. For example,
        // Any becomes a RequiredTypes holding just VariableType, while other descriptors keep the
        // base result.
        if (exprProperty.AsPropertyDescriptor == DefaultValuePropertyDescriptor)
        {
          result = RequiredTypes.Any;
        }
        else
        {
          result = base.GetRequiredExpressionTypes(exprProperty);
        }

        GetRequiredExpressionTypesOverride(exprProperty, ref result);

        return result;
      }
    }
  }
}
