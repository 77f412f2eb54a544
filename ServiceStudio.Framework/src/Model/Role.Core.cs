/*
 * Supplies a Role's merge, change-notification and scope behaviour. During a merge,
 * MergeRegularProperties copies six properties from the matched foreign Role: the created-by,
 * last-modified and last-merged audit values and the Public flag. It skips any property the match
 * says to skip and records those in the caller's set. CallEventsForMergedProperties then raises a
 * property-update event for each of those six properties that the merge reports as set. Scope
 * lookups wrap the role in a RoleScopeEntry, and top-level scope entries come from a
 * RoleScopeCache.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Import;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Model.API.V1;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Serialization;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    // Element
    public partial class Role
    {
        /// <inheritdoc/>
        public bool HiddenWhenIndirectlyReferenced
        {
            // Constant false for every Role.
            get { return false; }
        }
        /// <summary>
        /// The base class raises events for inherited properties first. The wasSet predicate then
        /// decides each of the six properties on its own. For example, if only Public was taken
        /// from the foreign object, only the Public update fires.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(CreatedByPropertyMetadata))
            {
                OnPropertyUpdate(CreatedByPropertyMetadata);
            }
            if (wasSet(LastModifiedByPropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }
            if (wasSet(LastModifiedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }
            if (wasSet(LastMergedByPropertyMetadata))
            {
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            }
            if (wasSet(LastMergedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }
            if (wasSet(PublicPropertyMetadata))
            {
                OnPropertyUpdate(PublicPropertyMetadata);
            }
        }

        #region Merge
        /// <summary>
        /// The base class merges inherited properties first. The cast requires the match's foreign
        /// object to be a Role; any other type throws InvalidCastException here.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var foreign = ((Role)Match.ForeignObject);
            // A skipped property keeps its local value and is added to skippedProperties so the
            // caller can see it was not merged. Otherwise the foreign value is written with
            // SetReason.Merge. The same pattern repeats for each property below.
            if(Match.SkipProperty(CreatedByPropertyMetadata))
            {
                skippedProperties.Add(CreatedByPropertyMetadata);
            }
            else
            {
                SetCreatedBy(foreign.CreatedBy, SetReason.Merge);
            }
            if(Match.SkipProperty(LastModifiedByPropertyMetadata))
            {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            }
            else
            {
                SetLastModifiedBy(foreign.LastModifiedBy, SetReason.Merge);
            }
            if(Match.SkipProperty(LastModifiedDatePropertyMetadata))
            {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            }
            else
            {
                SetLastModifiedDate(foreign.LastModifiedDate, SetReason.Merge);
            }
            if(Match.SkipProperty(LastMergedByPropertyMetadata))
            {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            }
            else
            {
                SetLastMergedBy(foreign.LastMergedBy, SetReason.Merge);
            }
            if(Match.SkipProperty(LastMergedDatePropertyMetadata))
            {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            }
            else
            {
                SetLastMergedDate(foreign.LastMergedDate, SetReason.Merge);
            }
            if(Match.SkipProperty(PublicPropertyMetadata))
            {
                skippedProperties.Add(PublicPropertyMetadata);
            }
            else
            {
                SetPublic(foreign.Public, SetReason.Merge);
            }
        }
        #endregion

        /// <summary>
        /// Determines whether changing the specified property doesn't affect this object since it wasn't in the scope descriptor this <paramref name="context"/> object.
        /// <br/>When overriding this method, make sure that calling base returning false before checking for object specific conditions.
        /// <br/>If base returns true, returned value should be true since it means that the property doesn't affect scope.
        /// </summary>
        /// <param name="context">The instance that has defined this descriptor.</param>
        /// <param name="propertyInEdition">Property to check.</param>
        /// <returns>Returns the result of the operation.</returns>
        protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            // Returns false for every property without consulting the base class, so editing any
            // Role property counts as affecting scope.
            return false;
        }

        /// <inheritdoc/>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Creates a new entry on every call, tied to the given parent and context.
            return new RoleScopeEntry(parent, context, this);
        }

        /// <inheritdoc/>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // The cache is built over this role and fills its entries through
            // RoleScopeCache.AddEntries.
            return new RoleScopeCache(this);
        }
    }
}
