/*
 * Describes the SimpleQueryParameter referenced by a QueryOrderByParameter. Candidate values are
 * taken from the order-by's parent object, and no editor is shown for the property.
 */
using ServiceStudio.Presenter;
using ServiceStudio.Verify;
using global::ServiceStudio.Model.Interfaces;
using ServiceStudio.Model;
using System;

namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// Special PD to make sure the properties of the derived class are handled correctly.
    /// </summary>
    public sealed class QueryOrderByParameterPropertyDescriptor : ModelObjectPropertyDescriptor<QueryOrderByParameter, Variables.SimpleQueryParameter>
    {
        /// <summary>
        /// Adds no behaviour of its own; all four delegates go straight to the model-object base.
        /// </summary>
        public QueryOrderByParameterPropertyDescriptor(
            PropertyDescriptorInfo info,
            Func<QueryOrderByParameter, PropertyMetadata> metadataGetter,
            Func<QueryOrderByParameter, Variables.SimpleQueryParameter> propertyGetter,
            Action<QueryOrderByParameter, Variables.SimpleQueryParameter> propertySetter
            )
            : base(info, metadataGetter, propertyGetter, propertySetter)
        {
        }

        /// <inheritdoc/>
        public override AbstractObject GetPredefinedValuesRoot(QueryOrderByParameter obj) => obj.Parent;

        /// <summary>
        /// Returns false for every object, so the property is never offered for editing.
        /// </summary>
        public override Boolean ShowEditors(IObject obj) => false;
    }
}
