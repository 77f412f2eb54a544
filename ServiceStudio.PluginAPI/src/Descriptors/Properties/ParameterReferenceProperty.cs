/*
 * Offers the other parameters of the same action signature as the choices for a
 * parameter-reference property. The candidates are filtered by a replaceable predicate, and a
 * (None) entry leads the list when the property is optional. A delegate supplied by the caller,
 * when given, replaces this lookup entirely.
 */
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.Model.Plugins;
using IInputParameter = BridaNia.Model.IInputParameter;
using ServiceStudio.PluginAPI.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.PluginAPI.Descriptors.Properties
{
    public class ParameterReferenceProperty : ModelReferenceProperty<IParameterSignature>
    {
        /// <summary>
        /// A single static instance is reused across every property and every call.
        /// </summary>
        private static readonly PredefinedValue NonePredefinedValue = new PredefinedValue(null, NoneDisplayValue);
        public const string NoneDisplayValue = "(None)";

        readonly PredefinedValuesDelegate overrideGetPredefinedValues;

        public ParameterReferenceProperty(string name, string displayName, PredefinedValuesDelegate overrideGetPredefinedValues = null, IInputParameter defaultValue = null, string description = "", bool mandatory = false, string group = "", bool shownInProperties = true, bool affectsPreview = false, BridaNia.MetaModel.ModelFeatures.ModelFeature modelFeature = null) : base(name, displayName, defaultValue, description, mandatory, group, shownInProperties, affectsPreview, modelFeature)
        {
            this.overrideGetPredefinedValues = overrideGetPredefinedValues;
            // Accepts every candidate until a caller replaces the predicate.
            this.IsValidPredefinedValue = _ => true;
        }

        public Func<IParameterSignature, bool> IsValidPredefinedValue { get; set; }

        protected override IEnumerable<PredefinedValue> InnerGetPredefinedValues(ICustomObject parent)
        {
            // The override result is returned as is, without the (None) entry or the
            // self-exclusion below.
            if (overrideGetPredefinedValues != null)
            {
                return overrideGetPredefinedValues(parent);
            }

            var p = parent as IParameter;
            if (p != null)
            {
                var actionSignature = p.Parent as IActionSignature;
                if (actionSignature != null)
                {
                    // Union drops parameters listed in both inputs and outputs. The query is lazy,
                    // so IsValidPredefinedValue is read when the caller enumerates it, not here.
                    IEnumerable<PredefinedValue> values = actionSignature.InputParameters
                        .OfType<IParameter>()
                        .Union(actionSignature.OutputParameters.OfType<IParameter>())
                        .Where(i => CanReferenceParameter(p, i))
                        .Select(p => new PredefinedValue(p, p.Name));

                    // Optional properties get (None) first. For example, inputs A and B with the
                    // referring parameter C yield (None), A, B.
                    if (!IsMandatory)
                    {
                        return ToEnumerable(NonePredefinedValue).Concat(values);
                    }
                    else
                    {
                        return values;
                    }
                }
            }
            // Reached when the parent is not a parameter or its parent is not an action signature.
            return Enumerable.Empty<PredefinedValue>();
        }

        private bool CanReferenceParameter(IParameter refererParam, IParameterSignature referencedParam)
        {
            // Excludes only the very same instance, by reference, before applying the predicate.
            return !ReferenceEquals(referencedParam, refererParam) && IsValidPredefinedValue(referencedParam);
        }

        public override bool AllowsElementSelector => false;

        public override PropertyType UnderlyingType
        {
            get { return PropertyType.InputParameterReference; }
        }

        private IEnumerable<PredefinedValue> ToEnumerable(PredefinedValue predValue)
        {
            yield return predValue;
        }
    }
}
