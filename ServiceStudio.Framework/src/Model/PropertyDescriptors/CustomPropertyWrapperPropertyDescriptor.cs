/*
 * Wraps a plugin-defined CustomProperty around an existing PropertyDescriptor so that the property
 * can be shown and edited in the properties panel. The constructor builds the descriptor info from
 * the custom property and uses the Password type when the property is a password. It also turns
 * the property's predefined values into entries that replace the base predefined values whenever
 * there is at least one. Description, inline editing, string form and conversion to the model are
 * taken from the wrapped custom property. A boolean property with predefined values can be cycled
 * with GetNextValue, and merge matching builds a new wrapper from the matched counterparts.
 */
namespace ServiceStudio.Model.PropertyDescriptors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.Commands;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Presenter;
    using static ServiceStudio.PluginAPI.Descriptors.Properties.Property;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Plugins;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.RuntimeCommon;

    // This class wraps the property descriptors of custom properties and handles their predefined values, string representation and merge behaviour.
    public sealed partial class CustomPropertyWrapperPropertyDescriptor : WrapperPropertyDescriptor<ICustomObject, CustomProperty, object>, IEnumPropertyDescriptor, IChildObjectPropertyDescriptor
    {
        /// <summary>
        /// Snapshot of the custom property's predefined values in their declared order;
        /// GetNextValue depends on this order to decide which value comes next.
        /// </summary>
        private readonly AbstractPredefinedValue[] predefinedValues;
        public CustomPropertyWrapperPropertyDescriptor(CustomProperty wrappedObj, PropertyDescriptor propertyDescriptor) :
                base(new PropertyDescriptorInfo(wrappedObj.IsPassword ? BridaNia.MetaModel.Enumerations.PropertyType.Password : propertyDescriptor.PropertyType, wrappedObj.Name, wrappedObj.DisplayName, null, wrappedObj.Group, false, false, false, true, wrappedObj.ShownInProperties, false, false, null, null), propertyDescriptor, wrappedObj)
        {
            predefinedValues = wrappedObj.GetPredefinedValues().ToArray();
            if (predefinedValues.IsEmpty() == false)
            {
                // Select is deferred, so ConvertPredefinedValue runs each time
                // AdditionalPossibleValues is enumerated, not once here; when the list is empty
                // this assignment is skipped.
                AdditionalPossibleValues = predefinedValues.Select(val => ConvertPredefinedValue(val));
            }
        }
        
        /// <summary>
        /// A value with a Command becomes an action entry that carries no model value, while any
        /// other value carries its Value directly.
        /// </summary>
        private PredefinedValue ConvertPredefinedValue(AbstractPredefinedValue predefinedValue)
        {
            if (predefinedValue.Command != null)
            {
                // With no explicit command name, the display name minus surrounding parentheses is
                // used, so "(Refresh)" gives "Refresh".
                var commandName = predefinedValue.CommandName.IsEmpty()
                    ? predefinedValue.DisplayName.Trim('(', ')')
                    : predefinedValue.CommandName;
                // Fails when no usable name remains, for example a display name of "()" that trims
                // to an empty string.
                commandName.MustNotBeEmpty("Predefined Value Command Name");
                // The command runs through Command.Execute under this name, so it is handled as a
                // named command instead of a plain call.
                Action<PresenterContext> action = (context) => Command.Execute(context, commandName, () => predefinedValue.Command(context.SourceAggregator()));
                return new PredefinedValue(predefinedValue.DisplayName, GetIconForPredefinedValue(predefinedValue), action, false, false, null);
            }
            return new PredefinedValue(predefinedValue.DisplayName, GetIconForPredefinedValue(predefinedValue), predefinedValue.Value, true, false, null);
        }

        /// <summary>
        /// Icon precedence: an explicit Icon first, then the override descriptor's own icon, then
        /// that descriptor's object kind icon, then the icon of the value when it is an
        /// AbstractObject, and otherwise Icon.Empty.
        /// </summary>
        private Icon GetIconForPredefinedValue(AbstractPredefinedValue predefinedValue)
        {
            if (predefinedValue.Icon != null)
                return predefinedValue.Icon.ToIcon();

            if (predefinedValue.DescriptorForIconOverride != null)
            {
                var iconFromDescriptor = predefinedValue.DescriptorForIconOverride.GetIcon();
                if (iconFromDescriptor.IsEmpty() == false)
                    return iconFromDescriptor.ToIcon();

                return predefinedValue.DescriptorForIconOverride.ToObjectKind().Icon;
            }

            var abstractObject = predefinedValue.Value as AbstractObject;
            if (abstractObject != null)
                return abstractObject.Icon;

            return Icon.Empty;
        }

        public override string GetDescriptionOverride(IObject obj, string original)
        {
            return WrappedObject.Description;
        }

        public override bool AllowsElementSelector
        {
            get { return base.AllowsElementSelector && WrappedObject.AllowsElementSelector; }
        }

        public override bool HasInlineEditing
        {
            get { return WrappedObject.HasInlineEditing; }
        }

        /// <summary>
        /// The incoming value is matched against DisplayName, but the returned value is the next
        /// entry's Value, wrapping at the end: with two entries, a match at index 1 gives (1+1)%2 =
        /// 0. When nothing matches or cycling is not allowed, the input is returned unchanged.
        /// </summary>
        public object GetNextValue(AbstractObject obj, object value)
        {
            if (CanGetNextValue)
            {
                var idx = predefinedValues.IndexOf(val => val.DisplayName.Equals(value));
                if (idx >= 0)
                {
                    return predefinedValues[(idx + 1) % predefinedValues.Length].Value;
                }
            }

            return value;
        }

        public bool CanGetNextValue
        {
            get
            {
                // Cycling applies only to a boolean underlying property that has at least one
                // predefined value.
                return WrappedObject.Property != null &&
                       WrappedObject.Property.UnderlyingType == BridaNia.Model.Plugins.PropertyType.Boolean &&
                       !predefinedValues.IsEmpty();
            }
        }

        public override bool CanConvertToModel(IObject obj, object propValue)
        {
            return base.CanConvertToModel(obj, propValue);
        }

        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(IObject obj, global::ServiceStudio.PluginAPI.Model.IContext context)
        {
            // Custom predefined values replace the base list completely; they are not merged with
            // it.
            return !AdditionalPossibleValues.Any() ? base.GetPredefinedValuesIgnoringProviders(obj, context) : AdditionalPossibleValues;
        }

        protected override object ConvertToModel(CustomProperty obj, object propValue)
        {
            return obj.ConvertToModel(propValue);
        }

        protected override string GetStringRepresentation(IObject obj, object propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            // The cast assumes that obj is an ICustomObject whenever the custom property overrides
            // its string representation.
            return
                WrappedObject.OverridesStringRepresentation
                    ? WrappedObject.GetStringRepresentation((ICustomObject) obj, propValue)
                    : base.GetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
        }

        public CollectionIndex CollectionIndex
        {
            get { return CollectionIndex.CustomProperties; }
        }

        public override bool ShowEditors(IObject obj)
        {
            return WrappedProperty.ShowEditors(obj);
        }

        public override PropertyDescriptor GetMatchingProperty(MergeSource source)
        {
            // A match needs both the custom property's counterpart in the merge source and the
            // wrapped descriptor's counterpart; if either is missing, null is returned.
            var otherCustomProp = WrappedObject.Match.GetObject(source) as CustomProperty;
            if (otherCustomProp == null)
            {
                return null;
            }

            var otherPropDescriptor = WrappedProperty.GetMatchingProperty(source);
            if (otherPropDescriptor == null)
            {
                return null;
            }

            return new CustomPropertyWrapperPropertyDescriptor(otherCustomProp, otherPropDescriptor);
        }
    }
}
