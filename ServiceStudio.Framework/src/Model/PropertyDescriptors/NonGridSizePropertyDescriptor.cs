/*
 * Describes a size property that accepts percentages in addition to the decimal units allowed by
 * the base size descriptor. It also holds a validation regex assigned through the overridden Regex
 * property. The metadata, getter and setter delegates go to the base class unchanged. This class
 * changes only which units are allowed and how the regex is stored.
 */
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ServiceStudio.Commands;
using ServiceStudio.Verify;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public partial class NonGridSizePropertyDescriptor<ObjectType> : AbstractSizePropertyDescriptor<ObjectType>
        where ObjectType : AbstractObject, IObjectWithSizeProperties
    {
        /// <summary>
        /// Backing field for Regex. It stays null until the first non-null assignment and is never
        /// reset here.
        /// </summary>
        private Regex validationRegex;
        public NonGridSizePropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, string> propertyGetter, Action<ObjectType, string> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter)
        {
        }

        /// <summary>
        /// The setter keeps only the first regex assigned; later assignments are ignored.
        /// </summary>
        protected override Regex Regex
        {
            set
            {
                // Assigning null while the field is still unset leaves it null, so a later
                // non-null value is still accepted.
                if (validationRegex == null)
                {
                    validationRegex = value;
                }
            }
            get
            {
                return validationRegex;
            }
        }

        protected override IEnumerable<string> AllowedDecimalUnits
        {
            get
            {
                // Non-grid sizes also accept percentages, in addition to the base decimal units.
                return base.AllowedDecimalUnits.Concat("%");
            }
        }
    }
}
