/*
 * Describes a vertical margin size for widgets that have a grid layout. It offers 0 to 50 px in
 * steps of 10 as predefined values, and it accepts percent on top of the base decimal units.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using System.Text.RegularExpressions;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class VerticalMarginPropertyDescriptor<ObjectType> :
        AbstractSizePropertyDescriptor<ObjectType>
        where ObjectType : AbstractObject, IGridChildWidget
    {
        private static readonly int[] DefaultPxValues = { 0, 10, 20, 30, 40, 50 };

        /// <summary>
        /// This field is static in a generic type, so each ObjectType has one regex shared by all
        /// of its descriptor instances.
        /// </summary>
        private static Regex validationRegex;

        public VerticalMarginPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter,
            Func<ObjectType, string> propertyGetter, Action<ObjectType, string> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter)
        { }

        protected override Regex Regex
        {
            get => validationRegex;
            set
            {
                // Only the first regex assigned is kept, and later assignments are silently
                // ignored.
                if (validationRegex is null)
                    validationRegex = value;
            }
        }

        protected override bool HasPredefinedValuesIgnoringProviders(ObjectType obj) => true;

        /// <summary>
        /// Adaptive values are allowed only when the widget's grid layout reports that it is inside
        /// a grid.
        /// </summary>
        protected virtual bool AllowAdaptive(ObjectType obj) => obj.GridLayout.IsInsideGrid();

        public override bool NeedsExtraContext => true;

        protected override IEnumerable<string> AllowedDecimalUnits
            => base.AllowedDecimalUnits.Concat(["%"]);

        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(ObjectType obj, global::ServiceStudio.PluginAPI.Model.IContext context)
        {
            foreach (PredefinedValue value in GetSizeUnitPredefinedValues(DefaultPxValues, "px"))
            {
                yield return value;
            }
        }

        public override bool AllowAutoCorrectWhileEditing(IObject obj, object propValue) => false;

        /// <summary>
        /// A missing value comes back as an empty string, never null.
        /// </summary>
        public override string GetValue(ObjectType obj) => base.GetValue(obj) ?? string.Empty;
    }
}
