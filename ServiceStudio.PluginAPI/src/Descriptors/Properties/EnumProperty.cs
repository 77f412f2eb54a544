using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.Descriptors.Properties
{
    /// <summary>
    /// Property holding one value of the enum T, chosen among the labelled <see cref="Values"/>;
    /// the optional delegate hides the values an object does not support.
    /// </summary>
    public class EnumProperty<T> : Property<T> where T : struct, Enum
    {
        /// <summary>
        /// The selectable values with their labels, in the order they are shown.
        /// </summary>
        public class Values : List<KeyValuePair<T, string>>
        {
            public void Add(T value, string displayName)
            {
                Add(new KeyValuePair<T, string>(value, displayName));
            }
        }

        public delegate bool SupportsValueDelegate(ICustomObject obj, T value);

        public readonly bool IsReadOnly;
        public readonly bool IsDependent;
        private readonly Values values;
        private readonly SupportsValueDelegate supportsValue;

        public EnumProperty(string name, string displayName, T defaultValue, string description = "", string group = "",
            bool isReadOnly = false, bool isDependent = false, Values predefinedValues = null, SupportsValueDelegate supportsValue = null,
            ModelFeature modelFeature = null, bool shownInProperties = true, bool mandatory = false)
            : base(name, displayName, description, defaultValue, mandatory, group, shownInProperties, false, false, modelFeature)
        {
            IsReadOnly = isReadOnly;
            IsDependent = isDependent;
            values = predefinedValues ?? new Values();
            this.supportsValue = supportsValue;
        }

        public override PropertyType UnderlyingType => PropertyType.Enum;

        protected override IEnumerable<PredefinedValue> InnerGetPredefinedValues(ICustomObject parent)
        {
            return values.Where(v => supportsValue == null || supportsValue(parent, v.Key))
                .Select(v => new PredefinedValue(v.Key, v.Value));
        }

        /// <summary>
        /// The label the value is shown with, or its enum name when it has none.
        /// </summary>
        public string GetDisplayValueFor(T value)
        {
            return InnerGetStringRepresentation(null, value);
        }

        /// <summary>
        /// The value's label, or its enum name when it has none.
        /// </summary>
        protected override string InnerGetStringRepresentation(ICustomObject obj, T propValue)
        {
            foreach (var value in values)
            {
                if (EqualityComparer<T>.Default.Equals(value.Key, propValue))
                {
                    return value.Value;
                }
            }
            return propValue.ToString();
        }
    }
}
