using System;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using IContext = ServiceStudio.PluginAPI.Model.IContext;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

/// <summary>
/// Wrapper for the Value of an Extended Property.
/// It wraps the original value property descriptor
/// and passes all getter/setter invocations to it.
/// 
/// In addition of providing this modular functionality to the Extended Property,
/// it has two other features:
/// 
/// - checks when a value is set; if it is not defined, makes the extended property a concrete object
/// - if the value was empty, deletes the object on value set
/// </summary>
public sealed class ExtendedPropertyWrapperPropertyDescriptor<PropType> : WrapperPropertyDescriptor<IParent<AbstractExtendedProperty>, AbstractExtendedProperty, PropType>, IChildObjectPropertyDescriptor
{
    /// <summary>
    /// Holds a reference to the extended properties parent.<br/>
    /// Useful in case of ghost objects.
    /// </summary>
    private readonly IParent<ExtendedProperty> extendedPropertiesParent;
    /// <summary>
    /// The CollectionIndex
    /// </summary>
    private CollectionIndex collectionIndex;

    /// <inheritdoc />
    public ExtendedPropertyWrapperPropertyDescriptor(
        IParent<ExtendedProperty> extendedPropertiesParent,
        ExtendedProperty extendedProperty,
        PropertyDescriptor<AbstractExtendedProperty, PropType> extendedPropertyPropertyDescriptor,
        int index
    ) : base(
        GetInfo(extendedPropertiesParent, extendedPropertyPropertyDescriptor, index),
        extendedPropertyPropertyDescriptor,
        extendedProperty
    )
    {
        // Kept so the scope, ghost owner and new concrete objects can still reach the parent while
        // no extended property exists yet.
        this.extendedPropertiesParent = extendedPropertiesParent;
        // Read once at construction; the index is fixed for the life of this descriptor even if
        // the wrapped object is later deleted and recreated.
        CollectionIndex = extendedPropertiesParent.GetChildCollectionMetadata(extendedProperty).Index;
    }

    /// <summary>
    /// Provides the property descriptor info required by the base class.<br/>
    /// Determines the category and display name for the extended property.
    /// </summary>
    /// <param name="extendedPropertiesParent">The parent of the extended properties.</param>
    /// <param name="extendedPropertyPropertyDescriptor">The property descriptor of the extended property.</param>
    /// <param name="index">The index of the extended property.</param>
    /// <returns>A new instance of <see cref="PropertyDescriptorInfo"/>.</returns>
    private static PropertyDescriptorInfo GetInfo(
        IParent<ExtendedProperty> extendedPropertiesParent,
        PropertyDescriptor<AbstractExtendedProperty, PropType> extendedPropertyPropertyDescriptor,
        int index)
    {
        // Fallback category
        string category = extendedPropertiesParent.GetExtendedPropertiesGroupName();

        // Fallback display name
        string displayName = string.Empty;
        // Without a custom object the entry is always visible; a custom object hides it by default
        // only when its custom label is empty.
        bool isAlwaysVisible = true;
        if (extendedPropertiesParent is ICustomObject customObj)
        {
            // Custom category
            category = customObj.GetCustomExtendedPropertiesLabel();
            isAlwaysVisible = !category.IsEmpty();
            // Custom display name
            displayName = customObj.GetCustomExtendedPropertiesItemDisplayLabel(
                extendedPropertyPropertyDescriptor,
                index
            );
        }

        // If user didn't settle custom display name,
        // then use property's default display name
        if (displayName.IsEmpty())
        {
            // Used when no custom object exists or the custom object returned an empty display
            // label.
            displayName = extendedPropertyPropertyDescriptor.GetDisplayName(extendedPropertiesParent.AsAbstractObject);
        }
        // The name embeds the index and wrapped property name, so each extended property slot gets
        // a distinct name, e.g. "ExtendedProperties.2.Value".
        return new PropertyDescriptorInfo(
            extendedPropertyPropertyDescriptor.PropertyType,
            $"ExtendedProperties.{index}.{extendedPropertyPropertyDescriptor.Name}",
            displayName,
            null,
            category,
            false,
            false,
            false,
            isAlwaysVisible,
            isAlwaysVisible,
            false,
            false,
            null,
            null
        );
    }

    /// <inheritdoc />
    public override AbstractObject ObjectForScope => WrappedObject ?? extendedPropertiesParent.AsAbstractObject;

    /// <inheritdoc />
    protected override void OnBeforeSetValue(ref object value)
    {
        // A ghost entry has no wrapped object, and a deleted one is no longer loaded; either way a
        // new concrete extended property must exist before the wrapped setter runs.
        if (WrappedObject is null || !WrappedObject.IsLoaded)
        {
            MakeConcrete();
        }
    }

    /// <summary>
    /// Creates a new concrete extended property
    /// (with a parent).
    /// </summary>
    public override void MakeConcrete()
    {
        // Only valid while there is no live extended property, otherwise a second one would be
        // created under the same parent.
        DebugExtensions.MustBeTrue(WrappedObject is null || !WrappedObject.IsLoaded);
        WrappedObject = new ExtendedProperty(extendedPropertiesParent);
    }

    /// <inheritdoc />
    protected override CommandResult OnAfterSetValue(object value, CommandResult result)
    {
        // when the value of the extended property gets set to an empty value
        // and the value editor is not editing it
        // we need to destroy the concrete extended property that we created by making it concrete
        if (WrappedObject.IsEmpty &&
            (Runtime.Instance.GetAggregator(WrappedObject.OwnerESpace).ActiveEditor is not IExpressionEditorPresenter expressionEditorPresenter
             || expressionEditorPresenter.ObjectInEdition != extendedPropertiesParent.AsAbstractObject
             || expressionEditorPresenter.PropertyInEdition != this))
        {
            // Keeps empty extended properties out of the model; the entry falls back to a ghost
            // and a later set recreates one through MakeConcrete.
            WrappedObject.Delete();
            WrappedObject = null;
        }

        // The original result is returned even when the object was deleted.
        return result;
    }

    /// <inheritdoc />
    protected override bool HasPredefinedValuesIgnoringProviders(IObject obj) => true;

    /// <inheritdoc />
    protected override System.Collections.Generic.IEnumerable<PropertyDescriptor.PredefinedValue>
        GetPredefinedValuesIgnoringProviders(
            IObject obj,
            IContext? context
        )
    {
        // Reference comparison picks out the attribute name field; other wrapped properties use
        // the base suggestions.
        if (ReferenceEquals(WrappedProperty, AbstractExtendedProperty.AttributeNamePropertyDescriptor))
        {
            // User can select from existing Attributes available in the Composite Item
            // as an extended property, or can input a custom attribute name
            return PropertyDescriptor.GetExtendedPropertyNameSuggestions((IObjectWithExtendedProperties)extendedPropertiesParent, WrappedObject);
        }

        return base.GetPredefinedValuesIgnoringProviders(obj, context);
    }

    /// <inheritdoc />
    public CollectionIndex CollectionIndex {
        get => collectionIndex;
        private set => collectionIndex = value;
    }

    /// <inheritdoc />
    public override bool IsGhostPropertyDescriptor => WrappedObject is null;

    /// <inheritdoc />
    public override AbstractObject GhostCommonOwner => extendedPropertiesParent.AsAbstractObject;
}
