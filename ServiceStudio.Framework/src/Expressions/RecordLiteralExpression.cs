/*
 * Supplies the record literal's display text and keeps its fields in line with the expression
 * type. It resolves fields by attribute even when duplicates exist. Reference and
 * parsed-expression queries are answered by asking each field.
 */
using BridaNia.ObjectKeys;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using static ServiceStudio.Model.EntityActions;
using static ServiceStudio.Model.GenericTypes;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Scope;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using C5;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Expressions
{
    public sealed partial class RecordLiteralExpression : AbstractObjectExpression, IDropTarget, ICustomCommandTarget
    {
        public RecordLiteralExpression(AbstractObject parent, IExpressionPropertyDescriptor associatedProperty)
            : base(parent, associatedProperty)
        {
            _fields = Collections.EmptySequence<RecordLiteralField>();
        }

        public override string GetText()
        {
            // Fields without a value or marked unused are left out. For example, fields X (with a
            // value) and Y (with no value) give "{ " + X's text + " }".
            return "{ " + Fields.Where(f => f.Value != null && !f.IsUnused).Select(f => f.ToString()).StrCat(", ") + " }";
        }

        public override void UpdateExpressionType(bool typeMayHaveChangedInternally = false)
        {
            base.UpdateExpressionType(typeMayHaveChangedInternally);
            // HandleTypeChange runs only after the base has updated the type, so it sees the new
            // type.
            HandleTypeChange();
        }

        bool IgnoreAttribute(AbstractAttribute attr)
        {
            // The result is true only when this expression lies under an execute action whose
            // action is a CreateEntity, and attr is that entity's identifier with AutoNumber set
            // to Yes. Any missing link gives false.
            CreateEntity createEntity = this.FindParent<AbstractExecuteAction>()?.Action as CreateEntity;
            AbstractEntity entity = createEntity?.Parent;

            AbstractEntityAttribute entityAutoNumberIdentifier = entity?.GetIdentifier() as AbstractEntityAttribute;

            if (entityAutoNumberIdentifier == null) return false;

            if (entityAutoNumberIdentifier == attr)
            {
                if (entityAutoNumberIdentifier.IsAutoNumber == BridaNia.Model.Implementation.Enumerations.AutoNumber.Yes) return true;
            }

            return false;
        }

        Dictionary<AbstractAttribute, RecordLiteralField> SafeGetFieldsByAttribute()
        {
            // Fields without an attribute are skipped. If ToDictionary fails, for example on a
            // duplicate attribute key, the OnError handler's deduplicated map is used instead.
            var fieldsWithoutNullAttributes = Fields.Where(f => f.Attribute != null);

            return Safe.Function(() =>
                            {
                                return fieldsWithoutNullAttributes.ToDictionary(
                                    f => f.Attribute,
                                    f => f);
                            })
                            .OnError(_ => HandleDuplicatedFieldsOrAttributes())
                            .ExecuteWithSilentErrorHandling("HandleTypeChange - ToDictionary");

            Dictionary<AbstractAttribute, RecordLiteralField> HandleDuplicatedFieldsOrAttributes()
            {
                // For each attribute one field is kept, preferring a field that has a value,
                // because true sorts first in descending order. For example, two fields for
                // attribute A, one with a value, keep the one with the value.
                var filteredFields = fieldsWithoutNullAttributes.GroupBy(f => f.Attribute)
                    .Select(g => g.OrderByDescending(f => f.Value != null).First())
                    .ToList();

                // When we're here, we guaranteed that there are duplicated attributes
                // and fields pointing to the same attribute. It is very likely that the
                // fields that don't have values set are the ones that cause the problem,
                // so removing them for now. We need to test this case with a field having
                // a value set (fieldsWithoutNullAttributes.Except(filteredFields).Any(f => f.Value != null)
                // is false)
                fieldsWithoutNullAttributes.Except(filteredFields).ToArray().Apply(f => { f?.ReplaceReferences(f.Attribute, null); });

                // The discarded fields have already had their attribute reference replaced by
                // null, so each attribute maps to exactly one field. ToArray materializes them
                // before that change is applied.
                return filteredFields.ToDictionary(f => f.Attribute, f => f);
            }
        }

        void DeleteIgnoredFields(Dictionary<AbstractAttribute, RecordLiteralField> fieldsByAttribute, System.Collections.Generic.HashSet<AbstractAttribute> ignoredAttributes)
        {
            // An ignored attribute with no matching field is skipped, and each matching field is
            // deleted.
            foreach (AbstractAttribute attr in ignoredAttributes)
            {
                RecordLiteralField field;
                if (fieldsByAttribute.TryGetValue(attr, out field))
                {
                    field.Delete();
                }
            }
        }

        public override bool ContainsReferenceToObject(AbstractObject obj)
        {
            // The result is true when any field references obj, and false for an empty collection.
            return Fields.Any(f => f.ContainsReferenceToObject(obj));
        }

        public override IEnumerable<ParsedExpression> GetParsedExpressions()
        {
            // The parsed expressions of all fields are concatenated in field order.
            return Fields.SelectMany(f => f.GetParsedExpressions());
        }
    }
}
