/*
 * Describes a descriptor for a type-valued property. It exposes itself as a PropertyDescriptor,
 * lists predefined type values filtered by four category flags, and validates the chosen type.
 */
using ServiceStudio.Verify;
using System;
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public interface ITypePropertyDescriptor
    {
        // ----------------------------------------------------------------------
        /// <summary>
        /// Returns the PropertyDescriptor of this object.
        /// </summary>
        // ----------------------------------------------------------------------
        PropertyDescriptor AsPropertyDescriptor { get; }
        IEnumerable<PropertyDescriptor.PredefinedValue> GetPredefinedValuesIgnoringProviders(IObject obj, bool showListType,
           bool showObjectType, bool showBasicTypes, bool showRecordType);
        /// <summary>
        /// Problems are reported through the addMessage callback rather than returned, so the
        /// caller decides how to collect them.
        /// </summary>
        void Validate(IObject obj, Action<VerifyMessage> addMessage, bool recursive);
    }
}
