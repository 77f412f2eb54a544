/*
 * Presents one entity's editable properties to an entity editor view and writes the user's edits
 * back. The constructor loads a filtered set of properties into viewProperties, keyed by name. It
 * then wires the view's events and loads the view. The view pulls a snapshot through
 * OnGetEntityEditorInfo, which ConvertToView builds from those properties. Edits come back as
 * name/string pairs through OnPropertyValueChanged. For properties with predefined values, the
 * list cached by the last OnPredefinedValuesRequested call turns the string back into a value.
 * Subclasses change the editor through the virtual filter, conversion and flag members.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Telemetry;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.View;
using PropertyConstants = BridaNia.Model.Implementation.PropertyConstants;

#nullable disable
namespace ServiceStudio.Presenter;

public class LocalEntityEditorPresenter : 
  AbstractEditorPresenter,
  IEntityEditorPresenter,
  IEditorPresenter,
  IPresenter,
  IBasePresenter,
  ICommandTarget,
  IEntityEditorCommandTarget,
  IPropertiesBasePresenter
{
  private readonly IEntityEditorView view;
  private Action entityChanged;
  private readonly AbstractEntity entity;
  /// <summary>
  /// Keyed by property name. LoadViewProperties replaces it wholesale; the initial empty dictionary
  /// exists only until the constructor loads it.
  /// </summary>
  private protected IDictionary<string, Property> viewProperties = (IDictionary<string, Property>) new ConcurrentDictionary<string, Property>();
  /// <summary>
  /// Holds the list from the most recent OnPredefinedValuesRequested call, for any property.
  /// SetPropertyValue matches against it, so a change should follow a request for that same
  /// property.
  /// </summary>
  private IEnumerable<PropertyDescriptor.PredefinedValue> predefinedValues = Enumerable.Empty<PropertyDescriptor.PredefinedValue>();
  /// <summary>
  /// The current view generation number, used to optimize rendering
  /// </summary>
  private long viewGeneration = -1;
  private PropertyDescriptor lastChangedProperty;
  private AbstractObject lastChangedPropertyRealPropertyOwner;
  private Guid propertyChangeCommandRepeatId;

  public LocalEntityEditorPresenter(
    string id,
    IPresenter parentPresenter,
    MergeContext mergeContext,
    IEntityEditorView view,
    AbstractEntity entity)
    : base(id, parentPresenter, mergeContext, (IEditorView) view)
  {
    this.view = view;
    this.entity = entity;
    // Set before the check below. Static entities get no predefined-records presenter; every other
    // type creates one under this presenter.
    view.EntityType = this.ViewEntityType;
    if (view.EntityType != EntityType.Static)
    {
      new PredefinedRecordsPresenter("entityPredefinedRecords", (IPresenter) this, mergeContext, view.PredefinedRecords.View, entity);
    }
    // Properties are loaded before the handlers are attached and before view.Load, so the view's
    // first info request finds them.
    this.LoadViewProperties();
    view.GetEntityEditorInfo += new EntityEditorViewGetEntityEditorInfoEventHandler(this.OnGetEntityEditorInfo);
    view.PropertyValueChanged += new EntityEditorViewPropertyValueChangedEventHandler(this.OnPropertyValueChanged);
    view.PredefinedValuesRequested += new EntityEditorViewPredefinedValuesRequestedEventHandler(this.OnPredefinedValuesRequested);
    view.Load();
  }

  private protected virtual EntityType ViewEntityType => EntityType.Default;

  /// <summary>
  /// Gets the correct <see cref="T:ServiceStudio.View.EntityType" /> from the provided <paramref name="entity" />.
  /// </summary>
  /// <param name="entity">The entity to check wich type it is.</param>
  /// <returns>The entity type.</returns>
  public static EntityType GetEntityType(AbstractEntity entity)
  {
    // Static entities give Static, client entities give Default, and any other entity gives
    // Database.
    if (entity.IsStaticEntity)
      return EntityType.Static;
    return entity.IsClientEntity || entity.IsStaticEntity && entity.OwnerESpace.IsNewRuntime ? EntityType.Default : EntityType.Database;
  }

  /// <inheritdoc />
  public event Action EntityChanged
  {
    add => this.entityChanged += value;
    remove => this.entityChanged -= value;
  }

  /// <inheritdoc />
  public override AbstractObject ObjectInEdition => (AbstractObject) this.Entity;

  /// <inheritdoc />
  public override int HelpId => 15009;

  public AbstractEntity Entity => this.entity;

  public override TextSelection TextSelection
  {
    get => (TextSelection) null;
    set => DebugExtensions.MustNotBeSet((object) value);
  }

  public AbstractEntityAttribute SelectedAttribute => throw new NotSupportedException();

  /// <inheritdoc />
  public virtual AbstractEntityIndex SelectedIndex => (AbstractEntityIndex) null;

  public AbstractPredefinedRecord SelectedPredefinedRecord => throw new NotSupportedException();

  /// <inheritdoc />
  protected virtual bool IsNewIndexEnabled => false;

  /// <inheritdoc />
  protected virtual bool IsDeleteIndexEnabled => false;

  /// <inheritdoc />
  protected virtual bool IsImportFromDatabaseEnabled => false;

  /// <inheritdoc />
  protected override void InnerRefreshView()
  {
    base.InnerRefreshView();
    // An unchanged generation skips both the view refresh and the EntityChanged event.
    if (this.viewGeneration == this.Entity.ViewGeneration)
      return;
    this.viewGeneration = this.Entity.ViewGeneration;
    this.view.RefreshView();
    // Subscribers are told only after the view has been refreshed for the new generation.
    this.entityChanged?.Invoke();
  }

  /// <inheritdoc />
  private protected virtual EntityEditorViewInfo OnGetEntityEditorInfo()
  {
    return new EntityEditorViewInfo()
    {
      isNewIndexEnabled = this.IsNewIndexEnabled,
      isDeleteIndexEnabled = this.IsDeleteIndexEnabled,
      isImportFromDatabaseEnabled = this.IsImportFromDatabaseEnabled,
      hasIndexes = this.Entity.GetEntityIndices().Any<AbstractEntityIndex>(),
      propertiesInfo = this.ConvertToView(this.viewProperties)
    };
  }

  private void OnPropertyValueChanged(string propertyName, string valueString)
  {
    // Names not found in viewProperties are ignored, and the view is not refreshed.
    Property property = this.FindProperty(propertyName);
    if (property == null)
      return;
    this.SetPropertyValue(property, valueString);
    this.view.RefreshView();
  }

  private ViewPredefinedValue[] OnPredefinedValuesRequested(string propertyName)
  {
    Property property = this.FindProperty(propertyName);
    // ToList is applied once, so the cached list keeps the values that SetPropertyValue will
    // compare against. An unknown name clears the cache to empty.
    this.predefinedValues = property == null ? Enumerable.Empty<PropertyDescriptor.PredefinedValue>() : PropertiesService.ComputePredefinedValuesForProperty(property, (IPropertiesBasePresenter) this).ToList<PropertyDescriptor.PredefinedValue>();
    return this.predefinedValues.Select<PropertyDescriptor.PredefinedValue, ViewPredefinedValue>(this.ToViewPredefinedValue).ToArray<ViewPredefinedValue>();
  }

  private IEnumerable<Property> GetProperties()
  {
    // PropertiesFilter decides which of the entity's properties are kept, and each kept entry
    // becomes a single-owner Property.
    return PropertiesExtensions.GetAllProperties(this.Entity, new PropertyFilter(this.PropertiesFilter), this.MergeContext).Select<PropertiesExtensions.PropertyEntry, Property>(this.ToProperty);
  }

  private void SetPropertyValue(Property property, string valueString)
  {
    switch (property.PropertyType)
    {
      case PropertyType.Boolean:
        // bool.Parse accepts only "true" or "false" (case-insensitive, surrounding whitespace
        // allowed) and throws otherwise.
        property.Value = (object) bool.Parse(valueString);
        return;
      default:
        if (!property.HasPredefinedValues)
        {
          property.Value = (object) valueString;
          return;
        }
        // The first cached value whose display string equals the incoming string wins. With no
        // match, the raw string is stored.
        PropertyDescriptor.PredefinedValue predefinedValue = this.predefinedValues.FirstOrDefault<PropertyDescriptor.PredefinedValue>((Func<PropertyDescriptor.PredefinedValue, bool>) (value => value.StringRepresentation == valueString));
        if (predefinedValue == null)
        {
          property.Value = (object) valueString;
          return;
        }
        // A matched value that carries an object stores that object rather than its display
        // string.
        if (predefinedValue.Object != null)
        {
          property.Value = predefinedValue.Object;
          return;
        }
        // If the object is null, the outcome depends on RealPropertyOwner: with an owner, the null
        // object is stored; without one, the raw string is kept.
        if (property.RealPropertyOwner != null)
        {
          property.Value = predefinedValue.Object;
          return;
        }
        property.Value = (object) valueString;
        return;
    }
  }

  /// <inheritdoc />
  private protected virtual bool PropertiesFilter(AbstractObject obj, PropertyDescriptor prop)
  {
    return prop.Name == PropertyConstants.Label || prop.Name == PropertyConstants.LabelPlural || prop.Name == PropertyConstants.IdentifierAttribute || prop.Name == PropertyConstants.LabelAttribute || prop.Name == PropertyConstants.IsActiveAttribute || prop.Name == PropertyConstants.OrderByAttribute;
  }

  private void LoadViewProperties()
  {
    // ToDictionary throws if two properties share a name, before the concurrent dictionary is
    // built.
    this.viewProperties = new ConcurrentDictionary<string, Property>(this.GetProperties().ToDictionary(prop => prop.Name));
  }

  private Property FindProperty(string id)
  {
    Property property;
    // A missing key leaves property null, which callers treat as unknown.
    this.viewProperties.TryGetValue(id, out property);
    return property;
  }

  /// <inheritdoc />
  bool IPropertiesBasePresenter.SparseMode => false;

  AbstractEditorPresenter IPropertiesBasePresenter.AsPresenter => (AbstractEditorPresenter) this;

  /// <inheritdoc />
  PropertyDescriptor IPropertiesBasePresenter.LastChangedRealProperty
  {
    get => this.lastChangedProperty;
    set => this.lastChangedProperty = value;
  }

  /// <inheritdoc />
  AbstractObject IPropertiesBasePresenter.LastChangedPropertyRealPropertyOwner
  {
    get => this.lastChangedPropertyRealPropertyOwner;
    set => this.lastChangedPropertyRealPropertyOwner = value;
  }

  /// <inheritdoc />
  Guid IPropertiesBasePresenter.LastPropertyChangeCommandRepeatId
  {
    get => this.propertyChangeCommandRepeatId;
    set => this.propertyChangeCommandRepeatId = value;
  }

  /// <inheritdoc />
  bool IPropertiesBasePresenter.IsPropertyLoaded(IProperty property) => true;

  /// <inheritdoc />
  IProperty IPropertiesBasePresenter.GetProperty(AbstractObject obj, PropertyDescriptor propDesc) => (IProperty) null;

  /// <inheritdoc />
  bool IPropertiesBasePresenter.IsPropertyReadonly(AbstractObject obj, PropertyDescriptor prop) => false;

  /// <inheritdoc />
  bool IPropertiesBasePresenter.ChangeProperty(
    AbstractObject obj,
    PropertyDescriptor prop,
    object value)
  {
    return false;
  }

  private Property CreateProperty(
    IEnumerable<Pair<AbstractObject, PropertyDescriptor>> objectProperties,
    bool isSeparatorProperty)
  {
    // Each Property is bound back to this presenter as its properties host.
    return new Property((IPropertiesBasePresenter) this, objectProperties)
    {
      IsSeparatorProperty = isSeparatorProperty
    };
  }

  /// <exclude />
  private protected virtual ViewEntityProperties ConvertToView(IDictionary<string, Property> properties)
  {
    // The keys here must match the property names used when viewProperties was loaded, because
    // GetViewProperty looks them up by name.
    return properties == null ? new ViewEntityProperties() : new ViewEntityProperties()
    {
      label = this.GetViewProperty("label"),
      labelPlural = this.GetViewProperty("labelPlural"),
      identifierAttribute = this.GetViewProperty("identifierAttribute"),
      labelAttribute = this.GetViewProperty("labelAttribute"),
      isActiveAttribute = this.GetViewProperty("isActiveAttribute"),
      orderByAttribute = this.GetViewProperty("orderByAttribute")
    };
  }

  /// <exclude />
  private protected ViewSimpleProperty GetViewProperty(string key)
  {
    // Looks the key up in viewProperties, not in the dictionary passed to ConvertToView.
    return this.ToViewSimpleProperty(key, this.FindProperty(key));
  }

  private ViewPredefinedValue ToViewPredefinedValue(PropertyDescriptor.PredefinedValue predefinedValue)
  {
    return new ViewPredefinedValue()
    {
      isRealValue = predefinedValue.IsRealValue,
      value = predefinedValue.Object?.GetHashCode().ToString(),
      label = predefinedValue.StringRepresentation,
      icon = predefinedValue.Icon.ConvertToViewIcon<PropertyDescriptor.PredefinedValue>(predefinedValue, (IWebView) this.view)
    };
  }

  /// <summary>
  /// Only DropDown, MultilineText, Boolean, and MultipleChoice with predefined values are mapped.
  /// MultipleChoice without predefined values, or any other type, falls through to the exception.
  /// </summary>
  private EntityPropertyType GetEntityPropertyType(Property property)
  {
    switch (property.PropertyType)
    {
      case PropertyType.DropDown:
        return EntityPropertyType.DropDown;
      case PropertyType.MultipleChoice:
        if (property.HasPredefinedValues)
          return EntityPropertyType.DropDown;
        break;
      case PropertyType.MultilineText:
        return EntityPropertyType.MultilineText;
      case PropertyType.Boolean:
        return EntityPropertyType.Boolean;
    }
    throw new Exception("Unhandled case!");
  }

  private ViewSimpleProperty ToViewSimpleProperty(string key, Property property)
  {
    // Boolean values use Value.ToString, which gives "True" or "False" for a boolean. Other types
    // use the string representation, with null sent as empty.
    switch (property.PropertyType)
    {
      case PropertyType.Boolean:
        return new ViewSimpleProperty()
        {
          id = key,
          displayName = property.DisplayName,
          value = property.Value.ToString(),
          tooltip = property.GetToolTip(),
          type = this.GetEntityPropertyType(property),
          readOnly = property.IsReadOnly
        };
      default:
        return new ViewSimpleProperty()
        {
          id = key,
          displayName = property.DisplayName,
          value = property.ValueStringRepresentation != null ? property.ValueStringRepresentation : string.Empty,
          tooltip = property.GetToolTip(),
          type = this.GetEntityPropertyType(property),
          readOnly = property.IsReadOnly
        };
    }
  }

  private Property ToProperty(PropertiesExtensions.PropertyEntry objectProperty)
  {
    // Each entry is wrapped as a one-element list of its owner and descriptor. IsLastOfClientEvent
    // becomes the separator flag.
    return this.CreateProperty(CollectionsExtensions.ToEnumerable<Pair<AbstractObject, PropertyDescriptor>>(Pair.Create<AbstractObject, PropertyDescriptor>(objectProperty.Owner, objectProperty.Descriptor)), objectProperty.IsLastOfClientEvent);
  }
}
