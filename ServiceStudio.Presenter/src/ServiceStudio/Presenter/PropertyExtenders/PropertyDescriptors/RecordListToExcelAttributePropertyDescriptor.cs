/*
 * Exposes, as boolean properties, which fields of one RecordListToExcel node are included in its
 * attribute selection. An instance built with a field reference reads and toggles that single
 * field. An instance built with a null reference acts as a select-all toggle. That toggle reads
 * true only once every possible field is selected, and setting it either clears the whole
 * selection or adds every missing field. The node and field given to the constructor are the
 * shared state that every member uses. For merges, GetMatchingProperty rebuilds an equivalent
 * descriptor against the matching node and field on the other side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using IContext = ServiceStudio.PluginAPI.Model.IContext;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    public sealed class RecordListToExcelAttributePropertyDescriptor : PropertyDescriptor<RecordListToExcel, bool>
    {
        /// <summary>
        /// The node this descriptor was built for; GetValue and SetValue assert that the object
        /// passed in is this same node.
        /// </summary>
        private readonly RecordListToExcel node;
        /// <summary>
        /// Null means the select-all toggle; otherwise it is the one field this descriptor toggles,
        /// identified by both field and parent field.
        /// </summary>
        private readonly RecordAttributeReference fieldRef;

        public RecordListToExcelAttributePropertyDescriptor(RecordListToExcel node, RecordAttributeReference fieldRef) : base(
            new PropertyDescriptorInfo(
                PropertyType.Query,
                fieldRef == null
                    ? StringResources.LookupString(199905)
                    : StringResources.LookupString(199877) +
                      fieldRef.CompoundName,
                fieldRef == null ? StringResources.LookupString(199923) : fieldRef.CompoundName,
                null,
                StringResources.LookupString(200450),
                false,
                false,
                true,
                true,
                true,
                false,
                false, null),
            null, null, null)
        {
            this.node = node;
            this.fieldRef = fieldRef;
        }

        /// <summary>
        /// Takes the node's possible fields and removes those already selected, wrapping each
        /// selection as a reference so the two can be compared by how RecordAttributeReference
        /// compares. For example, possible {A, B, C} with A and B selected yields {C}.
        /// </summary>
        private IEnumerable<RecordAttributeReference> GetUnusedFields()
        {
            return node.GetPossibleFields(true).Except(node.AttributeSelection.Select(attribute => new RecordAttributeReference(attribute.AttributeParent, attribute.Attribute)));
        }

        public override bool GetValue(RecordListToExcel obj)
        {
            obj.MustBe(node);
            if (fieldRef == null)
            {
                // For the select-all toggle, true means no possible field is left unselected, so
                // with {C} still unused this returns false.
                return GetUnusedFields().IsEmpty();
            }
            // A field counts as selected only when both the attribute and its parent match, so the
            // same attribute under two parents is tracked separately.
            return node.AttributeSelection.Any(attribute => attribute.Attribute == fieldRef.Field && attribute.AttributeParent == fieldRef.ParentField);
        }

        public override object GetDefaultValue(IObject obj)
        {
            return GetValue((RecordListToExcel) obj);
        }

        protected override CommandResult SetValue(RecordListToExcel obj, bool propValue)
        {
            obj.MustBe(node);
            if (fieldRef == null)
            {
                // The incoming value is ignored here, and the toggle flips from the current state
                // instead. With nothing unused, the whole selection is removed; otherwise each
                // unused field is added, so {C} is added and the next call would remove A, B and
                // C.
                if (GetUnusedFields().IsEmpty())
                {
                    // The selection is copied to an array first because deleting entries while
                    // enumerating the live collection would change it underneath the loop.
                    node.AttributeSelection.ToArray().Apply(attribute => attribute.Delete());
                }
                else
                {
                    // The unused set is materialised before creating attributes, since each new
                    // attribute changes what GetUnusedFields would return.
                    GetUnusedFields().ToArray().Apply(reference => new RecordListToExcelAttribute(obj, reference.Field, reference.ParentField));
                }
            }
            else
            {
                if (propValue)
                {
                    // The new attribute is created with obj as its owner and the result is not
                    // kept, so the constructor alone adds it to the selection.
                    new RecordListToExcelAttribute(obj, fieldRef.Field, fieldRef.ParentField);
                }
                else
                {
                    // Single throws if the field is not selected or appears more than once, so
                    // this path expects exactly one matching entry.
                    node.AttributeSelection.Single(attribute => attribute.Attribute == fieldRef.Field && attribute.AttributeParent == fieldRef.ParentField).Delete();
                }
            }
            return null;
        }

        protected override string InnerGetStringRepresentation(RecordListToExcel obj, bool propValue, IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            return propValue
                ? StringResources.LookupString(200481)
                : StringResources.LookupString(200470);
        }

        /// <summary>
        /// Returns null for the select-all toggle or a reference without a field. Otherwise it uses
        /// the field's own description, or falls back to a formatted text naming the field when
        /// that description is empty.
        /// </summary>
        public override string GetDescriptionOverride(IObject obj, string original)
        {
            var attrRef = fieldRef;
            if (attrRef == null)
            {
                return null;
            }
            var attr = fieldRef.Field;
            if (attr == null)
            {
                return null;
            }

            var description = attr.GetDescription(true);
            if (description.IsEmpty())
            {
                return PresenterConstants.PropertyDescriptions.RecordListToExcelAttributeForAttributeWithoutDescription.F(fieldRef.Field.DisplayName);
            }

            return description;
        }

        /// <summary>
        /// The command label depends on both the new state and whether this is the select-all
        /// toggle; per-field labels wrap the field's compound name.
        /// </summary>
        public override string GetChangeCommandDisplayName(AbstractObject obj, object value)
        {
            var newState = (bool) value;
            if (newState)
            {
                if (fieldRef == null)
                {
                    return StringResources.LookupString(200504);
                }
                return StringResources.LookupString(200514) + fieldRef.CompoundName + StringResources.LookupString(200538);
            }
            if (fieldRef == null)
            {
                return StringResources.LookupString(200535);
            }
            return StringResources.LookupString(200575) + fieldRef.CompoundName + StringResources.LookupString(200538);
        }

        public override PropertyDescriptor GetMatchingProperty(MergeSource source)
        {
            // Finds the counterpart of this node in the merge source; with no counterpart there is
            // no matching property.
            var node = (RecordListToExcel) ((AbstractObject) this.node).Match.GetObject(source);
            if (node == null)
            {
                return null;
            }

            if (fieldRef == null)
            {
                return new RecordListToExcelAttributePropertyDescriptor(node, null);
            }

            // The field must itself have a merge counterpart, or no equivalent descriptor can be
            // built.
            var attrInTarget = (AbstractAttribute) ((AbstractObject) fieldRef.Field).MatchedWith;
            if (attrInTarget == null)
            {
                return null;
            }

            // Parent fields are compared by merge id rather than by identity, because the
            // counterpart lives in another model. A missing parent must match only references that
            // also have no parent.
            Func<RecordAttributeReference,bool> isCorrectParent;
            var thisParentAttr = fieldRef.ParentField;
            if (thisParentAttr == null)
            {
                isCorrectParent = reference => reference.ParentField == null;
            }
            else
            {
                var mergeId = ((AbstractObject) thisParentAttr).GetMergeId();
                isCorrectParent = reference => ((AbstractObject) reference.ParentField).GetMergeId() == mergeId;
            }

            var possibleFields = node.GetPossibleFields(true);
            // SingleOrDefault gives null when no possible field in the target matches and throws
            // if more than one does.
            var correctAttr = possibleFields.SingleOrDefault(reference => reference.Field == attrInTarget && isCorrectParent(reference));

            if (correctAttr == null)
            {
                return null;
            }
            return new RecordListToExcelAttributePropertyDescriptor(node, correctAttr);
        }
    }
}
