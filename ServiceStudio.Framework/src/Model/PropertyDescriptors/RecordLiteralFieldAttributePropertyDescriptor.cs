/*
 * Describes the attribute that a record literal field refers to by name. Candidate attributes and
 * previous-name lookups are rooted at the parent literal's expression type, but only when that
 * type is an AbstractRecord. For any other type the root is null, so GetValueByPreviousValue
 * returns null.
 */
using System;
using ServiceStudio.Verify;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Presenter;
using ServiceStudio.Common.Observability;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.PropertyDescriptors {

    /// <summary>
    /// Special PD to make sure the properties of the derived class are handled correctly.
    /// </summary>
    public class RecordLiteralFieldAttributePropertyDescriptor : ReferedByNamePropertyDescriptor<RecordLiteralField, AbstractAttribute>
    {
        /// <summary>
        /// Forwards all delegates, including the PreviousValue getter and setter, to the by-name
        /// base.
        /// </summary>
        public RecordLiteralFieldAttributePropertyDescriptor(
            PropertyDescriptorInfo info,
            Func<RecordLiteralField, PropertyMetadata> metadataGetter,
            Func<RecordLiteralField, AbstractAttribute> propertyGetter,
            Action<RecordLiteralField, AbstractAttribute> propertySetter,
            Func<RecordLiteralField, PreviousValue> previousValueGetter,
            Action<RecordLiteralField, PreviousValue> previousValueSetter
            )
            : base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter)
        {
        }

        /// <inheritdoc/>
        public override AbstractObject GetPredefinedValuesRoot(RecordLiteralField obj) => obj.Parent.ExpressionType as AbstractRecord;
    }
}
