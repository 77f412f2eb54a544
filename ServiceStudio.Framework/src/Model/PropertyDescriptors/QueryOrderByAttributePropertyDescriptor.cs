/*
 * Describes a by-name reference from a QueryOrderByAttribute to an AbstractEntityAttribute. The
 * candidate attributes, which also serve as the search root when a previous value is resolved back
 * to an attribute, are the attributes of the Record behind the order-by's query record. Its
 * editors are always hidden.
 */
using ServiceStudio.Presenter;
using ServiceStudio.Verify;
using global::ServiceStudio.Model.Interfaces;
using ServiceStudio.Model;
using System;
using System.Linq;


namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// Special PD to make sure the properties of the derived class are handled correctly.
    /// </summary>
    public sealed class QueryOrderByAttributePropertyDescriptor : ReferedByNamePropertyDescriptor<QueryOrderByAttribute, AbstractEntityAttribute>
    {
        /// <summary>
        /// Passes every delegate to the by-name base, including the PreviousValue getter and setter
        /// that keep the last referenced name.
        /// </summary>
        public QueryOrderByAttributePropertyDescriptor(
            PropertyDescriptorInfo info,
            Func<QueryOrderByAttribute, PropertyMetadata> metadataGetter,
            Func<QueryOrderByAttribute, AbstractEntityAttribute> propertyGetter,
            Action<QueryOrderByAttribute, AbstractEntityAttribute> propertySetter,
            Func<QueryOrderByAttribute, PreviousValue> previousValueGetter,
            Action<QueryOrderByAttribute, PreviousValue> previousValueSetter
            )
            : base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter)
        {
        }

        /// <inheritdoc/>
        public override AbstractObject GetPredefinedValuesRoot(QueryOrderByAttribute obj) => obj.QueryRecord.Record;

        /// <inheritdoc />
        protected override Boolean InnerIsValid(QueryOrderByAttribute obj, AbstractEntityAttribute value)
        {
            // A missing Record makes every value invalid instead of failing. Otherwise the value
            // must be one of that Record's attributes, compared as an AbstractAttribute.
            return obj.QueryRecord.Record != null && obj.QueryRecord.Record.GetAttributes().Contains<AbstractAttribute>(value);
        }

        /// <inheritdoc />
        public override Boolean ShowEditors(IObject obj) => false;
    }
}
