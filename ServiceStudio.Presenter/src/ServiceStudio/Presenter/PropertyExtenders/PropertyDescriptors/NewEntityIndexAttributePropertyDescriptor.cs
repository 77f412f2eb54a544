using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using IContext = ServiceStudio.PluginAPI.Model.IContext;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

/// <summary>
/// Ghost entry that lists the parent entity's attributes not yet in the index and creates an index
/// attribute for the chosen one.
/// </summary>
public sealed class NewEntityIndexAttributePropertyDescriptor : WrapperPropertyDescriptor<EntityIndex, EntityIndexAttribute, EntityAttribute>,
    IChildObjectPropertyDescriptor
{
    private readonly EntityIndex entityIndex;

    public NewEntityIndexAttributePropertyDescriptor(EntityIndex entityIndex)
        : base(
        new(
            EntityIndexAttribute.AttributePropertyDescriptor.PropertyType,
            "AddNewIndex",
            "Add a new attribute to the session to add to the target index",
            null,
            "Attributes",
            GetAttributes(entityIndex).IsEmpty(),
            false,
            true,
            true,
            true,
            false,
            false,
            null,
            null),
            EntityIndexAttribute.AttributePropertyDescriptor,
            null
        )
    {
        this.entityIndex = entityIndex;
    }

    protected override void OnBeforeSetValue(ref object value)
    {
        // Every set creates a new index attribute, so the value must be an entity attribute; any
        // other value throws on the cast.
        WrappedObject = new(entityIndex, (EntityAttribute)value);
    }

    protected override CommandResult OnAfterSetValue(object value, CommandResult result)
    {
        return CommandResult.Select(WrappedObject, WrappedProperty);
    }

    /// <summary>
    /// Always returns true...
    /// </summary>
    protected override bool HasPredefinedValuesIgnoringProviders(IObject obj) => true;

    /// <summary>
    /// Returns the entity attributes that are not yet in the index
    /// </summary>
    /// <returns>IEnumerable list of entity attributes</returns>
    private static IEnumerable<EntityAttribute> GetAttributes(EntityIndex index) =>
        index
            .Parent
            .GetAttributes()
            .Cast<EntityAttribute>()
            .Where(obj => !index.IndexAttributes.Any(indexAttribute => indexAttribute.Attribute == obj));

    /// <summary>
    /// Converts the available attributes to predefined values...
    /// </summary>
    protected override IEnumerable<PropertyDescriptor.PredefinedValue> GetPredefinedValuesIgnoringProviders(
        IObject obj, IContext context)
    {
        PredefinedValue ToStringRepresentation(EntityAttribute attribute) => ToPresenter(obj, attribute, null);
        // The list is recomputed on each call, so attributes just added to the index drop out.
        return GetAttributes(entityIndex).Select(ToStringRepresentation);
    }

    /// <summary>
    /// Any value can be converted to the model
    /// </summary>
    public override bool CanConvertToModel(IObject obj, object propValue) => true;

    /// <summary>
    /// No editors are shown for this property.
    /// </summary>
    public override bool ShowEditors(IObject obj) => false;

    /// <summary>
    /// No inline editing for this property
    /// </summary>
    public override bool HasInlineEditing => false;

    /// <inheritdoc />
    public override string GetChangeCommandDisplayName(AbstractObject obj, object value) => "Add index attribute to " + entityIndex.DisplayName;

    /// <summary>
    /// Converts the attribute to the display name used to reference it from the index
    /// </summary>
    protected override string GetStringRepresentation(IObject obj, object propValue, IContext context, bool forPredefinedValue, bool withExtraInfo)
    {
        // A null value falls back to the base text; otherwise the name is shown as referenced from
        // this index.
        return propValue is null ? base.GetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo) : ((EntityAttribute)propValue).GetDisplayNameUsedInReference(entityIndex);
    }

    /// <summary>
    /// Fixed position used to order this entry among the index's child collections.
    /// </summary>
    public CollectionIndex CollectionIndex => CollectionIndex.IndexAttributes;

    public override bool IsGhostPropertyDescriptor => true;

    public override AbstractObject GhostCommonOwner => entityIndex.Parent;
}
