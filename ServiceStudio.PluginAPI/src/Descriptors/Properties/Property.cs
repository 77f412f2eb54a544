/*
 * Defines the property descriptors that plugins declare. The non-generic Property holds metadata
 * fixed at construction and sets the contract for validation, string display and predefined
 * choices. Property<T> stores values on the model object under the property's Name and casts them
 * to T. Predefined choices flow from GetPredefinedValues through BaseInnerGetPredefinedValues,
 * which takes the subclass's InnerGetPredefinedValues and appends whatever the extra handlers
 * return. Validation and string representation follow the same pattern: the base method casts to T
 * and calls an Inner virtual that subclasses override.
 */
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.PluginAPI.Descriptors.Properties
{
    public abstract class Property : AbstractProperty, BridaNia.Model.IProperty
    {
        public readonly string DisplayName;
        public readonly string Description;
        public readonly bool IsMandatory;
        public readonly bool IsShownInProperties;
        public readonly bool IsPassword;
        public readonly bool AffectsPreview;
        public readonly ModelFeature ModelFeature;

        /// <summary>
        /// A null group becomes an empty string before it reaches the base.
        /// </summary>
        public Property(string name, string displayName, string description, bool mandatory, string group, object defaultValue, bool shownInProperties, bool isPassword, bool affectsPreview, ModelFeature modelFeature) : base(name, group ?? string.Empty)
        {
            // A null or empty display name falls back to the name. For example, name Width with an
            // empty display name shows Width.
            this.DisplayName = string.IsNullOrEmpty(displayName) ? name : displayName;
            this.Description = description ?? string.Empty;
            this.IsMandatory = mandatory;
            this.DefaultValue = defaultValue;
            this.IsShownInProperties = shownInProperties;
            this.IsPassword = isPassword;
            this.AffectsPreview = affectsPreview;
            this.ModelFeature = modelFeature;
        }

        public abstract void ValidateValue(object value,  ICustomObject parent, IValidationMessageCreator messageCreator);
        public virtual bool HasInlineEditing => true;
        public virtual bool AllowsElementSelector => false;
        public virtual bool OverridesStringRepresentation => false;
        /// <summary>
        /// The untyped default is an empty string; Property&lt;T&gt; seals this method and defaults
        /// to null instead.
        /// </summary>
        public virtual string GetStringRepresentation(ICustomObject obj, object propValue) => string.Empty;

        public IEnumerable<AbstractPredefinedValue> GetPredefinedValues(ICustomObject parent)
        {
            return this.BaseGetPredefinedValues(parent);
        }

        protected abstract IEnumerable<AbstractPredefinedValue> BaseGetPredefinedValues(ICustomObject parent);

        /// <summary>
        /// Returns the value unchanged by default; subclasses can convert it before it reaches the
        /// model.
        /// </summary>
        public virtual object ConvertToModel(object value) => value;

        public Property Dependency { get; set; }

        /// <summary>
        /// A choice entry is either a value with a label, or a command with a name and a label
        /// whose Value stays null.
        /// </summary>
        public abstract class AbstractPredefinedValue
        {
            public object Value { get; set; }
            public string DisplayName { get; set; }
            public Action<IContext> Command { get; set; }
            public string CommandName { get; set; }
            public CustomObjectDescriptor DescriptorForIconOverride { get; set; }
            public IIcon Icon { get; set; }

            public AbstractPredefinedValue(object value, string displayName)
            {
                this.Value = value;
                this.DisplayName = displayName;
            }

            /// <summary>
            /// The command form sets Value to null and can override the icon through a descriptor
            /// or an explicit icon.
            /// </summary>
            public AbstractPredefinedValue(Action<IContext> command, string commandName, string displayName, CustomObjectDescriptor descriptorForIconOverride = null, IIcon icon = null)
            {
                this.Value = null;
                this.Command = command;
                this.CommandName = commandName;
                this.DisplayName = displayName;
                this.DescriptorForIconOverride = descriptorForIconOverride;
                this.Icon = icon;
            }
        }
    }

    public abstract class Property<T> : Property
    {

        /// <summary>
        /// Handlers are combined with += and are consulted after the subclass's own choices are
        /// gathered.
        /// </summary>
        Property<T>.PredefinedValuesDelegate extraPredefinedValuesHandler;

        public Property(string name, string displayName, string description, T defaultValue, bool mandatory = false, string group = "", bool shownInProperties = true, bool isPassword = false, bool affectsPreview = false, BridaNia.MetaModel.ModelFeatures.ModelFeature modelFeature = null) : base(name, displayName, description, mandatory, group, defaultValue, shownInProperties, isPassword, affectsPreview, modelFeature)
        {
        }

        public virtual bool HasValue(ICustomObject obj)
        {
            return InnerGetValue(obj) != null;
        }

        /// <summary>
        /// A stored null returns default(T), such as false for bool. Any other value is cast, which
        /// throws InvalidCastException if the stored object is not a T, for example a string
        /// written through an untyped setter.
        /// </summary>
        public virtual T GetValue(ICustomObject obj)
        {
            object val = InnerGetValue(obj);

            if (val == null)
            {
                return default(T);
            }

            return (T)val;
        }

        protected object InnerGetValue(ICustomObject obj)
        {
            // The object must be an IModelObject, or the cast throws. Values are keyed by the
            // property's Name, so two properties with the same name read and write the same slot.
            return ((IModelObject)obj).GetPropertyValue(this.Name);
        }

        public virtual void SetValue(ICustomObject obj, T value)
        {
            this.InnerSetValue(obj, value);
        }

        protected void InnerSetValue(ICustomObject obj, object value)
        {
            ((IModelObject)obj).SetPropertyValue(this.Name, value);
        }

        /// <summary>
        /// The generic version of DefaultValue
        /// </summary>
        public new T DefaultValue => (T)base.DefaultValue;

        public override void ValidateValue(object value, ICustomObject parent,  IValidationMessageCreator messageCreator)
        {
            // The cast to T happens before any subclass check, and InnerValidateValue does nothing
            // by default.
            InnerValidateValue((T)value, parent, messageCreator);
        }

        protected virtual void InnerValidateValue(T value, ICustomObject parent,  IValidationMessageCreator messageCreator) { }

        public void AddExtraPredefinedValuesHandler(PredefinedValuesDelegate handler)
        {
            this.extraPredefinedValuesHandler += handler;
        }

        public IEnumerable<PredefinedValue> GetPredefinedValues(ICustomObject parent)
        {
            return this.BaseInnerGetPredefinedValues(parent);
        }

        /// <summary>
        /// Sealed so that every subclass supplies its choices only through InnerGetPredefinedValues
        /// and the extra handlers.
        /// </summary>
        protected sealed override IEnumerable<AbstractPredefinedValue> BaseGetPredefinedValues(ICustomObject parent)
        {
            return this.BaseInnerGetPredefinedValues(parent).Cast<AbstractPredefinedValue>();
        }

        private IEnumerable<PredefinedValue> BaseInnerGetPredefinedValues(ICustomObject parent)
        {
            // The subclass's own choices come first, then the handlers' choices, and Concat
            // evaluates both lazily.
            var values = this.InnerGetPredefinedValues(parent);
            if (this.extraPredefinedValuesHandler != null)
            {
                values = values.Concat(this.extraPredefinedValuesHandler(parent));
            }
            return values;
        }

        protected virtual IEnumerable<PredefinedValue> InnerGetPredefinedValues(ICustomObject parent)
        {
            return Enumerable.Empty<PredefinedValue>();
        }

        public sealed override string GetStringRepresentation(ICustomObject obj, object propValue)
        {
            return InnerGetStringRepresentation(obj, (T)propValue);
        }

        protected virtual string InnerGetStringRepresentation(ICustomObject obj, T propValue)
        {
            return null;
        }

        public delegate IEnumerable<PredefinedValue> PredefinedValuesDelegate(ICustomObject obj);

        /// <summary>
        /// Hides the untyped Value with a typed one. The value constructor sets both, but they are
        /// separate properties, so a later assignment to one leaves the other unchanged. The
        /// command constructor leaves the typed Value at default(T).
        /// </summary>
        public new class PredefinedValue : AbstractPredefinedValue
        {
            public new T Value { get; set; }

            public PredefinedValue(T value, string displayName) : base(value, displayName)
            {
                this.Value = value;
            }

            public PredefinedValue(Action<IContext> command, string commandName, string displayName, CustomObjectDescriptor descriptorForIconOverride = null, IIcon icon = null) : base(command, commandName, displayName, descriptorForIconOverride, icon)
            {
            }
        }
    }
}
