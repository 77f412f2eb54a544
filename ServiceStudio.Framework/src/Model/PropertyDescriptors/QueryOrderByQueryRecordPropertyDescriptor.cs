/*
 * Describes the SimpleQueryRecord that a QueryOrderByAttribute points at. Candidate records come
 * from the order-by's parent. A record is accepted only while it is still bound to a Record, and
 * the property has no editors.
 */
using System;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Verify;
using ServiceStudio.Presenter;
using ServiceStudio.Common.Observability;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.PropertyDescriptors {
    /// <summary>
    /// Special PD to make sure the properties of the derived class are handled correctly.
    /// </summary>
    public sealed class QueryOrderByQueryRecordPropertyDescriptor : ModelObjectPropertyDescriptor<QueryOrderByAttribute, SimpleQueryRecord>
    {
        /// <summary>
        /// Only forwards the metadata, getter and setter delegates to the model-object base.
        /// </summary>
        public QueryOrderByQueryRecordPropertyDescriptor(
            PropertyDescriptorInfo info,
            Func<QueryOrderByAttribute, PropertyMetadata> metadataGetter,
            Func<QueryOrderByAttribute, SimpleQueryRecord> propertyGetter,
            Action<QueryOrderByAttribute, SimpleQueryRecord> propertySetter
            )
            : base(info, metadataGetter, propertyGetter, propertySetter)
        {
        }

        /// <inheritdoc/>
        public override AbstractObject GetPredefinedValuesRoot(QueryOrderByAttribute obj) => obj.Parent;

        /// <inheritdoc />
        protected override Boolean InnerIsValid(QueryOrderByAttribute obj, SimpleQueryRecord value)
        {
            // A query record whose Record has become null is rejected, even though the query
            // record itself is still present.
            return value.Record != null;
        }

        /// <inheritdoc />
        public override Boolean ShowEditors(IObject obj) => false;
    }
}
