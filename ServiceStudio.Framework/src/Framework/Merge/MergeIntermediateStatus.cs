/*
 * Keeps the merge choices made for each element so they can be restored later. The key is the
 * triple of local, foreign and base ObjectKeys. Each saved element holds the check values, the
 * text merged per property, and the command ids that last modified the local and foreign objects.
 * AreObjectsPristine compares those ids with the live objects to tell whether either side changed
 * after the choices were saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Framework.Merge
{

    /// <summary>
    /// Holds one property's original and merged text and the text conflicts found while merging it.
    /// </summary>
    public class MergeIntermediateStatusProperty
    {
        public ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor Property { get; set; }
        public string OriginalText { get; set; }
        public string MergedText { get; set; }
        public IEnumerable<MergeTextConflict> MergeTextConflicts { get; set; }
    }

    public class MergeIntermediateStatusElement
    {
        public MergeUnitCheck CheckValue { get; set; }
        public bool CheckDependencies { get; set; }
        public bool CheckAllChildren { get; set; }
        public Guid LocalLastModifiedByCommand { get; set; }
        public Guid ForeignLastModifiedByCommand { get; set; }
        
        public Dictionary<PropertyDescriptor /* Paired Property Descriptor */, MergeIntermediateStatusProperty> MergedProperties { get; set; }

        /// <summary>
        /// Returns true only when both sides pass IsLastModifiedCommand.
        /// </summary>
        public bool AreObjectsPristine(AbstractObject localObj, AbstractObject foreignObj)
        {
            return
                IsLastModifiedCommand(this.LocalLastModifiedByCommand, localObj) &&
                IsLastModifiedCommand(this.ForeignLastModifiedByCommand, foreignObj);
        }
        private static bool IsLastModifiedCommand(Guid command, AbstractObject otherObj)
        {
            // A saved Guid.Empty always passes, even when the object is null. Otherwise the object
            // must exist and its LastModifiedByCommand must equal the saved id. For example, if id
            // X was saved and the object still reports X, this is true; once another command edits
            // the object, it is false.
            return command == Guid.Empty || (otherObj != null && command == otherObj.LastModifiedByCommand);
        }

        public bool HasMergedPropertiesToRestore()
        {
            // True when at least one property entry was saved for this element.
            return MergedProperties.Any();
        }
    }

    public class MergeIntermediateStatus
    {
        /// <summary>
        /// Tuple compares its three keys by value, so a newly built tuple with equal keys finds the
        /// stored entry.
        /// </summary>
        private IDictionary<Tuple<ObjectKey, ObjectKey, ObjectKey>, MergeIntermediateStatusElement> selectedMergeActions;

        public MergeIntermediateStatus()
        {
            selectedMergeActions = new Dictionary<Tuple<ObjectKey, ObjectKey, ObjectKey>, MergeIntermediateStatusElement>();
        }

        //ObjectKeys are identified by module reference, because of deleted deps we can no longer prefer taking the local/foreign key
        public void SaveMergeStatusForElement(ObjectKey localKey, ObjectKey foreignKey, ObjectKey baseKey, MergeUnitCheck checkedValue,
            bool checkDependencies, bool checkAllChildren, Dictionary<PropertyDescriptor /* Paired Property Descriptor */, MergeIntermediateStatusProperty> mergedProperties, Guid foreignLastModifiedByCommand, Guid localLastModifiedByCommand)
        {
            var mapKey = new Tuple<ObjectKey, ObjectKey, ObjectKey>(localKey, foreignKey, baseKey);
            // Saving again for the same key triple replaces the earlier element.
            selectedMergeActions[mapKey] = new MergeIntermediateStatusElement
            {
                CheckValue =  checkedValue,
                CheckDependencies = checkDependencies,
                CheckAllChildren = checkAllChildren,
                MergedProperties = mergedProperties,
                ForeignLastModifiedByCommand = foreignLastModifiedByCommand,
                LocalLastModifiedByCommand = localLastModifiedByCommand,
            };
        }

        public MergeIntermediateStatusElement GetMergeStatusForElement(ObjectKey localKey, ObjectKey foreignKey, ObjectKey baseKey)
        {
            var tuple = new Tuple<ObjectKey, ObjectKey, ObjectKey>(localKey, foreignKey, baseKey);
            // Returns null when nothing was saved for this triple.
            return selectedMergeActions.ContainsKey(tuple) ? selectedMergeActions[tuple] : null;
        }

        public bool IsEmpty()
        {
            // Reports whether any element status has been saved.
            return this.selectedMergeActions.Keys.IsEmpty();
        }
    }
}
