/*
 * Grid column bound to a property descriptor, always created editable and not read-only, that
 * decides whether edits auto-commit.
 */
using System;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Commands;

namespace ServiceStudio.View
{
    public class DataGridPropertyColumn : DataGridColumn
    {
        private readonly PropertyDescriptor propertyDescriptor;

        public DataGridPropertyColumn(string id, string headerName, string objectValuePath, PropertyDescriptor propertyDescriptor, GridDimension width, ICommandTarget @object) 
            : base(id, headerName, objectValuePath, true, false, width, @object)
        {
            this.propertyDescriptor = propertyDescriptor;
        }

        /// <summary>
        /// The property.
        /// </summary>
        public PropertyDescriptor PropertyDescriptor => propertyDescriptor;

        /// <summary>
        /// Returns if this property has the PropertyAttributes.AutoCommit.
        /// </summary>
        public bool HasAutoCommit
        {
            // False for default-value properties and for the label of an object with a writable
            // label; true for every other property.
            get
            {
                // default value kind does not support auto commit
                if (propertyDescriptor.PropertyType == PropertyType.DefaultValue)
                {
                    return false;
                }

                // if the property is the label and the it does not support auto commit then we don't auto commit it
                if (Object is IObjectWithWritableLabel objectWithWritableLabel &&
                    propertyDescriptor == objectWithWritableLabel.LabelPropertyDescriptor)
                {
                    return false;
                }

                // default
                return true;
            }
        }

        /// <summary>
        /// Only answers for the two cases HasAutoCommit rejects, and throws
        /// InvalidOperationException for any other property. A default value commits once it is
        /// non-empty. A label commits when it differs from the object's current display name: with
        /// display name Orders, typing Orders gives false and Invoices gives true.
        /// </summary>
        public bool ShouldAutoCommit(string value)
        {
            if (propertyDescriptor.PropertyType == PropertyType.DefaultValue)
            {
                return !StringUtils.IsEmpty(value);
            }
            
            if (Object is IObjectWithWritableLabel objectWithWritableLabel &&
                propertyDescriptor == objectWithWritableLabel.LabelPropertyDescriptor)
            {
                return value != objectWithWritableLabel.AsAbstractObject.AbstractObjectKind.GetDisplayName(objectWithWritableLabel.AsAbstractObject);
            }

            throw new InvalidOperationException();
        }
    }
}
