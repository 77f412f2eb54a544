/*
 * Offers the named widgets of the referring widget's owner as the choices for a widget-reference
 * property. Candidates must pass a replaceable predicate and the placeholder rules, and a (None)
 * entry leads the list when the property is optional. A delegate supplied by the caller, when
 * given, replaces this lookup, and the property allows the element selector.
 */
using BridaNia.Model;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Model;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Properties
{
    public class WidgetReferenceProperty : ModelReferenceProperty<IWidgetSignature>
    {
        private static readonly PredefinedValue NonePredefinedValue = new PredefinedValue(null, NoneDisplayValue);
        /// <summary>
        /// Reuses the parameter-reference label so that both properties show the same (None) text.
        /// </summary>
        public const string NoneDisplayValue = ParameterReferenceProperty.NoneDisplayValue;

        readonly PredefinedValuesDelegate overrideGetPredefinedValues;

        public WidgetReferenceProperty(string name, string displayName, PredefinedValuesDelegate overrideGetPredefinedValues = null, IWidgetSignature defaultValue = null, string description = "", bool mandatory = false, string group = "", bool shownInProperties = true, bool affectsPreview = false, ModelFeature modelFeature = null) : base(name, displayName, defaultValue, description, mandatory, group, shownInProperties, affectsPreview, modelFeature)
        {
            this.overrideGetPredefinedValues = overrideGetPredefinedValues;
            // Accepts every widget until a caller replaces the predicate.
            this.IsValidPredefinedValue = _ => true;
        }

        public Func<IWidgetSignature, bool> IsValidPredefinedValue { get; set; }

        protected override IEnumerable<PredefinedValue> InnerGetPredefinedValues(ICustomObject parent)
        {
            if (overrideGetPredefinedValues != null)
            {
                // The override result is used unchanged, with no (None) entry and no placeholder
                // filtering.
                return overrideGetPredefinedValues(parent);
            }

            var w = parent as ServiceStudio.PluginAPI.Model.UI.IWidget;
            if (w != null)
            {
                var owner = w.Owner;
                if (owner != null)
                {
                    // The query is lazy, so the predicate and placeholder checks run when the
                    // caller enumerates it; each widget is labelled by its Name.
                    IEnumerable<PredefinedValue> values = owner.Widgets
                        .Where(wi => CanWidgetReference(w, wi))
                        .Select(w => new PredefinedValue(w, w.Name));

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
            return Enumerable.Empty<PredefinedValue>();
        }

        private bool CanWidgetReference(ServiceStudio.PluginAPI.Model.UI.IWidget refererWidget, ServiceStudio.PluginAPI.Model.UI.IWidget referencedWidget)
        {
            // The checks short-circuit in order, so unnamed widgets are dropped before the
            // predicate or IsInsidePlaceholder is called.
            return !string.IsNullOrEmpty(referencedWidget.Name) &&
                   IsValidPredefinedValue(referencedWidget) &&
                   ObligesPlaceholderRules(refererWidget.IsInsidePlaceholder(out var refererPlaceholder), refererPlaceholder, referencedWidget.IsInsidePlaceholder(out var referencedPlaceholder), referencedPlaceholder);
        }

        /// <summary>
        /// A widget outside any placeholder cannot reference one inside a placeholder, and two
        /// widgets that are both in placeholders must share the same one. The placeholders are
        /// compared by reference because they are typed as object.
        /// </summary>
        public static bool ObligesPlaceholderRules(bool refererIsInsidePlaceholder, object refererPlaceholder, bool referencedIsInsidePlaceholder, object referencedPlaceholder)
        {
            if (!refererIsInsidePlaceholder && referencedIsInsidePlaceholder)
            {
                return false;
            }
            // For example, a referer in placeholder P1 and a referenced widget in P2 give false.
            // Both in P1, both outside, or referer inside and referenced outside all give true.
            if (refererIsInsidePlaceholder && referencedIsInsidePlaceholder
                && referencedPlaceholder != refererPlaceholder)
            {
                return false;
            }
            return true;
        }

        private IEnumerable<PredefinedValue> ToEnumerable(PredefinedValue predValue)
        {
            yield return predValue;
        }

        public override bool AllowsElementSelector => true;

        public override PropertyType UnderlyingType
        {
            get { return PropertyType.WidgetReference; }
        }
    }
}
