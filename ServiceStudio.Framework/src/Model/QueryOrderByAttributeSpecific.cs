/*
 * Repairs the entry after import or merge, holds the shared descriptor lists, picks the icon and
 * defines the merge identity. After import or merge, an entry with no query record is deleted.
 * Otherwise the attribute is resolved from its remembered name when needed, and both references
 * are coerced. The descriptor lists are static and built once for all instances. The merge id is
 * the entry's position among the same-kind siblings in its parent.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.UserSettings;
using ServiceStudio.Import;
using ServiceStudio.Scope;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Hashes;

namespace ServiceStudio.Model
{
    public sealed partial class QueryOrderByAttribute
    {
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;


        #region Refresh
        /// <summary>
        /// Only ImportedObject and MergedObject reasons do any work beyond the base refresh; the
        /// early return after Delete skips the other steps.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                if (QueryRecord == null)
                {
                    Delete();
                    return;
                }
            }

            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // A valid attribute makes the remembered name obsolete. An invalid or missing
                // attribute is looked up by name: a hit clears the name, and a miss registers it
                // so a later rename can rebind. A null assigned here uses PropertyChanged, so the
                // name is not overwritten.
                if (PreviousAttributeValue != null && !IsZombie)
                {
                    if (Attribute != null)
                    {
                        if (AttributePropertyDescriptor.IsValid(this, Attribute))
                        {
                            PreviousAttributeValue = null;
                        }
                        else
                        {
                            Attribute = AttributePropertyDescriptor.GetValueByPreviousValue(this, PreviousAttributeValue);
                            if (Attribute == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousAttributeValue);
                            }
                            else
                            {
                                PreviousAttributeValue = null;
                            }
                        }
                    }
                    else
                    {
                        Attribute = AttributePropertyDescriptor.GetValueByPreviousValue(this, PreviousAttributeValue);
                        if (Attribute == null)
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousAttributeValue);
                        }
                        else
                        {
                            PreviousAttributeValue = null;
                        }
                    }
                }
            }

            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // Both references are coerced while any previous value is kept.
                QueryRecordPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                AttributePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        /// <summary>
        /// Returns the object specific property collection.
        /// Any inherited properties must not be included.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            // Static, so one list is shared by every instance and built on the first read.
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                {
                    SortPropertyDescriptor,
                    QueryRecordPropertyDescriptor,
                    AttributePropertyDescriptor
                };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Merges the specific properties and the inherited properties collections.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The type lock guards the lazy build of the shared static lists.
                // inheritedProperties is created empty here, so the combined list is the specific
                // descriptors reordered by CustomizePropertiesOrder.
                lock (typeof(QueryOrderByAttribute))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        #endregion

        /// <summary>
        /// Descending shows the descending icon; any other Sort value shows the ascending one.
        /// </summary>
        public override Icon Icon { get { return (Sort == global::BridaNia.Model.Implementation.Enumerations.Sort.Descending ? "ServiceStudio.Common/Images/SortDescending.ico" : "ServiceStudio.Common/Images/SortAscending.ico").ToIcon(); } }


        /// <summary>
        /// The index is the zero-based position among QueryOrderByAttribute siblings only, skipping
        /// other order-item kinds. Example: with items [A, other, C], C gets index 1. Reordering
        /// entries changes their merge ids.
        /// </summary>
        protected override MergeId InnerGetMergeId()
        {
            int index = Parent.QueryOrderItems.OfType<QueryOrderByAttribute>().IndexOf(this);
            return new MergeId(this, index);
        }
    }
}
